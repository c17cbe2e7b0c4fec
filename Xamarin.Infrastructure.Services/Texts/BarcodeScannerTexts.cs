/*
 * User-facing texts for barcode scanning and its camera permission alerts and notifications.
 */
namespace Xamarin.Infrastructure.Services.Texts
{
    public static class BarcodeScannerTexts
    {
        public const string CancelButtonText = "Close scanner";
        
        public const string CameraUnsupportedMessage = "No camera found. Bar code scanning not available.";
        
        /// <summary>
        /// Title and message of the Android alert shown before a camera request when permission is
        /// denied.
        /// </summary>
        public const string NoCameraAccessTitle = "Barcode scanner camera access";
        public const string NoCameraAccessMessage = "In order to scan QR and barcodes the app need to access camera";
        
        public const string CameraPermissionDeniedNotification = "Camera permissions denied. Bar code scanning will not be available.";
        
        public const string AlertCloseButtonText = "OK";
    }
}
