/*
 * Writes values to a native serialization stream through callbacks supplied at construction,
 * mirroring SerializationWeaverReader field for field. Primitives pass the address of the argument
 * or of a local, cast to int, together with its byte count. Strings and byte arrays are
 * length-prefixed, Unity objects are written as instance IDs, and GUIStyle, RectOffset,
 * AnimationCurve and Gradient are written natively from their m_Ptr. Any change to sizes, prefixes
 * or Align calls must also be made on the reader side.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;

namespace WinRTBridge
{
    internal class SerializationWeaverWriter : ISerializedStateWriter
    {
        SerializationWeaverWriter_Align _serializationWriter_Align;
        SerializationWeaverWriter_Write _serializationWriter_Write;
        SerializationWeaverWriter_WritePPtr _serializationWriter_WritePPtr;
        SerializationWeaverWriter_WriteStruct _serializationWriter_WriteGUIStyle;
        SerializationWeaverWriter_WriteStruct _serializationWriter_WriteRectOffset;
        SerializationWeaverWriter_WriteStruct _serializationWriter_WriteAnimationCurve;
        SerializationWeaverWriter_WriteStruct _serializationWriter_WriteGradient;

        public SerializationWeaverWriter(SerializationWeaverWriter_Align serializationWriter_Align, SerializationWeaverWriter_Write serializationWriter_Write, SerializationWeaverWriter_WritePPtr serializationWriter_WritePPtr, SerializationWeaverWriter_WriteStruct serializationWriter_WriteGUIStyle, SerializationWeaverWriter_WriteStruct serializationWriter_WriteRectOffset, SerializationWeaverWriter_WriteStruct serializationWriter_WriteAnimationCurve, SerializationWeaverWriter_WriteStruct serializationWriter_WriteGradient)
        {
            this._serializationWriter_Align = serializationWriter_Align;
            this._serializationWriter_Write = serializationWriter_Write;
            this._serializationWriter_WritePPtr = serializationWriter_WritePPtr;
            this._serializationWriter_WriteGUIStyle = serializationWriter_WriteGUIStyle;
            this._serializationWriter_WriteRectOffset = serializationWriter_WriteRectOffset;
            this._serializationWriter_WriteAnimationCurve = serializationWriter_WriteAnimationCurve;
            this._serializationWriter_WriteGradient = serializationWriter_WriteGradient;
        }

        public void Align()
        {
            this._serializationWriter_Align();
        }

        public unsafe void WriteByte(byte value)
        {
            this._serializationWriter_Write((int)&value, 1);
        }

        public unsafe void WriteInt32(int value)
        {
            this._serializationWriter_Write((int)&value, 4);
        }

        public unsafe void WriteSingle(float value)
        {
            this._serializationWriter_Write((int)&value, 4);
        }

        public unsafe void WriteDouble(double value)
        {
            this._serializationWriter_Write((int)&value, 8);
        }

        /// <summary>
        /// A bool is written as a single byte, 1 or 0, which matches ReadBoolean.
        /// </summary>
        public unsafe void WriteBoolean(bool value)
        {
            var b = (byte)(value ? 1 : 0);
            this._serializationWriter_Write((int)&b, 1);
        }

        /// <summary>
        /// A null string writes only a zero length and returns without aligning. A non-null string
        /// writes its UTF-8 byte count, the bytes, and then aligns.
        /// </summary>
        public void WriteString(string value)
        {
            if (value == null)
            {
                this.WriteInt32(0);
                return;
            }

            // The prefix is the UTF-8 byte count, not the character count: "hé" has 2 characters
            // but writes 3.
            var bytes = Encoding.UTF8.GetBytes(value);
            this.WriteInt32(bytes.Length);
            var pinnedBytes = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            this._serializationWriter_Write((int)pinnedBytes.AddrOfPinnedObject(), bytes.Length);
            pinnedBytes.Free();
            this._serializationWriter_Align();
        }

        /// <summary>
        /// null is written as instance ID 0. Any other value must be a UnityEngine.Object, or the
        /// cast throws InvalidCastException.
        /// </summary>
        public void WriteUnityEngineObject(object value)
        {
            this._serializationWriter_WritePPtr(value != null ? ((UnityEngine.Object)value).m_InstanceID : 0);
        }

        /// <summary>
        /// Unlike WriteAnimationCurve, this writer and the RectOffset and Gradient writers
        /// dereference value directly, so null throws NullReferenceException.
        /// </summary>
        public void WriteGUIStyle(object value)
        {
            this._serializationWriter_WriteGUIStyle(((UnityEngine.GUIStyle)value).m_Ptr.ToInt32());
        }

        public void WriteRectOffset(object value)
        {
            this._serializationWriter_WriteRectOffset(((UnityEngine.RectOffset)value).m_Ptr.ToInt32());
        }

        /// <summary>
        /// A null value is replaced by a new empty curve, so native code receives the m_Ptr of that
        /// fresh curve instead.
        /// </summary>
        public void WriteAnimationCurve(object value)
        {
            if (value == null)
            {
                value = new UnityEngine.AnimationCurve();
            }
            this._serializationWriter_WriteAnimationCurve(((UnityEngine.AnimationCurve)value).m_Ptr.ToInt32());
        }

        public void WriteGradient(object value)
        {
            this._serializationWriter_WriteGradient(((UnityEngine.Gradient)value).m_Ptr.ToInt32());
        }

        /// <summary>
        /// Transposing into a local copy leaves the caller's matrix unchanged even though it is
        /// passed by ref.
        /// </summary>
        public unsafe void WriteMatrix4x4(ref Matrix4x4 value)
        {
            // The matrix needs to be transposed before it is sent to native.
            Matrix4x4 transposed = value.transpose;
            _serializationWriter_Write((int)&transposed, sizeof(Matrix4x4));
        }

        public unsafe void WriteColor32(Color32 value)
        {
            _serializationWriter_Write((int)&value, sizeof(Color32));
        }

        /// <summary>
        /// Null and empty arrays both write only a zero length. No Align follows, which matches
        /// ReadArrayOfByte.
        /// </summary>
        public unsafe void WriteArrayOfByte(byte[] value)
        {
            if (value == null)
            {
                this.WriteInt32(0);
                return;
            }

            this.WriteInt32(value.Length);
            fixed (byte* data = value)
            {
                this._serializationWriter_Write((int)data, value.Length);
            }
        }

        /// <summary>
        /// The list is copied into an array first, and a null list writes length 0.
        /// </summary>
        public void WriteListOfByte(System.Collections.Generic.List<byte> value)
        {
            this.WriteArrayOfByte(value != null ? value.ToArray() : null);
        }
    }    
}
