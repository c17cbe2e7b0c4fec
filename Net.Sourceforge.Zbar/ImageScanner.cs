/*
 * Wraps the Java ImageScanner class so C# code can create a scanner, configure it, scan an Image
 * and read the resulting SymbolSet. Each public member packs its arguments into JniArgumentValue
 * slots and calls the matching Java method through the shared _members table. The paired static n_
 * methods run the other way. Java calls them with raw handles, and they look up the managed peer
 * and call the virtual member, so an override in a C# subclass takes effect. The cb_ fields hold
 * those callback delegates once they are built.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/ImageScanner", DoNotGenerateAcw = true)]
    public class ImageScanner : Java.Lang.Object
    {
        /// <summary>
        /// Binds the Java class name to this managed type. Every JNI call, the constructor and the
        /// class handle go through this one table.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/ImageScanner", typeof(ImageScanner));

        /// <summary>
        /// Callback delegates, one per overridable Java method. Each is created on first request by
        /// the matching Get...Handler and then reused.
        /// </summary>
        private static Delegate cb_getResults;
        private static Delegate cb_destroy;
        private static Delegate cb_enableCache_Z;
        private static Delegate cb_parseConfig_Ljava_lang_String_;
        private static Delegate cb_scanImage_Lnet_sourceforge_zbar_Image_;
        private static Delegate cb_setConfig_III;

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Reports to the base Java.Lang.Object the Java class this wrapper stands for, and below
        /// it the managed type.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java reference. The transfer value says whether this peer takes over
        /// the JNI reference or leaves it with the caller.
        /// </summary>
        protected ImageScanner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe ImageScanner() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If a Java object is already attached to this instance, no new one is created.
            if (Handle != IntPtr.Zero)
                return;

            // Passing GetType() lets a subclass create its own Java counterpart. The handle is
            // stored with TransferLocalRef before FinishCreateInstance runs the Java constructor
            // on that object.
            JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        private static Delegate GetGetResultsHandler()
        {
            if (cb_getResults == null)
                cb_getResults = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetResults));
            return cb_getResults;
        }

        /// <summary>
        /// Java passes handles it still owns, so the lookup uses DoNotTransfer. The SymbolSet is
        /// returned to Java as a new local reference.
        /// </summary>
        private static IntPtr n_GetResults(IntPtr jnienv, IntPtr native__this)
        {
            ImageScanner scanner = GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(scanner.Results);
        }

        public virtual unsafe SymbolSet Results
        {
            [Register("getResults", "()Lnet/sourceforge/zbar/SymbolSet;", "GetGetResultsHandler")]
            get
            {
                // The returned local reference is handed to GetObject with TransferLocalRef, so
                // the wrapper takes it over instead of leaving it unreleased.
                JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("getResults.()Lnet/sourceforge/zbar/SymbolSet;", this, null);
                return GetObject<SymbolSet>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetDestroyHandler()
        {
            if (cb_destroy == null)
                cb_destroy = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_Destroy));
            return cb_destroy;
        }

        private static void n_Destroy(IntPtr jnienv, IntPtr native__this)
        {
            ImageScanner scanner = GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            scanner.Destroy();
        }

        /// <summary>
        /// The third Register argument names the method that supplies the n_Destroy callback
        /// delegate.
        /// </summary>
        [Register("destroy", "()V", "GetDestroyHandler")]
        public virtual unsafe void Destroy()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("destroy.()V", this, null);
        }

        private static Delegate GetEnableCache_ZHandler()
        {
            if (cb_enableCache_Z == null)
                cb_enableCache_Z = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, bool>(n_EnableCache_Z));
            return cb_enableCache_Z;
        }

        private static void n_EnableCache_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            ImageScanner scanner = GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            scanner.EnableCache(p0);
        }

        [Register("enableCache", "(Z)V", "GetEnableCache_ZHandler")]
        public virtual unsafe void EnableCache(bool p0)
        {
            // One argument slot is reserved on the stack, and the bool is passed as a JNI boolean.
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("enableCache.(Z)V", this, args);
        }

        private static Delegate GetParseConfig_Ljava_lang_String_Handler()
        {
            if (cb_parseConfig_Ljava_lang_String_ == null)
                cb_parseConfig_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_ParseConfig_Ljava_lang_String_));
            return cb_parseConfig_Ljava_lang_String_;
        }

        private static void n_ParseConfig_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            ImageScanner scanner = GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The string reference stays owned by Java, so its text is read without taking over
            // the reference.
            string config = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            scanner.ParseConfig(config);
        }

        [Register("parseConfig", "(Ljava/lang/String;)V", "GetParseConfig_Ljava_lang_String_Handler")]
        public virtual unsafe void ParseConfig(string p0)
        {
            // NewString creates a Java string local reference. The finally block deletes it
            // whether or not the Java call throws, so repeated calls do not pile up local
            // references.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod("parseConfig.(Ljava/lang/String;)V", this, args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        private static Delegate GetScanImage_Lnet_sourceforge_zbar_Image_Handler()
        {
            if (cb_scanImage_Lnet_sourceforge_zbar_Image_ == null)
                cb_scanImage_Lnet_sourceforge_zbar_Image_ = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr, int>(n_ScanImage_Lnet_sourceforge_zbar_Image_));
            return cb_scanImage_Lnet_sourceforge_zbar_Image_;
        }

        private static int n_ScanImage_Lnet_sourceforge_zbar_Image_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            ImageScanner scanner = GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Image image = GetObject<Image>(native_p0, JniHandleOwnership.DoNotTransfer);
            return scanner.ScanImage(image);
        }

        [Register("scanImage", "(Lnet/sourceforge/zbar/Image;)I", "GetScanImage_Lnet_sourceforge_zbar_Image_Handler")]
        public virtual unsafe int ScanImage(Image p0)
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            // A null Image is sent to Java as a null reference (IntPtr.Zero). The int result is
            // returned from the Java method unchanged.
            args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : p0.Handle);
            return _members.InstanceMethods.InvokeVirtualInt32Method("scanImage.(Lnet/sourceforge/zbar/Image;)I", this, args);
        }

        private static Delegate GetSetConfig_IIIHandler()
        {
            if (cb_setConfig_III == null)
                cb_setConfig_III = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int, int, int>(n_SetConfig_III));
            return cb_setConfig_III;
        }

        private static void n_SetConfig_III(IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
        {
            ImageScanner scanner = GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            scanner.SetConfig(p0, p1, p2);
        }

        [Register("setConfig", "(III)V", "GetSetConfig_IIIHandler")]
        public virtual unsafe void SetConfig(int p0, int p1, int p2)
        {
            // The three ints are passed to Java in the order given, one slot each.
            JniArgumentValue* args = stackalloc JniArgumentValue[3];
            args[0] = new JniArgumentValue(p0);
            args[1] = new JniArgumentValue(p1);
            args[2] = new JniArgumentValue(p2);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setConfig.(III)V", this, args);
        }
    }
}
