/*
 * Web view client that takes over every URL navigation and reports page progress to the Forms
 * CookieWebView. Phone links go to the system launcher, and URLs the download service recognises
 * as PDF requests are downloaded on a background task behind a loading indicator. Plain http or
 * https URLs are loaded back into the same view. Page start and finish raise the CookieWebView
 * navigation events; at finish the cookies that Android's CookieManager holds for the URL are
 * parsed into a CookieCollection. Load errors are forwarded to the element unless their
 * description mentions a cache miss.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Webkit;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.Download;
using Xamarin.Infrastructure.Services.Loading;
using Xamarin.Infrastructure.Services.Texts;
using Xamarin.Infrastructure.Widgets.CookieWebView;

namespace Xamarin.Infrastructure.WebViewApp.Android
{
    class CookieWebViewClient : WebViewClient
    {
        #region Fields

        private readonly CookieWebView _cookieWebView;
        private readonly IDownloadService _downloadService;
        private readonly ILoadingIndicator _loadingIndicator;
        #endregion

        #region Constructors

        /// <summary>
        /// Services are resolved from the Forms DependencyService each time a client is built, so
        /// they must be registered before the renderer attaches it.
        /// </summary>
        internal CookieWebViewClient(CookieWebView cookieWebView)
        {
            _downloadService = DependencyService.Get<IDownloadService>();
            _loadingIndicator = DependencyService.Get<ILoadingIndicator>();
			_cookieWebView = cookieWebView;
        }

        #endregion

        #region Methods

        [Obsolete("We need this for Android <= 6.0")]
        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
        {
            OverrideUrlLoading(view, url);

            // Returning true stops WebView from loading the URL itself; OverrideUrlLoading alone
            // decides what happens.
            return true;
        }

        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, IWebResourceRequest request)
        {
            var url = request.Url?.ToString();

            OverrideUrlLoading(view, url);

            return true;
        }

        /// <summary>
        /// A URL whose scheme matches none of the branches below is dropped without any effect.
        /// </summary>
        private void OverrideUrlLoading(global::Android.Webkit.WebView view, string url)
        {
            if (string.IsNullOrEmpty(url))
                return;

            if (url.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
            {
                // The launcher task is not awaited, so this callback returns at once.
                Launcher.OpenAsync(new Uri(url));
            }
            else if (_downloadService.IsDownloadPdfFileRequest(url))
            {
                // Show Loading Indicator if we can
                _loadingIndicator.ShowLoader(LoaderTexts.Downloading);
                // The download runs on a thread-pool task and is not awaited, keeping the WebView
                // callback short.
                Task.Run(() => _downloadService.SaveAndOpenPdfFile(url));
            }
            else
            {
                if (url.StartsWith("http:", StringComparison.OrdinalIgnoreCase) ||
                    url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
                {
					// Loading the URL explicitly keeps ordinary links inside this view.
					view?.LoadUrl(url);
                }
            }
        }

		public override WebResourceResponse ShouldInterceptRequest(global::Android.Webkit.WebView view, IWebResourceRequest request)
		{
			return base.ShouldInterceptRequest(view, request);
		}

		/// <summary>
		/// Notify the hosting web view that navigation to a new page has started.
		/// </summary>
		public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Bitmap favicon)
		{
			Console.WriteLine($"=== OnPageStarted: {url} ===");
			base.OnPageStarted(view, url, favicon);

			_cookieWebView.OnNavigating(new CookieNavigationEventArgs
			{
				Url = url
			});
		}

		/// <summary>
		/// Notify the hosting web view that navigation to a new page has finished.
		/// Also give it a collection of cookies for the new page.
		/// </summary>
		public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
		{
            Console.WriteLine($"=== OnPageFinished: {url} ===");
            // Attempt to get content cookies
            string cookieString = CookieManager.Instance?.GetCookie(url);

            var cookies = new CookieCollection();

            try
            {
                if (cookieString != null)
                {
                    string[] parts = cookieString.Split(';');
                    foreach (string part in parts)
                    {
                        try
                        {
                            // For " lang=en" the trimmed part splits into name "lang" and value
                            // "en". A name containing a colon is cut at its first colon, so
                            // "x:lang=en" gives name "x". A part without "=" makes values[1]
                            // throw; the inner catch logs it and parsing goes on with the next
                            // part.
                            string[] values = part.Trim().Split('=');
                            if (values[0].Contains(":", StringComparison.OrdinalIgnoreCase))
                            {
                                values[0] = values[0].Substring(0, values[0].IndexOf(":", StringComparison.Ordinal));
                            }
                            cookies.Add(new Cookie { Name = values[0], Value = values[1] });
                        }
                        catch (System.Exception ex)
                        {
                            Crashes.TrackError(ex);
                            Console.WriteLine($"=== Invalid Cookie === {Environment.NewLine} {ex.Message}");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine($"=== Error on parsing cookies: {ex.Message} ===");
                Crashes.TrackError(ex);
            }

            // OnNavigated is raised even after a parsing failure, with whatever cookies were
            // collected, possibly none.
            _cookieWebView.OnNavigated(new CookieNavigatedEventArgs
			{
				Cookies = cookies,
				Url = url
			});

			base.OnPageFinished(view, url);
		}

		public override void OnReceivedError(global::Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
		{
            // A description containing CACHE_MISS is neither reported to the element nor passed to
            // the base class.
            if(!string.IsNullOrEmpty(error.Description) && error.Description.Contains("CACHE_MISS", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

			_cookieWebView.OnNavigationError(error.Description);
			base.OnReceivedError(view, request, error);
		}

		public override void OnReceivedHttpError(global::Android.Webkit.WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
		{
			base.OnReceivedHttpError(view, request, errorResponse);
		}

		#endregion
	}
}
