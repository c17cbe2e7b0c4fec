/*
 * Contract that App requests from the dependency service to read the launch URL.
 */
namespace Xamarin.UTerm.Prototype.Settings
{
	public interface IAppSettings
    {
        string LaunchUrl { get; }
    }
}
