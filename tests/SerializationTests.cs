/*
 * Drives the bridge's serialized-state writer, reader and remapper through a NativePlayer and
 * checks the bytes in its stream and the pointers its callbacks record. Values from a writer are
 * read back in the same order by a reader over the same stream. Other tests compare the raw bytes,
 * the handling of nulls, the matrix layout, the struct callbacks and the pointer marshalers.
 */
using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using WinRTBridge;
using Xunit;

namespace WinRTBridge.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with an empty stream and
        /// a read cursor of 0.
        /// </summary>
        private readonly Bridge bridge = new Bridge();
        private readonly NativePlayer player = new NativePlayer();

        [Fact]
        public void ReaderReadsBackWhatTheWriterWrote()
        {
            // ID 3 must be registered before the reader resolves it.
            this.player.Objects[3] = new UnityEngine.Object { m_InstanceID = 3 };
            var writer = this.player.CreateWriter(this.bridge);
            writer.WriteByte(9);
            writer.WriteSingle(-1.5f);
            writer.WriteDouble(0.125);
            writer.WriteBoolean(true);
            writer.WriteString("scripting");
            writer.WriteListOfByte(new List<byte> { 4, 5 });
            writer.WriteColor32(new Color32 { r = 1, g = 2, b = 3, a = 4 });
            writer.WriteUnityEngineObject(this.player.Objects[3]);

            var reader = this.player.CreateReader(this.bridge);
            Assert.Equal(9, reader.ReadByte());
            Assert.Equal(-1.5f, reader.ReadSingle());
            Assert.Equal(0.125, reader.ReadDouble());
            Assert.True(reader.ReadBoolean());
            Assert.Equal("scripting", reader.ReadString());
            Assert.Equal(new List<byte> { 4, 5 }, reader.ReadListOfByte());
            var color = reader.ReadColor32();
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { color.r, color.g, color.b, color.a });
            // The same instance comes back, not a copy, because ReadPPtr resolves the ID through
            // Objects.
            Assert.Same(this.player.Objects[3], reader.ReadUnityEngineObject());
        }

        [Fact]
        public void WriterWritesStringsAsUtf8ThenAligns()
        {
            var writer = this.player.CreateWriter(this.bridge);
            writer.WriteByte(1);
            writer.Align();
            writer.WriteString("né");
            writer.WriteInt32(-2);
            // Byte 1 is followed by 3 zeros from Align. "né" is 3 UTF-8 bytes, so its Int32 length
            // 3, the bytes n C3 A9 and 1 padding zero bring the stream to 12. Then -2 ends it as
            // FE FF FF FF.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 3, 0, 0, 0, (byte)'n', 0xC3, 0xA9, 0, 0xFE, 0xFF, 0xFF, 0xFF }, this.player.Bytes);
        }

        [Fact]
        public void WriterWritesNullsAsEmpty()
        {
            var writer = this.player.CreateWriter(this.bridge);
            writer.WriteString(null);
            writer.WriteArrayOfByte(null);
            writer.WriteListOfByte(null);
            writer.WriteUnityEngineObject(null);
            writer.WriteAnimationCurve(null);
            // A null string, array, list and object each write four zero bytes, a zero length or
            // ID, giving 16. A null AnimationCurve writes no bytes yet still calls its callback
            // with a nonzero pointer.
            Assert.Equal(new byte[16], this.player.Bytes);
            Assert.NotEqual(0, this.player.StructPointers["AnimationCurve"]);
        }

        [Fact]
        public void Matrix4x4IsTransposedOnTheWayOutAndBack()
        {
            var matrix = new Matrix4x4 { m01 = 2 };
            this.player.CreateWriter(this.bridge).WriteMatrix4x4(ref matrix);
            // m01 sits at byte 4, the second float, where the field order would put m10, so the
            // writer transposes; the reader transposes back.
            Assert.Equal(2f, BitConverter.ToSingle(this.player.Bytes.ToArray(), 4));
            var read = this.player.CreateReader(this.bridge).ReadMatrix4x4();
            Assert.Equal(2f, read.m01);
            Assert.Equal(0f, read.m10);
        }

        [Fact]
        public void EachStructCallbackGetsTheNewObjectsNativeBlock()
        {
            // The stream is empty, so these reads pass without any data in it.
            var reader = this.player.CreateReader(this.bridge);
            var style = (GUIStyle)reader.ReadGUIStyle();
            var offset = (RectOffset)reader.ReadRectOffset();
            var curve = (AnimationCurve)reader.ReadAnimationCurve();
            var gradient = (Gradient)reader.ReadGradient();
            Assert.Equal(style.m_Ptr.ToInt32(), this.player.StructPointers["GUIStyle"]);
            Assert.Equal(offset.m_Ptr.ToInt32(), this.player.StructPointers["RectOffset"]);
            Assert.Equal(curve.m_Ptr.ToInt32(), this.player.StructPointers["AnimationCurve"]);
            Assert.Equal(gradient.m_Ptr.ToInt32(), this.player.StructPointers["Gradient"]);
        }

        [Fact]
        public void RemapperAsksThePlayerForEngineObjectsOnly()
        {
            this.player.Objects[5] = new UnityEngine.Object { m_InstanceID = 5 };
            var remapper = this.player.CreateRemapper(this.bridge);
            Assert.Same(this.player.Objects[5], remapper.GetNewInstanceToReplaceOldInstance(new UnityEngine.Object { m_InstanceID = 5 }));
            // Anything that is not an engine object gives null.
            Assert.Null(remapper.GetNewInstanceToReplaceOldInstance("not an engine object"));
        }

        [Fact]
        public void IntPtrIsSetAndGotForEachWrapperType()
        {
            var generator = new TextGenerator();
            var keyboard = new TouchScreenKeyboard();
            this.bridge.SetIntPtr(GCHandledObjects.ObjectToGCHandle(generator), 0x1234);
            this.bridge.SetIntPtr(GCHandledObjects.ObjectToGCHandle(keyboard), 0x5678);
            Assert.Equal(new IntPtr(0x1234), generator.m_Ptr);
            Assert.Equal(new IntPtr(0x5678), keyboard.m_Ptr);
            // Each type reaches its own marshaler, and the values read back unchanged.
            Assert.Equal(0x1234, this.bridge.GetIntPtr(GCHandledObjects.ObjectToGCHandle(generator)));
            Assert.Equal(0x5678, this.bridge.GetIntPtr(GCHandledObjects.ObjectToGCHandle(keyboard)));
        }
    }
}
