// Stand-in for Xamarin.Essentials on Android (its served build throws on every device API):
// Platform, Permissions (asked through ActivityCompat as on a device, answered by the user),
// MainThread, DeviceDisplay, Launcher, AppInfo and SecureStorage, over the device stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Stubs;
using AndroidPermission = Android.Content.PM.Permission;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private const int RequestCode = 4000;
        private static TaskCompletionSource<bool> _request;

        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            if (requestCode == RequestCode)
                _request?.TrySetResult(grantResults.All(r => r == AndroidPermission.Granted));
        }

        internal static Task<bool> RequestAsync(string[] permissions)
        {
            _request = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            AndroidX.Core.App.ActivityCompat.RequestPermissions(CurrentActivity, permissions, RequestCode);
            return _request.Task;
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            protected abstract string[] RequiredPermissions { get; }

            /// <summary>Granted or denied as the device keeps it; Unknown until the user was asked.</summary>
            public Task<PermissionStatus> CheckStatusAsync()
            {
                // A permission never asked for gives Unknown here, while Xamarin.Essentials on
                // Android reports Denied for any permission not granted; the stub also does not
                // check that the manifest declares the permission.
                var states = RequiredPermissions.Select(p => AndroidDevice.PermissionStates.TryGetValue(p, out var s) ? (bool?)s : null).ToList();
                return Task.FromResult(states.Any(s => s == null) ? PermissionStatus.Unknown
                    : states.All(s => s == true) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            public async Task<PermissionStatus> RequestAsync()
            {
                if (await CheckStatusAsync() == PermissionStatus.Granted)
                    return PermissionStatus.Granted;
                return await Platform.RequestAsync(RequiredPermissions) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
        }

        public class Camera : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { Android.Manifest.Permission.Camera };
        }

        public class StorageWrite : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { Android.Manifest.Permission.WriteExternalStorage };
        }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => new T().RequestAsync();
    }

    public static class MainThread
    {
        public static bool IsMainThread => Looper.MainLooper.IsCurrentThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action) =>
            InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread)
                return Task.FromResult(func());
            var result = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try { result.SetResult(func()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task;
        }
    }

    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape,
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        public double Width { get; }
        public double Height { get; }
        /// <summary>Pixels per device-independent unit.</summary>
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(AndroidDevice.DisplayWidth, AndroidDevice.DisplayHeight, AndroidDevice.DisplayDensity,
            AndroidDevice.DisplayWidth > AndroidDevice.DisplayHeight ? DisplayOrientation.Landscape : DisplayOrientation.Portrait);
    }

    public static class Launcher
    {
        /// <summary>Opens the URI with the app the system picks for it (an ACTION_VIEW intent).</summary>
        public static Task OpenAsync(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString));
            intent.AddFlags(ActivityFlags.NewTask);
            Platform.CurrentActivity.StartActivity(intent);
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() =>
            Platform.CurrentActivity.StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS",
                Android.Net.Uri.Parse("package:" + AndroidDevice.PackageName)));
    }

    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key)
        {
            lock (AndroidDevice.SecureStore)
                return Task.FromResult(AndroidDevice.SecureStore.TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            // The value is kept as plain text in the device's in-memory store, whereas
            // Xamarin.Essentials encrypts it with an Android Keystore key; a null value is stored
            // here, where the library throws ArgumentNullException.
            lock (AndroidDevice.SecureStore)
                AndroidDevice.SecureStore[key] = value;
            return Task.CompletedTask;
        }
    }
}
