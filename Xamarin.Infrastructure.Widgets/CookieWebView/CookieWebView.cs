using System;
using Xamarin.Forms;

namespace Xamarin.Infrastructure.Widgets.CookieWebView
{
    /// <summary>
    /// A web view whose platform renderer reports navigation with the page's cookies; the shared
    /// page asks it to load a URL through NavigateTo.
    /// </summary>
    public class CookieWebView : WebView
    {
        /// <summary>
        /// Raised with the URL the renderer should load.
        /// </summary>
        public event EventHandler<string> NavigateTo;

        public new event EventHandler<CookieNavigationEventArgs> Navigating;

        public new event EventHandler<CookieNavigatedEventArgs> Navigated;

        /// <summary>
        /// Raised with the error's description when a page fails to load.
        /// </summary>
        public event EventHandler<string> NavigationError;

        public void OnNavigateTo(string url)
        {
            NavigateTo?.Invoke(this, url);
        }

        public void OnNavigating(CookieNavigationEventArgs args)
        {
            Navigating?.Invoke(this, args);
        }

        public void OnNavigated(CookieNavigatedEventArgs args)
        {
            Navigated?.Invoke(this, args);
        }

        public void OnNavigationError(string error)
        {
            NavigationError?.Invoke(this, error);
        }
    }
}
