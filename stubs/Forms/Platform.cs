// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init gives Xamarin.Forms its platform services
// on the Android stand-in's main looper and registers the renderers named by ExportRenderer;
// FormsAppCompatActivity runs the Forms app (renderers for the page's web views, start, sleep,
// resume, back, alerts answered by the user on the device); WebViewRenderer gives its Forms
// WebView an Android WebView. Nothing is drawn: the host reads the page's elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Stubs;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            // Always Phone in this stub. The real Init picks the idiom from the device
            // configuration, for example Tablet on a wide screen.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // WebView is the only built-in renderer this stub registers. The real Init registers
            // renderers for all Forms controls.
            Registrar.Registered.Register(typeof(WebView), typeof(Platform.Android.WebViewRenderer));
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light in this stub. The real service reads the night mode from the device
            /// configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => new Handler(Looper.MainLooper).Post(action);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var handler = new Handler(Looper.MainLooper);
                void Tick()
                {
                    if (callback())
                        handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
                }
                handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
            }

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            /// <summary>
            /// Every named size gives 14 here, whatever size is asked for. The real service returns
            /// a different size for each NamedSize.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await new HttpClient().GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Throws in this stub. The real service returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// Only records the intent in AndroidDevice.StartedActivities. The real service starts
            /// an activity with it.
            /// </summary>
            public void OpenUriAction(Uri uri) => AndroidDevice.StartedActivities.Add(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

            public void QuitApplication() => AndroidDevice.CurrentActivity?.FinishAffinity();

            /// <summary>
            /// Throws in this stub. The real service returns a platform ticker.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();

            /// <summary>
            /// Gives an empty SizeRequest instead of measuring the native view, as the real service
            /// does.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Derives from Activity here, not from AppCompatActivity as the real class does.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private readonly List<IVisualElementRenderer> _renderers = new List<IVisualElementRenderer>();
        private Xamarin.Forms.Application _application;
        private bool _paused;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>The renderers made for the page's elements.</summary>
        public IReadOnlyList<IVisualElementRenderer> Renderers => _renderers;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                // The user reads the dialog and answers it as the device was told to.
                AndroidDevice.Dialogs.Add($"{alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}]");
                // The real activity shows an AlertDialog and waits for a tap. Here the preset
                // answer is given at once, then reset to false, so a later alert with no new
                // answer set is declined.
                var answer = AndroidDevice.DialogAnswer;
                AndroidDevice.DialogAnswer = false;
                alert.SetResult(answer);
            });
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            CreateRenderers(application.MainPage);
        }

        private static readonly PropertyInfo IsPlatformEnabled =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>Each element is put on the platform (its pending alerts go out); web views get their renderer.</summary>
        private void CreateRenderers(Element element)
        {
            if (element is VisualElement)
                IsPlatformEnabled.SetValue(element, true);
            if (element is VisualElement visual && Registrar.Registered.GetHandlerType(element.GetType()) is Type handler
                && typeof(IVisualElementRenderer).IsAssignableFrom(handler))
            {
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, this);
                renderer.SetElement(visual);
                _renderers.Add(renderer);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                CreateRenderers(child);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _application?.SendStart();
            _application?.MainPage?.SendAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
                _application?.SendResume();
            _paused = false;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            foreach (var renderer in _renderers)
                renderer.Dispose();
            base.OnDestroy();
        }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : Java.Lang.Object, IVisualElementRenderer
        where TView : View where TNativeView : class
    {
        protected ViewRenderer(Context context) => Context = context;

        protected Context Context { get; }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        protected void SetNativeControl(TNativeView control) => Control = control;

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            // Unlike the real renderer, this one loads no Source and sets no web client on the
            // Android WebView.
            if (Control == null)
                SetNativeControl(new global::Android.Webkit.WebView(Context));
            if (e.OldElement is IWebViewController old)
            {
                old.EvaluateJavaScriptRequested -= OnEvaluateJavaScriptRequested;
                old.GoBackRequested -= OnGoBackRequested;
            }
            if (e.NewElement is IWebViewController controller)
            {
                controller.EvaluateJavaScriptRequested += OnEvaluateJavaScriptRequested;
                controller.GoBackRequested += OnGoBackRequested;
            }
            base.OnElementChanged(e);
        }

        private void OnGoBackRequested(object sender, EventArgs e) => Control.GoBack();

        private Task<string> OnEvaluateJavaScriptRequested(string script)
        {
            var callback = new JavascriptResult();
            Control.EvaluateJavascript(script, callback);
            return callback.Result.Task;
        }

        private sealed class JavascriptResult : Java.Lang.Object, global::Android.Webkit.IValueCallback
        {
            public TaskCompletionSource<string> Result { get; } = new TaskCompletionSource<string>();

            public void OnReceiveValue(Java.Lang.Object value) => Result.TrySetResult(value?.ToString());
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}
