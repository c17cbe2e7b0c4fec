/*
 * Base for platform services that supplies the shared link script and leaves padding, app closing,
 * the main view controller and toasts to each platform.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Xamarin.Infrastructure.Services.Platform
{
    public abstract class PlatformServiceBase : IPlatformService
    {
        public abstract Thickness Padding { get; }

        public string GetRemoveTargetAttrFromLinksJs()
        {
            // Every second the script removes target from links that open a new window and marks
            // each one with urlfixed, so links added later are also handled and handled links are
            // skipped.
            return @"
                setInterval(() => {{
                    let outboundLinks = document.querySelectorAll('a[target=""_blank""]:not(.urlfixed)');
                    for (let i = 0; i < outboundLinks.length; i++) {{
                        outboundLinks[i].removeAttribute('target');
                        outboundLinks[i].classList.add('urlfixed');
                    }}
                }}, 1000);";
        }

        public abstract void CloseApp();

        public abstract object GetMainViewController();

        public abstract void ShowToastNotification(string text, bool displayTimeShort);
    }
}
