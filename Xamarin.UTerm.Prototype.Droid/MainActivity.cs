/*
 * Android entry activity that sets up the Forms app in a strict order inside OnCreate. Before
 * Forms initialises it registers platform services in the DependencyService, and it starts App
 * Center and OneSignal with keys read from the manifest metadata. It then loads the shared App and
 * sets the status bar colour. On API 23 and above it also asks for location permission. Permission
 * results go to both the PermissionsHandler and Xamarin.Essentials. On teardown it releases the
 * barcode scanner and logs an analytics stop event.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.App;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Platform = Xamarin.Essentials.Platform;

using Xamarin.UTerm.Prototype.Settings;
using Xamarin.Infrastructure.WebViewApp;
using Xamarin.Infrastructure.WebViewApp.Android;
using Xamarin.Infrastructure.WebViewApp.Android.Services;
using Xamarin.Infrastructure.Services.Credentials;
using Xamarin.Infrastructure.Services.Download;
using Xamarin.Infrastructure.Services.Loading;
using Xamarin.Infrastructure.Services.Platform;
using XHUD;
using Android;
using AndroidX.Core.Content;
using Xamarin.Forms.Platform.Android;
using ZXing.Mobile;
using ZXing.Net.Mobile.Android;
using ZXing.Net.Mobile.Forms.Android;
using Xamarin.Infrastructure.Services.BarcodeScanner;

namespace Xamarin.UTerm.Prototype.Droid
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges keeps the activity from being
    /// recreated on rotation, so the loaded Forms app survives.
    /// </summary>
    [Activity(Label = "Shop Terminal",
              Icon = "@mipmap/ic_launcher",
              RoundIcon = "@mipmap/ic_launcher",
              Theme = "@style/MainTheme.Splash",
              MainLauncher = true,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]

    public class MainActivity : MainActivityBase
    {
        /// <summary>
        /// Set at the very start of OnCreate so static callers can reach the activity during the
        /// rest of startup.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        #region Initialization
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Instance = this;

            // Forms reads these layout resources during base.OnCreate, so they must be assigned
            // before that call.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            Window?.AddFlags(WindowManagerFlags.KeepScreenOn);
            DeleteServiceWorkerDirectories();

            // Initialize Xamarin Dependency Injections
            DependencyService.Register<IPlatformService, UTermAndroidPlatformService>();
            DependencyService.Register<IDownloadService, AndroidDownloadService>();
            DependencyService.Register<ILoadingIndicator, AndroidLoadingIndicator>();
            DependencyService.Register<ILoginCredentialsService, LoginCredentialsService>();
            DependencyService.Register<IBarcodeScannerService, BarcodeScannerService>();

            // Replaces the splash theme from the Activity attribute with the main theme before the
            // window is built.
            SetTheme(Resource.Style.MainTheme);

            base.OnCreate(savedInstanceState);
            Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            MobileBarcodeScanner.Initialize(Application);

            HUD.MyActivity = this;

            // Initialize Crash & OneSignal Push Notification Services
            InitCrashAndOneSignalServices();

            // Every DependencyService registration and platform Init call above runs before this,
            // so App can resolve services when it is constructed.
            LoadApplication(new App());

            try
            {
                // API 23 and newer get a white status bar and older versions a black one. Any
                // failure here is swallowed so it cannot stop startup.
                var statusBarColor = Build.VERSION.SdkInt >= BuildVersionCodes.M ? Color.White : Color.Black;
                if (Platform.CurrentActivity.Window != null)
                {
                    Platform.CurrentActivity.Window.SetStatusBarColor(statusBarColor.ToAndroid());
                }
            }
            catch (Exception)
            {
            }

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Runs only on API 23 and newer. The results come back through
                // OnRequestPermissionsResult.
                ActivityCompat.RequestPermissions(this, new[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation }, 105);
            }
        }

        /// <summary>
        /// If there is no package name, this returns before either service is set up. App Center
        /// starts only when its key is present. OneSignal is always called but returns at once on
        /// an empty key. Each service has its own try block, so a failure in App Center does not
        /// stop OneSignal from starting.
        /// </summary>
        private void InitCrashAndOneSignalServices()
        {
            try
            {                
                string appCenterApiKey = null;
                string oneSignalApiKey = null;
                var packageName = PackageName;

                if (string.IsNullOrEmpty(packageName))
                {
                    return;
                }

                // Both API keys come from the application's manifest metadata. Missing entries
                // leave the keys null.
                var info = PackageManager?.GetApplicationInfo(
                    packageName, PackageInfoFlags.MetaData);

                if (info?.MetaData != null)
                {
                    appCenterApiKey = info.MetaData.GetString("com.appcenter.ApiKey");
                    oneSignalApiKey = info.MetaData.GetString("com.onesignal.ApiKey");
                }

                if (!string.IsNullOrEmpty(appCenterApiKey))
                {
                    // App Center
                    try
                    {
                        AppCenter.Start(appCenterApiKey, typeof(Analytics), typeof(Crashes));
                    }
                    catch (Exception)
                    {
                    }
                }

                // OneSignal
                try
                {
                    InitOneSignalPushNotifications(oneSignalApiKey);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        private void InitOneSignalPushNotifications(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                return;
            }

            // Logs verbosely to logcat but shows no visual log alerts.
            OneSignal.Current.SetLogLevel(LOG_LEVEL.VERBOSE, LOG_LEVEL.NONE);
            OneSignal.Current.SetRequiresUserPrivacyConsent(false);
            OneSignal.Current.StartInit(apiKey)
                        .InFocusDisplaying(OSInFocusDisplayOption.None)
                        .HandleNotificationOpened(result => 
                        {
                            // Navigation waits two seconds, and returning false makes the timer
                            // fire only once. Example: with a LaunchUrl of "base", the page goes
                            // to "base/notifications". Nothing happens if the main page is not a
                            // WebViewPage or if no launch URL is configured.
                            Device.StartTimer(TimeSpan.FromSeconds(2), () => 
                            {
                                try
                                {
                                    var webViewPage = Xamarin.Forms.Application.Current.MainPage as WebViewPage;

                                    if (webViewPage != null)
                                    {
                                        string launchUrl = DependencyService.Get<IAppSettings>()?.LaunchUrl;

                                        if (!string.IsNullOrEmpty(launchUrl))
                                        {
                                            webViewPage?.NavigateToNotificationsPage(launchUrl + "/notifications");
                                        }
                                    }

                                    return false;
                                }
                                catch (Exception)
                                {
                                    return false;
                                }
                            });
                        })
                        .EndInit();
        }
        #endregion

        #region Callbacks
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results are passed to both handlers so each library can complete its own pending
            // permission requests.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnDestroy()
        {
            try
            {
                MobileBarcodeScanner.Uninitialize(Application);
            }
            catch (Exception)
            {
            }

            base.OnDestroy();

            // The stop event is sent on the thread pool after base.OnDestroy returns, so it does
            // not hold up teardown. It is tracked only when Analytics is enabled.
            Task.Run(async () =>
            {
                if (await Analytics.IsEnabledAsync())
                {
                    Analytics.TrackEvent("App.Stop");
                }
            });
        }
        #endregion
    }
}
