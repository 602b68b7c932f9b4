// Stand-in for the Unity engine's Android bridge (AndroidJavaClass): there is no Java here, so a static call is only recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        /// <summary>Every static call asked of a Java class, as "class.method" (stand-in record for tests).</summary>
        public static readonly List<string> StaticCalls = new List<string>();

        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            StaticCalls.Add(className + "." + methodName);
            Engine.Write("AndroidJavaClass " + className + "." + methodName);
        }

        public void Dispose() { }
    }
}
