/*
 * Binds a Java class to a managed peer type so the runtime can wrap Java references to it. A
 * static member table is built once per type. It supplies the class handle and both threshold
 * properties. The protected constructor is the runtime's route for wrapping an existing reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Cydavia.BarcodeScannerLib.Core {

	// Metadata.xml XPath class reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/class[@name='BarcodeScannerView']"
	[global::Android.Runtime.Register ("me/cydavia/barcodescanner/core/BarcodeScannerView", DoNotGenerateAcw=true)]
	public partial class BarcodeScannerView : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("me/cydavia/barcodescanner/core/BarcodeScannerView", typeof (BarcodeScannerView));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// transfer decides whether the wrapper now owns javaReference or leaves it with the
		/// caller.
		/// </summary>
		protected BarcodeScannerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
