// The two binding libraries' examples: `example zbar FILE` and `example viewfinder`.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Android.Runtime;
using Cydavia.BarcodeScannerLib.Core;
using Net.Sourceforge.Zbar;

namespace Example
{
    public static class LibraryExamples
    {
        /// <summary>Scans a binary PGM (P5, 8-bit) picture through the ZBar binding; prints type, data, quality per symbol.</summary>
        public static int Zbar(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            int pos = 0;
            string[] header = Enumerable.Range(0, 4).Select(_ => PgmToken(bytes, ref pos)).ToArray();
            if (header[0] != "P5" || header[3] != "255")
            {
                Console.Error.WriteLine($"{file}: not a binary 8-bit PGM (P5)");
                return 2;
            }
            int width = int.Parse(header[1]), height = int.Parse(header[2]);
            var image = new Image(width, height, "Y800");
            image.SetData(bytes.Skip(pos + 1).Take(width * height).ToArray());
            var scanner = new ImageScanner();
            int found = scanner.ScanImage(image);
            var symbols = scanner.Results.Iterator();
            while (symbols.HasNext)
            {
                Symbol symbol = symbols.Next().JavaCast<Symbol>();
                string type = typeof(Symbol).GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetValue(null) == symbol.Type)?.Name ?? symbol.Type.ToString();
                Console.WriteLine($"{type} {symbol.Data} quality={symbol.Quality}");
            }
            scanner.Destroy();
            return found > 0 ? 0 : 1;
        }

        /// <summary>The next header token of a PGM, skipping whitespace and # comments; pos ends on the byte after it.</summary>
        private static string PgmToken(byte[] bytes, ref int pos)
        {
            while (char.IsWhiteSpace((char)bytes[pos]) || bytes[pos] == '#')
                pos = bytes[pos] == '#' ? Array.IndexOf(bytes, (byte)'\n', pos) : pos + 1;
            int start = pos;
            while (!char.IsWhiteSpace((char)bytes[pos]))
                pos++;
            return Encoding.ASCII.GetString(bytes, start, pos - start);
        }

        /// <summary>Wraps a ViewFinderView made on the Java side, drives it as IViewFinder and prints its size and framing rect.</summary>
        public static int ViewFinder()
        {
            var view = new me.cydavia.barcodescanner.core.ViewFinderView();
            var peer = Java.Lang.Object.GetObject<Java.Lang.Object>(JNIEnv.NewLocalRef(view), JniHandleOwnership.TransferLocalRef);
            IViewFinder finder = peer.JavaCast<IViewFinder>();
            Console.WriteLine($"wrapped as {peer.GetType().FullName}, driven through {finder.GetType().FullName}");
            finder.SetBorderColor(unchecked((int)0xFFFFFFFF));
            finder.SetBorderAlpha(0.5f);
            finder.SetMaskColor(0x60000000);
            finder.SetLaserColor(unchecked((int)0xFFFF0000));
            finder.SetLaserEnabled(true);
            finder.SetSquareViewFinder(true);
            finder.SetViewFinderOffset(20);
            view.layout(1080, 1920);
            finder.SetupViewFinder();
            var rect = finder.FramingRect;
            Console.WriteLine($"view {finder.Width}x{finder.Height}, framing rect [{rect.Left},{rect.Top}][{rect.Right},{rect.Bottom}] ({rect.Width()}x{rect.Height()})");
            return 0;
        }
    }
}
