// Stand-in for Mono.Android's Java.Util.IIterator (java.util.Iterator).
using Android.Runtime;

namespace Java.Util
{
    public interface IIterator : IJavaObject
    {
        bool HasNext { get; }

        Java.Lang.Object Next();

        void Remove();
    }
}
