namespace Cydavia.BarcodeScannerLib.Core {

	// Metadata.xml XPath interface reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']"
	[global::Android.Runtime.Register ("me/cydavia/barcodescanner/core/IViewFinder", "", "Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker")]
	public interface IViewFinder : global::Android.Runtime.IJavaObject {
		
		/// <summary>
		/// Read through the bound Java getter on every access, so each read crosses into Java; the
		/// Rect reflects the overlay's frame at that moment and may change after layout or after
		/// the setters below are applied.
		/// </summary>
		global::Android.Graphics.Rect FramingRect {
			// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='getFramingRect' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFramingRect", "()Landroid/graphics/Rect;", "GetGetFramingRectHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
			get;
		}
		
		/// <summary>
		/// Comes from the Java object's getHeight, so before the overlay has been laid out by
		/// Android it can still be zero; do not treat a zero as a setting of this interface.
		/// </summary>
		int Height {
			// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='getHeight' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getHeight", "()I", "GetGetHeightHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
			get;
		}
		
		/// <summary>
		/// Same rule as Height: the value is the Java view's current width in pixels and may be
		/// zero until layout has run.
		/// </summary>
		int Width {
			// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='getWidth' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getWidth", "()I", "GetGetWidthHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setBorderAlpha' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("setBorderAlpha", "(F)V", "GetSetBorderAlpha_FHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetBorderAlpha (float alpha);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setBorderColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setBorderColor", "(I)V", "GetSetBorderColor_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetBorderColor (int borderColor);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setBorderCornerRadius' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setBorderCornerRadius", "(I)V", "GetSetBorderCornerRadius_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetBorderCornerRadius (int borderCornersRadius);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setBorderCornerRounded' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("setBorderCornerRounded", "(Z)V", "GetSetBorderCornerRounded_ZHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetBorderCornerRounded (bool isBorderCornersRounded);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setBorderLineLength' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setBorderLineLength", "(I)V", "GetSetBorderLineLength_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetBorderLineLength (int borderLineLength);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setBorderStrokeWidth' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setBorderStrokeWidth", "(I)V", "GetSetBorderStrokeWidth_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetBorderStrokeWidth (int borderStrokeWidth);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setLaserColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setLaserColor", "(I)V", "GetSetLaserColor_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetLaserColor (int laserColor);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setLaserEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("setLaserEnabled", "(Z)V", "GetSetLaserEnabled_ZHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetLaserEnabled (bool isLaserEnabled);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setMaskColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setMaskColor", "(I)V", "GetSetMaskColor_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetMaskColor (int maskColor);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setSquareViewFinder' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("setSquareViewFinder", "(Z)V", "GetSetSquareViewFinder_ZHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetSquareViewFinder (bool isSquareViewFinder);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setViewFinderOffset' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setViewFinderOffset", "(I)V", "GetSetViewFinderOffset_IHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetViewFinderOffset (int offset);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/interface[@name='IViewFinder']/method[@name='setupViewFinder' and count(parameter)=0]"
		[global::Android.Runtime.Register ("setupViewFinder", "()V", "GetSetupViewFinderHandler:Cydavia.BarcodeScannerLib.Core.IViewFinderInvoker, Galnorio.BarcodeScanner.Core")]
		void SetupViewFinder ();
	}
}
