// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable):
// instead of JNI, a call reaches the device side in stubs/Android by Java class name and by method or field name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        private readonly Type type;
        private readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = global::Android.Phone.ClassFor(className);
            instance = Activator.CreateInstance(type, Unwrap(args));
        }

        protected AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.Instance, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, BindingFlags.Instance, args));
        }

        public T Get<T>(string fieldName)
        {
            return Wrap<T>(Field(fieldName, BindingFlags.Instance).GetValue(instance));
        }

        protected object Invoke(string methodName, BindingFlags kind, object[] args)
        {
            // The method is found by name alone, so an overloaded name throws
            // AmbiguousMatchException; Unity picks the overload from the argument types.
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | kind);
            if (method == null)
            {
                // Unity reports a missing method or field as AndroidJavaException, not as
                // MissingMethodException or MissingFieldException.
                throw new MissingMethodException(type.Name, methodName);
            }
            // DoNotWrapExceptions lets a device-side exception surface as itself; Unity raises
            // AndroidJavaException for Java exceptions.
            return method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, Unwrap(args), null);
        }

        protected FieldInfo Field(string fieldName, BindingFlags kind)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | kind);
            if (field == null)
            {
                throw new MissingFieldException(type.Name, fieldName);
            }
            return field;
        }

        protected static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }

        private static object[] Unwrap(object[] args)
        {
            if (args == null)
            {
                return null;
            }
            object[] plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject obj = args[i] as AndroidJavaObject;
                plain[i] = obj != null ? obj.instance : args[i];
            }
            return plain;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(global::Android.Phone.ClassFor(className), null)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.Static, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, BindingFlags.Static, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(Field(fieldName, BindingFlags.Static).GetValue(null));
        }
    }
}
