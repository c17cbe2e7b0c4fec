/*
 * End-to-end tests that launch the Android app through Host, drive it with text commands given to
 * host.Do, and assert on the recorded state of AndroidDevice and of the web view. AndroidDevice
 * records started activities, toasts, dialogs and permission requests; the web view records
 * requested URLs, injected scripts and the layer shown. StartWithPortal resets the device, routes
 * the launch URL's origin to a local PageServer and launches, so the login page really loads.
 * Host.Start and Host.Launch leave that origin unmapped, so the app ends on its error layer.
 * AndroidDevice and DependencyService are static state shared by all tests, so parallel test
 * execution is disabled for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Example;
using Stubs;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.BarcodeScanner;
using Xamarin.Infrastructure.Services.Credentials;
using Xamarin.Infrastructure.Services.Download;
using Xamarin.Infrastructure.Services.Loading;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.WebViewApp;
using Xamarin.Infrastructure.WebViewApp.Android;
using Xamarin.Infrastructure.WebViewApp.Android.Services;
using Xamarin.Infrastructure.Widgets.CookieWebView;
using Xamarin.UTerm.Prototype.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The app started on the stand-in device as the example starts it.</summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// The app's start page. Tests compare the web view's requested and current URLs against
        /// it, and StartWithPortal serves its path from the local server.
        /// </summary>
        private const string LaunchUrl = "https://partner.example/login";
        /// <summary>
        /// xUnit creates a new class instance for each test and disposes it afterwards, so every
        /// test gets its own server on a fresh port.
        /// </summary>
        private readonly PageServer _server = new PageServer();

        // The test thread and the app's blocking calls (e.g. the PDF request) hold pool threads; on a
        // machine with few cores the pool would then start the app's background work late.
        static AppTests() => System.Threading.ThreadPool.SetMinThreads(16, 16);

        /// <summary>
        /// Closes the listener so the test's server stops serving once the test ends.
        /// </summary>
        public void Dispose() => _server.Dispose();

        /// <summary>The launch URL's origin served by the test's server.</summary>
        private Host StartWithPortal(string loginPage = "<html>login</html>", string header = null)
        {
            // The origin is mapped after Reset, so the mapping is part of the fresh device state
            // that the app launches into.
            AndroidDevice.Reset();
            // The app's requests to the https origin go to the plain-HTTP loopback server instead.
            // The launch URL therefore resolves rather than failing with ERR_NAME_NOT_RESOLVED, as
            // it does in the first test.
            AndroidDevice.Network["https://partner.example"] = _server.Origin;
            // The optional header line, such as a Set-Cookie, is sent with the login page.
            _server.Add("/login", loginPage, header);
            return Host.Launch();
        }

        [Fact]
        public void StartShowsThePageLoadsTheLaunchUrlAndEndsOnTheErrorLayer()
        {
            AndroidDevice.Reset();
            // A service worker folder is created under the app's web view data before launch; the
            // assertion near the end expects the start to delete it.
            var serviceWorker = Path.Combine(AndroidDevice.Folder, "data", "data", "com.example.uterm", "app_webview", "Default", "Service Worker");
            Directory.CreateDirectory(serviceWorker);

            var host = Host.Launch();

            // Each interface must resolve to the Android implementation that the launch
            // registered.
            Assert.IsType<UTermAndroidPlatformService>(DependencyService.Get<IPlatformService>());
            Assert.IsType<AndroidDownloadService>(DependencyService.Get<IDownloadService>());
            Assert.IsType<AndroidLoadingIndicator>(DependencyService.Get<ILoadingIndicator>());
            Assert.IsType<LoginCredentialsService>(DependencyService.Get<ILoginCredentialsService>());
            Assert.IsType<BarcodeScannerService>(DependencyService.Get<IBarcodeScannerService>());
            Assert.IsType<WebViewPage>(host.Page);
            // Exactly one renderer is created, and it wraps the page's cookie web view.
            var renderer = Assert.Single(host.Activity.Renderers);
            Assert.IsType<CookieWebViewRenderer>(renderer);
            Assert.IsType<CookieWebView>(renderer.Element);
            // The script bridge is registered under the name CSharp; scripts injected in later
            // tests call CSharp.ConvertAndSaveBase64StringToFile through it.
            Assert.IsType<JavascriptInterface>(host.WebView.JavascriptInterfaces["CSharp"]);
            // The client classes are compared by type name only.
            Assert.Equal("CookieWebViewClient", host.WebView.WebViewClient.GetType().Name);
            Assert.Equal("AllowAllWebChromeClient", host.WebView.WebChromeClient.GetType().Name);
            // Only one request is made, so the failed load is not retried without a command.
            Assert.Equal(new[] { LaunchUrl }, host.WebView.RequestedUrls);
            Assert.Equal("error \"net::ERR_NAME_NOT_RESOLVED\"", host.Layer);
            // A fifth of the 1080-pixel width at density 3, in device-independent units.
            Assert.Equal(72, host.Page.FindByName<Image>("LoadingImage").HeightRequest);
            Assert.True(host.Activity.Window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            Assert.Equal("#FFFFFFFF", host.Activity.Window.StatusBarColor.ToString());
            // A fine-location permission request must be made during start, identified by its
            // request code.
            Assert.Contains(AndroidDevice.PermissionRequests, r => r.RequestCode == 105 && r.Permissions.Contains(Android.Manifest.Permission.AccessFineLocation));
            Assert.False(Directory.Exists(serviceWorker));
            // No unhandled exception may be recorded during the whole start.
            Assert.Empty(AndroidDevice.Crashes);
        }

        [Fact]
        public void PageLoadShowsTheWebViewWithItsCookiesAndRetryLoadsAgain()
        {
            // The origin is unmapped at this start, so the first load fails. Mapping it afterwards
            // and retrying must reach the page without restarting the app.
            var host = Host.Start();
            Assert.StartsWith("error", host.Layer);

            AndroidDevice.Network["https://partner.example"] = _server.Origin;
            _server.Add("/login", "<html>login</html>", "Set-Cookie: session=abc; Path=/");
            // retry requests the launch URL a second time, as the two-entry RequestedUrls shows.
            host.Do("retry");
            Assert.Equal("web view", host.Layer);
            Assert.Equal(new[] { LaunchUrl, LaunchUrl }, host.WebView.RequestedUrls);

            // Navigated reports the cookies held for the page. The handler is attached to the
            // element of the only renderer.
            CookieNavigatedEventArgs navigated = null;
            ((CookieWebView)host.Activity.Renderers[0].Element).Navigated += (sender, args) => navigated = args;
            // A cookie set directly in the cookie manager must appear beside the server's session
            // cookie, so Navigated has to report cookies from both sources.
            CookieManager.Instance.SetCookie(LaunchUrl, "lang=de");
            host.Do("open https://partner.example/login");
            Assert.Equal("abc", navigated.Cookies["session"].Value);
            Assert.Equal("de", navigated.Cookies["lang"].Value);

            // A CACHE_MISS error is not a load error.
            AndroidDevice.RunOnMain(() => host.WebView.WebViewClient.OnReceivedError(host.WebView, null, new WebResourceError("net::ERR_CACHE_MISS")));
            Assert.Equal("web view", host.Layer);
            // Any other error code replaces the web view with the error layer, which quotes the
            // code.
            AndroidDevice.RunOnMain(() => host.WebView.WebViewClient.OnReceivedError(host.WebView, null, new WebResourceError("net::ERR_FAILED")));
            Assert.Equal("error \"net::ERR_FAILED\"", host.Layer);
        }

        [Fact]
        public void LinksGoToTheLauncherThePdfDownloadOrTheWebView()
        {
            var host = StartWithPortal();
            var page = _server.Add("/page", "<html>page</html>");

            // A tel: link is handed to the system as an ACTION_VIEW intent instead of being
            // loaded.
            host.Do("open tel:+4912345");
            Assert.Equal("tel:+4912345", AndroidDevice.StartedActivities.Single(i => i.Action == Intent.ActionView).Data.ToString());

            // An http link to a served page is loaded in the web view.
            host.Do("open " + page);
            Assert.Equal(page, host.WebView.Url);

            // A mailto: link must not move the web view away from the current page.
            host.Do("open mailto:someone@partner.example");
            Assert.Equal(page, host.WebView.Url);

            // A portal PDF link starts the download; the portal has no server here, so it fails.
            host.Do("open https://partner.portal.example/terms-of-use");
            // The download runs in the background, so the toast is awaited with WaitUntil rather
            // than checked at once.
            Assert.True(AndroidDevice.WaitUntil(() => AndroidDevice.Toasts.Contains("Error downloading file.")));
            Assert.Equal(page, host.WebView.Url);
        }

        [Fact]
        public void BackGoesBackInThePageAndTwiceAsksToExit()
        {
            var host = StartWithPortal();
            host.Do("open " + _server.Add("/page", "<html>page</html>"));

            // The first back pops the web view history to the login page and shows no dialog.
            host.Do("back");
            Assert.Equal(LaunchUrl, host.WebView.Url);
            Assert.Empty(AndroidDevice.Dialogs);

            // With no history left, back asks for confirmation, and the activity keeps running
            // until the question is answered.
            host.Do("back");
            Assert.Equal("Exit: Are you sure you want to exit the App? [Yes/No]", Assert.Single(AndroidDevice.Dialogs));
            Assert.False(host.Activity.IsFinishing);

            // Once the dialog is answered yes, the next back finishes the activity.
            host.Do("answer yes");
            host.Do("back");
            Assert.True(host.Activity.IsFinishing);
        }

        [Fact]
        public void BlobDownloadRunsTheScriptThenSavesAndOpensThePagesFile()
        {
            var host = StartWithPortal();

            // A blob URL is read inside the page. download shows the HUD message and injects a
            // single script that fetches the blob with XMLHttpRequest and passes the base64 data
            // to CSharp.ConvertAndSaveBase64StringToFile.
            host.Do("download blob:https://partner.example/0b1c text/plain");
            Assert.Equal("Downloading ...", XHUD.HUD.Message);
            var script = Assert.Single(host.WebView.Scripts);
            Assert.Contains("xhr.open('GET', 'blob:https://partner.example/0b1c', true);", script);
            // The generated name starts with login, the current page's path, followed by numeric
            // groups and .txt for the MIME type text/plain.
            Assert.Matches(@"CSharp\.ConvertAndSaveBase64StringToFile\(base64data, 'login-\d\d-\d\d-\d{4}-\d\d-\d\d-\d\d\.txt', 'text/plain'\);", script);

            // This calls the bridge directly, as the injected script would. The payload carries a
            // data: URL prefix, and the saved file must contain only the decoded content.
            host.Do("js ConvertAndSaveBase64StringToFile data:text/plain;base64,aGVsbG8= report.txt text/plain");
            // Saved files land in the app's external Download folder under the given name.
            var saved = Path.Combine(host.Activity.GetExternalFilesDir("Download").AbsolutePath, "report.txt");
            Assert.Equal("hello", File.ReadAllText(saved));
            // The file is opened through a chooser. Its wrapped intent points at a FileProvider
            // content URI rather than at the file path.
            var chooser = AndroidDevice.StartedActivities.Last();
            var view = (Intent)chooser.Extras.Get(Intent.ExtraIntent);
            Assert.Equal("content://com.example.uterm.fileprovider/downloads/report.txt", view.Data.ToString());
            Assert.Equal("text/plain", view.Type);
            // A finished save clears the HUD message that was shown when the download began.
            Assert.Null(XHUD.HUD.Message);

            // The page reports its own failures through FileDownloadError, which shows the generic
            // error toast.
            host.Do("js FileDownloadError failed");
            Assert.Equal("Error downloading file.", AndroidDevice.Toasts.Last());
        }

        [Fact]
        public void SavingRefusesANameLeavingDownloadsAndADeniedPermission()
        {
            var host = StartWithPortal();
            // The count before the attempt, so the test can tell that no chooser was started.
            var started = AndroidDevice.StartedActivities.Count;

            // A name that climbs out of the Download folder with .. is refused. Nothing is written
            // one level up, no viewer is started and the error toast is shown.
            host.Do("js ConvertAndSaveBase64StringToFile aGVsbG8= ../escaped.txt text/plain");
            Assert.False(File.Exists(Path.Combine(host.Activity.GetExternalFilesDir(null).AbsolutePath, "escaped.txt")));
            Assert.Equal(started, AndroidDevice.StartedActivities.Count);
            Assert.Equal("Error downloading file.", AndroidDevice.Toasts.Last());

            // No permission is granted yet and the write-storage request is answered no. Saving
            // then writes nothing and explains why in a toast.
            AndroidDevice.PermissionStates.Clear();
            AndroidDevice.PermissionAnswers[Android.Manifest.Permission.WriteExternalStorage] = false;
            host.Do("js ConvertAndSaveBase64StringToFile aGVsbG8= denied.txt text/plain");
            Assert.Equal("Storage permissions denied. File could not be saved.", AndroidDevice.Toasts.Last());
            Assert.False(File.Exists(Path.Combine(host.Activity.GetExternalFilesDir("Download").AbsolutePath, "denied.txt")));
        }

        [Fact]
        public void LinkDownloadGoesThroughTheDownloadManagerAndOpensTheFile()
        {
            var host = StartWithPortal();
            // The PDF route, plus a second path that answers with a 302 to it, so the download has
            // to follow the redirect.
            _server.Add("/files/report.pdf", "application/pdf", new byte[] { 37, 80, 68, 70 });
            var latest = _server.Add("/files/latest", "text/plain", null, "Location: /files/report.pdf");

            // The download goes through the download manager in the background; the chooser is
            // awaited because it starts only after that work finishes.
            host.Do($"download {latest} application/pdf");
            Assert.True(AndroidDevice.WaitUntil(() => AndroidDevice.StartedActivities.Any(i => i.Action == Intent.ActionChooser)));
            var view = (Intent)AndroidDevice.StartedActivities.Last().Extras.Get(Intent.ExtraIntent);
            // The saved name, report.pdf, comes from the redirect target and not from the
            // requested latest path.
            Assert.Equal("content://com.example.uterm.fileprovider/downloads/report.pdf", view.Data.ToString());
            Assert.Equal("application/pdf", view.Type);
            Assert.Equal("%PDF", File.ReadAllText(Path.Combine(host.Activity.GetExternalFilesDir("Download").AbsolutePath, "report.pdf")));
            // Finished downloads are removed from the tracked request ids.
            Assert.Empty(DependencyService.Get<IDownloadService>().FileDownloadRequestIds);

            // The server answers this unknown path with 404, which must end in the error toast.
            host.Do($"download {_server.Origin}/missing.pdf application/pdf");
            Assert.True(AndroidDevice.WaitUntil(() => AndroidDevice.Toasts.Contains("Error downloading file.")));
        }

        [Fact]
        public void LoaderOverlayShowsAndHidesOnlyAboveOreoMr1()
        {
            StartWithPortal();
            var loader = DependencyService.Get<ILoadingIndicator>();

            // The loader is driven on the main thread, as the app would call it.
            AndroidDevice.RunOnMain(() => loader.ShowLoader("Loading ..."));
            Assert.Equal("Loading ...", XHUD.HUD.Message);
            AndroidDevice.RunOnMain(() => loader.HideLoader());
            Assert.Null(XHUD.HUD.Message);

            // With the reported SDK lowered to O_MR1, ShowLoader shows nothing, so the overlay
            // only appears on later versions.
            Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.O_MR1;
            AndroidDevice.RunOnMain(() => loader.ShowLoader("Loading ..."));
            Assert.Null(XHUD.HUD.Message);
        }

        [Fact]
        public void CredentialsAreStoredReturnedToThePageAndCleared()
        {
            var host = StartWithPortal();
            string LastScript() => host.WebView.Scripts.Last();

            // With nothing stored, the page's callback receives an empty merchant id, username and
            // password.
            host.Do("js GetAppLoginCredentials");
            Assert.EndsWith("componentFn('', '', '', '1'));", LastScript());

            // Values are escaped for a single-quoted JavaScript string: the quote in o'neil and
            // the backslash in the password each gain a backslash.
            host.Do("js StoreAppCredentials {\"merchantId\":\"m-1\",\"username\":\"o'neil\",\"password\":\"p\\\\w\"}");
            host.Do("js GetAppLoginCredentials");
            Assert.Equal("window.angularLoginGetCredentials.zone.run(() => window.angularLoginGetCredentials.componentFn('m-1', 'o\\'neil', 'p\\\\w', '2'));", LastScript());

            // A save with an empty username is ignored, so the earlier m-1 credentials are still
            // returned.
            host.Do("js StoreAppCredentials {\"merchantId\":\"m-2\",\"username\":\"\",\"password\":\"p\"}");
            host.Do("js GetAppLoginCredentials");
            Assert.Contains("'m-1', 'o\\'neil'", LastScript());

            // After SetDoNotStoreCredentials, the stored values are no longer returned.
            host.Do("js SetDoNotStoreCredentials");
            host.Do("js GetAppLoginCredentials");
            Assert.EndsWith("componentFn('', '', '', '3'));", LastScript());

            // ClearStoredAppCredentials removes what was just stored, so the page again receives
            // empty values.
            host.Do("js StoreAppCredentials {\"merchantId\":\"m-1\",\"username\":\"u\",\"password\":\"p\"}");
            host.Do("js ClearStoredAppCredentials");
            host.Do("js GetAppLoginCredentials");
            Assert.EndsWith("componentFn('', '', '', '2'));", LastScript());
        }

        /// <summary>
        /// Renders the value with ZXing and keeps one byte per pixel, the first channel of each
        /// four-byte pixel. The result is a grayscale picture of pixels.Width * pixels.Height
        /// bytes, returned with its size, which the camera hands to the scanner.
        /// </summary>
        private static (int, int, byte[]) Barcode(ZXing.BarcodeFormat format, string value)
        {
            var writer = new ZXing.BarcodeWriterPixelData { Format = format, Options = { Width = 400, Height = 200, Margin = 20 } };
            var pixels = writer.Write(value);
            var gray = Enumerable.Range(0, pixels.Width * pixels.Height).Select(i => pixels.Pixels[i * 4]).ToArray();
            return (pixels.Width, pixels.Height, gray);
        }

        [Fact]
        public void ScannedArticleNumberFillsTheSearchAndAVoucherClicksTheDealButton()
        {
            var host = StartWithPortal();
            const string request = "js BarCodeScannerRequested {\"inputId\":\"search\",\"buttonId\":\"go\",\"dealButtonId\":\"deal\"}";

            // The picture the device camera returns on the next scan.
            AndroidDevice.CameraPicture = Barcode(ZXing.BarcodeFormat.EAN_13, "4006381333931");
            // The article number is written into the input named by inputId, and the button named
            // by buttonId is clicked.
            host.Do(request);
            var script = host.WebView.Scripts.Last();
            Assert.Contains("document.getElementById('search')", script);
            Assert.Contains("input.value = '4006381333931';", script);
            Assert.Contains("document.getElementById('go')", script);
            Assert.Null(XHUD.HUD.Message);
            // The scanner picks a 1920-wide preview resolution from the device's list.
            Assert.Equal(1920, ZXing.Mobile.MobileBarcodeScanner.LastResolution.Width);
            // The match closest to the display height is taken, not the last match.
            AndroidDevice.CameraResolutions.Reverse();
            host.Do(request);
            Assert.Equal(1920, ZXing.Mobile.MobileBarcodeScanner.LastResolution.Width);

            // A QR value fills the input as well, and it also targets the button named by
            // dealButtonId.
            AndroidDevice.CameraPicture = Barcode(ZXing.BarcodeFormat.QR_CODE, "DEAL-2024-XYZ");
            host.Do(request);
            Assert.Contains("input.value = 'DEAL-2024-XYZ';", host.WebView.Scripts.Last());
            Assert.Contains("document.getElementById('deal')", host.WebView.Scripts.Last());
        }

        [Fact]
        public void ScannerNeedsACameraAndItsPermission()
        {
            var host = StartWithPortal();
            const string request = "js BarCodeScannerRequested {\"inputId\":\"search\",\"buttonId\":\"go\"}";
            AndroidDevice.CameraPicture = Barcode(ZXing.BarcodeFormat.EAN_8, "96385074");

            // With camera permission denied, the first request only shows a toast and the second
            // shows the rationale dialog. Neither request injects a script into the page.
            AndroidDevice.PermissionAnswers[Android.Manifest.Permission.Camera] = false;
            host.Do(request);
            Assert.Equal("Camera permissions denied. Bar code scanning will not be available.", AndroidDevice.Toasts.Last());
            host.Do(request);
            Assert.Equal("Barcode scanner camera access: In order to scan QR and barcodes the app need to access camera [/OK]", AndroidDevice.Dialogs.Last());
            Assert.Empty(host.WebView.Scripts);

            // With no camera feature reported, the scanner refuses before scanning and leaves no
            // HUD message.
            AndroidDevice.Features.Clear();
            host.Do(request);
            Assert.Equal("No camera found. Bar code scanning not available.", AndroidDevice.Toasts.Last());
            Assert.Null(XHUD.HUD.Message);
        }

        [Fact]
        public void PushStartsWithItsKeyAndATappedNotificationOpensTheNotificationsPage()
        {
            // Without the push key in the launch arguments, the push library is not started.
            var host = Host.Start();
            Assert.False(Com.OneSignal.OneSignal.Current.Started);

            host = Host.Start("com.onesignal.ApiKey=push-key");
            Assert.Equal("push-key", Com.OneSignal.OneSignal.Current.AppId);

            // A tapped notification loads the notifications page under the launch URL.
            host.Do("notification");
            Assert.Equal(LaunchUrl + "/notifications", host.WebView.RequestedUrls.Last());

            // The page's login event sets the merchant as the push library's external user id.
            host.Do("js UserLoginEvent merchant-7");
            Assert.Equal("merchant-7", Com.OneSignal.OneSignal.Current.ExternalUserId);
        }

        [Fact]
        public void AnalyticsTracksStartResumeAndStopOnlyWithItsKey()
        {
            // Without the analytics key, pause and resume record no events.
            var host = Host.Start();
            host.Do("pause");
            host.Do("resume");
            Assert.Empty(Microsoft.AppCenter.Analytics.Analytics.Events);

            host = Host.Start("com.appcenter.ApiKey=analytics-key");
            host.Do("pause");
            host.Do("resume");
            host.Do("quit");
            var events = Microsoft.AppCenter.Analytics.Analytics.Events;
            // Events arrive in the background, so the list is awaited until it holds three: start
            // from the launch, resume, and stop from quit. pause adds none.
            Assert.True(AndroidDevice.WaitUntil(() => events.Count == 3));
            Assert.Equal(new[] { "App.Start", "App.Resume", "App.Stop" }, events);
        }

        [Fact]
        public void PageRequestsAreGrantedAndAPickedFileReachesThePage()
        {
            var host = StartWithPortal();
            // The page's replies to requests and picks are printed to the console, so the output
            // is captured. The original stdout is restored before the assertions run.
            var output = new StringWriter();
            Console.SetOut(output);
            // Both media resources are granted while the launch page is shown.
            host.Do($"request {PermissionRequest.ResourceVideoCapture} {PermissionRequest.ResourceAudioCapture}");
            host.Do("pick");
            host.Do("pick /tmp/photo.png");
            host.Do("open " + _server.Add("/page", "<html>page</html>"));
            // The same request after moving to another page is denied, which the output's last
            // line shows.
            host.Do($"request {PermissionRequest.ResourceVideoCapture}");
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            var chooser = AndroidDevice.StartedActivities.Last();
            // The file chooser is started as a GET_CONTENT chooser limited to images.
            Assert.Equal("chooser \"File Chooser\": android.intent.action.GET_CONTENT  image/*", chooser.ToString());
            Assert.Contains("granted: android.webkit.resource.VIDEO_CAPTURE, android.webkit.resource.AUDIO_CAPTURE", output.ToString());
            Assert.Contains("page got: nothing", output.ToString());
            Assert.Contains("page got: file:///tmp/photo.png", output.ToString());
            Assert.EndsWith("page request denied" + Environment.NewLine, output.ToString());
        }

        [Fact]
        public void PlatformServiceShowsToastsAndClosesTheApp()
        {
            var host = StartWithPortal();
            var platform = DependencyService.Get<IPlatformService>();

            // The main view controller is the running activity itself.
            Assert.Same(host.Activity, platform.GetMainViewController());
            platform.ShowToastNotification("Saved.", true);
            // Waits for the main thread to go idle, so the toast has been shown before it is read.
            AndroidDevice.WaitIdle();
            Assert.Equal("Saved.", AndroidDevice.Toasts.Last());
            Assert.Contains("removeAttribute('target')", platform.GetRemoveTargetAttrFromLinksJs());

            platform.CloseApp();
            Assert.True(host.Activity.IsFinishing);
        }
    }
}
