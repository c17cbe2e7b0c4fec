using System.IO;

namespace Xamarin.UTerm.Prototype.Properties
{
    /// <summary>
    /// Resources embedded in this assembly.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The app icon (PNG), shown on the loading and error screens.
        /// </summary>
        internal static byte[] icon
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Xamarin.UTerm.Prototype.Properties.icon.png"))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }
    }
}
