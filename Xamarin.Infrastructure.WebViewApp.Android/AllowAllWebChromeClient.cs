/*
 * Chrome client for the app's Android web view that handles media permission requests and file
 * uploads from pages. A permission request is granted only when the requesting origin has the same
 * scheme, host and port as the CookieWebView's URL source; any other request is denied. File
 * choosers are started through the main activity. The page's callback waits in a field until the
 * activity result arrives and is passed to it.
 */
using Android.App;
using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.Widgets.CookieWebView;

namespace Xamarin.Infrastructure.WebViewApp.Android
{
    class AllowAllWebChromeClient : WebChromeClient
    {
        #region Fields

        private readonly MainActivityBase _mainActivity;
        private readonly CookieWebView _cookieWebView;
        private const int FileChooser = 1;
        private IValueCallback _filePathCallback;

        #endregion

        #region Constructor

        public AllowAllWebChromeClient(IPlatformService platformService, CookieWebView cookieWebView)
        {
            // The platform service has to return a MainActivityBase here, or the cast throws. The
            // activity is what starts the chooser with a result callback.
            _mainActivity = (MainActivityBase)platformService.GetMainViewController();
            _cookieWebView = cookieWebView;
        }

        #endregion

        #region Public Methods


        public override void OnPermissionRequest(PermissionRequest request)
        {
            // Grant permissions for cam, only to pages from the origin of the web view's own source
            var sourceUrl = (_cookieWebView?.Source as UrlWebViewSource)?.Url;
            if (string.IsNullOrEmpty(sourceUrl) || request.Origin == null ||
                new System.Uri(sourceUrl).GetLeftPart(System.UriPartial.Authority) != new System.Uri(request.Origin.ToString()).GetLeftPart(System.UriPartial.Authority))
            {
                request.Deny();
                return;
            }
            request.Grant(request.GetResources());
        }

        public override bool OnShowFileChooser(global::Android.Webkit.WebView webView, IValueCallback filePathCallback,
            FileChooserParams fileChooserParams)
        {
            // The callback is stored before the null-intent check. Returning false tells WebView
            // this client will not invoke the callback.
            _filePathCallback = filePathCallback;
            var intent = fileChooserParams.CreateIntent();
            if (intent == null)
            {
                return false;
            }
            intent.AddCategory(Intent.CategoryOpenable);
            // The chooser is narrowed to openable image files, whatever the page's input asked
            // for.
            intent.SetType("image/*");
            _mainActivity.StartActivity(Intent.CreateChooser(intent, "File Chooser"), FileChooser, OnActivityResult);
            return true;
        }

        private void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A cancelled chooser has no data; the page is still answered (with null) so its input
            // is released.
            if (requestCode == FileChooser)
            {
                if (null != _filePathCallback)
                {
                    // ParseResult turns the result code and intent into the URI array the page
                    // expects. Clearing the field afterwards means each stored callback is
                    // answered once.
                    var result = FileChooserParams.ParseResult((int)resultCode, data);
                    _filePathCallback.OnReceiveValue(result);
                    _filePathCallback = null;
                }
            }
        }

        public override bool OnConsoleMessage(ConsoleMessage consoleMessage)
        {
            return base.OnConsoleMessage(consoleMessage);
        }
        #endregion
    }
}
