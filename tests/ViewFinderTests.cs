/*
 * Checks that a ViewFinderView created on the Java side keeps its settings and computes a centred
 * square framing rectangle. The view is wrapped through the type lookup of
 * Java.Lang.Object.GetObject and cast to IViewFinder.
 */
using Android.Runtime;
using Cydavia.BarcodeScannerLib.Core;
using Xunit;

namespace Tests
{
    public class ViewFinderTests
    {
        [Fact]
        public void ViewFinderView_WrappedThroughTypeLookup_IsDrivenAsIViewFinder()
        {
            var view = new me.cydavia.barcodescanner.core.ViewFinderView();
            // The local reference is handed over to the wrapper, and the type lookup returns the
            // managed ViewFinderView, as the first assertion checks.
            var peer = Java.Lang.Object.GetObject<Java.Lang.Object>(JNIEnv.NewLocalRef(view), JniHandleOwnership.TransferLocalRef);
            var finder = peer.JavaCast<IViewFinder>();

            finder.SetLaserColor(0x00FF00);
            finder.SetLaserEnabled(true);
            finder.SetSquareViewFinder(true);
            finder.SetViewFinderOffset(30);
            view.layout(800, 600);
            finder.SetupViewFinder();
            var rect = finder.FramingRect;

            Assert.IsType<ViewFinderView>(peer);
            Assert.Equal((800, 600), (finder.Width, finder.Height));
            Assert.Equal((0x00FF00, true), (view.laserColor, view.laserEnabled));
            // square: 3/4 of 600 = 450, less 2 x 30 = 390, centred in 800 x 600
            Assert.Equal((205, 105, 595, 495), (rect.Left, rect.Top, rect.Right, rect.Bottom));
        }
    }
}
