// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable). A Java class name maps to the C# stand-in of that class in stubs/Java
// (same namespace and name); calls, fields and proxy callbacks are dispatched by name, as JNI does.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Java object is a plain C# instance with its Type, and every bridge call is resolved
    /// through reflection in JavaBridge, which turns arguments into the parameter types on the way
    /// in and results into the requested type on the way out.
    /// </summary>
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        internal readonly object instance;
        internal readonly Type type;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaBridge.Find(className);
            var ctor = type.GetConstructors().First(c => c.GetParameters().Length == args.Length);
            instance = ctor.Invoke(JavaBridge.Convert(args, ctor.GetParameters()));
        }

        internal AndroidJavaObject(object instance, Type type)
        {
            this.instance = instance;
            this.type = type;
        }

        public void Call(string methodName, params object[] args) => JavaBridge.Invoke(type, instance, methodName, args);
        public T Call<T>(string methodName, params object[] args) => JavaBridge.To<T>(JavaBridge.Invoke(type, instance, methodName, args));
        public void CallStatic(string methodName, params object[] args) => JavaBridge.Invoke(type, null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => JavaBridge.To<T>(JavaBridge.Invoke(type, null, methodName, args));
        public T Get<T>(string fieldName) => JavaBridge.To<T>(JavaBridge.GetField(type, instance, fieldName));
        public T GetStatic<T>(string fieldName) => JavaBridge.To<T>(JavaBridge.GetField(type, null, fieldName));
        public void Set<T>(string fieldName, T val) => JavaBridge.SetField(type, instance, fieldName, val);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null, JavaBridge.Find(className)) { }
    }

    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored in this stub, unlike Unity, whose proxy keeps it as its
        /// javaInterface class.
        /// </summary>
        public AndroidJavaProxy(string javaInterface) { }

        /// <summary>What the Java side calls: the C# method of that name, Java objects wrapped.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new Exception("No such proxy method: " + GetType().Name + "." + methodName);
            var wrapped = args.Select(JavaBridge.Wrap).ToArray();
            var result = method.Invoke(this, JavaBridge.Convert(wrapped, method.GetParameters()));
            return result as AndroidJavaObject;
        }
    }

    internal static class JavaBridge
    {
        public static Type Find(string className)
        {
            var type = typeof(JavaBridge).Assembly.GetType(className);
            // Unity reports a missing class, method or field as an AndroidJavaException; this stub
            // throws a plain Exception that carries the Java error name.
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        public static object Invoke(Type type, object instance, string name, object[] args)
        {
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            // The first public method with this name and argument count is taken, whatever the
            // argument types, unlike Unity, which picks the overload whose Java signature matches
            // them.
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + name);
            try
            {
                return method.Invoke(instance, Convert(args, method.GetParameters()));
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static object GetField(Type type, object instance, string name)
        {
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            var field = type.GetField(name, flags);
            if (field != null) return field.GetValue(instance);
            var property = type.GetProperty(name, flags);
            if (property == null) throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + name);
            return property.GetValue(instance);
        }

        public static void SetField(Type type, object instance, string name, object value)
        {
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field == null) throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + name);
            field.SetValue(instance, value);
        }

        public static object[] Convert(object[] args, ParameterInfo[] parameters)
        {
            var converted = new object[args.Length];
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                var target = parameters[i].ParameterType;
                if (arg is AndroidJavaObject o && !typeof(AndroidJavaObject).IsAssignableFrom(target)) arg = o.instance;
                if (arg != null && !target.IsInstanceOfType(arg) && arg is IConvertible) arg = System.Convert.ChangeType(arg, target);
                converted[i] = arg;
            }
            return converted;
        }

        public static object Wrap(object javaValue) =>
            javaValue == null || javaValue is string || javaValue.GetType().IsPrimitive || javaValue is AndroidJavaObject
                ? javaValue
                : new AndroidJavaObject(javaValue, javaValue.GetType());

        public static T To<T>(object value)
        {
            if (value == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)Wrap(value);
            if (value is T t) return t;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }
}
