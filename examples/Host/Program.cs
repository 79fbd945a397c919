// Example host: plays the native player, which calls into the bridge, in a 32-bit process.
using System;
using System.Runtime.InteropServices;
using WinRTBridge;

namespace Host
{
    public class Counter
    {
        public int Value;

        public Counter()
        {
            this.Value = 40;
        }
    }

    unsafe static class Program
    {
        // The scripting method that the engine invokes through the function table.
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate Int64 ScriptingMethod(Int64 instance, Int64 arg);

        static Int64 Add(Int64 instance, Int64 arg)
        {
            return ((Counter)GCHandledObjects.GCHandleToObject(instance)).Value + arg;
        }

        static void Main()
        {
            // 1. The function table.
            var table = (IntPtr*)Marshal.AllocHGlobal(19 * IntPtr.Size);
            new MethodTools().InitializeFunctionTable((int)table);
            var typeHandle = ((delegate* unmanaged[Cdecl]<IntPtr, Int64>)table[1])(new IntPtr(GCHandledObjects.ObjectToGCHandle(new Counter())));
            Console.WriteLine("GetSystemTypeHandle: " + GCHandledObjects.GCHandleToObject(typeHandle));
            var instance = ((delegate* unmanaged[Cdecl]<IntPtr, Int64>)table[2])(new IntPtr(typeHandle));
            Console.WriteLine("CreateInstance: Value " + ((Counter)GCHandledObjects.GCHandleToObject(instance)).Value);
            ((delegate* unmanaged[Cdecl]<Int64, Int64>)table[3])(instance);
            Console.WriteLine("InvokeDefaultConstructor: Value " + ((Counter)GCHandledObjects.GCHandleToObject(instance)).Value);
            ScriptingMethod add = Add;
            var sum = ((delegate* unmanaged[Cdecl]<Int64, Int64, IntPtr, Int64>)table[6])(instance, 2, Marshal.GetFunctionPointerForDelegate(add));
            Console.WriteLine("InvokeMethodInt32 (Value + 2): " + sum);

            // 2, 3. Pinned arrays.
            var arrays = new ObjectInstantiation();
            var ints = (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(arrays.CreateArray(GCHandledObjects.ObjectToGCHandle(typeof(int)), 4));
            ((int*)ints.Ptr)[2] = 7;
            Console.WriteLine("int[" + ints.Length + "]: element 2 written through Ptr, read back " + ints.GetValue(2));
            var strings = (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(arrays.CreateArray(GCHandledObjects.ObjectToGCHandle(typeof(string)), 3));
            strings.SetValue(1, "pinned?");
            Console.WriteLine("string[" + strings.Length + "]: Ptr " + strings.Ptr + ", element 1 " + strings.GetValue(1));

            // 4. Type information.
            var names = stackalloc IntPtr[3];
            new TypeInformation().GetUnityType(GCHandledObjects.ObjectToGCHandle(typeof(UnityEngine.GUIStyle)), (int)&names[0], (int)&names[1], (int)&names[2]);
            Console.WriteLine("GetUnityType: assembly " + Marshal.PtrToStringAnsi(names[0]) + ", namespace " + Marshal.PtrToStringAnsi(names[1]) + ", name " + Marshal.PtrToStringAnsi(names[2]));
            for (int i = 0; i < 3; i++)
            {
                Marshal.FreeHGlobal(names[i]);
            }
        }
    }
}
