// Stand-in for Mono.Android's Android.App, Android.Content and Android.Content.PM: activities with
// their lifecycle, the application context, intents, broadcast receivers, the package manager
// reading the app's manifest, the activity attributes, and the download manager, which really
// downloads and then broadcasts ACTION_DOWNLOAD_COMPLETE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Stubs;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string DownloadService = "download";

        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual Context BaseContext => this;
        public virtual string PackageName => AndroidDevice.PackageName;
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { DataDir = AndroidDevice.DataDir };
        public virtual Java.IO.File DataDir => new Java.IO.File(AndroidDevice.DataDir);

        /// <summary>The app's folder on the external storage, e.g. its Download folder.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(type == null
                ? AndroidDevice.Dir("sdcard", "Android", "data", PackageName, "files")
                : AndroidDevice.Dir("sdcard", "Android", "data", PackageName, "files", type));

        /// <summary>
        /// Only the download service exists here and any other name gives null, whereas Android
        /// returns its other system services for their names.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == DownloadService ? Android.App.DownloadManager.Instance : null;

        /// <summary>
        /// Only records the intent in the device's StartedActivities; unlike Android, no activity
        /// is started, so the host must send any result itself through PerformActivityResult.
        /// </summary>
        public virtual void StartActivity(Intent intent) => AndroidDevice.StartedActivities.Add(intent);

        public virtual void SendBroadcast(Intent intent) => AndroidDevice.SendBroadcast(intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action) => Action = action;

        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public List<string> Categories { get; } = new List<string>();
        public Bundle Extras { get; } = new Bundle();

        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, long value) { Extras.PutLong(name, value); return this; }
        public Intent PutExtra(string name, string value) { Extras.PutString(name, value); return this; }
        public long GetLongExtra(string name, long defaultValue) => Extras.GetLong(name, defaultValue);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras.PutParcelable(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        /// <summary>
        /// Prints the action, data and type, or a chooser's title and target; Android's
        /// Intent.toString produces a different, braced format.
        /// </summary>
        public override string ToString() =>
            Action == ActionChooser ? $"chooser \"{Extras.GetString(ExtraTitle)}\": {Extras.Get(ExtraIntent)}"
                : $"{Action} {Data} {Type}".TrimEnd();
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) => Authorities = authorities;
        public string[] Authorities { get; }
        public bool GrantUriPermissions { get; set; }
        public bool Exported { get; set; }
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCameraAny = "android.hardware.camera.any";

        public bool HasSystemFeature(string name) => AndroidDevice.Features.Contains(name);

        /// <summary>
        /// packageName is ignored and the device's own data folder and meta-data come back for any
        /// name, whereas Android throws NameNotFoundException for an unknown package.
        /// </summary>
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) =>
            new ApplicationInfo
            {
                DataDir = AndroidDevice.DataDir,
                MetaData = flags.HasFlag(PackageInfoFlags.MetaData) ? AndroidDevice.MetaData : null,
            };
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 128,
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string DataDir { get; set; }
        public Bundle MetaData { get; set; }
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : Context
    {
        /// <summary>The application context of the running app.</summary>
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        private readonly Dictionary<int, Intent> _requests = new Dictionary<int, Intent>();

        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Application Application => (Application)Application.Context;
        public override Context BaseContext => this;
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public int ThemeResId { get; private set; }

        /// <summary>The intents started for a result that the host has not yet answered, by request code.</summary>
        public IReadOnlyDictionary<int, Intent> PendingResults => _requests;

        public virtual void SetTheme(int resId) => ThemeResId = resId;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() => Finish();
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        // The system's side of the lifecycle, called on the main thread.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();

        public void PerformDestroy()
        {
            OnDestroy();
            IsDestroyed = true;
        }

        /// <summary>The user's answer from an activity started for a result.</summary>
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            _requests.Remove(requestCode);
            OnActivityResult(requestCode, resultCode, data);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            _requests[requestCode] = intent;
            StartActivity(intent);
        }

        /// <summary>
        /// Only sets IsFinishing; unlike Android, no pause, stop or destroy callbacks follow, so
        /// OnDestroy runs only through PerformDestroy.
        /// </summary>
        public void Finish() => IsFinishing = true;

        /// <summary>Finishes this activity and those below it in the task: the app closes.</summary>
        public void FinishAffinity() => Finish();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) => Name = name;
        public string Name { get; }
        public string Resource { get; set; }
        public string Value { get; set; }
    }

    public enum DownloadStatus
    {
        Pending = 1,
        Running = 2,
        Paused = 4,
        Successful = 8,
        Failed = 16,
    }

    public enum DownloadVisibility
    {
        Visible = 0,
        VisibleNotifyCompleted = 1,
        Hidden = 2,
    }

    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ExtraDownloadId = "extra_download_id";
        public const string ColumnStatus = "status";
        public const string ColumnLocalUri = "local_uri";
        public const string ColumnMediaType = "media_type";

        private static readonly HttpClient Http = new HttpClient();
        private readonly Dictionary<long, (DownloadStatus Status, string File, string MediaType)> _downloads =
            new Dictionary<long, (DownloadStatus, string, string)>();
        private long _lastId;

        internal static DownloadManager Instance { get; private set; }

        internal static void Reset() => Instance = new DownloadManager();

        /// <summary>Queues the download; it runs in the background and ends with the completion broadcast.</summary>
        public long Enqueue(Request request)
        {
            long id;
            lock (_downloads)
            {
                id = ++_lastId;
                _downloads[id] = (DownloadStatus.Pending, request.Destination, null);
            }
            var busy = AndroidDevice.Busy();
            Task.Run(async () =>
            {
                var result = (DownloadStatus.Failed, request.Destination, (string)null);
                try
                {
                    using var response = await Http.GetAsync(request.Uri.ToString());
                    if (response.IsSuccessStatusCode)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(request.Destination));
                        await File.WriteAllBytesAsync(request.Destination, await response.Content.ReadAsByteArrayAsync());
                        result = (DownloadStatus.Successful, request.Destination, response.Content.Headers.ContentType?.MediaType);
                    }
                }
                catch (HttpRequestException)
                {
                }
                lock (_downloads)
                    _downloads[id] = result;
                AndroidDevice.SendBroadcast(new Intent(ActionDownloadComplete).PutExtra(ExtraDownloadId, id));
                busy.Dispose();
            });
            return id;
        }

        public ICursor InvokeQuery(Query query)
        {
            var row = new Dictionary<string, string>();
            lock (_downloads)
            {
                // Only the first filtered id is looked up, so the cursor holds at most one row,
                // whereas Android returns a row for each matching download.
                if (query.Ids.Count > 0 && _downloads.TryGetValue(query.Ids[0], out var d))
                {
                    row[ColumnStatus] = ((int)d.Status).ToString();
                    row[ColumnLocalUri] = d.Status == DownloadStatus.Successful ? "file://" + d.File : null;
                    row[ColumnMediaType] = d.MediaType;
                }
            }
            return new Cursor(row);
        }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri) => Uri = uri;

            public Android.Net.Uri Uri { get; }
            internal string Destination { get; private set; }

            /// <summary>
            /// These three setters ignore their argument and change nothing, whereas Android
            /// applies each setting to the queued download.
            /// </summary>
            public Request AllowScanningByMediaScanner() => this;
            public Request SetAllowedOverRoaming(bool allowed) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;

            public Request SetDestinationInExternalFilesDir(Context context, string dirType, string subPath)
            {
                Destination = Path.Combine(context.GetExternalFilesDir(dirType).AbsolutePath, subPath);
                return this;
            }

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                Destination = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(dirType).AbsolutePath, subPath);
                return this;
            }
        }

        public class Query : Java.Lang.Object
        {
            internal List<long> Ids { get; } = new List<long>();

            public Query SetFilterById(params long[] ids)
            {
                Ids.AddRange(ids);
                return this;
            }
        }

        private sealed class Cursor : Java.Lang.Object, ICursor
        {
            private readonly Dictionary<string, string> _row;
            private readonly List<string> _columns;

            public Cursor(Dictionary<string, string> row)
            {
                _row = row;
                _columns = row.Keys.ToList();
            }

            public bool MoveToFirst() => _row.Count > 0;
            public int GetColumnIndex(string columnName) => _columns.IndexOf(columnName);
            public string GetString(int columnIndex) => _row[_columns[columnIndex]];
            public int GetInt(int columnIndex) => int.Parse(GetString(columnIndex));
            public void Close() => _row.Clear();
        }
    }
}

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }
}
