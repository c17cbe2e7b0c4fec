/*
 * Shows and hides an XHUD spinner with a black mask, only above Android 8.1 (O_MR1); on older
 * versions both calls do nothing. Both methods post their work to the main thread and ignore any
 * exception thrown while doing so.
 */
using System;

namespace Xamarin.Infrastructure.WebViewApp.Android.Services
{
    using Xamarin.Essentials;
    using Xamarin.Infrastructure.Services.Loading;

    public class AndroidLoadingIndicator : ILoadingIndicator
    {
        public void ShowLoader(string message)
        {
            try
            {
                if (global::Android.OS.Build.VERSION.SdkInt > global::Android.OS.BuildVersionCodes.O_MR1)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // The message is shown with a black mask behind it.
                        XHUD.HUD.Show(message, -1, XHUD.MaskType.Black);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        public void HideLoader()
        {
            try
            {
                if (global::Android.OS.Build.VERSION.SdkInt > global::Android.OS.BuildVersionCodes.O_MR1)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        XHUD.HUD.Dismiss();
                    });
                }
            }
            catch (Exception) 
            {
            }
        }
    }
}
