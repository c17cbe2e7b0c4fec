/*
 * MessagingCenter message names; the sender and subscriber must use the same string for a script
 * to arrive.
 */
namespace Xamarin.Infrastructure.Services.Texts
{
    public static class MessagingCenterMessages
    {
        public const string SetCredentialsMessageName = "Return credentials";
        
        public const string SetBarcodeValueMessageName = "Set barcode value";
    }
}
