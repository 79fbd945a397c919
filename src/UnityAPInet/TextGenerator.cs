/*
 * Gets and sets m_Ptr on a UnityEngine.TextGenerator. Any other type throws InvalidCastException.
 */
using System;

namespace WinRTBridge
{
    internal class TextGeneratorIntPtrMarshaler : IIntPtrMarshaler
    {
       public void SetIntPtr(object o, IntPtr ptr) { ((UnityEngine.TextGenerator)o).m_Ptr = ptr; }
       public IntPtr GetIntPtr(object o) { return ((UnityEngine.TextGenerator)o).m_Ptr; }
    }
}
