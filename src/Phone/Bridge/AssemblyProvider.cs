using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace WinRTBridge
{
    static class AssemblyProvider
    {
        public static Assembly UnityEngineAssembly
        {
            get { return typeof(UnityEngine.Object).GetTypeInfo().Assembly; }
        }

        // Each pointer is the address of the host's slot for a new NUL-terminated string; the host frees them.
        public static bool GetUnityType(Type type, IntPtr assemblyName, IntPtr namespaze, IntPtr name)
        {
            if (type == null)
            {
                return false;
            }

            Marshal.WriteIntPtr(assemblyName, Marshal.StringToHGlobalAnsi(type.GetTypeInfo().Assembly.GetName().Name));
            Marshal.WriteIntPtr(namespaze, Marshal.StringToHGlobalAnsi(type.Namespace ?? ""));
            Marshal.WriteIntPtr(name, Marshal.StringToHGlobalAnsi(type.Name));
            return true;
        }
    }
}
