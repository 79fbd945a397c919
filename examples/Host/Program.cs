// Example host: plays the native player, which calls into the bridge, in a 32-bit process.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using WinRTBridge;

namespace Host
{
    /// <summary>
    /// Its constructor sets Value to 40, so the prints after CreateInstance and
    /// InvokeDefaultConstructor show whether that constructor has run on the instance.
    /// </summary>
    public class Counter
    {
        public int Value;

        public Counter()
        {
            this.Value = 40;
        }
    }

    unsafe static class Program
    {
        // The scripting method that the engine invokes through the function table.
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate Int64 ScriptingMethod(Int64 instance, Int64 arg);

        /// <summary>
        /// Called back through the table: unwraps the instance handle to a Counter and adds arg, so
        /// 40 + 2 gives 42 in Main.
        /// </summary>
        static Int64 Add(Int64 instance, Int64 arg)
        {
            return ((Counter)GCHandledObjects.GCHandleToObject(instance)).Value + arg;
        }

        static void Main()
        {
            // The function table.
            var table = (IntPtr*)Marshal.AllocHGlobal(19 * IntPtr.Size);
            // The table's address is passed as an Int32, which is why this host must run as a
            // 32-bit process.
            new MethodTools().InitializeFunctionTable((int)table);
            // Slot 1 maps an object handle to a handle of its type, here Host.Counter.
            var typeHandle = ((delegate* unmanaged[Cdecl]<IntPtr, Int64>)table[1])(new IntPtr(GCHandledObjects.ObjectToGCHandle(new Counter())));
            Console.WriteLine("GetSystemTypeHandle: " + GCHandledObjects.GCHandleToObject(typeHandle));
            // Slot 2 makes a new instance from the type handle; slot 3 then runs the default
            // constructor on it.
            var instance = ((delegate* unmanaged[Cdecl]<IntPtr, Int64>)table[2])(new IntPtr(typeHandle));
            Console.WriteLine("CreateInstance: Value " + ((Counter)GCHandledObjects.GCHandleToObject(instance)).Value);
            ((delegate* unmanaged[Cdecl]<Int64, Int64>)table[3])(instance);
            Console.WriteLine("InvokeDefaultConstructor: Value " + ((Counter)GCHandledObjects.GCHandleToObject(instance)).Value);
            ScriptingMethod add = Add;
            // Slot 6 takes the instance, one Int64 argument and the native entry point of Add, and
            // returns Add's result.
            var sum = ((delegate* unmanaged[Cdecl]<Int64, Int64, IntPtr, Int64>)table[6])(instance, 2, Marshal.GetFunctionPointerForDelegate(add));
            Console.WriteLine("InvokeMethodInt32 (Value + 2): " + sum);
            // The function pointer alone does not keep the delegate from being collected, so it is
            // held until the native call has returned.
            GC.KeepAlive(add);

            // Pinned arrays.
            var arrays = new ObjectInstantiation();
            // int is blittable, so Ptr points at the pinned elements and the write to index 2
            // comes back through GetValue as 7.
            var ints = (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(arrays.CreateArray(GCHandledObjects.ObjectToGCHandle(typeof(int)), 4));
            ((int*)ints.Ptr)[2] = 7;
            Console.WriteLine("int[" + ints.Length + "]: element 2 written through Ptr, read back " + ints.GetValue(2));
            // string elements are not blittable, so Ptr stays 0 and only SetValue and GetValue
            // reach the elements.
            var strings = (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(arrays.CreateArray(GCHandledObjects.ObjectToGCHandle(typeof(string)), 3));
            strings.SetValue(1, "pinned?");
            Console.WriteLine("string[" + strings.Length + "]: Ptr " + strings.Ptr + ", element 1 " + strings.GetValue(1));

            // Type information.
            var names = stackalloc IntPtr[3];
            // Writes the addresses of three ANSI strings into the slots: assembly, namespace and
            // name; the caller frees each one.
            new TypeInformation().GetUnityType(GCHandledObjects.ObjectToGCHandle(typeof(UnityEngine.GUIStyle)), (int)&names[0], (int)&names[1], (int)&names[2]);
            Console.WriteLine("GetUnityType: assembly " + Marshal.PtrToStringAnsi(names[0]) + ", namespace " + Marshal.PtrToStringAnsi(names[1]) + ", name " + Marshal.PtrToStringAnsi(names[2]));
            for (int i = 0; i < 3; i++)
            {
                Marshal.FreeHGlobal(names[i]);
            }

            // Serialized state: written into the player's stream, then read back from it.
            var bridge = new Bridge();
            var player = new NativePlayer();
            // ID 7 must be registered before ReadPPtr or the remapper resolves it.
            player.Objects[7] = new UnityEngine.Object { m_InstanceID = 7 };
            var writer = player.CreateWriter(bridge);
            var matrix = new Matrix4x4 { m00 = 1, m01 = 2 };
            writer.WriteByte(200);
            writer.WriteInt32(-5);
            writer.WriteSingle(0.25f);
            writer.WriteDouble(1e100);
            writer.WriteBoolean(true);
            writer.WriteString("bridge");
            writer.WriteArrayOfByte(new byte[] { 1, 2, 3 });
            writer.WriteListOfByte(new List<byte> { 4, 5 });
            writer.WriteColor32(new Color32 { r = 255, a = 128 });
            writer.WriteMatrix4x4(ref matrix);
            writer.WriteUnityEngineObject(player.Objects[7]);
            writer.WriteGradient(new Gradient());
            Console.WriteLine("Written: " + player.Bytes.Count + " bytes; WriteGradient's callback got " + player.StructPointers["Gradient"]);
            // The reader starts at the player's cursor, 0 here, and must read values in the order
            // they were written.
            var reader = player.CreateReader(bridge);
            // The operands of + are evaluated left to right, so the reads happen in written order.
            Console.WriteLine("Read: byte " + reader.ReadByte() + ", int " + reader.ReadInt32() + ", float " + reader.ReadSingle() + ", double " + reader.ReadDouble() + ", bool " + reader.ReadBoolean() + ", string " + reader.ReadString());
            Console.WriteLine("Read: bytes " + string.Join(" ", reader.ReadArrayOfByte()) + ", list " + string.Join(" ", reader.ReadListOfByte()));
            var color = reader.ReadColor32();
            var readMatrix = reader.ReadMatrix4x4();
            // m10 prints 0: the matrix is transposed on the way out and again on the way back, so
            // it returns unchanged.
            Console.WriteLine("Read: Color32 r " + color.r + " a " + color.a + ", Matrix4x4 m00 " + readMatrix.m00 + " m01 " + readMatrix.m01 + " m10 " + readMatrix.m10);
            Console.WriteLine("Read: object with instance ID " + ((UnityEngine.Object)reader.ReadUnityEngineObject()).m_InstanceID);
            var style = (GUIStyle)reader.ReadGUIStyle();
            // GUIStyle was never written; the reader makes a new style and hands its m_Ptr to the
            // callback, so the comparison prints True.
            Console.WriteLine("ReadGUIStyle: the callback got the new style's m_Ptr " + player.StructPointers["GUIStyle"] + " (" + (style.m_Ptr.ToInt32() == player.StructPointers["GUIStyle"]) + ")");

            // Remapping a reference by its instance ID.
            var remapped = player.CreateRemapper(bridge).GetNewInstanceToReplaceOldInstance(new UnityEngine.Object { m_InstanceID = 7 });
            Console.WriteLine("Remapped instance 7 to the player's object: " + (remapped == player.Objects[7]));

            // The native pointer of an engine wrapper.
            var generator = new TextGenerator();
            // The marshaler is chosen by the exact runtime type; 0x1234 is 4660, so both prints
            // show 4660.
            bridge.SetIntPtr(GCHandledObjects.ObjectToGCHandle(generator), 0x1234);
            Console.WriteLine("TextGenerator m_Ptr set to " + generator.m_Ptr + ", got " + bridge.GetIntPtr(GCHandledObjects.ObjectToGCHandle(generator)));
        }
    }
}
