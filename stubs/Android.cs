// Stand-in for Unity's Android Java bridge: no Java VM on this platform, so every call throws.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        protected static Exception NoJava() { return new PlatformNotSupportedException("No Java VM: Android Java calls are unavailable on this platform."); }

        public AndroidJavaObject(string className, params object[] args) { throw NoJava(); }
        protected AndroidJavaObject() { }

        public T GetStatic<T>(string fieldName) { throw NoJava(); }
        public T Call<T>(string methodName, params object[] args) { throw NoJava(); }
        public void Call(string methodName, params object[] args) { throw NoJava(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoJava(); }
        /// <summary>
        /// Does nothing here, whereas Unity's Dispose releases the underlying Java object
        /// reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base() { throw NoJava(); }
    }
}
