/*
 * Shared download logic for platform services. It builds a script that fetches a blob URL inside a
 * web view and hands the data to a native callback, names downloaded files, and recognises PDF
 * document links. Derived classes supply the callback names and the storage and open operations
 * that receive the data. The success callback name is used as a composite format string, with the
 * file name as {0} and the MIME type as {1}.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;

namespace Xamarin.Infrastructure.Services.Download
{
    public abstract class DownloadServiceBase : IDownloadService
    {
        /// <summary>
        /// Path fragments that IsDownloadPdfFileRequest matches with case-sensitive Contains.
        /// </summary>
        private readonly string[] _pdfLinks = { "imprint", "uterm-privacy-policy", "terms-of-use" };
        
        private const string PdfBaseUrl = "https://partner.portal.example";

        protected DownloadServiceBase()
        {
            FileDownloadRequestIds = new List<long>();
        }

        /// <summary>
        /// The OpenXML spreadsheet type, which matches DefaultFileExtension.
        /// </summary>
        public string DefaultMimeType => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        
        public string DefaultFileExtension => "xlsx";

        public List<long> FileDownloadRequestIds { get; set; }

        public abstract string JavascriptSuccessCallbackMethod { get; }
        public abstract string JavascriptErrorCallbackMethod { get; }

        public string GetBlobDownloadJavascriptString(string blobUrl, string fileName, string mimeType)
        {
            // Each value is escaped with JavaScriptStringEncode so it can sit inside the script's
            // single-quoted literals; null becomes empty.
            var encodedFileName = HttpUtility.JavaScriptStringEncode(fileName ?? string.Empty);
            var encodedMimeType = HttpUtility.JavaScriptStringEncode(mimeType ?? string.Empty);
            var encodedBlobUrl = HttpUtility.JavaScriptStringEncode(blobUrl ?? string.Empty);

            var successCallBack = string.Format(CultureInfo.InvariantCulture, JavascriptSuccessCallbackMethod, encodedFileName, encodedMimeType);
            
            // The script reads the response as a data URL into base64data, which the success
            // callback text can use. A status other than 200 calls no callback. A network error
            // passes the request, and a thrown exception passes its message, to the error
            // callback.
            return @"javascript: try {
                        var xhr = new XMLHttpRequest();
                        xhr.open('GET', '" + encodedBlobUrl + @"', true);
                        xhr.setRequestHeader('Content-type', '" + encodedMimeType + @"');
                        xhr.responseType = 'blob';
                        xhr.onload = function (e) {
                            if (this.status === 200) {
                                var blobFile = this.response;
                                var reader = new FileReader();
                                reader.readAsDataURL(blobFile);
                                reader.onloadend = function () {
                                    base64data = reader.result;
                                    " + successCallBack + @"
                                };
                            }
                        };
                        xhr.onerror = function() {
                         " + JavascriptErrorCallbackMethod + @"(xhr);
                        };
                        xhr.send();
                        }catch(err) {
                            " + JavascriptErrorCallbackMethod + @"(err.message);
                        }";
        }

        public string GetFileName(string originalUrl, string blobName, string mimetype)
        {
            var additionalNamePrefix = string.Empty;

            if (Uri.TryCreate(originalUrl, UriKind.Absolute, out var parsedUri))
            {
                // Example: the path /reports/sales gives segments '/', 'reports/' and 'sales', so
                // the prefix is 'reports/-sales'. A single segment is used alone, and a root-only
                // URL gives '/'. A relative or unparsable URL leaves the prefix empty.
                additionalNamePrefix = parsedUri.Segments.Length > 2 ? (parsedUri.Segments[parsedUri.Segments.Length - 2] + "-" + parsedUri.Segments[parsedUri.Segments.Length - 1]).Trim() : parsedUri.Segments.LastOrDefault();
            }

            if (!string.IsNullOrEmpty(additionalNamePrefix))
            {
                additionalNamePrefix += "-";
            }

            // Slashes left from the segments are removed here: 'reports/-sales-' plus the local
            // timestamp becomes 'reports-sales-' plus the timestamp, and a root-only URL leaves
            // just '-' before it.
            var fileName = $"{additionalNamePrefix}{DateTime.Now:dd-MM-yyyy-HH-mm-ss}".Replace("/", string.Empty);

            var blobExtension = Path.GetExtension(blobName);

            // The blob name's extension, such as .xlsx, is added unless the name already ends with
            // it (compared without case); a blob name without an extension adds none.
            if (!string.IsNullOrEmpty(blobExtension) && !fileName.EndsWith(blobExtension, StringComparison.OrdinalIgnoreCase))
            {
                fileName += blobExtension;
            }

            return fileName;
        }

        public bool IsDownloadPdfFileRequest(string url)
        {
            // True only for a non-empty URL that starts with the portal base, ignoring case, and
            // contains one of the fragments.
            return !string.IsNullOrEmpty(url) && url.StartsWith(PdfBaseUrl, StringComparison.OrdinalIgnoreCase) && _pdfLinks.Any(url.Contains);
        }

        public abstract (bool isSaved, string filePath) SaveFileToStorage(string fileBase64String, string fileName);

        public abstract bool OpenFileFromStorage(string filePath, string mimeType);

        public abstract void SaveAndOpenDownloadedFile(string base64String, string fileName, string mimeType);

        public abstract void SaveAndOpenPdfFile(string url);
    }
}
