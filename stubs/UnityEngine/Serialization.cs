// Stand-in for the engine (UnityEngine), not the engine itself: what the engine calls on the bridge's
// serialized state reader, writer and reference remapper.
using System.Collections.Generic;

namespace UnityEngine
{
    public interface ISerializedStateReader
    {
        void Align();
        byte ReadByte();
        int ReadInt32();
        float ReadSingle();
        double ReadDouble();
        bool ReadBoolean();
        string ReadString();
        object ReadUnityEngineObject();
        object ReadGUIStyle();
        object ReadRectOffset();
        object ReadAnimationCurve();
        object ReadGradient();
        Matrix4x4 ReadMatrix4x4();
        Color32 ReadColor32();
        byte[] ReadArrayOfByte();
        List<byte> ReadListOfByte();
    }

    public interface ISerializedStateWriter
    {
        void Align();
        void WriteByte(byte value);
        void WriteInt32(int value);
        void WriteSingle(float value);
        void WriteDouble(double value);
        void WriteBoolean(bool value);
        void WriteString(string value);
        void WriteUnityEngineObject(object value);
        void WriteGUIStyle(object value);
        void WriteRectOffset(object value);
        void WriteAnimationCurve(object value);
        void WriteGradient(object value);
        void WriteMatrix4x4(ref Matrix4x4 value);
        void WriteColor32(Color32 value);
        void WriteArrayOfByte(byte[] value);
        void WriteListOfByte(List<byte> value);
    }

    public interface IPPtrRemapper
    {
        object GetNewInstanceToReplaceOldInstance(object value);
    }
}
