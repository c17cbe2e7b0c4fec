using System;
using System.Net;

namespace Xamarin.Infrastructure.Widgets.CookieWebView
{
    public class CookieNavigationEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// The loaded page's URL with the cookies the platform holds for it.
    /// </summary>
    public class CookieNavigatedEventArgs : CookieNavigationEventArgs
    {
        public CookieCollection Cookies { get; set; }
    }
}
