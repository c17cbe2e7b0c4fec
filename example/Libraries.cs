// The two binding libraries' examples: `example zbar FILE` and `example viewfinder`.
using System;
using System.Linq;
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
            var (width, height, gray) = Host.ReadPgm(file);
            var image = new Image(width, height, "Y800");
            image.SetData(gray);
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
