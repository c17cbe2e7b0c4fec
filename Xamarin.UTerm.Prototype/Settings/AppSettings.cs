/*
 * Supplies a fixed launch URL, which App resolves through the dependency service.
 */
namespace Xamarin.UTerm.Prototype.Settings
{
	public class AppSettings : IAppSettings
	{
        public string LaunchUrl => "https://partner.example/login";
    }
}
