/*
 * Checks TypeInformation: the type-name methods write three ANSI strings that the caller reads and
 * frees. A zero type handle returns false without writing anything. The array casts wrap the very
 * same array in a ScriptingPinnedArray.
 */
using System;
using System.Runtime.InteropServices;
using WinRTBridge;
using Xunit;

namespace WinRTBridge.Tests
{
    public unsafe class TypeInformationTests
    {
        /// <summary>
        /// Runs one GetUnityType variant on three slots and requires true. It then copies each
        /// string and frees it with FreeHGlobal, as the caller must.
        /// </summary>
        static string[] Names(Func<Int32, Int32, Int32, Boolean> getUnityType)
        {
            var slots = stackalloc IntPtr[3];
            Assert.True(getUnityType((int)&slots[0], (int)&slots[1], (int)&slots[2]));
            var names = new string[3];
            for (int i = 0; i < 3; i++)
            {
                names[i] = Marshal.PtrToStringAnsi(slots[i]);
                Marshal.FreeHGlobal(slots[i]);
            }
            return names;
        }

        [Fact]
        public void GetUnityTypeGivesAssemblyNamespaceAndName()
        {
            var information = new TypeInformation();
            var type = GCHandledObjects.ObjectToGCHandle(typeof(UnityEngine.Gradient));
            var instance = GCHandledObjects.ObjectToGCHandle(new UnityEngine.RectOffset());
            Assert.Equal(new[] { "UnityEngine", "UnityEngine", "Gradient" }, Names((a, n, t) => information.GetUnityType(type, a, n, t)));
            // The same names come from an instance handle as from a type handle.
            Assert.Equal(new[] { "UnityEngine", "UnityEngine", "RectOffset" }, Names((a, n, t) => information.GetUnityTypeFromObject(instance, a, n, t)));
        }

        [Fact]
        public void GetUnityTypeOfNoTypeWritesNothing()
        {
            var slots = stackalloc IntPtr[3];
            // stackalloc memory starts zeroed here, so a slot still 0 afterwards shows that
            // nothing was written.
            Assert.False(new TypeInformation().GetUnityType(0, (int)&slots[0], (int)&slots[1], (int)&slots[2]));
            Assert.Equal(IntPtr.Zero, slots[0]);
        }

        [Fact]
        public void CastsWrapArraysInPinnedArrays()
        {
            var information = new TypeInformation();
            var ints = new[] { 1, 2 };
            var cast = (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(information.CastObjectToArray(GCHandledObjects.ObjectToGCHandle(ints)));
            var scriptingCast = (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(information.CastScriptingObjectToScriptingArray(GCHandledObjects.ObjectToGCHandle(ints)));
            Assert.Same(ints, cast.ArrayObject);
            Assert.Same(ints, scriptingCast.ArrayObject);
            // Handle 0 gives 0 rather than a wrapper.
            Assert.Equal(0, information.CastObjectToArray(0));
            // This cast gives null for an int array.
            Assert.Null(information.CastScriptingObjectToAppCallbackItemStub(GCHandledObjects.ObjectToGCHandle(ints)));
        }
    }
}
