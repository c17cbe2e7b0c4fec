/*
 * Tests the ZBar binding. ZXing draws a QR code and an EAN-13 into one white grayscale picture;
 * ImageScanner scans it, and each result's symbol type and data are collected. Scan builds a fresh
 * picture and scanner on every call, lets the test configure the scanner before scanning, and
 * destroys the scanner afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Net.Sourceforge.Zbar;
using Xunit;
using ZXing;
using ZXing.Common;

namespace Tests
{
    public class ZbarTests
    {
        /// <summary>
        /// Passed to SetConfig as the config key; the value after it, 0, switches the given symbol
        /// type off.
        /// </summary>
        private const int ZbarCfgEnable = 0;

        /// <summary>A white grayscale picture with a QR code on the left and an EAN-13 on the right, drawn by ZXing.Net.</summary>
        private static (int Width, int Height, byte[] Gray) Picture()
        {
            const int width = 700, height = 320;
            var gray = Enumerable.Repeat((byte)255, width * height).ToArray();
            Draw(gray, width, BarcodeFormat.QR_CODE, "https://example.com/zbar", 20, 20, 280, 280);
            Draw(gray, width, BarcodeFormat.EAN_13, "5901234123457", 340, 60, 320, 160);
            return (width, height, gray);
        }

        private static void Draw(byte[] gray, int width, BarcodeFormat format, string text, int x, int y, int w, int h)
        {
            var writer = new BarcodeWriterPixelData { Format = format, Options = new EncodingOptions { Width = w, Height = h, Margin = 10 } };
            var pixels = writer.Write(text);
            for (int row = 0; row < pixels.Height; row++)
                for (int col = 0; col < pixels.Width; col++)
                    gray[(y + row) * width + x + col] = pixels.Pixels[(row * pixels.Width + col) * 4];
        }

        private static List<(int Type, string Data)> Scan(System.Action<ImageScanner> configure)
        {
            var (width, height, gray) = Picture();
            // Y800 is the single-channel 8-bit grayscale format, which matches the one byte per
            // pixel that Picture builds.
            var image = new Image(width, height, "Y800");
            image.SetData(gray);
            var scanner = new ImageScanner();
            configure(scanner);
            scanner.ScanImage(image);
            var found = new List<(int, string)>();
            var symbols = scanner.Results.Iterator();
            while (symbols.HasNext)
            {
                // Each iterator item is a Java object, so it is cast to Symbol to read its type
                // and data.
                var symbol = symbols.Next().JavaCast<Symbol>();
                found.Add((symbol.Type, symbol.Data));
            }
            scanner.Destroy();
            return found;
        }

        [Fact]
        public void ScanImage_FindsQrCodeAndEan13ThroughTheBinding()
        {
            var found = Scan(scanner => { });

            Assert.Contains((Symbol.Qrcode, "https://example.com/zbar"), found);
            Assert.Contains((Symbol.Ean13, "5901234123457"), found);
        }

        [Fact]
        public void SetConfig_DisablingQrCode_StopsItBeingFound()
        {
            var found = Scan(scanner => scanner.SetConfig(Symbol.Qrcode, ZbarCfgEnable, 0));

            Assert.DoesNotContain(found, s => s.Type == Symbol.Qrcode);
            Assert.Contains((Symbol.Ean13, "5901234123457"), found);
        }
    }
}
