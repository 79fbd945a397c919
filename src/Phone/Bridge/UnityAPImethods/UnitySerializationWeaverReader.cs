/*
 * Reads primitive values and Unity objects from a native serialization stream through callbacks
 * supplied at construction. Each primitive read passes the address of a local, cast to int, and a
 * byte count to the Read callback, which fills that memory. Strings and byte arrays are
 * length-prefixed, and GUIStyle, RectOffset, AnimationCurve and Gradient are filled natively
 * through their m_Ptr. The order of calls must follow the stream layout that
 * SerializationWeaverWriter produces, including its Align calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;

namespace WinRTBridge
{
    internal class SerializationWeaverReader : ISerializedStateReader
    {
        private SerializationWeaverReader_Align _serializationReader_Align;
        private SerializationWeaverReader_Read _serializationReader_Read;
        private SerializationWeaverReader_ReadPPtr _serializationReaderReadPPtr;
        private SerializationWeaverReader_ReadStruct _serializationReaderReadGUIStyle;
        private SerializationWeaverReader_ReadStruct _serializationReaderReadRectOffset;
        private SerializationWeaverReader_ReadStruct _serializationReaderReadAnimationCurve;
        private SerializationWeaverReader_ReadStruct _serializationReaderReadGradient;

        public SerializationWeaverReader(SerializationWeaverReader_Align serializationReader_Align, SerializationWeaverReader_Read serializationReader_Read, SerializationWeaverReader_ReadPPtr serializationReader_ReadPPtr, SerializationWeaverReader_ReadStruct serializationReader_ReadGUIStyle, SerializationWeaverReader_ReadStruct serializationReader_ReadRectOffset, SerializationWeaverReader_ReadStruct serializationReader_ReadAnimationCurve, SerializationWeaverReader_ReadStruct serializationReaderReadGradient)
        {
            this._serializationReader_Align = serializationReader_Align;
            this._serializationReader_Read = serializationReader_Read;
            this._serializationReaderReadPPtr = serializationReader_ReadPPtr;
            this._serializationReaderReadGUIStyle = serializationReader_ReadGUIStyle;
            this._serializationReaderReadRectOffset = serializationReader_ReadRectOffset;
            this._serializationReaderReadAnimationCurve = serializationReader_ReadAnimationCurve;
            this._serializationReaderReadGradient = serializationReaderReadGradient;
        }

        public void Align()
        {
            this._serializationReader_Align();
        }

        public unsafe byte ReadByte()
        {
            byte value = 0;
            this._serializationReader_Read((int)&value, 1);

            return value;
        }

        public unsafe int ReadInt32()
        {
            int value = 0;
            _serializationReader_Read((int)&value, 4);

            return value;
        }

        public unsafe float ReadSingle()
        {
            float value = 0.0f;
            this._serializationReader_Read((int)&value, 4);

            return value;
        }

        public unsafe double ReadDouble()
        {
            double value = 0.0;
            this._serializationReader_Read((int)&value, 8);

            return value;
        }

        /// <summary>
        /// Any nonzero byte reads as true, so only 0 is false.
        /// </summary>
        public unsafe bool ReadBoolean()
        {
            byte value = 0;
            this._serializationReader_Read((int)&value, 1);

            return value != 0;
        }

        /// <summary>
        /// The layout is a 4-byte length, that many UTF-8 bytes, then alignment. For example, "hé"
        /// is read as length 3 followed by the bytes 68 C3 A9. A length of 0 gives an empty string
        /// but still aligns, and a negative length makes the array allocation throw.
        /// </summary>
        public string ReadString()
        {
            int numberOfBytes = this.ReadInt32();
            var bytes = new byte[numberOfBytes];
            // The array is pinned so the address handed to native code stays fixed while it is
            // filled. The pin is freed before Align runs.
            var pinnedBytes = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            this._serializationReader_Read((int)pinnedBytes.AddrOfPinnedObject(), numberOfBytes);
            pinnedBytes.Free();
            this._serializationReader_Align();

            return Encoding.UTF8.GetString(bytes, 0, numberOfBytes);
        }

        /// <summary>
        /// The PPtr callback returns a GC handle, which is turned back into the managed object.
        /// </summary>
        public object ReadUnityEngineObject()
        {
            Int64 handle = this._serializationReaderReadPPtr();
            return GCHandledObjects.GCHandleToObject(handle);
        }

        /// <summary>
        /// A fresh managed GUIStyle is created first so native code has its m_Ptr to fill. The same
        /// pattern is used for RectOffset, AnimationCurve and Gradient below.
        /// </summary>
        public object ReadGUIStyle()
        {
            var guiStyle = new UnityEngine.GUIStyle();
            _serializationReaderReadGUIStyle(guiStyle.m_Ptr.ToInt32());

            return guiStyle;
        }

        public object ReadRectOffset()
        {
            var rectOffset = new UnityEngine.RectOffset();
            _serializationReaderReadRectOffset(rectOffset.m_Ptr.ToInt32());

            return rectOffset;
        }

        public object ReadAnimationCurve()
        {
            var animationCurve = new UnityEngine.AnimationCurve();
            _serializationReaderReadAnimationCurve(animationCurve.m_Ptr.ToInt32());

            return animationCurve;
        }

        public object ReadGradient()
        {
            var gradient = new UnityEngine.Gradient();
            _serializationReaderReadGradient(gradient.m_Ptr.ToInt32());

            return gradient;
        }

        /// <summary>
        /// The bytes arrive in native element order and are transposed so the returned Matrix4x4
        /// has managed layout. sizeof(Matrix4x4) covers all 16 floats.
        /// </summary>
        public unsafe Matrix4x4 ReadMatrix4x4()
        {
            // read the matrix and transpose it
            var value = Matrix4x4.zero;
            _serializationReader_Read((int)&value, sizeof(Matrix4x4));

            return value.transpose;
        }

        public unsafe Color32 ReadColor32()
        {
            Color32 value;
            _serializationReader_Read((int)&value, sizeof(Color32));
            return value;
        }

        /// <summary>
        /// Uses the same 4-byte length prefix as ReadString, but no Align follows. fixed pins the
        /// array only for the duration of the native call.
        /// </summary>
        public unsafe byte[] ReadArrayOfByte()
        {
            int numberOfBytes = this.ReadInt32();
            var bytes = new byte[numberOfBytes];
            fixed (byte* data = bytes)
            {
                _serializationReader_Read((int)data, numberOfBytes);
            }

            return bytes;
        }

        /// <summary>
        /// Copies the array into a new list.
        /// </summary>
        public List<byte> ReadListOfByte()
        {
            return new List<byte>(this.ReadArrayOfByte());
        }
    }
}
