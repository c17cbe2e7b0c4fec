using System;
using Android.Runtime;
using Java.Interop;

namespace Cydavia.BarcodeScannerLib.Core {

	// Metadata.xml XPath class reference: path="/api/package[@name='me.cydavia.barcodescanner.core']/class[@name='ViewFinderView']"
	[global::Android.Runtime.Register ("me/cydavia/barcodescanner/core/ViewFinderView", DoNotGenerateAcw=true)]
	public partial class ViewFinderView : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("me/cydavia/barcodescanner/core/ViewFinderView", typeof (ViewFinderView));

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

		protected ViewFinderView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
