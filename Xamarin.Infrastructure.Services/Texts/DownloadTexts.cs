/*
 * Error messages shown when a file cannot be downloaded or opened.
 */
namespace Xamarin.Infrastructure.Services.Texts
{
    public static class DownloadTexts
    {
        public const string FileOpenErrorMessage = "File could not be opened.";
        public const string FileDownloadErrorMessage = "Error downloading file.";
    }
}
