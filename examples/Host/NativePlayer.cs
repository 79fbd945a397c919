// Example host: the native player's side of serialized state. It keeps the stream of bytes that the
// writer fills and the reader reads, the engine objects that references name, and the pointers that
// the struct callbacks get.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using WinRTBridge;

namespace Host
{
    public class NativePlayer
    {
        /// <summary>
        /// Appended to by the writer's callbacks and read at position by the reader's.
        /// </summary>
        public readonly List<byte> Bytes = new List<byte>();
        /// <summary>
        /// Instance IDs to objects for ReadPPtr and the remapper; an unknown ID throws
        /// KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<int, UnityEngine.Object> Objects = new Dictionary<int, UnityEngine.Object>();
        /// <summary>
        /// Last pointer each struct callback received, by type name; later calls overwrite it.
        /// </summary>
        public readonly Dictionary<string, int> StructPointers = new Dictionary<string, int>();
        /// <summary>
        /// Read cursor kept on the player, not the reader, so a second reader continues where the
        /// first stopped.
        /// </summary>
        private int position;

        public ISerializedStateWriter CreateWriter(Bridge bridge)
        {
            var handle = bridge.CreateSerializationWriter(this.PadToFour, this.Write, this.WritePPtr, p => this.StructPointers["GUIStyle"] = p, p => this.StructPointers["RectOffset"] = p, p => this.StructPointers["AnimationCurve"] = p, p => this.StructPointers["Gradient"] = p);
            return (ISerializedStateWriter)TakeHandledObject(handle);
        }

        public ISerializedStateReader CreateReader(Bridge bridge)
        {
            var handle = bridge.CreateSerializationReader(this.SkipToFour, this.Read, this.ReadPPtr, p => this.StructPointers["GUIStyle"] = p, p => this.StructPointers["RectOffset"] = p, p => this.StructPointers["AnimationCurve"] = p, p => this.StructPointers["Gradient"] = p);
            return (ISerializedStateReader)TakeHandledObject(handle);
        }

        public IPPtrRemapper CreateRemapper(Bridge bridge)
        {
            return (IPPtrRemapper)TakeHandledObject(bridge.CreateSerializationRemapper(id => GCHandledObjects.ObjectToGCHandle(this.Objects[id])));
        }

        // The player holds the object that the bridge hands out, then frees the handle, which would root it forever.
        private static object TakeHandledObject(Int64 handle)
        {
            var value = GCHandledObjects.GCHandleToObject(handle);
            // Freed only after the object has been taken out of it; from then on the returned
            // reference alone keeps the object alive.
            GCHandle.FromIntPtr(new IntPtr(handle)).Free();
            return value;
        }

        private void PadToFour()
        {
            // 5 bytes gain 3 zeros to reach 8; 0 or 8 stay unchanged.
            while (this.Bytes.Count % 4 != 0)
            {
                this.Bytes.Add(0);
            }
        }

        private void SkipToFour()
        {
            // Mirrors PadToFour on the cursor: (5 + 3) & ~3 gives 8, and 8 stays 8.
            this.position = (this.position + 3) & ~3;
        }

        private void Write(int source, int size)
        {
            var bytes = new byte[size];
            // Addresses cross as Int32, which needs a 32-bit process.
            Marshal.Copy((IntPtr)source, bytes, 0, size);
            this.Bytes.AddRange(bytes);
        }

        private void Read(int destination, int size)
        {
            // Throws if fewer than size bytes remain; the cursor advances only after the copy
            // succeeds.
            Marshal.Copy(this.Bytes.ToArray(), this.position, (IntPtr)destination, size);
            this.position += size;
        }

        private void WritePPtr(int instanceID)
        {
            // Four bytes in machine order, with no alignment before or after.
            this.Bytes.AddRange(BitConverter.GetBytes(instanceID));
        }

        private Int64 ReadPPtr()
        {
            var instanceID = BitConverter.ToInt32(this.Bytes.ToArray(), this.position);
            this.position += 4;
            // ID 0 is never looked up; null is passed for it instead.
            return GCHandledObjects.ObjectToGCHandle(instanceID != 0 ? this.Objects[instanceID] : null);
        }
    }
}
