/*
 * Bridge object that the renderer injects into the page, exposing methods scripts call by their
 * Export names. The calls cover saving base64 file data, reporting download errors, passing a user
 * id to OneSignal, handling login credentials and starting a barcode scan. Most calls wrap their
 * work so that exceptions go to crash tracking instead of back to the page; the file-saving call
 * instead queues its work on the main thread. A scan request runs in several steps: the JSON is
 * parsed, the camera feature and permission are checked, and ZXing scans. The value then goes to
 * the barcode service with the input id and the id of the button to trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Com.OneSignal;
using Java.Interop;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.BarcodeScanner;
using Xamarin.Infrastructure.Services.Credentials;
using Xamarin.Infrastructure.Services.Download;
using Xamarin.Infrastructure.Services.Loading;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.Services.Texts;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Core;
using Environment = Android.OS.Environment;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;

namespace Xamarin.Infrastructure.WebViewApp.Android
{
    public class JavascriptInterface : Java.Lang.Object
    {
        #region Fields

        private readonly IPlatformService _platformService;
        private readonly IDownloadService _downloadService;
        private readonly ILoadingIndicator _loadingIndicator;
        private readonly ILoginCredentialsService _loginCredentialsService;
        private readonly IBarcodeScannerService _barcodeScannerService;
        #endregion

        #region Constructors

        /// <summary>
        /// Services come from the Forms DependencyService when the renderer creates this object, so
        /// they must be registered by then.
        /// </summary>
        public JavascriptInterface()
        {
            _platformService = DependencyService.Get<IPlatformService>();
            _downloadService = DependencyService.Get<IDownloadService>();
            _loadingIndicator = DependencyService.Get<ILoadingIndicator>();
            _loginCredentialsService = DependencyService.Get<ILoginCredentialsService>();
            _barcodeScannerService = DependencyService.Get<IBarcodeScannerService>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Export gives the Java method its script-visible name, and the JavascriptInterface
        /// attribute lets page scripts call it.
        /// </summary>
        [Export("ConvertAndSaveBase64StringToFile")]
        [global::Android.Webkit.JavascriptInterface]
        public void ConvertAndSaveBase64StringToFile(string base64String, string fileName, string mimeType)
        {
            // Bridge calls arrive on a WebView background thread, so saving and opening is queued
            // to the main thread. The script gets control back before the file is saved.
            Device.BeginInvokeOnMainThread(() =>
            {
                _downloadService.SaveAndOpenDownloadedFile(base64String, fileName, mimeType);
            });
        }

        [Export("FileDownloadError")]
        [global::Android.Webkit.JavascriptInterface]
        public void FileDownloadError(string errorMessage)
        {
            try
            {
                // The page's errorMessage is not shown; a fixed text is used.
                _platformService.ShowToastNotification(DownloadTexts.FileDownloadErrorMessage, false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Expose a method called HandleUserLoginEvent of a type that extends Java.Lang.Object
        /// with an [Export] attribute. Your HandleUserLoginEvent method will be callable from
        /// JavaScript once you instantiate an instance of your class and pass it to
        /// AddJavascriptInterface.
        /// </summary>
        /// <param name="messageBody">external user id received from hosting web page.</param>
        [Export("UserLoginEvent")]
        [global::Android.Webkit.JavascriptInterface]
        public void HandleUserLoginEvent(string messageBody)
        {
            // An empty id returns without calling OneSignal.
            if (string.IsNullOrEmpty(messageBody))
                return;
            try
            {
                OneSignal.Current.SetExternalUserId(messageBody);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        [Export("StoreAppCredentials")]
        [global::Android.Webkit.JavascriptInterface]
        public void StoreAppCredentials(string messageBody)
        {
            try
            {
                _loginCredentialsService.StoreUserCredentials(messageBody);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        [Export("GetAppLoginCredentials")]
        [global::Android.Webkit.JavascriptInterface]
        public void GetAppLoginCredentials()
        {
            try
            {
                // Nothing is returned to the calling script from here.
                _loginCredentialsService.GetUserCredentials();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        [Export("SetDoNotStoreCredentials")]
        [global::Android.Webkit.JavascriptInterface]
        public void SetDoNotStoreCredentials()
        {
            try
            {
                _loginCredentialsService.SetDoNotStoreCredentials();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        [Export("ClearStoredAppCredentials")]
        [global::Android.Webkit.JavascriptInterface]
        public void ClearStoredAppCredentials()
        {
            try
            {
                _loginCredentialsService.RemoveUserCredentials();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        [Export("BarCodeScannerRequested")]
        [global::Android.Webkit.JavascriptInterface]
        public void BarCodeScannerRequested(string messageBody)
        {
            try
            {
                // The loader is shown before parsing, so each exit below hides it. Those exits are
                // the empty-object and missing-inputId returns and the catch. Later, the early
                // exits in StartBarCodeScanning and the scanner's loaded callback hide it too.
                _loadingIndicator.ShowLoader(LoaderTexts.Loading);
                // A request like
                // {"inputId":"code","preferFrontCamera":true,"buttonId":"search","dealButtonId":"deal"}
                // yields input "code", front camera true and the two button ids. The true token
                // prints as "True", which TryParse accepts. A missing or unparsable flag stays
                // false, and invalid JSON throws into the catch.
                var request = JObject.Parse(messageBody);
                if (!request.HasValues)
                {
                    _loadingIndicator.HideLoader();
                    return;
                }
                var inputId = request["inputId"]?.ToString();
                bool.TryParse(request["preferFrontCamera"]?.ToString(), out var preferFrontCamera);
                var searchButtonId = request["buttonId"]?.ToString();
                var dealButtonId = request["dealButtonId"]?.ToString();
                if (string.IsNullOrEmpty(inputId))
                {
                    _loadingIndicator.HideLoader();
                    return;
                }
                // Scanning is posted to the main looper, so this method returns to the script
                // before the scan starts.
                using (var handler = new Handler(Looper.MainLooper))
                {
                    handler.Post(() =>
                    {
                        StartBarCodeScanning(inputId, preferFrontCamera, searchButtonId, dealButtonId);
                    });
                }
            }
            catch (Exception e)
            {
                _loadingIndicator.HideLoader();
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Stops with a toast when the device reports no camera, and silently when camera
        /// permission is not granted. A null PackageManager skips the feature check.
        /// </summary>
        private async void StartBarCodeScanning(string inputId, bool useFrontCamera, string searchButtonId, string dealButtonId)
        {
            var mainActivity = (MainActivityBase)_platformService.GetMainViewController();
            if (mainActivity.PackageManager != null && !mainActivity.PackageManager.HasSystemFeature(PackageManager.FeatureCameraAny))
            {
                _loadingIndicator.HideLoader();
                _platformService.ShowToastNotification(BarcodeScannerTexts.CameraUnsupportedMessage, false);
                return;
            }
            var cameraPermissionStatus = await _barcodeScannerService.CheckCameraPermissionStatus();

            if (cameraPermissionStatus != PermissionStatus.Granted)
            {
                // Permissions denied
                _loadingIndicator.HideLoader();
                return;
            }
            //Create our Scanner
            var scanner = new MobileBarcodeScanner();
            scanner.CancelButtonText = BarcodeScannerTexts.CancelButtonText;
            scanner.BottomText = string.Empty;
            scanner.TopText = string.Empty;
            scanner.CameraUnsupportedMessage = BarcodeScannerTexts.CameraUnsupportedMessage;
            scanner.ScannerLoaded = () =>
            {
                _loadingIndicator.HideLoader();
            };
            // ZXing calls the resolution selector below with the camera's supported sizes.
            var options = new MobileBarcodeScanningOptions()
            {
                PossibleFormats = new List<BarcodeFormat>()
                {
                    BarcodeFormat.EAN_13,
                    BarcodeFormat.QR_CODE,
                    BarcodeFormat.EAN_8,
                    BarcodeFormat.PDF_417,
                    BarcodeFormat.CODE_128
                },
                AutoRotate = true,
                UseFrontCameraIfAvailable = useFrontCamera,
                TryHarder = true,
                CameraResolutionSelector = SelectLowestResolutionMatchingDisplayAspectRatio
            };

            //Start scanning
            var result = await scanner.Scan(mainActivity.BaseContext, options);
            // An empty or cancelled scan ends here without writing anything to the page.
            if (string.IsNullOrEmpty(result?.Text))
                return;
            var barcodeValue = result.Text;
            // When the value has voucher format, the deal button id replaces the search button id;
            // it may be null if the request omitted it.
            var isVoucher = UtermHelpers.IsVoucherFormat(barcodeValue);
            if (isVoucher)
            {
                // Triggering button that executes deal search
                searchButtonId = dealButtonId;
            }
            _barcodeScannerService.SetBarcodeScannedValue(inputId, barcodeValue, searchButtonId);

        }

        /// <summary>
        /// Among sizes whose width/height ratio is within 0.1 of the target ratio, this picks the
        /// one whose height is closest to the target height. Example: a portrait 1080x1920 display
        /// gives target 1.778 and height 1920. Sizes 1280x720 and 1920x1080 both match, and
        /// 1920x1080 wins with a gap of 840 against 1200.
        /// </summary>
        public CameraResolution SelectLowestResolutionMatchingDisplayAspectRatio(
            List<CameraResolution> availableResolutions)
        {
            CameraResolution result = null;
            var aspectTolerance = 0.1;
            var displayOrientationHeight = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                ? DeviceDisplay.MainDisplayInfo.Height
                : DeviceDisplay.MainDisplayInfo.Width;

            var displayOrientationWidth = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                ? DeviceDisplay.MainDisplayInfo.Width
                : DeviceDisplay.MainDisplayInfo.Height;

            // In landscape the two sides are swapped, so the target ratio and target height are
            // the same in either orientation.
            var targetRatio = displayOrientationHeight / displayOrientationWidth;

            var targetHeight = displayOrientationHeight;
            var minDiff = double.MaxValue;

            var matchingResolutions = availableResolutions
                .Where(r =>
                {
                    return Math.Abs(((double)r.Width / r.Height) - targetRatio) < aspectTolerance;
                });

            foreach (var r in matchingResolutions)
            {
                if (Math.Abs(r.Height - targetHeight) < minDiff)
                {
                    minDiff = Math.Abs(r.Height - targetHeight);
                    result = r;
                }
            }

            // With no size inside the tolerance, the closest ratio is taken regardless of height
            // and copied into a new CameraResolution. An empty list leaves the result null.
            if (result == null)
            {
                var resolution = availableResolutions.OrderBy(s => Math.Abs(((double)s.Width / s.Height) -
                                                                            targetRatio))
                    .FirstOrDefault();

                if (resolution != null)
                    result = new CameraResolution
                    {
                        Width = resolution.Width,
                        Height = resolution.Height
                    };
            }

            return result;
        }

        #endregion
    }
}
