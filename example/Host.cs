// The host's part: starts the app on the stand-in Android device as the launcher does, plays the
// user and the web page (each line one event) and tells what the screen shows.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Webkit;
using Stubs;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.UTerm.Prototype.Droid;
using AndroidWebView = Android.Webkit.WebView;

namespace Example
{
    /// <summary>
    /// Drives the app from outside and remembers how much of each device log it has already
    /// printed, so that each Print reports only what is new.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// How many toasts, dialogs, started intents, scripts, analytics events and reported errors
        /// Print has already written; Print skips that many entries and then moves these counts to
        /// the current totals.
        /// </summary>
        private int _toasts, _dialogs, _activities, _scripts, _events, _errors;
        /// <summary>
        /// The push state at the last Print, so the push lines appear only when Started turns true
        /// or the external user id changes.
        /// </summary>
        private bool _pushStarted;
        private string _pushUser;

        public MainActivity Activity { get; private set; }

        public Page Page => Xamarin.Forms.Application.Current?.MainPage;

        /// <summary>
        /// The native view of the first WebViewRenderer among the activity's renderers, or null
        /// before one exists; the open, download, js, pick and request commands need it to be
        /// there.
        /// </summary>
        public AndroidWebView WebView => Activity.Renderers.OfType<WebViewRenderer>().Select(r => r.Control).FirstOrDefault();

        /// <summary>A fresh device with the meta-data given as NAME=VALUE, then MainActivity launched as the MainLauncher activity.</summary>
        public static Host Start(params string[] metaData)
        {
            // Reset comes first because it reads the manifest again and replaces MetaData, which
            // would drop any pair put in earlier.
            AndroidDevice.Reset();
            // Split with a limit of 2 keeps later '=' signs in the value, and pair[^1] falls back
            // to the name when there is no '=': "a=b=c" gives a and "b=c", while "flag" gives flag
            // and "flag".
            foreach (var pair in metaData.Select(item => item.Split('=', 2)))
                AndroidDevice.MetaData.PutString(pair[0], pair[^1]);
            return Launch();
        }

        /// <summary>MainActivity launched on the device as it is.</summary>
        public static Host Launch() => new Host { Activity = AndroidDevice.Launch<MainActivity>() };

        /// <summary>The visible layer: loading, error with its message, or the web view.</summary>
        public string Layer
        {
            get
            {
                // FindByName is looked up fresh on every read, so the page has to define the
                // elements this getter asks for under those exact names.
                bool Visible(string name) => Page.FindByName<VisualElement>(name).IsVisible;
                // Error is tested first, so it wins even when another layer is visible as well;
                // its message is the text of the first Label inside ErrorStack.
                if (Visible("ErrorStack"))
                    return $"error \"{Page.FindByName<StackLayout>("ErrorStack").Children.OfType<Label>().First().Text}\"";
                // After the error layer, the web view takes precedence over loading; "none" means
                // none of the three is visible.
                return Visible("WebView") ? "web view" : Visible("LoadingStack") ? "loading" : "none";
            }
        }

        public void Do(string line)
        {
            // Empty entries are dropped, so extra spaces between words do no harm, but no argument
            // can contain a space.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var arg = words.Length > 1 ? words[1] : null;
            // A blank line yields null here and falls to default, which prints it and returns
            // without waiting for the device.
            switch (words.FirstOrDefault())
            {
                case "network": AndroidDevice.Network[arg] = new Uri(words[2]).GetLeftPart(UriPartial.Authority); break;
                case "retry": AndroidDevice.RunOnMain(() => ((IButtonController)Page.FindByName<Button>("RetryButton")).SendClicked()); break;
                case "open": AndroidDevice.RunOnMain(() => WebView.FollowLink(arg)); break;
                case "back": AndroidDevice.RunOnMain(() => Activity.OnBackPressed()); break;
                // Any word other than yes, or no word at all, makes the next dialog cancel.
                case "answer": AndroidDevice.DialogAnswer = arg == "yes"; break;
                case "download": AndroidDevice.RunOnMain(() => WebView.StartDownload(arg, null, words.ElementAtOrDefault(2))); break;
                // Unlike most commands, this one calls the page's CSharp interface on the host
                // thread rather than through RunOnMain, passing the method name and then the
                // remaining words as arguments.
                case "js": WebView.CallJavascriptInterface("CSharp", arg, words.Skip(2).ToArray()); break;
                case "camera": AndroidDevice.CameraPicture = ReadPgm(arg); break;
                case "notification": Com.OneSignal.OneSignal.Current.OpenNotification(); break;
                case "pause": AndroidDevice.RunOnMain(() => Activity.PerformPause()); break;
                case "resume": AndroidDevice.RunOnMain(() => Activity.PerformResume()); break;
                case "pick": Pick(arg); break;
                case "request": Request(words.Skip(1).ToArray()); break;
                case "quit": AndroidDevice.RunOnMain(() => Activity.PerformDestroy()); break;
                default: Console.WriteLine($"? {line}"); return;
            }
            // Each recognized command waits until the main thread and counted background work have
            // been quiet for a while, so the following Print sees their effects.
            AndroidDevice.WaitIdle();
        }

        /// <summary>The page's file input opens the chooser, and the user picks the file, or cancels when there is none.</summary>
        private void Pick(string file)
        {
            var callback = new PickedFiles();
            // The chooser is opened on the main thread and then given time to settle, so that by
            // the next step the app has had its chance to call StartActivityForResult.
            AndroidDevice.RunOnMain(() => WebView.WebChromeClient.OnShowFileChooser(WebView, callback, new FileInput()));
            AndroidDevice.WaitIdle();
            // Takes the first pending request code, and throws if the app started no activity for
            // a result.
            var request = Activity.PendingResults.Keys.First();
            var data = file == null ? null : new Intent { Data = Android.Net.Uri.FromFile(new Java.IO.File(file)) };
            // With no file the host answers Canceled with null data; with a file it answers Ok
            // with an intent whose Data is that file's URI.
            AndroidDevice.RunOnMain(() => Activity.PerformActivityResult(request, file == null ? Result.Canceled : Result.Ok, data));
        }

        /// <summary>The page at the web view's URL asks for the resources (camera, microphone), and the app answers.</summary>
        private void Request(string[] resources)
        {
            var request = new PermissionRequest(Android.Net.Uri.Parse(new Uri(WebView.Url).GetLeftPart(UriPartial.Authority) + "/"), resources);
            AndroidDevice.RunOnMain(() => WebView.WebChromeClient.OnPermissionRequest(request));
            // A null Granted prints as an empty list after "granted: ".
            Console.WriteLine(request.Denied ? "page request denied" : "granted: " + string.Join(", ", request.Granted ?? new string[0]));
        }

        /// <summary>The page's callback for the files its input gets.</summary>
        public class PickedFiles : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value) =>
                Console.WriteLine("page got: " + string.Join(", ", (value as Android.Runtime.JavaArray<Java.Lang.Object>)?.Items.Select(u => u.ToString()) ?? new[] { "nothing" }));
        }

        public class FileInput : WebChromeClient.FileChooserParams
        {
            public override Intent CreateIntent() => new Intent(Intent.ActionGetContent);
        }

        /// <summary>A binary PGM (P5) picture as width, height and gray bytes.</summary>
        public static (int, int, byte[]) ReadPgm(string file)
        {
            // The header is four whitespace-separated tokens (magic, width, height, maximum value)
            // and only width and height are used; e.g. "P5\n2 2\n255\n" followed by 4 bytes gives
            // fields P5, 2, 2, 255.
            var bytes = File.ReadAllBytes(file);
            var fields = new string[4];
            var pos = 0;
            for (var i = 0; i < 4; i++)
            {
                while (char.IsWhiteSpace((char)bytes[pos]) || bytes[pos] == '#')
                    pos = bytes[pos] == '#' ? Array.IndexOf(bytes, (byte)'\n', pos) + 1 : pos + 1;
                var start = pos;
                while (!char.IsWhiteSpace((char)bytes[pos]))
                    pos++;
                fields[i] = System.Text.Encoding.ASCII.GetString(bytes, start, pos - start);
            }
            int width = int.Parse(fields[1]), height = int.Parse(fields[2]);
            // After the last token, pos points at the single whitespace byte before the pixels, so
            // the pixels begin at pos + 1; Take returns fewer than width*height bytes when the
            // file is short.
            return (width, height, bytes.Skip(pos + 1).Take(width * height).ToArray());
        }

        /// <summary>What the screen shows, and what happened on the device since the last look.</summary>
        public void Print(TextWriter output)
        {
            output.WriteLine($"screen: {Page?.GetType().Name} | {Layer} | web view at {WebView?.Url ?? "(nothing)"}");
            if (XHUD.HUD.Message != null)
                output.WriteLine($"overlay: {XHUD.HUD.Message}");
            // Skip by the stored count means only entries added since the previous Print are
            // written.
            foreach (var toast in AndroidDevice.Toasts.Skip(_toasts))
                output.WriteLine($"toast: {toast}");
            foreach (var dialog in AndroidDevice.Dialogs.Skip(_dialogs))
                output.WriteLine($"dialog: {dialog}");
            foreach (var intent in AndroidDevice.StartedActivities.Skip(_activities))
                output.WriteLine($"started: {intent}");
            foreach (var script in WebView?.Scripts.Skip(_scripts) ?? Enumerable.Empty<string>())
                output.WriteLine($"script run: {script.Trim()}");
            foreach (var name in Microsoft.AppCenter.Analytics.Analytics.Events.Skip(_events))
                output.WriteLine($"analytics: {name}");
            var push = Com.OneSignal.OneSignal.Current;
            // Compares against the state saved by the previous Print, so "started" and each new
            // user id are reported once.
            if (push.Started && !_pushStarted)
                output.WriteLine($"push: started, app id {push.AppId}");
            if (push.ExternalUserId != null && push.ExternalUserId != _pushUser)
                output.WriteLine($"push: user {push.ExternalUserId}");
            foreach (var error in Microsoft.AppCenter.Crashes.Crashes.Errors.Skip(_errors))
                output.WriteLine($"error reported: {error.GetType().Name}: {error.Message}");
            (_toasts, _dialogs, _activities, _scripts) = (AndroidDevice.Toasts.Count, AndroidDevice.Dialogs.Count, AndroidDevice.StartedActivities.Count, WebView?.Scripts.Count ?? 0);
            (_events, _errors, _pushStarted, _pushUser) = (Microsoft.AppCenter.Analytics.Analytics.Events.Count, Microsoft.AppCenter.Crashes.Crashes.Errors.Count, push.Started, push.ExternalUserId);
            // Finish sets IsFinishing and quit's PerformDestroy sets IsDestroyed, so either of
            // them counts as closed.
            if (Activity.IsFinishing || Activity.IsDestroyed)
                output.WriteLine("the app is closed");
        }
    }
}
