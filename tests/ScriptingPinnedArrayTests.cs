/*
 * Checks the arrays that ObjectInstantiation creates, each wrapped in a ScriptingPinnedArray and
 * reached through a handle. The tests cover element type and length, and show that Ptr and
 * SetValue/GetValue reach the same storage. They also cover which element types get a Ptr and the
 * shapes of 2D and 3D arrays.
 */
using System;
using System.Collections.Generic;
using WinRTBridge;
using Xunit;

namespace WinRTBridge.Tests
{
    public unsafe class ScriptingPinnedArrayTests
    {
        /// <summary>
        /// Passes a handle to the Type and resolves the returned handle.
        /// </summary>
        static ScriptingPinnedArray Create(Type type, int size)
        {
            var handle = new ObjectInstantiation().CreateArray(GCHandledObjects.ObjectToGCHandle(type), size);
            return (ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(handle);
        }

        [Fact]
        public void CreateArrayGivesAPinnedArrayOfTheType()
        {
            var array = Create(typeof(float), 5);
            Assert.IsType<float[]>(array.ArrayObject);
            Assert.Equal(5, array.Length);
        }

        [Fact]
        public void ElementsWrittenThroughPtrAreTheArrays()
        {
            var array = Create(typeof(int), 3);
            ((int*)array.Ptr)[1] = 7;
            // Writes go both ways: through Ptr and then read by GetValue, and through SetValue and
            // then read through Ptr.
            array.SetValue(2, 9);
            Assert.Equal(7, array.GetValue(1));
            Assert.Equal(9, ((int*)array.Ptr)[2]);
        }

        [Theory]
        [InlineData(typeof(double), true)]
        [InlineData(typeof(string), false)]
        [InlineData(typeof(KeyValuePair<int, bool>), false)] // a struct with a bool field
        public void OnlyBlittableElementsArePinned(Type type, bool pinned)
        {
            // A nonzero Ptr marks a pinned array: double is blittable, a string is a reference,
            // and a struct holding a bool is not blittable.
            Assert.Equal(pinned, Create(type, 2).Ptr != 0);
        }

        [Fact]
        public void EmptyArrayHasNoPtr()
        {
            // Zero elements give Ptr 0 even for a blittable int.
            Assert.Equal(0, Create(typeof(int), 0).Ptr);
        }

        [Fact]
        public void CreateArray2DAnd3DGiveTheirShapes()
        {
            var arrays = new ObjectInstantiation();
            var type = GCHandledObjects.ObjectToGCHandle(typeof(byte));
            var array2D = (byte[,])((ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(arrays.CreateArray2D(type, 2, 3))).ArrayObject;
            var array3D = (byte[,,])((ScriptingPinnedArray)GCHandledObjects.GCHandleToObject(arrays.CreateArray3D(type, 2, 3, 4))).ArrayObject;
            // The sizes keep their order as dimensions 0, 1 and 2.
            Assert.Equal(new[] { 2, 3 }, new[] { array2D.GetLength(0), array2D.GetLength(1) });
            Assert.Equal(new[] { 2, 3, 4 }, new[] { array3D.GetLength(0), array3D.GetLength(1), array3D.GetLength(2) });
        }
    }
}
