/*
 * Shows a loader with a message text and hides it again.
 */
namespace Xamarin.Infrastructure.Services.Loading
{
    public interface ILoadingIndicator
    {
        void ShowLoader(string message);

        void HideLoader();
    }
}
