/*
 * Builds managed arrays for native callers. The element Type is recovered from a GC handle, and
 * Array.CreateInstance creates a one-, two- or three-dimensional array. The result is returned as
 * a new handle to a ScriptingPinnedArray wrapper, which pins it only when the element type is
 * blittable.
 */
using System;
using BridgeInterface;

namespace WinRTBridge
{
    public sealed class ObjectInstantiation : IObjectInstantiation
    {
        public Int64 CreateArray(Int64 typeHandle, Int32 size)
        {
            var type = (Type)GCHandledObjects.GCHandleToObject(typeHandle);
            var pinnedArray = new ScriptingPinnedArray(Array.CreateInstance(type, size));
            return GCHandledObjects.ObjectToGCHandle(pinnedArray);
        }

        /// <summary>
        /// For example, size1 3 and size2 4 give a 3 by 4 array whose wrapper reports Length 12.
        /// Negative sizes make CreateInstance throw.
        /// </summary>
        public Int64 CreateArray2D(Int64 typeHandle, Int32 size1, Int32 size2)
        {
            var type = (Type)GCHandledObjects.GCHandleToObject(typeHandle);
            var pinnedArray = new ScriptingPinnedArray(Array.CreateInstance(type, size1, size2));
            return GCHandledObjects.ObjectToGCHandle(pinnedArray);
        }

        public Int64 CreateArray3D(Int64 typeHandle, Int32 size1, Int32 size2, Int32 size3)
        {
            var type = (Type)GCHandledObjects.GCHandleToObject(typeHandle);
            var pinnedArray = new ScriptingPinnedArray(Array.CreateInstance(type, size1, size2, size3));
            return GCHandledObjects.ObjectToGCHandle(pinnedArray);
        }
   }
}
