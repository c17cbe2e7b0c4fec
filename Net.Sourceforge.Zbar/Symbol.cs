/*
 * Wraps one Java Symbol object, a single decoded result, as a managed peer. Each property or
 * method calls its Java counterpart through the shared _members table, keyed by
 * "name.(signature)", and converts the returned reference or array into a managed value. Each Java
 * method also has a handler getter and a static n_ entry point, which the runtime uses when Java
 * calls into a managed subclass so that an override runs. The integer constants are the type codes
 * that Type returns.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Util;
namespace Net.Sourceforge.Zbar
{
    /// <summary>
    /// Wraps one decoded result; it has no public constructor and is only obtained from results or
    /// an iterator.
    /// </summary>
    [Register("net/sourceforge/zbar/Symbol", DoNotGenerateAcw = true)]
    public class Symbol : Java.Lang.Object
    {
        /// <summary>
        /// Type codes are not contiguous, and not sorted either (Databar 34 comes after Code128
        /// 128), so they can't index an array.
        /// </summary>
        [Register("NONE")]
        public const int None = 0;

        /// <summary>
        /// These are C# const fields, so their values are copied into every assembly that uses
        /// them; changing one here has no effect on callers until those callers are rebuilt.
        /// </summary>
        [Register("PARTIAL")]
        public const int Partial = 1;

        [Register("EAN8")]
        public const int Ean8 = 8;

        [Register("UPCE")]
        public const int Upce = 9;

        [Register("ISBN10")]
        public const int Isbn10 = 10;

        [Register("UPCA")]
        public const int Upca = 12;

        [Register("EAN13")]
        public const int Ean13 = 13;

        [Register("ISBN13")]
        public const int Isbn13 = 14;

        [Register("I25")]
        public const int I25 = 25;

        [Register("CODABAR")]
        public const int Codabar = 38;

        [Register("CODE39")]
        public const int Code39 = 39;

        [Register("PDF417")]
        public const int Pdf417 = 57;

        [Register("QRCODE")]
        public const int Qrcode = 64;

        [Register("CODE93")]
        public const int Code93 = 93;

        [Register("CODE128")]
        public const int Code128 = 128;

        /// <summary>
        /// All seventeen codes are distinct, so a switch on Type can have one case per constant;
        /// the two Databar codes, 34 and 35, fall numerically between I25 (25) and Codabar (38).
        /// </summary>
        [Register("DATABAR")]
        public const int Databar = 34;

        [Register("DATABAR_EXP")]
        public const int DatabarExp = 35;

        /// <summary>
        /// Every property below is a live JNI call, so repeated reads cost a round trip each time.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/Symbol", typeof(Symbol));

        /// <summary>
        /// There is one cached delegate per Java method that a subclass can override; each field
        /// stays null until its Get...Handler is first called.
        /// </summary>
        private static Delegate cb_getComponents;
        private static Delegate cb_getConfigMask;
        private static Delegate cb_getCount;
        private static Delegate cb_getData;
        private static Delegate cb_getModifierMask;
        private static Delegate cb_getOrientation;
        private static Delegate cb_getQuality;
        private static Delegate cb_getType;
        private static Delegate cb_destroy;
        private static Delegate cb_getBounds;
        private static Delegate cb_getDataBytes;
        private static Delegate cb_getLocationPoint_I;

        /// <summary>
        /// Same class handle that ThresholdClass returns, read from the shared peer table.
        /// </summary>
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

        /// <summary>
        /// System.Type is spelled out because, inside Symbol, the bare name Type refers to the int
        /// property declared below.
        /// </summary>
        protected override System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// This is the only constructor, and it is protected, so a Symbol is created by the runtime
        /// when it wraps an existing Java reference, as the GetObject&lt;Symbol&gt; calls in the n_
        /// methods do.
        /// </summary>
        protected Symbol(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The runtime finds this getter by the name given as the third argument of the Register
        /// attribute on Components, so renaming it means updating that string too.
        /// </summary>
        private static Delegate GetGetComponentsHandler()
        {
            if (cb_getComponents == null)
                cb_getComponents = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetComponents));
            return cb_getComponents;
        }

        /// <summary>
        /// Java calls in with a reference it still owns; the managed wrapper is found without
        /// taking ownership, and the virtual property is read so that a subclass override is used.
        /// </summary>
        private static IntPtr n_GetComponents(IntPtr jnienv, IntPtr native__this)
        {
            Symbol symbol = GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A composite symbol's parts come back as their own SymbolSet.
            return JNIEnv.ToLocalJniHandle(symbol.Components);
        }

        public virtual unsafe SymbolSet Components
        {
            [Register("getComponents", "()Lnet/sourceforge/zbar/SymbolSet;", "GetGetComponentsHandler")]
            get
            {
                JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("getComponents.()Lnet/sourceforge/zbar/SymbolSet;", this, null);
                // TransferLocalRef hands the local reference from the call to the new wrapper, so
                // no separate delete is needed afterwards.
                return GetObject<SymbolSet>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetGetConfigMaskHandler()
        {
            if (cb_getConfigMask == null)
                cb_getConfigMask = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetConfigMask));
            return cb_getConfigMask;
        }

        /// <summary>
        /// Int results cross JNI by value, so this handler and the other int handlers return the
        /// property directly with no reference conversion.
        /// </summary>
        private static int n_GetConfigMask(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ConfigMask;
        }

        public virtual unsafe int ConfigMask
        {
            [Register("getConfigMask", "()I", "GetGetConfigMaskHandler")]
            get { return _members.InstanceMethods.InvokeVirtualInt32Method("getConfigMask.()I", this, null); }
        }

        private static Delegate GetGetCountHandler()
        {
            if (cb_getCount == null)
                cb_getCount = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetCount));
            return cb_getCount;
        }

        private static int n_GetCount(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Count;
        }

        /// <summary>
        /// The count is passed on from Java unchanged; no range is checked here.
        /// </summary>
        public virtual unsafe int Count
        {
            [Register("getCount", "()I", "GetGetCountHandler")]
            get { return _members.InstanceMethods.InvokeVirtualInt32Method("getCount.()I", this, null); }
        }

        private static Delegate GetGetDataHandler()
        {
            if (cb_getData == null)
                cb_getData = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetData));
            return cb_getData;
        }

        /// <summary>
        /// The managed string goes back to Java as a newly created Java string, not as the original
        /// Java object.
        /// </summary>
        private static IntPtr n_GetData(IntPtr jnienv, IntPtr native__this)
        {
            Symbol symbol = GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewString gives Java a fresh local string reference built from the managed value.
            return JNIEnv.NewString(symbol.Data);
        }

        public virtual unsafe string Data
        {
            [Register("getData", "()Ljava/lang/String;", "GetGetDataHandler")]
            get
            {
                // The key must match getData's Java signature exactly, including the return type,
                // or the lookup fails at run time.
                JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("getData.()Ljava/lang/String;", this, null);
                // The Java string is copied to a managed string and the local reference is
                // released by the transfer.
                return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetGetModifierMaskHandler()
        {
            if (cb_getModifierMask == null)
                cb_getModifierMask = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetModifierMask));
            return cb_getModifierMask;
        }

        private static int n_GetModifierMask(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ModifierMask;
        }

        /// <summary>
        /// Bit set whose bit positions are the Modifier constants; for example, testing
        /// (ModifierMask &amp; (1 &lt;&lt; Modifier.Aim)) != 0 checks the Aim bit.
        /// </summary>
        public virtual unsafe int ModifierMask
        {
            // The mask value is passed through untouched; all bit testing is left to the caller.
            [Register("getModifierMask", "()I", "GetGetModifierMaskHandler")]
            get { return _members.InstanceMethods.InvokeVirtualInt32Method("getModifierMask.()I", this, null); }
        }

        private static Delegate GetGetOrientationHandler()
        {
            if (cb_getOrientation == null)
                cb_getOrientation = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetOrientation));
            return cb_getOrientation;
        }

        private static int n_GetOrientation(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Orientation;
        }

        /// <summary>
        /// Returns one of the Orientation values, including -1.
        /// </summary>
        public virtual unsafe int Orientation
        {
            // Inside this class the name Orientation means this int property, so the Orientation
            // constants would have to be written with their namespace-qualified name here.
            [Register("getOrientation", "()I", "GetGetOrientationHandler")]
            get { return _members.InstanceMethods.InvokeVirtualInt32Method("getOrientation.()I", this, null); }
        }

        private static Delegate GetGetQualityHandler()
        {
            if (cb_getQuality == null)
                cb_getQuality = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetQuality));
            return cb_getQuality;
        }

        private static int n_GetQuality(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Quality;
        }

        /// <summary>
        /// Quality is returned as the raw int from Java; no scale or bounds are applied here.
        /// </summary>
        public virtual unsafe int Quality
        {
            [Register("getQuality", "()I", "GetGetQualityHandler")]
            get { return _members.InstanceMethods.InvokeVirtualInt32Method("getQuality.()I", this, null); }
        }

        private static Delegate GetGetTypeHandler()
        {
            if (cb_getType == null)
                cb_getType = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetType));
            return cb_getType;
        }

        private static int n_GetType(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Type;
        }

        /// <summary>
        /// Returns one of the Symbol type codes above.
        /// </summary>
        public virtual unsafe int Type
        {
            // Compare the result against the constants above, not against array positions, because
            // the codes have gaps (for example 14 is followed by 25).
            [Register("getType", "()I", "GetGetTypeHandler")]
            get { return _members.InstanceMethods.InvokeVirtualInt32Method("getType.()I", this, null); }
        }

        private static Delegate GetDestroyHandler()
        {
            if (cb_destroy == null)
                cb_destroy = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_Destroy));
            return cb_destroy;
        }

        private static void n_Destroy(IntPtr jnienv, IntPtr native__this)
        {
            GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Destroy();
        }

        /// <summary>
        /// Only the Java destroy method is invoked; this wrapper and its JNI handle are not
        /// released here, and that still happens through the wrapper's own disposal.
        /// </summary>
        [Register("destroy", "()V", "GetDestroyHandler")]
        public virtual unsafe void Destroy() 
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("destroy.()V", this, null);
        }

        private static Delegate GetGetBoundsHandler()
        {
            if (cb_getBounds == null)
                cb_getBounds = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetBounds));
            return cb_getBounds;
        }

        /// <summary>
        /// Whatever array the managed GetBounds returns, including an override's, is copied into a
        /// new Java int array that is handed to the caller.
        /// </summary>
        private static IntPtr n_GetBounds(IntPtr jnienv, IntPtr native__this)
        {
            Symbol symbol = GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewArray copies the managed array into a new Java int array for the caller.
            return JNIEnv.NewArray(symbol.GetBounds());
        }

        /// <summary>
        /// The array's length and layout come entirely from Java; nothing here checks them.
        /// </summary>
        [Register("getBounds", "()[I", "GetGetBoundsHandler")]
        public virtual unsafe int[] GetBounds()
        {
            JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("getBounds.()[I", this, null);
            // The Java array is copied into a managed array; changing the result does not change
            // the symbol.
            return (int[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef, typeof(int));
        }

        private static Delegate GetGetDataBytesHandler()
        {
            if (cb_getDataBytes == null)
                cb_getDataBytes = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetDataBytes));
            return cb_getDataBytes;
        }

        private static IntPtr n_GetDataBytes(IntPtr jnienv, IntPtr native__this)
        {
            Symbol symbol = GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The byte array is copied element by element into a new Java byte array, so Java
            // never sees the managed buffer itself.
            return JNIEnv.NewArray(symbol.GetDataBytes());
        }

        /// <summary>
        /// Unlike Data, the bytes go through no string conversion, so binary content survives as
        /// is.
        /// </summary>
        [Register("getDataBytes", "()[B", "GetGetDataBytesHandler")]
        public virtual unsafe byte[] GetDataBytes()
        {
            JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("getDataBytes.()[B", this, null);
            // Raw decoded bytes, kept separately from Data so they are not tied to a string
            // decoding.
            return (byte[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef, typeof(byte));
        }

        private static Delegate GetGetLocationPoint_IHandler()
        {
            if (cb_getLocationPoint_I == null)
                cb_getLocationPoint_I = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int, IntPtr>(n_GetLocationPoint_I));
            return cb_getLocationPoint_I;
        }

        /// <summary>
        /// The index from Java is forwarded unchanged to the virtual method, so a subclass sees the
        /// same value Java passed.
        /// </summary>
        private static IntPtr n_GetLocationPoint_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            Symbol symbol = GetObject<Symbol>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewArray(symbol.GetLocationPoint(p0));
        }

        /// <summary>
        /// The int picks which location point to read; out-of-range handling is left to the Java
        /// side.
        /// </summary>
        [Register("getLocationPoint", "(I)[I", "GetGetLocationPoint_IHandler")]
        public virtual unsafe int[] GetLocationPoint(int p0)
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(p0);
            // The stack buffer is only valid during this call, which is enough because the
            // invocation completes before the method returns.
            JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("getLocationPoint.(I)[I", this, args);
            // Same copy-out as GetBounds: a new managed int array on every call.
            return (int[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef, typeof(int));
        }
    }
}
