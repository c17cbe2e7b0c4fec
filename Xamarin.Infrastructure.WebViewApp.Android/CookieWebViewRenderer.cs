/*
 * Android renderer for the Forms CookieWebView, registered through ExportRenderer. When attached
 * to an element it installs three things: the cookie-aware web view client, the chrome client for
 * permissions and uploads, and a JavaScript bridge. It also subscribes to the element's NavigateTo
 * event and the native Download event, then applies the web settings. Element changes and Dispose
 * remove those subscriptions again. Downloads are split by URL: blob URLs are turned into a script
 * run inside the page, and any other URL goes to the download service on a background task.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Infrastructure.Services.Download;
using Xamarin.Infrastructure.Services.Loading;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.Services.Texts;
using Xamarin.Infrastructure.Widgets.CookieWebView;
using Environment = System.Environment;

[assembly: ExportRenderer(typeof(CookieWebView), typeof(Xamarin.Infrastructure.WebViewApp.Android.CookieWebViewRenderer))]

namespace Xamarin.Infrastructure.WebViewApp.Android
{
    public class CookieWebViewRenderer : WebViewRenderer
    {
        #region Fields

        private readonly IPlatformService _platformService;
        private readonly IDownloadService _downloadService;
        private readonly ILoadingIndicator _loadingIndicator;
        /// <summary>
        /// Name under which the bridge object is injected into the page's window, so scripts call
        /// for example window.CSharp.StoreAppCredentials(...).
        /// </summary>
        private const string JavascriptInterfaceName = "CSharp";
        /// <summary>
        /// Holds the exact delegate added to NavigateTo so it can be removed later; a new lambda
        /// would not unsubscribe.
        /// </summary>
        private EventHandler<string> _navigateTo;
        #endregion

        #region Constructors

        public CookieWebViewRenderer(Context context) : base(context)
        {
            _platformService = DependencyService.Get<IPlatformService>();
            _downloadService = DependencyService.Get<IDownloadService>();
            _loadingIndicator = DependencyService.Get<ILoadingIndicator>();
        }

        #endregion

        #region Methods

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            // The base call sets up Control, which the blocks below rely on.
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // Removing the bridge and handlers here, before they are added again below, leaves
                // one of each on Control when elements are swapped.
                Control.RemoveJavascriptInterface(JavascriptInterfaceName);
                Control.Download -= Control_Download;
                ((CookieWebView)e.OldElement).NavigateTo -= _navigateTo;
            }

            if (e.NewElement != null)
            {
                // Each element gets fresh client instances bound to it, replacing any earlier
                // ones.
                Control.SetWebViewClient(new CookieWebViewClient(CookieWebView));
                Control.SetWebChromeClient(new AllowAllWebChromeClient(_platformService, CookieWebView));
                Control.AddJavascriptInterface(new JavascriptInterface(), JavascriptInterfaceName);

                CookieWebView.NavigateTo += _navigateTo = (sender, url) =>
                {
                    // Posting to the main looper makes LoadUrl run on the UI thread whichever
                    // thread raised NavigateTo.
                    using (var handler = new Handler(Looper.MainLooper))
                    {
                        handler.Post(() =>
                        {
                            Control.LoadUrl(url);
                        });
                    }
                };
                Control.Download += Control_Download;
                // Hardware layers are used from KitKat on, software layers below it.
                Control.SetLayerType(Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat
                    ? LayerType.Hardware
                    : LayerType.Software, null);

                SetWebSettings(Control.Settings);
            }
        }

        private void SetWebSettings(WebSettings settings)
        {
            if (settings == null) return;
            settings.JavaScriptEnabled = true;
            settings.UseWideViewPort = true;
            settings.LoadWithOverviewMode = true;
            settings.DomStorageEnabled = true;
            // Media may start playing without a tap.
            settings.MediaPlaybackRequiresUserGesture = false;
            // File URLs can be loaded, but scripts on file pages may not read other files or other
            // origins.
            settings.AllowFileAccess = true;
            settings.AllowFileAccessFromFileURLs = false;
            settings.AllowUniversalAccessFromFileURLs = false;
            settings.SetRenderPriority(WebSettings.RenderPriority.High);
        }

        private void Control_Download(object sender, DownloadEventArgs e)
        {
            // Show Loading Indicator if we can
            _loadingIndicator.ShowLoader(LoaderTexts.Downloading);

            // A blob URL lives only inside the page, so the native side does not fetch it. The
            // download service builds a script for it, which is run in the page by loading it
            // through LoadUrl.
            if (!string.IsNullOrEmpty(e.Url) && e.Url.StartsWith("blob", StringComparison.OrdinalIgnoreCase))
            {
                // This request comes when user taps on Download button generated in HTML.
                Task.Run(async () =>
                {
                    // WebView has to be used from the main thread, so the work is marshalled back
                    // there; the outer task only releases the Download callback.
                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        try
                        {
                            var mimetype = e.Mimetype;
                            if (string.IsNullOrEmpty(mimetype))
                                mimetype = _downloadService.DefaultMimeType;
                            var view = sender as global::Android.Webkit.WebView;
                            var fileName = URLUtil.GuessFileName(e.Url, e.ContentDisposition, mimetype);
                            var downloadFileName = _downloadService.GetFileName(view?.OriginalUrl, fileName, mimetype);
                            var javaScript = _downloadService.GetBlobDownloadJavascriptString(e.Url, downloadFileName, mimetype);
                            Control.LoadUrl(javaScript);
                        }
                        catch (Exception)
                        {
                            // This method hides the loader only on failure, together with an error
                            // toast.
                            _loadingIndicator.HideLoader();
                            _platformService.ShowToastNotification(DownloadTexts.FileDownloadErrorMessage, false);
                        }
                    });

                });
            }
            else
            {
                // This request comes when user taps on Download link generated in HTML.
                Task.Run(() =>
                {
                    try
                    {
                        // Every URL that is not a blob, whatever its type, goes through
                        // SaveAndOpenPdfFile.
                        _downloadService.SaveAndOpenPdfFile(e.Url);
                    }
                    catch (Exception ex)
                    {
                        _loadingIndicator.HideLoader();
                        _platformService.ShowToastNotification(DownloadTexts.FileDownloadErrorMessage, false);
                        Crashes.TrackError(ex);
                    }
                });
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the element as a cookie web view.
        /// </summary>
        public CookieWebView CookieWebView => Element as CookieWebView;

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (Control != null)
            {
                // Mirrors the removals in OnElementChanged, so neither the control nor the element
                // calls into a disposed renderer.
                Control.Download -= Control_Download;
            }
            if (CookieWebView != null)
            {
                CookieWebView.NavigateTo -= _navigateTo;
            }
            base.Dispose(disposing);
        }
    }
}
