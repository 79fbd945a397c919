/*
 * Converts managed objects to 64-bit GCHandle values and back, with zero standing for null both
 * ways.
 */
using System;
using System.Runtime.InteropServices;

namespace WinRTBridge
{
    public static class GCHandledObjects
    {
        public static Int64 ObjectToGCHandle(object value)
        {
            if (value == null)
            {
                return 0;
            }

            // Allocates a new handle on every call; this method never frees it.
            return GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToInt64();
        }

        public static object GCHandleToObject(Int64 handle)
        {
            if (handle == 0)
            {
                return null;
            }

            return GCHandle.FromIntPtr(new IntPtr(handle)).Target;
        }
    }
}
