// Stand-in for AndroidX.Core: ActivityCompat.RequestPermissions (the user answers as the device
// was told; the result comes back to the activity on the main thread) and FileProvider, which maps
// a file to a content URI by the paths in the provider's xml/file_paths resource.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Stubs;
using Permission = Android.Content.PM.Permission;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            AndroidDevice.PermissionRequests.Add((permissions, requestCode));
            var results = permissions.Select(p =>
            {
                var granted = !AndroidDevice.PermissionAnswers.TryGetValue(p, out var answer) || answer;
                AndroidDevice.PermissionStates[p] = granted;
                return granted ? Permission.Granted : Permission.Denied;
            }).ToArray();
            new Handler(Looper.MainLooper).Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>content://AUTHORITY/NAME/PATH for a file under one of the provider's configured roots.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var provider = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(FileProvider).IsAssignableFrom(t)
                    && t.GetCustomAttribute<ContentProviderAttribute>()?.Authorities.Contains(authority) == true)
                ?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            var resource = provider.GetCustomAttributes<MetaDataAttribute>()
                .First(m => m.Name == "android.support.FILE_PROVIDER_PATHS").Resource;
            var paths = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", resource.TrimStart('@') + ".xml")).Root;
            foreach (var entry in paths.Elements())
            {
                // Only four root tags are mapped here; any other tag, such as external-cache-path,
                // root-path or external-media-path, is skipped, while AndroidX FileProvider also
                // maps those.
                var root = entry.Name.LocalName switch
                {
                    "external-path" => AndroidDevice.Dir("sdcard"),
                    "external-files-path" => context.GetExternalFilesDir(null).AbsolutePath,
                    "files-path" => AndroidDevice.Dir("data", "data", AndroidDevice.PackageName, "files"),
                    "cache-path" => AndroidDevice.Dir("data", "data", AndroidDevice.PackageName, "cache"),
                    _ => null,
                };
                if (root == null)
                    continue;
                XNamespace android = "http://schemas.android.com/apk/res/android";
                var basePath = Path.GetFullPath(Path.Combine(root, (string)entry.Attribute("path") ?? "."))
                    .TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // The first configured root, in file order, that contains the file wins, and the
                // rest of the path goes into the URI unencoded; AndroidX picks the most specific
                // matching root and URI-encodes the path.
                if (file.AbsolutePath.StartsWith(basePath, StringComparison.Ordinal))
                    return Android.Net.Uri.Parse($"content://{authority}/{(string)entry.Attribute("name")}/{file.AbsolutePath.Substring(basePath.Length)}");
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}
