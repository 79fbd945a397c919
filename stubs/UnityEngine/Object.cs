// Stand-in for the engine (UnityEngine), not the engine itself: only what the bridge uses.
namespace UnityEngine
{
    public class Object
    {
        public int m_InstanceID;
    }
}
