// Stand-in for an Android device and its system: the main looper thread, the device's folders,
// the app's manifest (package name, meta-data), permission answers, toasts, started intents,
// dialogs, the camera and the broadcasts the system sends. The host (example/, tests/) reads
// and sets this state; the app only sees it through the Android API stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Stubs
{
    public static class AndroidDevice
    {
        private static int _pending;

        static AndroidDevice() => Reset();

        /// <summary>The device's storage; app data, external files and public folders lie under it.</summary>
        public static string Folder { get; private set; }
        public static string PackageName { get; private set; }
        public static Bundle MetaData { get; private set; }
        public static List<string> Toasts { get; private set; }
        public static List<Intent> StartedActivities { get; private set; }
        public static List<(string[] Permissions, int RequestCode)> PermissionRequests { get; private set; }
        /// <summary>The state of each permission on the device: true granted, false denied.</summary>
        public static Dictionary<string, bool> PermissionStates { get; private set; }
        /// <summary>What the user answers when asked for a permission; a permission not listed is granted.</summary>
        public static Dictionary<string, bool> PermissionAnswers { get; private set; }
        public static List<string> Dialogs { get; private set; }
        /// <summary>The user's answer to the next dialog (accept or cancel).</summary>
        public static bool DialogAnswer { get; set; }
        public static HashSet<string> Features { get; private set; }
        public static Dictionary<string, string> SecureStore { get; private set; }
        /// <summary>The grayscale picture in front of the camera: width, height, one byte a pixel.</summary>
        public static (int Width, int Height, byte[] Pixels)? CameraPicture { get; set; }
        public static List<(int Width, int Height)> CameraResolutions { get; private set; }
        public static int DisplayWidth { get; set; }
        public static int DisplayHeight { get; set; }
        public static double DisplayDensity { get; set; }
        public static List<Exception> Crashes { get; private set; }
        /// <summary>The device's network: an origin such as https://partner.example served at another origin.</summary>
        public static Dictionary<string, string> Network { get; private set; }
        public static Activity CurrentActivity { get; internal set; }
        public static Looper MainLooper => Looper.MainLooper;

        /// <summary>Lays out a new device: empty folders, the app's manifest read again, no answers given.</summary>
        public static void Reset()
        {
            // The app that ran on the old device ends with it, and so does the work it left running.
            if (CurrentActivity is { IsDestroyed: false } running)
                RunOnMain(running.PerformDestroy);
            WaitIdle();
            Folder = Path.Combine(Path.GetTempPath(), "android-device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Toasts = new List<string>();
            StartedActivities = new List<Intent>();
            PermissionRequests = new List<(string[], int)>();
            PermissionStates = new Dictionary<string, bool>();
            PermissionAnswers = new Dictionary<string, bool>();
            Dialogs = new List<string>();
            DialogAnswer = false;
            Features = new HashSet<string> { Android.Content.PM.PackageManager.FeatureCameraAny };
            SecureStore = new Dictionary<string, string>();
            CameraPicture = null;
            CameraResolutions = new List<(int, int)> { (640, 480), (1280, 720), (1920, 1080) };
            DisplayWidth = 1080;
            DisplayHeight = 1920;
            DisplayDensity = 3;
            Crashes = new List<Exception>();
            Network = new Dictionary<string, string>();
            CurrentActivity = null;
            Build.VERSION.SdkInt = BuildVersionCodes.R;
            ReadManifest();
            Com.OneSignal.OneSignal.Reset();
            Microsoft.AppCenter.AppCenter.Reset();
            XHUD.HUD.Reset();
            Android.Webkit.CookieManager.Reset();
            DownloadManager.Reset();
        }

        private static void ReadManifest()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            MetaData = new Bundle();
            PackageName = null;
            if (!File.Exists(file))
                return;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XDocument.Load(file).Root;
            PackageName = (string)manifest.Attribute("package");
            foreach (var item in manifest.Descendants("application").Elements("meta-data"))
                MetaData.PutString((string)item.Attribute(android + "name"), (string)item.Attribute(android + "value"));
        }

        /// <summary>Where the device's network sends a request for the URI.</summary>
        internal static Uri Route(Uri uri) =>
            Network.TryGetValue(uri.GetLeftPart(UriPartial.Authority), out var origin) ? new Uri(new Uri(origin), uri.PathAndQuery) : uri;

        /// <summary>A folder of the device, made when first asked for.</summary>
        internal static string Dir(params string[] parts)
        {
            var path = Path.Combine(new[] { Folder }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }

        internal static string DataDir => Dir("data", "data", PackageName ?? "app");

        /// <summary>Starts the activity as the launcher does: created with no saved state, started, resumed.</summary>
        public static T Launch<T>() where T : Activity, new()
        {
            var activity = RunOnMain(() =>
            {
                var a = new T();
                CurrentActivity = a;
                a.PerformCreate(null);
                a.PerformStart();
                a.PerformResume();
                return a;
            });
            WaitIdle();
            return activity;
        }

        public static void RunOnMain(Action action) => RunOnMain(() => { action(); return 0; });

        /// <summary>Runs the work on the main thread and waits for it.</summary>
        public static T RunOnMain<T>(Func<T> work)
        {
            if (Looper.MainLooper.IsCurrentThread)
                return work();
            var done = new ManualResetEventSlim();
            T result = default;
            Exception error = null;
            Looper.MainLooper.Post(() =>
            {
                try { result = work(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null)
                throw new TargetInvocationException(error);
            return result;
        }

        /// <summary>Counts work running off the main thread (page loads, downloads, timers) until it ends.</summary>
        internal static IDisposable Busy()
        {
            Interlocked.Increment(ref _pending);
            return new Done();
        }

        private sealed class Done : IDisposable
        {
            private int _disposed;
            public void Dispose()
            {
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                    Interlocked.Decrement(ref _pending);
            }
        }

        /// <summary>Waits until the main thread has nothing queued and no counted work runs, for a while.</summary>
        public static void WaitIdle(int timeoutMs = 30000)
        {
            var quiet = 0;
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (quiet < 8 && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
                quiet = Looper.MainLooper.IsIdle && Volatile.Read(ref _pending) == 0 && ThreadPool.PendingWorkItemCount == 0 ? quiet + 1 : 0;
            }
        }

        /// <summary>Waits until the condition holds; false when it never did.</summary>
        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Sends a broadcast to the receivers the app declares with [BroadcastReceiver] and [IntentFilter].</summary>
        public static void SendBroadcast(Intent intent)
        {
            var receivers = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null
                    && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                .ToList();
            foreach (var type in receivers)
                Looper.MainLooper.Post(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, intent));
        }
    }
}
