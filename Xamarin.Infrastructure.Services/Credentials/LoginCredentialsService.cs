/*
 * Keeps one login record in SecureStorage under a single key, as JSON of UserLoginModel, and
 * passes it back to a web login page as a JavaScript call. StoreUserCredentials saves parsed
 * credentials with SaveCredentials. SetDoNotStoreCredentials saves the DoNotSaveCredentials choice
 * with no credentials. RemoveUserCredentials clears the credentials but keeps the stored choice.
 * GetUserCredentials reads the record and publishes a script under SetCredentialsMessageName that
 * calls the page's componentFn inside its zone. Each write replaces the whole record.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.Credentials.Models;
using Xamarin.Infrastructure.Services.Texts;

namespace Xamarin.Infrastructure.Services.Credentials
{
    public interface ILoginCredentialsService
    {
        void StoreUserCredentials(string messageBody);

        void GetUserCredentials();

        void SetDoNotStoreCredentials();

        void RemoveUserCredentials();
    }

    public class LoginCredentialsService : ILoginCredentialsService
    {
        /// <summary>
        /// All four methods read or overwrite this one entry.
        /// </summary>
        private const string CredentialsSecureStorageKey = "credentialsKey";

        public async void StoreUserCredentials(string messageBody)
        {
            // The body must be JSON object text; text that is not an object makes Parse throw, and
            // an empty object has no values and stores nothing.
            var messageBodyJObject = JObject.Parse(messageBody);

            if (!messageBodyJObject.HasValues)
            {
                return;
            }

            var merchantId = messageBodyJObject["merchantId"]?.ToString();
            var username = messageBodyJObject["username"]?.ToString();
            var password = messageBodyJObject["password"]?.ToString();

            // All three fields must be present and non-empty; otherwise the existing record is
            // left untouched.
            if (string.IsNullOrEmpty(merchantId) || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return;
            }

            var credentials = new UserLoginModel
            {
                StoreCredentialsOptionType = StoreCredentialsOptionType.SaveCredentials,
                UserLoginCredentials = new UserLoginCredentials
                {
                    MerchantId = merchantId,
                    Username = username,
                    Password = password
                }
            };

            await SecureStorage.SetAsync(CredentialsSecureStorageKey, JsonConvert.SerializeObject(credentials));
        }

        public async void GetUserCredentials()
        {
            var userCredentials = await SecureStorage.GetAsync(CredentialsSecureStorageKey);

            UserLoginModel userModel = null;

            if (userCredentials != null)
            {
                userModel = JsonConvert.DeserializeObject<UserLoginModel>(userCredentials);
            }

            // A missing record or missing fields give empty strings, so the page always receives
            // three string arguments.
            var merchantId = userModel?.UserLoginCredentials?.MerchantId ?? string.Empty;
            var username = userModel?.UserLoginCredentials?.Username ?? string.Empty;
            var password = userModel?.UserLoginCredentials?.Password ?? string.Empty;
            // Format D writes the enum's number, so the page gets '1' (RequestSavePermission)
            // unless a stored choice exists, for example '3' after SetDoNotStoreCredentials.
            var storeCredentialsOptionType = StoreCredentialsOptionType.RequestSavePermission.ToString("D");

            if (userModel != null)
            {
                if (userModel.StoreCredentialsOptionType.HasValue)
                {
                    storeCredentialsOptionType = userModel.StoreCredentialsOptionType.Value.ToString("D");
                }
            }

            // Each value is written as an escaped single-quoted literal; the option number is
            // inserted directly because it holds only digits.
            var messagingCenterMessage = $"window.angularLoginGetCredentials.zone.run(() => " +
                $"window.angularLoginGetCredentials.componentFn({JsonConvert.ToString(merchantId, '\'')}, {JsonConvert.ToString(username, '\'')}, {JsonConvert.ToString(password, '\'')}, '{storeCredentialsOptionType}'));";

            MessagingCenter.Send(this, MessagingCenterMessages.SetCredentialsMessageName, messagingCenterMessage);
        }

        public async void SetDoNotStoreCredentials()
        {
            var credentials = new UserLoginModel
            {
                StoreCredentialsOptionType = StoreCredentialsOptionType.DoNotSaveCredentials,
                UserLoginCredentials = null
            };

            await SecureStorage.SetAsync(CredentialsSecureStorageKey, JsonConvert.SerializeObject(credentials));
        }

        public async void RemoveUserCredentials()
        {
            var userCredentials = await SecureStorage.GetAsync(CredentialsSecureStorageKey);

            UserLoginModel userModel = null;

            if (userCredentials != null)
            {
                userModel = JsonConvert.DeserializeObject<UserLoginModel>(userCredentials);
            }

            var credentials = new UserLoginModel
            {
                StoreCredentialsOptionType = userModel?.StoreCredentialsOptionType ?? StoreCredentialsOptionType.RequestSavePermission,
                UserLoginCredentials = null
            };

            await SecureStorage.SetAsync(CredentialsSecureStorageKey, JsonConvert.SerializeObject(credentials));
        }
    }
}
