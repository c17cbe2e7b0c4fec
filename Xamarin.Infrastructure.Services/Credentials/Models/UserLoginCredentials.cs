/*
 * Merchant id, user name and password kept together in the stored login record.
 */
namespace Xamarin.Infrastructure.Services.Credentials.Models
{
    public class UserLoginCredentials
    {
        public string MerchantId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
