/*
 * Lets C# call a Java object through the IViewFinder interface, and lets Java call back into a
 * managed implementation of it. Each interface member comes as a pair. The public member calls the
 * Java method named in its id string with an abstract, virtually dispatched JNI call. A static n_
 * function, wrapped in a delegate by its Get…Handler and cached in a cb_ field, is the native
 * entry Java reaches; it finds the managed peer of the Java receiver and calls the same member on
 * it. All calls go through one static member table for the Java interface, and the constructor
 * checks the handle before wrapping it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Cydavia.BarcodeScannerLib.Core {

	/// <summary>
	/// Wraps a Java object that implements me.cydavia.barcodescanner.core.IViewFinder when its own
	/// class has no managed peer implementing the interface; every member calls through to Java.
	/// </summary>
	[global::Android.Runtime.Register ("me/cydavia/barcodescanner/core/IViewFinder", DoNotGenerateAcw=true)]
	internal partial class IViewFinderInvoker : global::Java.Lang.Object, IViewFinder {
		/// <summary>
		/// Created once for the interface's JNI name. Its InstanceMethods resolves each id string
		/// to a method ID on first use and caches it for later calls.
		/// </summary>
		static readonly JniPeerMembers _members_me_cydavia_barcodescanner_core_IViewFinder = new XAPeerMembers ("me/cydavia/barcodescanner/core/IViewFinder", typeof (IViewFinderInvoker));

		/// <summary>
		/// Handle of the Java interface class, used by Validate and returned as ThresholdClass.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members_me_cydavia_barcodescanner_core_IViewFinder.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_me_cydavia_barcodescanner_core_IViewFinder; }
		}

		protected override IntPtr ThresholdClass {
			get { return java_class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members_me_cydavia_barcodescanner_core_IViewFinder.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the peer already registered for the handle if there is one, otherwise a new
		/// wrapper. With TransferLocalRef the local reference is released once wrapped, and a zero
		/// handle gives null.
		/// </summary>
		public static IViewFinder GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IViewFinder> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor. A handle whose Java class does not implement the
		/// interface therefore throws InvalidCastException before any peer is registered for it,
		/// and the message names the object's actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ($"Unable to convert instance of type '{JNIEnv.GetClassNameFromInstance (handle)}' to type 'me.cydavia.barcodescanner.core.IViewFinder'.");
			return handle;
		}

		/// <summary>
		/// transfer is passed on unchanged, so the caller decides whether this wrapper takes over
		/// the handle.
		/// </summary>
		public IViewFinderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
		}

		/// <summary>
		/// Cached delegate for the getFramingRect native entry; it stays null until the handler is
		/// first requested.
		/// </summary>
		static Delegate cb_getFramingRect;
#pragma warning disable 0169
		/// <summary>
		/// The first call builds the delegate around n_GetFramingRect, and later calls return the
		/// same object. The static field keeps the delegate registered with Java reachable.
		/// </summary>
		static Delegate GetGetFramingRectHandler ()
		{
			if (cb_getFramingRect == null)
				cb_getFramingRect = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetFramingRect));
			return cb_getFramingRect;
		}

		/// <summary>
		/// Java calls this with its JNI environment and the receiver. DoNotTransfer leaves the
		/// receiver reference owned by the JNI call, which frees it when the native method returns.
		/// </summary>
		static IntPtr n_GetFramingRect (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java receives a new local reference to the rectangle as its return value.
			return JNIEnv.ToLocalJniHandle (__this.FramingRect);
		}
#pragma warning restore 0169

		/// <summary>
		/// Asks Java for the rectangle on every read; nothing is cached on the managed side.
		/// </summary>
		public unsafe global::Android.Graphics.Rect FramingRect {
			get {
				// The id is the method name, a dot, then the JNI signature: no arguments,
				// returning android.graphics.Rect.
				const string __id = "getFramingRect.()Landroid/graphics/Rect;";
				// The abstract invoke makes a virtual call, so the method runs on whatever class
				// the Java object really has. null is passed because there are no arguments.
				var __rm = _members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to the wrapper, which
				// deletes it after wrapping; a Java null comes back as null.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Rect> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getHeight;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy build-once pattern as the getFramingRect handler, here for getHeight.
		/// </summary>
		static Delegate GetGetHeightHandler ()
		{
			if (cb_getHeight == null)
				cb_getHeight = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetHeight));
			return cb_getHeight;
		}

		/// <summary>
		/// Returns the managed Height unchanged; a JNI int needs no conversion.
		/// </summary>
		static int n_GetHeight (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Height;
		}
#pragma warning restore 0169

		public unsafe int Height {
			get {
				const string __id = "getHeight.()I";
				return _members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}

		static Delegate cb_getWidth;
#pragma warning disable 0169
		static Delegate GetGetWidthHandler ()
		{
			if (cb_getWidth == null)
				cb_getWidth = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, int> (n_GetWidth));
			return cb_getWidth;
		}

		static int n_GetWidth (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Width;
		}
#pragma warning restore 0169

		public unsafe int Width {
			get {
				// Same pattern as Height, for getWidth. Both read the Java object on every access,
				// so each value reflects the object's state at that moment.
				const string __id = "getWidth.()I";
				return _members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// The handler fields and Get…Handler methods from here on follow the same pattern: one
		/// delegate per Java method, built on first request and then reused.
		/// </summary>
		static Delegate cb_setBorderAlpha_F;
#pragma warning disable 0169
		static Delegate GetSetBorderAlpha_FHandler ()
		{
			if (cb_setBorderAlpha_F == null)
				cb_setBorderAlpha_F = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, float> (n_SetBorderAlpha_F));
			return cb_setBorderAlpha_F;
		}

		/// <summary>
		/// alpha arrives as a Java float and maps to a C# float without conversion.
		/// </summary>
		static void n_SetBorderAlpha_F (IntPtr jnienv, IntPtr native__this, float alpha)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetBorderAlpha (alpha);
		}
#pragma warning restore 0169

		/// <summary>
		/// Each setter sends its single argument in a stack buffer of JniArgumentValue that lives
		/// only for this call; nothing is stored on the managed side.
		/// </summary>
		public unsafe void SetBorderAlpha (float alpha)
		{
			// In (F)V, F is a float parameter and V a void return. A signature that does not match
			// the Java method makes the method lookup fail.
			const string __id = "setBorderAlpha.(F)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (alpha);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setBorderColor_I;
#pragma warning disable 0169
		static Delegate GetSetBorderColor_IHandler ()
		{
			if (cb_setBorderColor_I == null)
				cb_setBorderColor_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetBorderColor_I));
			return cb_setBorderColor_I;
		}

		static void n_SetBorderColor_I (IntPtr jnienv, IntPtr native__this, int borderColor)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Whatever the managed implementation does with the color is what Java's call
			// produces; this entry adds no checks.
			__this.SetBorderColor (borderColor);
		}
#pragma warning restore 0169

		/// <summary>
		/// The color is sent as a Java int unchanged; no range or format is applied here.
		/// </summary>
		public unsafe void SetBorderColor (int borderColor)
		{
			const string __id = "setBorderColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (borderColor);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setBorderCornerRadius_I;
#pragma warning disable 0169
		static Delegate GetSetBorderCornerRadius_IHandler ()
		{
			if (cb_setBorderCornerRadius_I == null)
				cb_setBorderCornerRadius_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetBorderCornerRadius_I));
			return cb_setBorderCornerRadius_I;
		}

		static void n_SetBorderCornerRadius_I (IntPtr jnienv, IntPtr native__this, int borderCornersRadius)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetBorderCornerRadius (borderCornersRadius);
		}
#pragma warning restore 0169

		public unsafe void SetBorderCornerRadius (int borderCornersRadius)
		{
			// Only the signature (I)V has to match the Java method; the C# parameter name has no
			// effect on the call.
			const string __id = "setBorderCornerRadius.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (borderCornersRadius);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setBorderCornerRounded_Z;
#pragma warning disable 0169
		static Delegate GetSetBorderCornerRounded_ZHandler ()
		{
			if (cb_setBorderCornerRounded_Z == null)
				cb_setBorderCornerRounded_Z = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, bool> (n_SetBorderCornerRounded_Z));
			return cb_setBorderCornerRounded_Z;
		}

		/// <summary>
		/// Z in the signature is Java boolean; the runtime converts the jboolean to this bool.
		/// </summary>
		static void n_SetBorderCornerRounded_Z (IntPtr jnienv, IntPtr native__this, bool isBorderCornersRounded)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetBorderCornerRounded (isBorderCornersRounded);
		}
#pragma warning restore 0169

		public unsafe void SetBorderCornerRounded (bool isBorderCornersRounded)
		{
			const string __id = "setBorderCornerRounded.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// JniArgumentValue built from a bool stores true as 1 and false as 0 in the jboolean
			// slot.
			__args [0] = new JniArgumentValue (isBorderCornersRounded);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setBorderLineLength_I;
#pragma warning disable 0169
		static Delegate GetSetBorderLineLength_IHandler ()
		{
			if (cb_setBorderLineLength_I == null)
				cb_setBorderLineLength_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetBorderLineLength_I));
			return cb_setBorderLineLength_I;
		}

		static void n_SetBorderLineLength_I (IntPtr jnienv, IntPtr native__this, int borderLineLength)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetBorderLineLength (borderLineLength);
		}
#pragma warning restore 0169

		/// <summary>
		/// borderLineLength is not checked, so zero or negative values reach Java as they are.
		/// </summary>
		public unsafe void SetBorderLineLength (int borderLineLength)
		{
			const string __id = "setBorderLineLength.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (borderLineLength);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setBorderStrokeWidth_I;
#pragma warning disable 0169
		static Delegate GetSetBorderStrokeWidth_IHandler ()
		{
			if (cb_setBorderStrokeWidth_I == null)
				cb_setBorderStrokeWidth_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetBorderStrokeWidth_I));
			return cb_setBorderStrokeWidth_I;
		}

		static void n_SetBorderStrokeWidth_I (IntPtr jnienv, IntPtr native__this, int borderStrokeWidth)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetBorderStrokeWidth (borderStrokeWidth);
		}
#pragma warning restore 0169

		/// <summary>
		/// Like the other int setters, the stroke width is forwarded with no range check.
		/// </summary>
		public unsafe void SetBorderStrokeWidth (int borderStrokeWidth)
		{
			const string __id = "setBorderStrokeWidth.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (borderStrokeWidth);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setLaserColor_I;
#pragma warning disable 0169
		static Delegate GetSetLaserColor_IHandler ()
		{
			if (cb_setLaserColor_I == null)
				cb_setLaserColor_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetLaserColor_I));
			return cb_setLaserColor_I;
		}

		/// <summary>
		/// Java's int colour value is passed straight to the managed SetLaserColor.
		/// </summary>
		static void n_SetLaserColor_I (IntPtr jnienv, IntPtr native__this, int laserColor)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetLaserColor (laserColor);
		}
#pragma warning restore 0169

		public unsafe void SetLaserColor (int laserColor)
		{
			const string __id = "setLaserColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (laserColor);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setLaserEnabled_Z;
#pragma warning disable 0169
		static Delegate GetSetLaserEnabled_ZHandler ()
		{
			if (cb_setLaserEnabled_Z == null)
				cb_setLaserEnabled_Z = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, bool> (n_SetLaserEnabled_Z));
			return cb_setLaserEnabled_Z;
		}

		static void n_SetLaserEnabled_Z (IntPtr jnienv, IntPtr native__this, bool isLaserEnabled)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetLaserEnabled (isLaserEnabled);
		}
#pragma warning restore 0169

		/// <summary>
		/// Only forwards the flag; no copy is kept on the managed side.
		/// </summary>
		public unsafe void SetLaserEnabled (bool isLaserEnabled)
		{
			const string __id = "setLaserEnabled.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (isLaserEnabled);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setMaskColor_I;
#pragma warning disable 0169
		static Delegate GetSetMaskColor_IHandler ()
		{
			if (cb_setMaskColor_I == null)
				cb_setMaskColor_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetMaskColor_I));
			return cb_setMaskColor_I;
		}

		static void n_SetMaskColor_I (IntPtr jnienv, IntPtr native__this, int maskColor)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetMaskColor (maskColor);
		}
#pragma warning restore 0169

		public unsafe void SetMaskColor (int maskColor)
		{
			const string __id = "setMaskColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (maskColor);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSquareViewFinder_Z;
#pragma warning disable 0169
		static Delegate GetSetSquareViewFinder_ZHandler ()
		{
			if (cb_setSquareViewFinder_Z == null)
				cb_setSquareViewFinder_Z = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, bool> (n_SetSquareViewFinder_Z));
			return cb_setSquareViewFinder_Z;
		}

		/// <summary>
		/// Same receiver lookup as the other entries, then the managed SetSquareViewFinder runs
		/// with Java's boolean.
		/// </summary>
		static void n_SetSquareViewFinder_Z (IntPtr jnienv, IntPtr native__this, bool isSquareViewFinder)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSquareViewFinder (isSquareViewFinder);
		}
#pragma warning restore 0169

		public unsafe void SetSquareViewFinder (bool isSquareViewFinder)
		{
			const string __id = "setSquareViewFinder.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (isSquareViewFinder);
			// The bool goes to Java as a jboolean of 1 or 0.
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setViewFinderOffset_I;
#pragma warning disable 0169
		static Delegate GetSetViewFinderOffset_IHandler ()
		{
			if (cb_setViewFinderOffset_I == null)
				cb_setViewFinderOffset_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetViewFinderOffset_I));
			return cb_setViewFinderOffset_I;
		}

		/// <summary>
		/// offset is forwarded unchanged, whatever its sign.
		/// </summary>
		static void n_SetViewFinderOffset_I (IntPtr jnienv, IntPtr native__this, int offset)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetViewFinderOffset (offset);
		}
#pragma warning restore 0169

		public unsafe void SetViewFinderOffset (int offset)
		{
			const string __id = "setViewFinderOffset.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (offset);
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		static Delegate cb_setupViewFinder;
#pragma warning disable 0169
		static Delegate GetSetupViewFinderHandler ()
		{
			if (cb_setupViewFinder == null)
				cb_setupViewFinder = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_SetupViewFinder));
			return cb_setupViewFinder;
		}

		/// <summary>
		/// Takes no arguments, so the native entry needs only the receiver.
		/// </summary>
		static void n_SetupViewFinder (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Cydavia.BarcodeScannerLib.Core.IViewFinder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetupViewFinder ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Signature ()V takes no arguments, so null stands in for the argument buffer; none of the
		/// setters here invoke it.
		/// </summary>
		public unsafe void SetupViewFinder ()
		{
			const string __id = "setupViewFinder.()V";
			_members_me_cydavia_barcodescanner_core_IViewFinder.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
		}
	}
}
