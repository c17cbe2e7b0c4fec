/*
 * Gives a Forms Android activity two helpers: one deletes WebView service worker directories under
 * the app data folder, and one hands a single activity result to a callback supplied by the
 * caller. StartActivity stores one callback and launches the intent. OnActivityResult calls that
 * callback once and then clears it, so a second StartActivity before a result arrives replaces the
 * first callback.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Infrastructure.WebViewApp.Android {
    public abstract class MainActivityBase : FormsAppCompatActivity {
        Action<int, Result, Intent> _resultCallback;

        protected void DeleteServiceWorkerDirectories() {
            try {
                // Context.DataDir exists only from API 24 (N), so older versions read the path
                // from ApplicationInfo.
                var appDataDir = Build.VERSION.SdkInt >= BuildVersionCodes.N
                    ? ApplicationContext?.DataDir?.AbsolutePath
                    : ApplicationContext?.ApplicationInfo?.DataDir;

                if (string.IsNullOrEmpty(appDataDir)) {
                    return;
                }

                // Finds directories whose names contain "Service Worker" at any depth under
                // app_webview; if app_webview is missing, the exception goes to the catch below.
                var directories = Directory.GetDirectories(Path.Combine(appDataDir, "app_webview"), "*Service Worker*", SearchOption.AllDirectories);
                if (!directories.Any()) {
                    return;
                }

                foreach (var directory in directories) {
                    if (Directory.Exists(directory)) {
                        Directory.Delete(directory, true);
                    }
                }
            } catch (Exception ex) {
                // Failures are reported to App Center and not rethrown.
                Crashes.TrackError(ex);
            }
        }

        public void StartActivity(Intent intent, int requestCode, Action<int, Result, Intent> resultCallback) {
            _resultCallback = resultCallback;
            StartActivityForResult(intent, requestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            if (_resultCallback != null) {
                _resultCallback(requestCode, resultCode, data);
                _resultCallback = null;
            }
        }
    }
}
