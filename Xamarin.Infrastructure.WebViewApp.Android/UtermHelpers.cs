using System.Linq;

namespace Xamarin.Infrastructure.WebViewApp.Android
{
    static class UtermHelpers
    {
        /// <summary>
        /// The scanner's product codes are EAN-8 and EAN-13 article numbers (8 or 13 digits); any
        /// other scanned value is taken to be a voucher.
        /// </summary>
        public static bool IsVoucherFormat(string value)
        {
            var isArticleNumber = value != null && (value.Length == 8 || value.Length == 13) && value.All(char.IsDigit);
            return !isArticleNumber;
        }
    }
}
