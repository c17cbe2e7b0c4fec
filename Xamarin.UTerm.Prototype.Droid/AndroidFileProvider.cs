/*
 * Registers an Android content provider under a fixed authority, with its shareable paths taken
 * from the file_paths XML resource.
 */
using Android.App;

namespace Xamarin.UTerm.Prototype.Droid
{
    [Android.Content.ContentProvider(new[] { "com.example.uterm.fileprovider" }, GrantUriPermissions = true, Exported = false)]
    [MetaData("android.support.FILE_PROVIDER_PATHS", Resource = "@xml/file_paths")]
    public class AndroidFileProvider : AndroidX.Core.Content.FileProvider
    {
    }
}
