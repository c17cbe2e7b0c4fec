/*
 * Base for Android platform services, giving zero padding plus helpers that subclasses call to
 * close the app or show a toast. CloseAppImpl finishes the given activity and those below it in
 * its task, and does nothing for a null context.
 */
namespace Xamarin.Infrastructure.WebViewApp.Android.Services
{
    using Xamarin.Forms;
    using Xamarin.Infrastructure.Services.Platform;
    using Toast = global::Android.Widget.Toast;    
    using Xamarin.Forms.Platform.Android;
    using global::Android.OS;

    public abstract class AndroidPlatformService : PlatformServiceBase
    {
        public override Thickness Padding => new Thickness(0);

        protected void CloseAppImpl(FormsAppCompatActivity context)
        {
            context?.FinishAffinity();
        }

        /// <summary>
        /// Posts the toast to the main looper, so it can be called from any thread; isLengthShort
        /// false gives a long toast.
        /// </summary>
        protected void ShowToast(FormsAppCompatActivity context, string text, bool isLengthShort = false)
        {
            var looper = Looper.MainLooper;
            if (looper == null)
            {
                return;
            }

            using (var handler = new Handler(looper))
            {
                var runnable = new Java.Lang.Runnable(() =>
                {
                    var duration = isLengthShort ? global::Android.Widget.ToastLength.Short : global::Android.Widget.ToastLength.Long;
                    Toast.MakeText(context, text, duration)?.Show();
                });
                handler.Post(runnable);
            }
        }
    }
}
