/*
 * Sends each platform action (closing the app, toasts, the main view controller) to the
 * AndroidPlatformService helpers, passing MainActivity.Instance, so every call acts on whichever
 * activity that property holds at the time.
 */
using Xamarin.Infrastructure.WebViewApp.Android.Services;

namespace Xamarin.UTerm.Prototype.Droid
{
    /// <summary>
    /// Platform service of this app: acts on the running MainActivity.
    /// </summary>
    public class UTermAndroidPlatformService : AndroidPlatformService
    {
        public override void CloseApp()
        {
            CloseAppImpl(MainActivity.Instance);
        }

        public override object GetMainViewController()
        {
            return MainActivity.Instance;
        }

        public override void ShowToastNotification(string text, bool displayTimeShort)
        {
            ShowToast(MainActivity.Instance, text, displayTimeShort);
        }
    }
}
