// Stand-in for Java.Interop (JniPeerMembers, JniInstanceMethods, JniType, JniObjectReference,
// JniArgumentValue): a "name.(signature)" call is dispatched by reflection to the method of that
// name and JNI parameter types on the stand-in Java class of the target object (see JNIEnv.cs).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) => Handle = handle;

        public IntPtr Handle { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] private byte z;
        [FieldOffset(0)] private int i;
        [FieldOffset(0)] private float f;
        [FieldOffset(0)] private IntPtr l;

        /// <summary>
        /// Only bool, int, float and reference arguments can be made in this stub. The real struct
        /// also takes sbyte, char, short, long and double.
        /// </summary>
        public JniArgumentValue(bool value) : this() => z = value ? (byte)1 : (byte)0;
        public JniArgumentValue(int value) : this() => i = value;
        public JniArgumentValue(float value) : this() => f = value;
        public JniArgumentValue(IntPtr value) : this() => l = value;

        /// <summary>The argument as the stand-in Java method takes it, read by its JNI type descriptor.</summary>
        internal object ToManaged(string descriptor) => descriptor switch
        {
            "Z" => z != 0,
            "I" => i,
            "F" => f,
            _ => JNIEnv.GetJavaObject(l),
        };
    }

    public sealed class JniType
    {
        internal JniType(string name) => PeerReference = new JniObjectReference(JNIEnv.NewLocalRef(JNIEnv.FindClassType(name)));

        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        private JniType _peerType;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniType JniPeerType => _peerType ??= new JniType(JniPeerTypeName);

        public sealed unsafe class JniInstanceMethods
        {
            private readonly JniPeerMembers _members;

            internal JniInstanceMethods(JniPeerMembers members) => _members = members;

            /// <summary>Runs the stand-in Java constructor; the local reference it returns is taken by SetHandle.</summary>
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                Type javaClass = JNIEnv.FindClassType(_members.JniPeerTypeName);
                List<string> descriptors = ParameterDescriptors(constructorSignature);
                ConstructorInfo constructor = javaClass.GetConstructor(ParameterTypes(descriptors))
                    ?? throw new MissingMethodException($"java.lang.NoSuchMethodError: {_members.JniPeerTypeName}.<init>{constructorSignature}");
                return new JniObjectReference(JNIEnv.NewLocalRef(Invoke(constructor, null, descriptors, parameters)));
            }

            public void FinishCreateInstance(string constructorSignature, IJavaObject self, JniArgumentValue* parameters)
            {
            }

            public void InvokeVirtualVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters);
            public int InvokeVirtualInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int)Call(encodedMember, self, parameters);
            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (bool)Call(encodedMember, self, parameters);
            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => new JniObjectReference(JNIEnv.NewLocalRef(Call(encodedMember, self, parameters)));

            public void InvokeAbstractVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters);
            public int InvokeAbstractInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int)Call(encodedMember, self, parameters);
            public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => InvokeVirtualObjectMethod(encodedMember, self, parameters);

            /// <summary>Dispatches "name.(signature)" to the Java-side object behind self.</summary>
            private static object Call(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                int dot = encodedMember.IndexOf('.');
                string name = encodedMember.Substring(0, dot);
                List<string> descriptors = ParameterDescriptors(encodedMember.Substring(dot + 1));
                object target = JNIEnv.GetJavaObject(self.Handle) ?? throw new NullReferenceException($"{name} called on an object with no Java side.");
                MethodInfo method = target.GetType().GetMethod(name, ParameterTypes(descriptors))
                    ?? throw new MissingMethodException($"java.lang.NoSuchMethodError: {JNIEnv.ClassNameOf(target)}.{encodedMember}");
                return Invoke(method, target, descriptors, parameters);
            }

            private static object Invoke(MethodBase method, object target, List<string> descriptors, JniArgumentValue* parameters)
            {
                var args = new object[descriptors.Count];
                for (int i = 0; i < args.Length; i++)
                    args[i] = parameters[i].ToManaged(descriptors[i]);
                try
                {
                    return method is ConstructorInfo constructor ? constructor.Invoke(args) : method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }

            /// <summary>The parameter type descriptors of "(...)R", e.g. "(IILjava/lang/String;)V" gives I, I, Ljava/lang/String;.</summary>
            private static List<string> ParameterDescriptors(string signature)
            {
                var descriptors = new List<string>();
                for (int i = 1; signature[i] != ')';)
                {
                    int start = i;
                    while (signature[i] == '[')
                        i++;
                    i = signature[i] == 'L' ? signature.IndexOf(';', i) + 1 : i + 1;
                    descriptors.Add(signature.Substring(start, i - start));
                }
                return descriptors;
            }

            private static Type[] ParameterTypes(List<string> descriptors) => descriptors.ConvertAll(TypeOf).ToArray();

            /// <summary>
            /// Only Z, I, F, B, arrays and class references are known here. J, D, S and C throw
            /// NotSupportedException, though real JNI takes them.
            /// </summary>
            private static Type TypeOf(string descriptor) => descriptor[0] switch
            {
                'Z' => typeof(bool),
                'I' => typeof(int),
                'F' => typeof(float),
                'B' => typeof(byte),
                '[' => TypeOf(descriptor.Substring(1)).MakeArrayType(),
                'L' => JNIEnv.FindClassType(descriptor.Substring(1, descriptor.Length - 2)),
                _ => throw new NotSupportedException(descriptor),
            };
        }
    }
}
