/*
 * Wraps the Java SymbolIterator and exposes it as a Java.Util IIterator, so C# code can step
 * through scanned symbols with HasNext and Next. No public constructor is declared, so instances
 * come only from existing Java references through the protected constructor. Each member calls its
 * Java method through _members, and the n_ callbacks let Java reach overrides in a managed
 * subclass.
 */
using System;
using Java.Util;
using Android.Runtime;
using Java.Interop;
namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/SymbolIterator", DoNotGenerateAcw = true)]
    public class SymbolIterator : Java.Lang.Object, IIterator
    {
        internal static readonly JniPeerMembers _members = new XAPeerMembers("net/sourceforge/zbar/SymbolIterator", typeof(SymbolIterator));

        /// <summary>
        /// Callback delegates for hasNext, next and remove. Each is built on first request and
        /// cached for reuse.
        /// </summary>
        private static Delegate cb_hasNext;
        private static Delegate cb_next;
        private static Delegate cb_remove;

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

        protected SymbolIterator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private static Delegate GetHasNextHandler()
        {
            if (cb_hasNext == null)
                cb_hasNext = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_HasNext));
            return cb_hasNext;
        }

        /// <summary>
        /// Java passes its own reference, so the peer is looked up with DoNotTransfer before the
        /// virtual HasNext is read.
        /// </summary>
        private static bool n_HasNext(IntPtr jnienv, IntPtr native__this)
        {
            return GetObject<SymbolIterator>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).HasNext;
        }

        public virtual unsafe bool HasNext
        {
            [Register("hasNext", "()Z", "GetHasNextHandler")]
            get { return _members.InstanceMethods.InvokeVirtualBooleanMethod("hasNext.()Z", this, null); }
        }

        private static Delegate GetNextHandler()
        {
            if (cb_next == null)
                cb_next = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_Next));
            return cb_next;
        }

        private static IntPtr n_Next(IntPtr jnienv, IntPtr native__this)
        {
            SymbolIterator iterator = GetObject<SymbolIterator>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The returned object goes back to Java as a fresh local reference.
            return JNIEnv.ToLocalJniHandle(iterator.Next());
        }

        /// <summary>
        /// Java declares this method as returning Symbol, but the C# return type is
        /// Java.Lang.Object to match IIterator.Next. A caller needs a cast to reach Symbol members.
        /// </summary>
        [Register("next", "()Lnet/sourceforge/zbar/Symbol;", "GetNextHandler")]
        public virtual unsafe Java.Lang.Object Next()
        {
            JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod("next.()Lnet/sourceforge/zbar/Symbol;", this, null);
            // TransferLocalRef lets the wrapper take over and release the local reference returned
            // by the call.
            return GetObject<Java.Lang.Object>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }

        private static Delegate GetRemoveHandler()
        {
            if (cb_remove == null)
                cb_remove = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_Remove));
            return cb_remove;
        }

        private static void n_Remove(IntPtr jnienv, IntPtr native__this)
        {
            GetObject<SymbolIterator>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Remove();
        }

        /// <summary>
        /// Forwards to the Java remove method. What removal does to the underlying set is decided
        /// on the Java side.
        /// </summary>
        [Register("remove", "()V", "GetRemoveHandler")]
        public virtual unsafe void Remove()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("remove.()V", this, null);
        }
    }
}
