// Stand-in for the engine (UnityEngine), not the engine itself: wrappers of native engine objects.
// Those that the serialized state fills get a native block of their own, as the engine's do.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class GUIStyle
    {
        public IntPtr m_Ptr = Marshal.AllocHGlobal(64);
    }

    public class RectOffset
    {
        public IntPtr m_Ptr = Marshal.AllocHGlobal(64);
    }

    public class AnimationCurve
    {
        public IntPtr m_Ptr = Marshal.AllocHGlobal(64);
    }

    public class Gradient
    {
        public IntPtr m_Ptr = Marshal.AllocHGlobal(64);
    }

    public class TextGenerator
    {
        public IntPtr m_Ptr;
    }

    public class TouchScreenKeyboard
    {
        public IntPtr m_Ptr;
    }
}
