// Stand-in for Mono.Android's Android.OS: the main looper (one thread that runs posted work in
// order, with a SynchronizationContext so awaits come back to it), Handler, Bundle, Build and
// Environment's folders under the device folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Stubs;

namespace Android.OS
{
    public sealed class Looper
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private volatile bool _running;

        public static Looper MainLooper { get; } = new Looper();

        private Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        internal bool IsIdle => _queue.Count == 0 && !_running;

        internal void Post(Action action) => _queue.Add(action);

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                _running = true;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An uncaught exception on the main thread would crash the app on a device.
                    AndroidDevice.Crashes.Add(e);
                    // After this, the loop carries on with the next posted action, whereas on
                    // Android the process ends here.
                    Console.Error.WriteLine($"FATAL EXCEPTION: main {e}");
                }
                finally
                {
                    _running = _queue.Count > 0;
                }
            }
        }

        private sealed class MainContext : SynchronizationContext
        {
            private readonly Looper _looper;
            public MainContext(Looper looper) => _looper = looper;
            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => AndroidDevice.RunOnMain(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper) => _looper = looper;

        /// <summary>
        /// Post and PostDelayed return true every time here, while Android's Handler returns false
        /// when the looper is quitting.
        /// </summary>
        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable runnable) => Post(runnable.Run);

        public bool PostDelayed(Action action, long delayMillis)
        {
            var busy = AndroidDevice.Busy();
            Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ =>
            {
                _looper.Post(action);
                busy.Dispose();
            });
            return true;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value) => _values[key] = value;
        public void PutLong(string key, long value) => _values[key] = value;
        public void PutParcelable(string key, Java.Lang.Object value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
        public long GetLong(string key, long defaultValue) => _values.TryGetValue(key, out var v) && v is long l ? l : defaultValue;
        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        O_MR1 = 27,
        P = 28,
        Q = 29,
        R = 30,
    }

    public static class Build
    {
        /// <summary>
        /// SdkInt can be set here and starts at R (30), whereas on a device the OS fixes it.
        /// </summary>
        public static class VERSION
        {
            /// <summary>The Android version of the device; the host may set it.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The shared storage's public folder of that type.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(AndroidDevice.Dir("sdcard", type));
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => AbsolutePath = System.IO.Path.GetFullPath(path);

        public string AbsolutePath { get; }
        public override string ToString() => AbsolutePath;
    }
}
