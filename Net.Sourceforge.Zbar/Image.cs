using System;
using Android.Runtime;
using Java.Interop;

namespace Net.Sourceforge.Zbar
{
    /// <summary>
    /// The picture handed to ImageScanner.ScanImage: its size and pixel format are fixed when it is
    /// made, the pixels are set afterwards with SetData.
    /// </summary>
    [Register("net/sourceforge/zbar/Image", DoNotGenerateAcw = true)]
    public class Image : Java.Lang.Object
    {
        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/Image", typeof(Image));

        private static Delegate cb_setData_arrayB;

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

        protected Image(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The format is a four-character code such as "Y800"; the Java string made for it is
        /// released once the instance is created.
        /// </summary>
        [Register(".ctor", "(IILjava/lang/String;)V", "")]
        public unsafe Image(int p0, int p1, string p2) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            IntPtr native_p2 = JNIEnv.NewString(p2);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(p0);
                args[1] = new JniArgumentValue(p1);
                args[2] = new JniArgumentValue(native_p2);
                JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("(IILjava/lang/String;)V", GetType(), args);
                SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(IILjava/lang/String;)V", this, args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p2);
            }
        }

        private static Delegate GetSetData_arrayBHandler()
        {
            if (cb_setData_arrayB == null)
                cb_setData_arrayB = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetData_arrayB));
            return cb_setData_arrayB;
        }

        private static void n_SetData_arrayB(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Image image = GetObject<Image>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] data = (byte[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(byte));
            image.SetData(data);
            // Changes the managed side made are copied back into the caller's Java array.
            if (data != null)
                JNIEnv.CopyArray(data, native_p0);
        }

        [Register("setData", "([B)V", "GetSetData_arrayBHandler")]
        public virtual unsafe void SetData(byte[] p0)
        {
            // The bytes are copied into a new Java array for the call and copied back after it,
            // as for every array parameter.
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setData.([B)V", this, args);
            }
            finally
            {
                if (p0 != null)
                {
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
            }
        }
    }
}
