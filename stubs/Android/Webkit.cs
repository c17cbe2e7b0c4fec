// Stand-in for Mono.Android's Android.Webkit. The WebView loads http(s) pages with HttpClient and
// calls its WebViewClient as Android does (OnPageStarted; OnReceivedError on failure;
// OnPageFinished), keeps Set-Cookie values in CookieManager and its history for GoBack. It has no
// JavaScript engine: it keeps the scripts it is asked to run, and the host plays the page's part
// by calling the [Export] methods of an added JavaScript interface and raising downloads, links,
// permission requests and file inputs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Stubs;

namespace Android.Webkit
{
    public class WebView : Java.Lang.Object
    {
        private static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false })
        {
            Timeout = TimeSpan.FromSeconds(30),
        };

        private readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        private readonly List<string> _history = new List<string>();
        private WebViewClient _client = new WebViewClient();
        private WebChromeClient _chromeClient = new WebChromeClient();

        public WebView(Context context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string OriginalUrl { get; private set; }
        public LayerType LayerType { get; private set; }
        public WebViewClient WebViewClient => _client;
        public WebChromeClient WebChromeClient => _chromeClient;
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => _interfaces;

        /// <summary>Every script the web view was asked to run, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();

        /// <summary>Every page load the web view started, in order.</summary>
        public List<string> RequestedUrls { get; } = new List<string>();

        public event EventHandler<DownloadEventArgs> Download;

        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => _interfaces[name] = obj;
        public void RemoveJavascriptInterface(string name) => _interfaces.Remove(name);
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;
        public bool CanGoBack() => _history.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack())
                return;
            _history.RemoveAt(_history.Count - 1);
            Load(_history[^1], false);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Scripts.Add(script);
            // There is no script engine to give a value back.
            resultCallback?.OnReceiveValue(null);
        }

        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                Scripts.Add(url.Substring("javascript:".Length));
            else
                Load(url, true);
        }

        private void Load(string url, bool addToHistory)
        {
            RequestedUrls.Add(url);
            OriginalUrl = url;
            // OnPageStarted runs here, synchronously and on the caller's thread, inside LoadUrl or
            // GoBack. Android calls it later, from the main thread, once the load begins.
            _client.OnPageStarted(this, url, null);
            var busy = AndroidDevice.Busy();
            Task.Run(async () =>
            {
                var (finalUrl, error) = await FetchAsync(url);
                Looper.MainLooper.Post(() =>
                {
                    Url = finalUrl;
                    if (addToHistory)
                        _history.Add(finalUrl);
                    if (error != null)
                        _client.OnReceivedError(this, new ResourceRequest(finalUrl), new WebResourceError(error));
                    _client.OnPageFinished(this, finalUrl);
                    busy.Dispose();
                });
            });
        }

        /// <summary>Follows redirects by hand so each response's cookies reach the CookieManager.</summary>
        private static async Task<(string Url, string Error)> FetchAsync(string url)
        {
            try
            {
                for (var hops = 0; hops < 20; hops++)
                {
                    var uri = new System.Uri(url);
                    if (uri.Scheme != "http" && uri.Scheme != "https")
                        return (url, "net::ERR_UNKNOWN_URL_SCHEME");
                    using var request = new HttpRequestMessage(HttpMethod.Get, AndroidDevice.Route(uri));
                    var cookie = CookieManager.Instance.GetCookie(url);
                    if (!string.IsNullOrEmpty(cookie))
                        request.Headers.Add("Cookie", cookie);
                    using var response = await Http.SendAsync(request);
                    if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
                        foreach (var value in setCookies)
                            CookieManager.Instance.SetCookie(url, value);
                    // Any final response that is not a redirect counts as success, so a 404 or 500
                    // page gets only OnPageFinished. Android also calls OnReceivedHttpError for
                    // status codes of 400 and up.
                    if (response.Headers.Location == null || (int)response.StatusCode / 100 != 3)
                        return (url, null);
                    url = new System.Uri(uri, response.Headers.Location).AbsoluteUri;
                }
                return (url, "net::ERR_TOO_MANY_REDIRECTS");
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException s)
            {
                return (url, s.SocketErrorCode == SocketError.ConnectionRefused ? "net::ERR_CONNECTION_REFUSED" : "net::ERR_NAME_NOT_RESOLVED");
            }
            catch (TaskCanceledException)
            {
                return (url, "net::ERR_TIMED_OUT");
            }
            catch (Exception)
            {
                return (url, "net::ERR_FAILED");
            }
        }

        // The page's side, played by the host.

        /// <summary>The page follows a link: the client may take it over, otherwise the web view loads it.</summary>
        public void FollowLink(string url)
        {
            if (!_client.ShouldOverrideUrlLoading(this, new ResourceRequest(url)))
                LoadUrl(url);
        }

        /// <summary>The page calls window.NAME.METHOD(args): the [Export] method of that name runs.</summary>
        public void CallJavascriptInterface(string name, string method, params string[] args)
        {
            // The method is found by its [Export] name alone, without [JavascriptInterface], and
            // runs at once on the caller's thread with every argument passed as a string (null
            // when missing). Android calls interface methods on a background thread of its own.
            var target = _interfaces[name];
            var member = target.GetType().GetMethods()
                .First(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method);
            member.Invoke(target, member.GetParameters().Select((p, i) => (object)(i < args.Length ? args[i] : null)).ToArray());
        }

        /// <summary>
        /// The user agent is always "Mozilla/5.0" and the length is always 0, where Android passes
        /// the web view's user agent and the response's content length.
        /// </summary>
        public void StartDownload(string url, string contentDisposition, string mimetype) =>
            Download?.Invoke(this, new DownloadEventArgs(url, "Mozilla/5.0", contentDisposition, mimetype, 0));
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum RenderPriority
        {
            Normal,
            High,
            Low,
        }

        public bool JavaScriptEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public RenderPriority Priority { get; private set; }

        public void SetRenderPriority(RenderPriority priority) => Priority = priority;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) => null;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
    }

    public interface IWebResourceRequest : Android.Runtime.IJavaObject
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        string Method { get; }
    }

    internal class ResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public ResourceRequest(string url) => Url = Android.Net.Uri.Parse(url);
        public Android.Net.Uri Url { get; }
        public bool IsForMainFrame => true;
        public string Method => "GET";
    }

    public class WebResourceError : Java.Lang.Object
    {
        public WebResourceError(string description) => Description = description;
        public string Description { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
    }

    public interface IValueCallback : Android.Runtime.IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnPermissionRequest(PermissionRequest request) => request.Deny();
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;

        /// <summary>
        /// ParseResult here reads only the intent's Data, so several files picked through its
        /// ClipData give null. Android's ParseResult also collects those files.
        /// </summary>
        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract Intent CreateIntent();

            /// <summary>The picked files in the chooser's answer, or null when nothing was picked.</summary>
            public static Android.Net.Uri[] ParseResult(int resultCode, Intent data) =>
                resultCode == (int)Android.App.Result.Ok && data?.Data != null ? new[] { data.Data } : null;
        }
    }

    public class PermissionRequest : Java.Lang.Object
    {
        public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE";
        public const string ResourceAudioCapture = "android.webkit.resource.AUDIO_CAPTURE";

        private readonly string[] _resources;

        public PermissionRequest(Android.Net.Uri origin, params string[] resources)
        {
            Origin = origin;
            _resources = resources;
        }

        /// <summary>The origin of the page that asks.</summary>
        public Android.Net.Uri Origin { get; }

        public string[] Granted { get; private set; }
        public bool Denied { get; private set; }

        public string[] GetResources() => _resources;
        public void Grant(string[] resources) => Granted = resources;
        public void Deny() => Denied = true;
    }

    public class ConsoleMessage : Java.Lang.Object
    {
    }

    public class CookieManager : Java.Lang.Object
    {
        private readonly CookieContainer _cookies = new CookieContainer();

        /// <summary>
        /// Instance stays null until Reset runs, and Reset swaps in an empty store. Android's
        /// CookieManager.getInstance always gives the one process-wide manager.
        /// </summary>
        public static CookieManager Instance { get; private set; }

        internal static void Reset() => Instance = new CookieManager();

        /// <summary>
        /// Commas are escaped because CookieContainer splits its header on them, so a value with a
        /// comma comes back from GetCookie with %2C. Android keeps the text as it was set.
        /// </summary>
        public void SetCookie(string url, string value) => _cookies.SetCookies(new System.Uri(url), value.Replace(",", "%2C"));

        /// <summary>The cookies for the URL as "name=value; name2=value2", or null when there are none.</summary>
        public string GetCookie(string url)
        {
            var header = _cookies.GetCookieHeader(new System.Uri(url));
            return header.Length == 0 ? null : header;
        }
    }

    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            Url = url;
            UserAgent = userAgent;
            ContentDisposition = contentDisposition;
            Mimetype = mimetype;
            ContentLength = contentLength;
        }

        public string Url { get; }
        public string UserAgent { get; }
        public string ContentDisposition { get; }
        public string Mimetype { get; }
        public long ContentLength { get; }
    }

    public static class URLUtil
    {
        /// <summary>
        /// Only these seven MIME types get an extension, and any other gets .bin. Android looks the
        /// type up in MimeTypeMap, which knows many more.
        /// </summary>
        private static readonly Dictionary<string, string> Extensions = new Dictionary<string, string>
        {
            ["application/pdf"] = ".pdf",
            ["text/plain"] = ".txt",
            ["text/html"] = ".html",
            ["text/csv"] = ".csv",
            ["image/png"] = ".png",
            ["image/jpeg"] = ".jpg",
            ["application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"] = ".xlsx",
        };

        /// <summary>The file name from the content disposition, else the URL's last segment, with an
        /// extension from the MIME type when the name has none.</summary>
        public static string GuessFileName(string url, string contentDisposition, string mimeType)
        {
            string name = null;
            var match = contentDisposition == null ? null
                : System.Text.RegularExpressions.Regex.Match(contentDisposition, "filename\\s*=\\s*\"?([^\";]+)\"?");
            if (match?.Success == true)
                name = match.Groups[1].Value;
            if (string.IsNullOrEmpty(name))
            {
                var path = url.Split('?', '#')[0];
                name = System.Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
            }
            if (string.IsNullOrEmpty(name))
                name = "downloadfile";
            if (!name.Contains('.'))
                name += mimeType != null && Extensions.TryGetValue(mimeType, out var ext) ? ext : ".bin";
            return System.IO.Path.GetFileName(name);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute
    {
    }
}

namespace Java.Interop
{
    /// <summary>Exposes a method to Java (here: to the page's JavaScript) under the given name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) => Name = name;
        public string Name { get; }
    }
}
