// Stand-in for the smaller parts of Mono.Android the app uses: Android.Views (window flags and
// status bar colour), Android.Graphics (Bitmap, Color, Paint), Android.Net.Uri,
// Android.Widget.Toast (shown toasts go to the device's list) and Android.Manifest.
using System;
using Stubs;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public Android.Graphics.Color? StatusBarColor { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
    }

    public class Paint : Java.Lang.Object
    {
    }

    public struct Color
    {
        public Color(int argb) => ToArgb = argb;

        public Color(byte r, byte g, byte b, byte a) => ToArgb = (a << 24) | (r << 16) | (g << 8) | b;

        public int ToArgb { get; }

        public override string ToString() => $"#{ToArgb:X8}";
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Path => System.Uri.TryCreate(_text, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : null;

        public string LastPathSegment => Path?.TrimEnd('/').Split('/')[^1];

        public override string ToString() => _text;
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        /// <summary>
        /// MakeText ignores the context and the duration, and Show only appends the text to
        /// AndroidDevice.Toasts. On Android, the toast appears on screen for the short or long
        /// time.
        /// </summary>
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => AndroidDevice.Toasts.Add(_text);
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
