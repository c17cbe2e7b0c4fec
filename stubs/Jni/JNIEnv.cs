// Stand-in for Mono.Android's JNI runtime (Android.Runtime: JNIEnv, TypeManager, JNINativeWrapper,
// RegisterAttribute, XAPeerMembers, JavaCast). No Java VM here: Java-side objects are plain C#
// objects (stand-in Java classes named by their namespace, e.g. net.sourceforge.zbar.Image, strings,
// arrays) kept in a handle table; every local or global reference is one entry of the table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) => Name = name;

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged. The real wrapper adds exception marshalling around it.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class JNIEnv
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<IntPtr, object> References = new Dictionary<IntPtr, object>();
        private static readonly Dictionary<object, IJavaObject> Peers = new Dictionary<object, IJavaObject>(ReferenceEqualityComparer.Instance);
        private static long _next;

        /// <summary>Host side: a new local reference to a Java-side object (null gives IntPtr.Zero).</summary>
        public static IntPtr NewLocalRef(object javaObject)
        {
            if (javaObject == null)
                return IntPtr.Zero;
            lock (Gate)
            {
                var handle = new IntPtr(++_next);
                References.Add(handle, javaObject);
                return handle;
            }
        }

        /// <summary>Host side: the Java-side object a reference points to.</summary>
        public static object GetJavaObject(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (Gate)
                return References.TryGetValue(handle, out var value) ? value : throw new ArgumentException($"Invalid JNI reference 0x{handle:x}.");
        }

        public static IntPtr NewGlobalRef(IntPtr handle) => NewLocalRef(GetJavaObject(handle));

        public static void DeleteLocalRef(IntPtr handle)
        {
            lock (Gate)
                References.Remove(handle);
        }

        public static void DeleteGlobalRef(IntPtr handle) => DeleteLocalRef(handle);

        internal static void Release(IntPtr handle, JniHandleOwnership transfer)
        {
            if (transfer != JniHandleOwnership.DoNotTransfer)
                DeleteLocalRef(handle);
        }

        internal static void RegisterPeer(IntPtr handle, IJavaObject peer)
        {
            lock (Gate)
                Peers.TryAdd(GetJavaObject(handle), peer);
        }

        internal static void UnregisterPeer(IntPtr handle, IJavaObject peer)
        {
            lock (Gate)
            {
                object javaObject = GetJavaObject(handle);
                if (Peers.TryGetValue(javaObject, out var known) && known == peer)
                    Peers.Remove(javaObject);
            }
        }

        internal static IJavaObject PeerOf(object javaObject)
        {
            lock (Gate)
                return Peers.TryGetValue(javaObject, out var peer) ? peer : null;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            if (value == null)
                return IntPtr.Zero;
            // A peer with no Java side (Handle zero, such as a Runnable made in managed code) is
            // itself put into the table, so the Java side sees the managed object. The real method
            // returns IntPtr.Zero for such a peer.
            return value.Handle != IntPtr.Zero ? NewGlobalRef(value.Handle) : NewLocalRef(value);
        }

        public static IntPtr NewString(string text) => NewLocalRef(text);

        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            var text = (string)GetJavaObject(handle);
            Release(handle, transfer);
            return text;
        }

        public static IntPtr NewArray<T>(T[] array) => NewLocalRef(array?.Clone());

        public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType)
        {
            var array = (Array)GetJavaObject(handle);
            Release(handle, transfer);
            return (Array)array?.Clone();
        }

        public static void CopyArray<T>(IntPtr source, T[] destination) => Array.Copy((T[])GetJavaObject(source), destination, destination.Length);

        public static void CopyArray<T>(T[] source, IntPtr destination) => Array.Copy(source, (T[])GetJavaObject(destination), source.Length);

        public static bool IsInstanceOf(IntPtr handle, IntPtr classHandle) => ((Type)GetJavaObject(classHandle)).IsInstanceOfType(GetJavaObject(handle));

        public static string GetClassNameFromInstance(IntPtr handle) => ClassNameOf(GetJavaObject(handle)).Replace('/', '.');

        /// <summary>The Java class name of a Java-side object: its stand-in's namespace-qualified name.</summary>
        internal static string ClassNameOf(object javaObject) => javaObject is string ? "java/lang/String" : javaObject.GetType().FullName.Replace('.', '/');

        /// <summary>FindClass: the stand-in Java class of a JNI class name.</summary>
        internal static Type FindClassType(string name)
        {
            if (name == "java/lang/Object")
                return typeof(object);
            if (name == "java/lang/String")
                return typeof(string);
            // A missing class throws a managed TypeLoadException here, instead of the Java-side
            // NoClassDefFoundError that JNI FindClass raises.
            return typeof(JNIEnv).Assembly.GetType(name.Replace('/', '.')) ?? throw new TypeLoadException($"java.lang.NoClassDefFoundError: {name}");
        }
    }

    /// <summary>Maps Java class names to managed peer types, as Xamarin.Android's TypeManager does.</summary>
    public static class TypeManager
    {
        private static readonly object Gate = new object();
        private static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();
        private static readonly Dictionary<string, Type> Registered = new Dictionary<string, Type>();
        private static readonly Dictionary<string, List<Converter<string, Type>>> Packages = new Dictionary<string, List<Converter<string, Type>>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (Gate)
            {
                for (int i = 0; i < packages.Length; i++)
                {
                    if (!Packages.TryGetValue(packages[i], out var list))
                        Packages[packages[i]] = list = new List<Converter<string, Type>>();
                    list.Add(lookups[i]);
                }
            }
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            string prefix = javaType + ":";
            return mappings.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal))?.Substring(prefix.Length);
        }

        /// <summary>The managed class for a Java class: the package's registered lookups first, then [Register] of loaded classes.</summary>
        internal static Type GetJavaToManagedType(string className)
        {
            lock (Gate)
            {
                ScanLoadedAssemblies();
                int slash = className.LastIndexOf('/');
                if (slash > 0 && Packages.TryGetValue(className.Substring(0, slash), out var lookups))
                {
                    foreach (var lookup in lookups)
                    {
                        Type type = lookup(className);
                        if (type != null)
                            return type;
                    }
                }
                return Registered.TryGetValue(className, out var registered) ? registered : null;
            }
        }

        /// <summary>Binding assemblies loaded since the last look: call their __TypeRegistrations.RegisterPackages and note their [Register] classes.</summary>
        private static void ScanLoadedAssemblies()
        {
            string stubs = typeof(TypeManager).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!Scanned.Add(assembly) || assembly.IsDynamic)
                    continue;
                if (assembly != typeof(TypeManager).Assembly && assembly.GetReferencedAssemblies().All(a => a.Name != stubs))
                    continue;
                assembly.GetType("Java.Interop.__TypeRegistrations")?.GetMethod("RegisterPackages", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type type in types.Where(t => t.IsClass && typeof(IJavaObject).IsAssignableFrom(t)))
                {
                    var register = type.GetCustomAttribute<RegisterAttribute>(false);
                    if (register != null)
                        Registered.TryAdd(register.Name, type);
                }
            }
        }

        /// <summary>GetObject: the peer of a Java object, made from the most specific managed class that fits the target type (an interface's Invoker otherwise).</summary>
        internal static IJavaObject GetObject(IntPtr handle, JniHandleOwnership transfer, Type targetType)
        {
            object javaObject = JNIEnv.GetJavaObject(handle);
            if (javaObject == null)
                return null;
            IJavaObject existing = javaObject as IJavaObject ?? JNIEnv.PeerOf(javaObject);
            if (existing != null && targetType.IsInstanceOfType(existing))
            {
                JNIEnv.Release(handle, transfer);
                return existing;
            }
            Type type = GetJavaToManagedType(JNIEnv.ClassNameOf(javaObject));
            if (type == null || !targetType.IsAssignableFrom(type))
                type = targetType;
            if (type.IsInterface)
                type = type.Assembly.GetType(type.FullName + "Invoker") ?? throw new InvalidCastException($"No invoker for {targetType}.");
            return (IJavaObject)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
        }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null || instance is TResult)
                return (TResult)instance;
            // GetObject makes no Java-side instanceof check: a class that doesn't fit falls back
            // to TResult, or to its Invoker. The real JavaCast throws InvalidCastException when
            // the Java object is not an instance of the target class.
            return Java.Lang.Object.GetObject<TResult>(instance.Handle, JniHandleOwnership.DoNotTransfer);
        }
    }
}
