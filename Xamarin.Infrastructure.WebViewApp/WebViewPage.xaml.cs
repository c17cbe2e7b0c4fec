/*
 * Hosts a web view that loads a launch URL. It shows a loading image until a navigation completes,
 * and an error state with a retry button when navigation fails. The constructor builds a
 * WebViewPageViewModel as the binding context, and the event handlers flip its LoadingFinished and
 * LoadingError flags, which drive what is shown. On Android, messages from the credentials and
 * barcode services carry JavaScript that runs in the page on the main thread. The back button
 * navigates back in the web view, and a second press within a second asks whether to close the
 * app.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Infrastructure.Services.BarcodeScanner;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Infrastructure.Services.Credentials;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.Services.Texts;

namespace Xamarin.Infrastructure.WebViewApp
{
    public partial class WebViewPage
    {
        /// <summary>
        /// Time of the last back press that navigated back, compared with now to detect a quick
        /// second press.
        /// </summary>
        private DateTime? _lastBackClick;
        private readonly IPlatformService _platformService;
        /// <summary>
        /// Set after the first Appearing so that a later appearance does not reload the launch URL,
        /// while the image sizes are still recomputed each time.
        /// </summary>
        private bool _didViewLoad;

        public WebViewPage(string launchUrl, byte[] loadingIcon)
        {
            InitializeComponent();
            
            On<iOS>().SetUseSafeArea(true);

            _platformService = DependencyService.Get<IPlatformService>();

            // The loading icon is given as a factory that wraps the byte array in a new
            // MemoryStream on each call.
            var viewModel = new WebViewPageViewModel
            {
                Padding = _platformService.Padding,
                WebViewSource = new UrlWebViewSource {Url = launchUrl},
                LoadingImageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(loadingIcon))
            };

            BindingContext = viewModel;

            Appearing += (sender, args) =>
            {
                // The display size is in pixels; dividing by the density gives device-independent
                // units, the unit of the size requests.
                var height = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
                var width = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
                {
                    // Both images are square at a fifth of the shorter side, e.g. 1080 pixels wide
                    // in portrait at density 3 gives 72 per side.
                    LoadingImage.HeightRequest = LoadingImage.WidthRequest = height / 5;
                    ErrorImage.HeightRequest = ErrorImage.WidthRequest = height / 5;
                }
                else
                {
                    LoadingImage.HeightRequest = LoadingImage.WidthRequest = width / 5;
                    ErrorImage.HeightRequest = ErrorImage.WidthRequest = width / 5;
                }

                if (_didViewLoad) return;
                WebView.OnNavigateTo(launchUrl);
                _didViewLoad = true;
            };

            WebView.NavigationError += (sender, error) =>
            {
                // The message is set before the flag because the LoadingError setter re-announces
                // LoadingErrorMessage, so bindings then read the new text.
                viewModel.LoadingErrorMessage = error;
                viewModel.LoadingError = true;
                Console.WriteLine($"=== Navigation error: {error} ===");
            };

            // Clearing both flags returns the view model to the loading state (LoadingInProgress
            // true, ShowMainWebView false) before the launch URL is loaded again.
            RetryButton.Clicked += (sender, args) =>
            {
                viewModel.LoadingError = false;
                viewModel.LoadingFinished = false;
                
                WebView.OnNavigateTo(launchUrl);
            };

            WebView.Navigated += (sender, args) =>
            {
                viewModel.LoadingFinished = true;
                Console.WriteLine("=== First load finished ===");

                // Announces a change to the page's BindingContext property although the same view
                // model stays assigned.
                OnPropertyChanged(nameof(BindingContext));
                
            };

            // Only Android subscribes, so on other platforms this page does not handle the
            // credentials and barcode messages.
            if (Device.RuntimePlatform == Device.Android)
                SubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            // The subscription is registered with this page as subscriber, and each payload is a
            // ready JavaScript call string that is run unchanged.
            MessagingCenter.Subscribe<LoginCredentialsService, string>(this, MessagingCenterMessages.SetCredentialsMessageName, (sender, credentialsJsCall) =>
            {
                ExecuteJavascript(credentialsJsCall);
            });

            MessagingCenter.Subscribe<BarcodeScannerService, string>(this, MessagingCenterMessages.SetBarcodeValueMessageName, (sender, setBarcodeJsCall) =>
            {
                ExecuteJavascript(setBarcodeJsCall);
            });
        }

        /// <summary>
        /// Declared async void so the message handlers need not await it. Exceptions are reported
        /// to App Center Crashes instead of propagating.
        /// </summary>
        private async void ExecuteJavascript(string javascript)
        {
            try
            {
                // The script must run on the main thread; the task is awaited, so the catch also
                // sees errors from running it.
                await Device.InvokeOnMainThreadAsync(async () => await WebView.EvaluateJavaScriptAsync(javascript));
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// True only when an earlier back press was recorded less than one second ago. For example,
        /// presses at 0.0 s and 0.6 s count as too fast, while a press at 1.2 s does not.
        /// </summary>
        private bool ClickedBackTooFast() =>
            _lastBackClick.HasValue && DateTime.UtcNow - _lastBackClick.Value < TimeSpan.FromSeconds(1);

        /// <summary>
        /// Always returns true, so the system back action never leaves the page directly. A quick
        /// second press shows the exit dialog instead of going back and leaves the timestamp
        /// unchanged.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (ClickedBackTooFast())
            {
                ShowExitDialog();
                return true;
            }

            _lastBackClick = DateTime.UtcNow;
            WebView.GoBack();

            return true;
        }

        /// <summary>
        /// Closes the app through the platform service only on Yes, and No leaves the page as it
        /// is.
        /// </summary>
        private async void ShowExitDialog()
        {
            var answer = await DisplayAlert("Exit", "Are you sure you want to exit the App?", "Yes", "No");
            if (answer)
                _platformService.CloseApp();
        }

        /// <summary>
        /// Navigates the same web view to the given URL. Unlike the retry handler, it does not
        /// reset the loading flags.
        /// </summary>
        public void NavigateToNotificationsPage(string notificationsPageUrl)
        {
            WebView.OnNavigateTo(notificationsPageUrl);
        }
    }
}
