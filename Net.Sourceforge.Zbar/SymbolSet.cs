/*
 * Wraps the Java result set of a scan so C# can count its symbols and iterate over them. Size and
 * Iterator call the Java methods virtually through one static member table. The n_ functions,
 * wrapped and cached by their handlers, are the routes back when Java calls these methods on a
 * managed subclass.
 */
using System;
using Java.Util;
using Android.Runtime;
using Java.Interop;
namespace Net.Sourceforge.Zbar
{
    /// <summary>
    /// The symbols found by one scan, as returned by ImageScanner.Results and Symbol.Components.
    /// </summary>
    [Register("net/sourceforge/zbar/SymbolSet", DoNotGenerateAcw = true)]
    public class SymbolSet : Java.Lang.Object
    {
        /// <summary>
        /// Built once for the Java class name and shared by every instance; it caches the method
        /// IDs looked up by the id strings below.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/SymbolSet", typeof(SymbolSet));

        private static Delegate cb_iterator;
        private static Delegate cb_size;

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

        protected SymbolSet(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private static Delegate GetIteratorHandler()
        {
            if (cb_iterator == null)
                cb_iterator = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_Iterator));
            return cb_iterator;
        }

        /// <summary>
        /// The receiver reference belongs to the JNI call, hence DoNotTransfer. The iterator goes
        /// back to Java as a new local reference.
        /// </summary>
        private static IntPtr n_Iterator(IntPtr jnienv, IntPtr native__this)
        {
            SymbolSet symbols = GetObject<SymbolSet>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(symbols.Iterator());
        }

        /// <summary>
        /// The Java method returns java.util.Iterator; the wrapper made for it is the SymbolIterator
        /// bound to the object's Java class.
        /// </summary>
        [Register("iterator", "()Ljava/util/Iterator;", "GetIteratorHandler")]
        public virtual unsafe IIterator Iterator()
        {
            JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("iterator.()Ljava/util/Iterator;", this, null);
            // TransferLocalRef gives the local reference to the wrapper, which releases it; a Java
            // null becomes null.
            return GetObject<IIterator>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }

        private static Delegate GetSizeHandler()
        {
            if (cb_size == null)
                cb_size = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_Size));
            return cb_size;
        }

        /// <summary>
        /// Looks up the managed peer of the Java receiver and returns its Size, so a C# override
        /// answers Java's call.
        /// </summary>
        private static int n_Size(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<SymbolSet>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Size();
        }

        [Register("size", "()I", "GetSizeHandler")]
        public virtual unsafe int Size()
        {
            // Each call asks Java again; the count is not cached.
            return _members.InstanceMethods.InvokeVirtualInt32Method("size.()I", this, null);
        }
    }
}
