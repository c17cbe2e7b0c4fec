using Android.App;
using Android.Content;
using Android.Webkit;
using Xamarin.Infrastructure.Services.Platform;

namespace Xamarin.Infrastructure.WebViewApp.Android
{
    class AllowAllWebChromeClient : WebChromeClient
    {
        #region Fields

        private readonly MainActivityBase _mainActivity;
        private const int FileChooser = 1;
        private IValueCallback _message;

        #endregion

        #region Constructor

        public AllowAllWebChromeClient(IPlatformService platformService)
        {
            _mainActivity = (MainActivityBase)platformService.GetMainViewController();
        }

        #endregion

        #region Public Methods


        public override void OnPermissionRequest(PermissionRequest request)
        {
            // Grant permissions for cam
            var requestedResources = request.GetResources();
            request.Grant(requestedResources);
        }

        public override bool OnShowFileChooser(global::Android.Webkit.WebView webView, IValueCallback filePathCallback,
            FileChooserParams fileChooserParams)
        {
            _message = filePathCallback;
            var intent = fileChooserParams.CreateIntent();
            if (intent == null)
            {
                return false;
            }
            intent.AddCategory(Intent.CategoryOpenable);
            intent.SetType("image/*");
            _mainActivity.StartActivity(Intent.CreateChooser(intent, "File Chooser"), FileChooser, OnActivityResult);
            return true;
        }

        private void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (data != null && requestCode == FileChooser)
            {
                if (null != _message)
                {
                    var result = FileChooserParams.ParseResult((int)resultCode, data);
                    _message.OnReceiveValue(result);
                    _message = null;
                }
            }
        }

        public override bool OnConsoleMessage(ConsoleMessage consoleMessage)
        {
            var sourceId = consoleMessage.SourceId();
            var message = consoleMessage.Message();
            var messageLevel = consoleMessage.InvokeMessageLevel();

            return base.OnConsoleMessage(consoleMessage);
        }
        #endregion
    }
}
