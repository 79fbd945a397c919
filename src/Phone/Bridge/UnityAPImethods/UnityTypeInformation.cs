/*
 * Turns objects referenced by GC handles into ScriptingPinnedArray wrappers and resolves Unity
 * type names for native callers. Results go back as new handles or booleans.
 */
using System;

using BridgeInterface;

namespace WinRTBridge
{
    public sealed class TypeInformation : ITypeInformation
    {
        /// <summary>
        /// Wraps whatever the handle refers to. A value that is not an array gives a wrapper with
        /// Length 0 and Ptr 0.
        /// </summary>
        public Int64 CastScriptingObjectToScriptingArray(Int64 objectWrapper)
        {
            var arrayTarget = new ScriptingPinnedArray(GCHandledObjects.GCHandleToObject(objectWrapper));
            return GCHandledObjects.ObjectToGCHandle(arrayTarget);
        }

        public AppCallbackItemStub CastScriptingObjectToAppCallbackItemStub(Int64 objectWrapper)
        {
            // No facility for that.
            return null;
        }

        /// <summary>
        /// The three Int32 values are widened to IntPtr and passed, with the Type, to
        /// AssemblyProvider.GetUnityType, whose result is returned.
        /// </summary>
        public Boolean GetUnityType(Int64 typeHandle, Int32 assemblyName, Int32 namespaze, Int32 name)
        {
            var systemType = (Type)GCHandledObjects.GCHandleToObject(typeHandle);
            return AssemblyProvider.GetUnityType(systemType, (IntPtr) assemblyName, (IntPtr) namespaze, (IntPtr) name);
        }

        /// <summary>
        /// A null object makes GetType throw NullReferenceException.
        /// </summary>
        public Boolean GetUnityTypeFromObject(Int64 objectHandle, Int32 assemblyName, Int32 namespaze, Int32 name)
        {
            var instance = GCHandledObjects.GCHandleToObject(objectHandle);
            var systemType = instance.GetType();
            return AssemblyProvider.GetUnityType(systemType, (IntPtr) assemblyName, (IntPtr) namespaze, (IntPtr) name);
        }
        /// <summary>
        /// Unlike CastScriptingObjectToScriptingArray, a null object creates no wrapper, and null
        /// is passed to ObjectToGCHandle.
        /// </summary>
        public long CastObjectToArray(long objectHandle)
        {
            var instance = GCHandledObjects.GCHandleToObject(objectHandle);
            var array = instance != null ? new ScriptingPinnedArray(instance) : null;
            return GCHandledObjects.ObjectToGCHandle(array);
        }


    }
}
