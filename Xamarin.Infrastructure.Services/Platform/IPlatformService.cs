/*
 * Platform-specific operations: page padding, closing the app, the main view controller, toast
 * notifications, and a link-fixing script.
 */
namespace Xamarin.Infrastructure.Services.Platform
{
    using Xamarin.Forms;

    public interface IPlatformService
    {
        Thickness Padding { get; }

        void CloseApp();

        string GetRemoveTargetAttrFromLinksJs();

        object GetMainViewController();

        void ShowToastNotification(string text, bool displayTimeShort);
    }
}
