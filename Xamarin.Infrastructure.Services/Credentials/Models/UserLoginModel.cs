/*
 * Stored login record: an optional save choice and credentials. Newtonsoft writes the enum as its
 * number, 1 to 3.
 */
namespace Xamarin.Infrastructure.Services.Credentials.Models
{
    public class UserLoginModel
    {
        public StoreCredentialsOptionType? StoreCredentialsOptionType { get; set; }

        public UserLoginCredentials UserLoginCredentials { get; set; }
    }

    public enum StoreCredentialsOptionType
    {
        RequestSavePermission = 1,
        SaveCredentials = 2,
        DoNotSaveCredentials = 3
    }
}
