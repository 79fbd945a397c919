/*
 * Wraps the native player's callbacks into a serialized-state reader, writer or reference remapper
 * and returns it as an Int64 handle. That handle keeps the object alive until the caller frees it,
 * as NativePlayer does after resolving it. SetIntPtr and GetIntPtr resolve an object handle, pick
 * a marshaler by the object's exact runtime type, and then store or fetch that object's native
 * pointer.
 */
using System;
using System.Collections.Generic;

namespace WinRTBridge
{
    // The native player creates it to get the serialized state reader, writer and remapper,
    // and to set and get the native pointer of engine wrappers. Pointers cross as Int32, objects as handles.
    public sealed class Bridge
    {
        /// <summary>
        /// Keyed by exact type: any other type, subclasses included, throws KeyNotFoundException in
        /// SetIntPtr and GetIntPtr.
        /// </summary>
        private Dictionary<Type, IIntPtrMarshaler> intPtrMarshalers = new Dictionary<Type, IIntPtrMarshaler>
        {
            { typeof(UnityEngine.TextGenerator), new TextGeneratorIntPtrMarshaler() },
            { typeof(UnityEngine.TouchScreenKeyboard), new TouchScreenKeyboardIntPtrMarshaler() }
        };

        public Int64 CreateSerializationReader(SerializationWeaverReader_Align serializationReader_Align, SerializationWeaverReader_Read serializationReader_Read, SerializationWeaverReader_ReadPPtr serializationReader_ReadPPtr, SerializationWeaverReader_ReadStruct serializationReader_ReadGUIStyle, SerializationWeaverReader_ReadStruct serializationReader_ReadRectOffset, SerializationWeaverReader_ReadStruct serializationReader_ReadAnimationCurve, SerializationWeaverReader_ReadStruct serializationReaderReadGradient)
        {
            // Each call makes a new reader and a new handle; the seven callbacks are passed on in
            // the same order.
            return GCHandledObjects.ObjectToGCHandle(new SerializationWeaverReader(serializationReader_Align, serializationReader_Read, serializationReader_ReadPPtr, serializationReader_ReadGUIStyle, serializationReader_ReadRectOffset, serializationReader_ReadAnimationCurve, serializationReaderReadGradient));
        }

        public Int64 CreateSerializationWriter(SerializationWeaverWriter_Align serializationWriter_Align, SerializationWeaverWriter_Write serializationWriter_Write, SerializationWeaverWriter_WritePPtr serializationWriter_WritePPtr, SerializationWeaverWriter_WriteStruct serializationWriter_WriteGUIStyle, SerializationWeaverWriter_WriteStruct serializationWriter_WriteRectOffset, SerializationWeaverWriter_WriteStruct serializationWriter_WriteAnimationCurve, SerializationWeaverWriter_WriteStruct serializationWriter_WriteGradient)
        {
            return GCHandledObjects.ObjectToGCHandle(new SerializationWeaverWriter(serializationWriter_Align, serializationWriter_Write, serializationWriter_WritePPtr, serializationWriter_WriteGUIStyle, serializationWriter_WriteRectOffset, serializationWriter_WriteAnimationCurve, serializationWriter_WriteGradient));
        }

        public Int64 CreateSerializationRemapper(SerializationWeaverRemapper_GetScriptingWrapper serializationRemapper_Remapper)
        {
            return GCHandledObjects.ObjectToGCHandle(new SerializationWeaverRemapper(serializationRemapper_Remapper));
        }

        public void SetIntPtr(Int64 objectHandle, Int32 ptr)
        {
            var instance = GCHandledObjects.GCHandleToObject(objectHandle);
            // The Int32 is widened to IntPtr, so 0x1234 becomes an m_Ptr of 0x1234.
            this.intPtrMarshalers[instance.GetType()].SetIntPtr(instance, (IntPtr)ptr);
        }

        public Int32 GetIntPtr(Int64 objectHandle)
        {
            var instance = GCHandledObjects.GCHandleToObject(objectHandle);
            // ToInt32 throws OverflowException for a pointer beyond Int32's range.
            return this.intPtrMarshalers[instance.GetType()].GetIntPtr(instance).ToInt32();
        }
    }
}
