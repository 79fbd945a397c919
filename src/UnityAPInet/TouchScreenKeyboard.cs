/*
 * Gets and sets m_Ptr on a UnityEngine.TouchScreenKeyboard. Passing any other type throws
 * InvalidCastException.
 */
using System;
using UnityEngine;

namespace WinRTBridge
{
    internal class TouchScreenKeyboardIntPtrMarshaler : IIntPtrMarshaler
    {
         public void SetIntPtr(object o, IntPtr ptr) { ((UnityEngine.TouchScreenKeyboard)o).m_Ptr = ptr; }
         public IntPtr GetIntPtr(object o) { return ((UnityEngine.TouchScreenKeyboard)o).m_Ptr; }

   }
}
