/*
 * Holds the state the web view page binds to: the web source, the loading image, the padding, and
 * two flags for finished loading and error. NoLoadingError, LoadingInProgress and ShowMainWebView
 * are derived from those flags.
 */
using Xamarin.Forms;

namespace Xamarin.Infrastructure.WebViewApp
{
    public class WebViewPageViewModel : BaseViewModel
    {
        private bool _loadingFinished;
        private bool _loadingError;
        private string _loadingErrorMessage;
        private WebViewSource _webViewSource;
        private ImageSource _loadingImageSource;

        public Thickness Padding { get; set; }

        /// <summary>
        /// The setter also notifies the derived properties, since they have no setters of their
        /// own. LoadingFinished is announced even when SetProperty already did so or the value was
        /// unchanged.
        /// </summary>
        public bool LoadingFinished
        {
            get => _loadingFinished;
            set
            {
                SetProperty(ref _loadingFinished, value);
                OnPropertyChanged("LoadingFinished");
                OnPropertyChanged("LoadingInProgress");
                OnPropertyChanged("ShowMainWebView");
            }
        }

        public bool LoadingError
        {
            get => _loadingError;
            set
            {
                SetProperty(ref _loadingError, value);
                OnPropertyChanged("LoadingError");
                OnPropertyChanged("NoLoadingError");
                OnPropertyChanged("ShowMainWebView");
                OnPropertyChanged("LoadingErrorMessage");
            }
        }
        
        public string LoadingErrorMessage
        {
            get => _loadingErrorMessage;
            set => SetProperty(ref _loadingErrorMessage, value);
        }

        public WebViewSource WebViewSource
        {
            get => _webViewSource;
            set => SetProperty(ref _webViewSource, value);
        }

        public ImageSource LoadingImageSource
        {
            get => _loadingImageSource;
            set => SetProperty(ref _loadingImageSource, value);
        }

        public bool NoLoadingError => !LoadingError;

        public bool LoadingInProgress => !LoadingFinished;

        /// <summary>
        /// True only when loading finished without an error. A finished load after an error still
        /// gives false until LoadingError is cleared.
        /// </summary>
        public bool ShowMainWebView => LoadingFinished && !LoadingError;
    }
}
