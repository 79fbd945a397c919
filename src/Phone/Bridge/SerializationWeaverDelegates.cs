/*
 * Delegate shapes for reading, writing and remapping serialized data; addresses and sizes pass as
 * int, while object references return as Int64.
 */
using System;

namespace WinRTBridge
{
    public delegate void SerializationWeaverReader_Align();
    public delegate void SerializationWeaverReader_Read(int destination, int size);
    public delegate Int64 SerializationWeaverReader_ReadPPtr();
    public delegate void SerializationWeaverReader_ReadStruct(int ptr);

    public delegate void SerializationWeaverWriter_Align();
    public delegate void SerializationWeaverWriter_Write(int source, int size);
    public delegate void SerializationWeaverWriter_WritePPtr(int instanceID);
    public delegate void SerializationWeaverWriter_WriteStruct(int ptr);

    /// <summary>
    /// Maps an int instance ID to an Int64 wrapper value.
    /// </summary>
    public delegate Int64 SerializationWeaverRemapper_GetScriptingWrapper(int instanceID);
}
