/*
 * Saves files that a web view hands over, either as base64 text or as a URL, into the device's
 * Downloads folder, and opens them with an app chooser. The base64 path,
 * SaveAndOpenDownloadedFile, checks storage permission, writes the bytes through
 * SaveFileToStorage, and then opens the result through OpenFileFromStorage and GetFileUri. The URL
 * path, SaveAndOpenPdfFile, finds the final address with a GET request, queues it with the Android
 * DownloadManager and records the queue id in FileDownloadRequestIds. Failures end in
 * DisplayErrorNotification, which hides the loading indicator and shows a toast, and caught
 * exceptions are also sent to App Center Crashes.
 */
using System;
using System.IO;
using System.Net;
using Android.App;
using AndroidX.Core.Content;
using Android.Content;
using Android.Net;
using Android.OS;
using Microsoft.AppCenter.Crashes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Xamarin.Infrastructure.WebViewApp.Android.Services
{
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Infrastructure.Services.Download;	
    using Xamarin.Infrastructure.Services.Loading;
    using Xamarin.Infrastructure.Services.Platform;
    using Xamarin.Infrastructure.Services.Texts;
    using static Xamarin.Forms.DependencyService;

    public class AndroidDownloadService : DownloadServiceBase
    {
        private readonly IPlatformService _platformService;
        /// <summary>
        /// Null when the platform's main view controller is not a MainActivityBase; on Android 10
        /// and later SaveFileToStorage then refuses to save.
        /// </summary>
        private readonly MainActivityBase _mainActivity;
        private readonly ILoadingIndicator _loadingIndicator;

        /// <summary>
        /// Collaborators come from the Xamarin.Forms DependencyService, so IPlatformService and
        /// ILoadingIndicator must be registered before this service is built.
        /// </summary>
        public AndroidDownloadService()
        {
            _platformService = Get<IPlatformService>();
            _mainActivity = _platformService.GetMainViewController() as MainActivityBase;
            _loadingIndicator = Get<ILoadingIndicator>();
        }

        /// <summary>
        /// A format string with two placeholders; the script it yields passes the page variable
        /// base64data to CSharp.ConvertAndSaveBase64StringToFile.
        /// </summary>
        public override string JavascriptSuccessCallbackMethod { get { return "CSharp.ConvertAndSaveBase64StringToFile(base64data, '{0}', '{1}');"; } }
        public override string JavascriptErrorCallbackMethod { get { return "CSharp.FileDownloadError"; } }

        /// <summary>
        /// Returns (true, full path) only when the file was written and exists; returns (false,
        /// null) when there is no activity, no Downloads folder, or a name that resolves outside
        /// that folder.
        /// </summary>
        public override (bool, string) SaveFileToStorage(string fileBase64String, string fileName)
        {
            var path = string.Empty;
            // Android 10 (Q) and later write into the app's own external Downloads folder; earlier
            // versions write into the shared public Downloads folder.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                if (_mainActivity == null)
                {
                    return (false, null);
                }

                path = _mainActivity.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads)?.AbsolutePath;
            }
            else
            {
                path = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads)?.AbsolutePath;
            }

            // Both folder lookups can yield null, for example when external storage is not
            // mounted.
            if (string.IsNullOrEmpty(path))
            {
                return (false, null);
            }

            // The name is resolved against the folder and must stay inside it: with base
            // "/x/Download", "a.pdf" gives "/x/Download/a.pdf" and passes, while "../a.pdf" gives
            // "/x/a.pdf", which lacks the "/x/Download/" prefix and is rejected.
            var basePath = Path.GetFullPath(path);
            var filePath = Path.GetFullPath(Path.Combine(basePath, fileName));
            var baseWithSeparator = basePath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!filePath.StartsWith(baseWithSeparator, StringComparison.Ordinal))
            {
                return (false, null);
            }

            // Strips a data URL header, so "data:application/pdf;base64,AAAA" becomes "AAAA"; text
            // that is not valid base64 throws a FormatException, which the caller catches.
            var bytes = Convert.FromBase64String(Regex.Replace(fileBase64String, "^data:[^,]*,", string.Empty));
            // An existing file with the same name is overwritten.
            File.WriteAllBytes(filePath, bytes);

            return (File.Exists(filePath), filePath);
        }

        public override bool OpenFileFromStorage(string filePath, string mimeType)
        {
            try
            {
                var intent = new Intent(Intent.ActionView);
                // GetFileUri may add permission and task flags to this intent, so the intent has
                // to exist before the Uri is built.
                var uri = GetFileUri(intent, _mainActivity, filePath);
                if (uri == null)
                {
                    DisplayErrorNotification(DownloadTexts.FileOpenErrorMessage);
                    return false;
                }
                intent.SetDataAndType(uri, mimeType);

                var chooserIntent = Intent.CreateChooser(intent, "Open File");
                _mainActivity.StartActivity(chooserIntent);
                // The loading indicator is hidden only after the chooser has been started; error
                // paths hide it through DisplayErrorNotification.
                HideBusyHud();

                return true;
            }
            catch (Exception exc)
            {
                DisplayErrorNotification(DownloadTexts.FileOpenErrorMessage);
                Crashes.TrackError(exc);
            }

            return false;
        }

        /// <summary>
        /// Being async void, it cannot pass exceptions to its caller, so every failure is handled
        /// by the catch below.
        /// </summary>
        public override async void SaveAndOpenDownloadedFile(string base64String, string fileName, string mimeType)
        {
            try
            {
                var permissionStatus = await CheckStoragePermissionStatus();
                // On refusal the indicator is only hidden here; any toast comes from
                // CheckStoragePermissionStatus.
                if (permissionStatus != PermissionStatus.Granted)
                {
                    HideBusyHud();
                    return;
                }

                var status = SaveFileToStorage(base64String, fileName);
                if (status.Item1 && !string.IsNullOrEmpty(status.Item2))
                {
                    // The returned flag is not needed because OpenFileFromStorage reports its own
                    // errors.
                    OpenFileFromStorage(status.Item2, mimeType);
                }
                else
                {
                    DisplayErrorNotification(DownloadTexts.FileDownloadErrorMessage);
                }
            }
            catch (Exception exc)
            {
                DisplayErrorNotification(DownloadTexts.FileDownloadErrorMessage);
                Crashes.TrackError(exc);
            }
        }

        public override async void SaveAndOpenPdfFile(string url)
        {
            try
            {
                var permissionStatus = await CheckStoragePermissionStatus();
                if (permissionStatus != PermissionStatus.Granted)
                {
                    HideBusyHud();
                    return;
                }

                // The GET follows redirects only to learn the final address and check the status;
                // the body is never read, and DownloadManager fetches the file itself. Error
                // statuses make GetResponse throw a WebException, which the catch handles.
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.AllowAutoRedirect = true;

                using var response = request.GetResponse() as HttpWebResponse;

                if (response == null || response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.ResponseUri.AbsoluteUri))
                {
                    DisplayErrorNotification(DownloadTexts.FileDownloadErrorMessage);
                    return;
                }

                var fileUri = global::Android.Net.Uri.Parse(response.ResponseUri.AbsoluteUri);
                using (var downloadRequest = new DownloadManager.Request(fileUri))
                {
                    // Lets the media scanner index the file, blocks roaming downloads and keeps
                    // the system notification visible during and after the download.
                    downloadRequest.AllowScanningByMediaScanner();
                    downloadRequest.SetAllowedOverRoaming(false);
                    downloadRequest.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);

                    // The file name is the final URL's last path segment, so
                    // ".../files/report.pdf?v=2" is saved as "report.pdf".
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                    {
                        downloadRequest.SetDestinationInExternalFilesDir(_mainActivity.ApplicationContext, global::Android.OS.Environment.DirectoryDownloads, Path.GetFileName(fileUri?.LastPathSegment));
                    }
                    else
                    {
                        downloadRequest.SetDestinationInExternalPublicDir(global::Android.OS.Environment.DirectoryDownloads, Path.GetFileName(fileUri?.LastPathSegment));
                    }

                    var downloadManager = (DownloadManager)_mainActivity.GetSystemService(Context.DownloadService);
                    if (downloadManager == null)
                    {
                        DisplayErrorNotification(DownloadTexts.FileDownloadErrorMessage);
                        return;
                    }

                    // Enqueue returns the download id, which is kept in FileDownloadRequestIds.
                    var idFile = downloadManager.Enqueue(downloadRequest);
                    FileDownloadRequestIds.Add(idFile);
                }
            }
            catch (Exception exc)
            {
                DisplayErrorNotification(DownloadTexts.FileDownloadErrorMessage);
                Crashes.TrackError(exc);
            }
        }

        /// <summary>
        /// Returns the final StorageWrite status, asking the user when it is not already granted.
        /// </summary>
        private async Task<PermissionStatus> CheckStoragePermissionStatus()
        {
            var status = await global::Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                // A status of Denied first shows an explanatory alert; any non-granted status then
                // leads to a permission request on the main thread.
                if (status == PermissionStatus.Denied)
                {
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert("Need storage access", "Please grant Storage permissions, for file to be saved.", "OK");
                    });
                }
                status = await Device.InvokeOnMainThreadAsync(async () =>
                {
                    return await global::Xamarin.Essentials.Permissions.RequestAsync<Permissions.StorageWrite>();
                });
                // Unknown is passed back without a toast.
                if (status != PermissionStatus.Granted && status != PermissionStatus.Unknown)
                {
                   _platformService.ShowToastNotification("Storage permissions denied. File could not be saved.", false);
                }
            }

            return status;
        }

        /// <summary>
        /// Builds the Uri that the viewing app reads; returns null if building fails, and the
        /// caller then shows an error.
        /// </summary>
        private global::Android.Net.Uri GetFileUri(Intent intent, MainActivityBase activity, string filePath)
        {
            if (filePath.Contains("//", StringComparison.OrdinalIgnoreCase))
            {
                filePath = filePath.Substring(filePath.IndexOf("//", StringComparison.OrdinalIgnoreCase) + 2);
            }

            global::Android.Net.Uri uri = null;
            using (var file = new Java.IO.File(filePath))
            {
                try
                {
                    if (!string.IsNullOrEmpty(filePath) && filePath.StartsWith("content://", StringComparison.OrdinalIgnoreCase))
                    {
                        uri = global::Android.Net.Uri.Parse(filePath);
                    }

                    // From Android 7 (N), the file is shared through a FileProvider whose
                    // authority is the package name plus ".fileprovider"; the read grant lets the
                    // chosen app open it. GetUriForFile throws for paths the provider does not
                    // cover, which ends in the catch below.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        uri = FileProvider.GetUriForFile(activity, $"{_mainActivity?.Application?.PackageName}.fileprovider", file);
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        intent.AddFlags(ActivityFlags.NewTask);
                    }
                    else
                    {
                        // Before Android 7, a plain file Uri is used.
                        uri = global::Android.Net.Uri.FromFile(file);
                    }
                }
                catch (Exception exc)
                {
                    Crashes.TrackError(exc);
                }

                return uri;
            }
        }

        /// <summary>
        /// Hides the indicator first, so a failure never leaves the spinner on screen.
        /// </summary>
        private void DisplayErrorNotification(string errorMessage)
        {
            HideBusyHud();
            _platformService.ShowToastNotification(errorMessage, false);
        }

        private void HideBusyHud()
        {
            _loadingIndicator.HideLoader();
        }
    }
}
