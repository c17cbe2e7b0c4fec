/*
 * Exposes the Java Modifier class: two int constants that mirror its GS1 and AIM fields, the usual
 * peer plumbing, and a no-argument constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/Modifier", DoNotGenerateAcw = true)]
    public class Modifier : Java.Lang.Object
    {
        /// <summary>
        /// The Register names tie each constant to its Java field. Because these are C# constants,
        /// their values are compiled into calling code, so reading them never calls into Java.
        /// </summary>
        [Register("GS1")]
        public const int Gs1 = 0;

        [Register("AIM")]
        public const int Aim = 1;

        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/Modifier", typeof(Modifier));

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        protected Modifier(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a Java Modifier with the same sequence as the other wrappers: start the
        /// instance, attach the handle, then finish. This is skipped if a Java object is already
        /// attached.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe Modifier() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }
    }
}
