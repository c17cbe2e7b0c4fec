// Stand-ins for outside services and libraries the app starts: ZXing.Net.Mobile (the camera: it
// decodes the picture put in front of the device's camera with ZXing.Net), OneSignal (push: init,
// external user id, a notification the host opens), App Center (analytics and crashes, recorded)
// and AndHUD's XHUD (the overlay's state).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Com.OneSignal.Abstractions;
using Stubs;
using ZXing;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Core
{
    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);
}

namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
        public bool? AutoRotate { get; set; }
        public bool? UseFrontCameraIfAvailable { get; set; }
        public bool? TryHarder { get; set; }
        public ZXing.Net.Mobile.Core.CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }

    public class MobileBarcodeScanner
    {
        public static bool Initialized { get; private set; }

        public string CancelButtonText { get; set; }
        public string BottomText { get; set; }
        public string TopText { get; set; }
        public string CameraUnsupportedMessage { get; set; }
        public Action ScannerLoaded { get; set; }

        /// <summary>The resolution the camera ran at in the last scan.</summary>
        public static CameraResolution LastResolution { get; private set; }

        public static void Initialize(Application application) => Initialized = true;

        public static void Uninitialize(Application application) => Initialized = false;

        /// <summary>Opens the camera, then reads the picture in front of it; null when nothing is read.</summary>
        public Task<Result> Scan(Context context, MobileBarcodeScanningOptions options)
        {
            var resolutions = AndroidDevice.CameraResolutions.Select(r => new CameraResolution { Width = r.Width, Height = r.Height }).ToList();
            LastResolution = options.CameraResolutionSelector?.Invoke(resolutions) ?? resolutions.Last();
            ScannerLoaded?.Invoke();
            return Task.Run(() =>
            {
                if (AndroidDevice.CameraPicture is not { } picture)
                    return null;
                // Reads one still picture once and returns, whereas ZXing.Net.Mobile shows the
                // camera view and keeps reading frames until a code is found or the user cancels;
                // UseFrontCameraIfAvailable and the scanner's texts have no effect here.
                var reader = new BarcodeReaderGeneric
                {
                    AutoRotate = options.AutoRotate ?? false,
                    Options = { PossibleFormats = options.PossibleFormats, TryHarder = options.TryHarder ?? false },
                };
                return reader.Decode(new PlanarYUVLuminanceSource(picture.Pixels, picture.Width, picture.Height, 0, 0, picture.Width, picture.Height, false));
            });
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        /// <summary>The stand-in scanner asks for no permission of its own, so there is nothing to complete.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        /// <summary>Registers the scanner's Forms views, which nothing draws here.</summary>
        public static void Init()
        {
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public enum LOG_LEVEL
    {
        NONE,
        FATAL,
        ERROR,
        WARN,
        INFO,
        DEBUG,
        VERBOSE,
    }

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification,
    }

    public class OSNotificationOpenedResult
    {
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; private set; } = new OneSignal();

        internal static void Reset() => Current = new OneSignal();

        public string AppId { get; private set; }
        public bool Started { get; private set; }
        public string ExternalUserId { get; private set; }
        public OSInFocusDisplayOption InFocusDisplayOption { get; private set; }
        private Action<OSNotificationOpenedResult> _opened;

        public void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
        {
        }

        /// <summary>
        /// Ignored here: in OneSignal, requiring consent keeps the SDK from starting or sending
        /// data until consent is given, while this stub starts at EndInit regardless.
        /// </summary>
        public void SetRequiresUserPrivacyConsent(bool required)
        {
        }

        public Builder StartInit(string appId) => new Builder(this, appId);

        public void SetExternalUserId(string externalId) => ExternalUserId = externalId;

        /// <summary>The user taps a notification of this app.</summary>
        public void OpenNotification()
        {
            if (Started)
                _opened?.Invoke(new OSNotificationOpenedResult());
        }

        public class Builder
        {
            private readonly OneSignal _oneSignal;
            private readonly string _appId;
            private Action<OSNotificationOpenedResult> _opened;
            private OSInFocusDisplayOption _display;

            internal Builder(OneSignal oneSignal, string appId)
            {
                _oneSignal = oneSignal;
                _appId = appId;
            }

            public Builder InFocusDisplaying(OSInFocusDisplayOption display) { _display = display; return this; }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) { _opened = handler; return this; }

            public void EndInit()
            {
                _oneSignal.AppId = _appId;
                _oneSignal.InFocusDisplayOption = _display;
                _oneSignal._opened = _opened;
                _oneSignal.Started = true;
            }
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string AppSecret { get; private set; }
        internal static Type[] Services { get; private set; } = new Type[0];

        internal static void Reset()
        {
            AppSecret = null;
            Services = new Type[0];
            Analytics.Analytics.Events.Clear();
            Crashes.Crashes.Errors.Clear();
        }

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>The events sent, in order.</summary>
        public static List<string> Events { get; } = new List<string>();

        public static Task<bool> IsEnabledAsync() => Task.FromResult(AppCenter.Services.Contains(typeof(Analytics)));

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            // Only the event name is kept; the properties are dropped rather than sent with the
            // event as App Center does.
            if (AppCenter.Services.Contains(typeof(Analytics)))
                lock (Events)
                    Events.Add(name);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>The errors the app reported.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            // Recorded whether or not Crashes was passed to AppCenter.Start, unlike App Center,
            // where an unstarted Crashes service drops the report; the properties are dropped.
            lock (Errors)
                Errors.Add(exception);
        }
    }
}

namespace XHUD
{
    public enum MaskType
    {
        None = 1,
        Clear,
        Black,
        Gradient,
    }

    public static class HUD
    {
        public static Activity MyActivity { get; set; }

        /// <summary>The overlay's message while it shows, else null.</summary>
        public static string Message { get; private set; }

        internal static void Reset() => Message = null;

        /// <summary>
        /// Nothing is drawn: only the message is kept, and progress and maskType are ignored.
        /// </summary>
        public static void Show(string message, int progress = -1, MaskType maskType = MaskType.None) => Message = message;

        public static void Dismiss() => Message = null;
    }
}
