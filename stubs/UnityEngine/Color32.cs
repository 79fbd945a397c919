// Stand-in for the engine (UnityEngine), not the engine itself.
namespace UnityEngine
{
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;
    }
}
