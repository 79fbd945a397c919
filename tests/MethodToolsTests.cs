/*
 * Fills a 19-slot function table from MethodTools and checks that every slot is set. It then calls
 * slot 1 to get a string's type and slot 4 to run a scripting method with a pointer to its
 * arguments.
 */
using System;
using System.Runtime.InteropServices;
using WinRTBridge;
using Xunit;

namespace WinRTBridge.Tests
{
    public unsafe class MethodToolsTests
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate Int64 ScriptingMethod(Int64 instance, Int64* args);

        static Int64 SumArgs(Int64 instance, Int64* args)
        {
            // "four" has length 4, so args 10 and 20 give 34.
            return ((string)GCHandledObjects.GCHandleToObject(instance)).Length + args[0] + args[1];
        }

        [Fact]
        public void TableCallsTheEngineMethodsInOrder()
        {
            var table = stackalloc IntPtr[19];
            new MethodTools().InitializeFunctionTable((int)table);
            for (int i = 0; i < 19; i++)
            {
                Assert.NotEqual(IntPtr.Zero, table[i]);
            }

            var instance = GCHandledObjects.ObjectToGCHandle("four");
            var typeHandle = ((delegate* unmanaged[Cdecl]<IntPtr, Int64>)table[1])(new IntPtr(instance));
            Assert.Equal(typeof(string), GCHandledObjects.GCHandleToObject(typeHandle));

            ScriptingMethod method = SumArgs;
            var args = stackalloc Int64[] { 10, 20 };
            var result = ((delegate* unmanaged[Cdecl]<Int64, Int64*, IntPtr, Int64>)table[4])(instance, args, Marshal.GetFunctionPointerForDelegate(method));
            Assert.Equal(34, result);
            // Keeps the delegate alive until the native call has returned.
            GC.KeepAlive(method);
        }
    }
}
