/*
 * Asks for camera permission for barcode scanning and passes a scanned value to a web page as a
 * JavaScript snippet. SetBarcodeScannedValue builds a script that fills an input by id, fires its
 * input event and, if asked, clicks a button. It then publishes the script through MessagingCenter
 * under SetBarcodeValueMessageName. CheckCameraPermissionStatus checks the current status and,
 * when it is not granted, runs a request or alert specific to Android or iOS. It shows a toast
 * through the platform service when the final status is neither Granted nor Unknown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.Services.Texts;

namespace Xamarin.Infrastructure.Services.BarcodeScanner
{
    public interface IBarcodeScannerService
    {
        Task<PermissionStatus> CheckCameraPermissionStatus();

        void SetBarcodeScannedValue(string inputId, string barCodeValue, string buttonId);
    }

    public class BarcodeScannerService : IBarcodeScannerService
    {
        private readonly IPlatformService _platformService;

        /// <summary>
        /// The platform service is resolved once here from the Xamarin.Forms DependencyService and
        /// is used only for the denial toast.
        /// </summary>
        public BarcodeScannerService()
        {
            _platformService = DependencyService.Get<IPlatformService>();
        }

        public void SetBarcodeScannedValue(string inputId, string barCodeValue, string buttonId)
        {
            var jsStringBuilder = new StringBuilder();
            // JsonConvert.ToString with a single-quote delimiter writes the id and value as
            // escaped JavaScript literals, so quotes in the scanned text cannot end the string
            // early. A null id becomes empty, matches no element, and the script only logs. The
            // input event bubbles so listeners above the field also see the new value.
            jsStringBuilder.AppendLine(@"var input = document.getElementById(" + JsonConvert.ToString(inputId ?? string.Empty, '\'') + @");
            
            if (typeof input !== undefined && input !== null) {
                input.value = " + JsonConvert.ToString(barCodeValue ?? string.Empty, '\'') + @";
                input.dispatchEvent(new Event('input', { bubbles: true }));
            } else {
                console.log('No inputs found');
            }
            ");
            
            // The click script is added only for a non-empty buttonId; otherwise the script only
            // sets the input.
            if (!string.IsNullOrEmpty(buttonId))
            {
                jsStringBuilder.AppendLine(@"var button = document.getElementById(" + JsonConvert.ToString(buttonId, '\'') + @");
            
            if (typeof button !== undefined && button !== null) {
                button.dispatchEvent(new Event('click'));
            } else {
                console.log('No button found');
            }
            ");
            }

            // The script text travels as the message argument with this service as sender; nothing
            // in this method runs it.
            MessagingCenter.Send(this, MessagingCenterMessages.SetBarcodeValueMessageName, jsStringBuilder.ToString());
        }

        public async Task<PermissionStatus> CheckCameraPermissionStatus()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

            // The platform handling runs only when the first check is not Granted; on platforms
            // other than Android and iOS the checked status passes through unchanged.
            if (status != PermissionStatus.Granted)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    status = await AndroidCheckCameraPermissionStatus(status);
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    status = await iOSCheckCameraPermissionStatus(status);
                }
            }

            // Unknown is left out, so only a definite outcome such as Denied produces the toast;
            // the status is returned either way.
            if (status != PermissionStatus.Granted && status != PermissionStatus.Unknown)
            {
                _platformService.ShowToastNotification(BarcodeScannerTexts.CameraPermissionDeniedNotification, false);
            }

            return status;
        }
        
        private async Task<PermissionStatus> iOSCheckCameraPermissionStatus(PermissionStatus status)
        {
            if (status == PermissionStatus.Unknown)
            {
                // On iOS only an Unknown status leads to a system request, run on the main thread,
                // and its result replaces the status.
                status = await Device.InvokeOnMainThreadAsync(async () => 
                    await Permissions.RequestAsync<Permissions.Camera>());
            }
            else if (status != PermissionStatus.Unknown && status != PermissionStatus.Granted)
            {
                // Any other non-granted status gets an alert instead of a request, and the status
                // stays as checked.
                var toSettings = await Device.InvokeOnMainThreadAsync(async () =>
                    (await Application.Current.MainPage.DisplayAlert(
                        "Permission denied",
                        "Camera permission denied, please enable Camera permission in Settings.",
                        "Ok",
                        "Open Settings")));
                
                // DisplayAlert returns true for the accept button (Ok) and false for the cancel
                // button, which is labelled Open Settings here, so false opens the app settings.
                if (!toSettings)
                {
                    AppInfo.ShowSettingsUI();
                }
            }

            return status;
        }

        private async Task<PermissionStatus> AndroidCheckCameraPermissionStatus(PermissionStatus status)
        {
            // On Android a Denied status first shows an explaining alert and waits for it to
            // close; the request below runs for every non-granted status, and its result is
            // returned.
            if (status == PermissionStatus.Denied)
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(BarcodeScannerTexts.NoCameraAccessTitle,
                        BarcodeScannerTexts.NoCameraAccessMessage, 
                        BarcodeScannerTexts.AlertCloseButtonText);
                });
            }

            return await Device.InvokeOnMainThreadAsync(async () =>
                await Permissions.RequestAsync<Permissions.Camera>());
        }
    }
}
