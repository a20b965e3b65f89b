// Stand-in for the phone's Android (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable): each call that would reach Android is printed, runnables are run.
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) => this.className = className;

        static string Text(object a) => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject o ? o.className : a?.ToString();

        public void Call(string methodName, params object[] args)
        {
            if (args.Length == 1 && args[0] is AndroidJavaRunnable run) { run(); return; }
            Engine.Print("android: " + className + "." + methodName + "(" + string.Join(", ", args.Select(Text)) + ")");
        }
        public T Call<T>(string methodName, params object[] args) => Make<T>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Make<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Make<T>(fieldName, new object[0]);

        T Make<T>(string methodName, object[] args)
        {
            string call = className + "." + methodName + "(" + string.Join(", ", args.Select(Text)) + ")";
            if (args.Length > 0) Engine.Print("android: " + call);
            // Any T but AndroidJavaObject throws InvalidCastException here; Unity returns the Java
            // value.
            return (T)(object)new AndroidJavaObject(call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
