/*
 * Messages shown by the loading indicator while downloading or loading.
 */
namespace Xamarin.Infrastructure.Services.Texts
{
    public static class LoaderTexts
    {
        public const string Downloading = "Downloading ...";

        public const string Loading = "Loading ...";
    }
}
