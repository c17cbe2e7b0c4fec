/*
 * Contract for platform download services. It covers the JavaScript callback names for the blob
 * script, file naming, saving base64 data to storage and opening it, and recognising PDF links. It
 * also provides a default spreadsheet MIME type and extension.
 */
namespace Xamarin.Infrastructure.Services.Download
{
    using System.Collections.Generic;

    public interface IDownloadService
    {
        string DefaultMimeType { get; }

        string DefaultFileExtension { get; }

        List<long> FileDownloadRequestIds { get; set; }

        /// <summary>
        /// Used as a format string: {0} receives the encoded file name and {1} the MIME type.
        /// </summary>
        string JavascriptSuccessCallbackMethod { get; }
        
        string JavascriptErrorCallbackMethod { get; }

        /// <summary>
        /// Get javascript method text to download blob file.
        /// </summary>
        /// <returns> Javascript method text in string format. </returns>
        string GetBlobDownloadJavascriptString(string blobUrl, string fileName, string mimeType);

        string GetFileName(string originalUrl, string blobName, string mimetype);
        (bool isSaved, string filePath) SaveFileToStorage(string fileBase64String, string fileName);
        bool OpenFileFromStorage(string filePath, string mimeType);
        void SaveAndOpenDownloadedFile(string base64String, string fileName, string mimeType);
        void SaveAndOpenPdfFile(string url);

        bool IsDownloadPdfFileRequest(string url);
    }
}
