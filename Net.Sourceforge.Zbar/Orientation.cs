/*
 * Exposes the Java Orientation class: int constants for up, right, down and left as 0 to 3, with
 * -1 for unknown, plus peer plumbing and a no-argument constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/Orientation", DoNotGenerateAcw = true)]
    public class Orientation : Java.Lang.Object
    {
        /// <summary>
        /// The four directions take the consecutive values 0 to 3, and Unknown sits outside that
        /// range at -1. A range check from 0 to 3 therefore separates the known directions from
        /// Unknown.
        /// </summary>
        [Register("UP")]
        public const int Up = 0;

        [Register("RIGHT")]
        public const int Right = 1;

        [Register("DOWN")]
        public const int Down = 2;

        [Register("LEFT")]
        public const int Left = 3;

        /// <summary>
        /// As compile-time constants, these values are copied into calling code and need no JNI
        /// call to read.
        /// </summary>
        [Register("UNKNOWN")]
        public const int Unknown = -1;

        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/Orientation", typeof(Orientation));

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

        protected Orientation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Skips creating a Java object when a handle is already attached. Otherwise it builds one
        /// for GetType(), attaches its local reference, and then runs the Java constructor.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe Orientation() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }
    }
}
