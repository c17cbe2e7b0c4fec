// Stand-in for Mono.Android's conversion of a managed array of Java objects into a Java array
// object, as when a callback hands on a Java array (e.g. the picked files' Uri[]).
namespace Java.Lang
{
    public partial class Object
    {
        public static implicit operator Object(Object[] value) => value == null ? null : new Android.Runtime.JavaArray<Object>(value);
    }
}

namespace Android.Runtime
{
    public class JavaArray<T> : Java.Lang.Object
    {
        public JavaArray(T[] items) => Items = items;

        public T[] Items { get; }
    }
}
