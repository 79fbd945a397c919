/*
 * Stores and reads back a native pointer held by an object.
 */
using System;

namespace WinRTBridge
{
    internal interface IIntPtrMarshaler
    {
        void SetIntPtr(object o, IntPtr ptr);
        IntPtr GetIntPtr(object o);
    }
}
