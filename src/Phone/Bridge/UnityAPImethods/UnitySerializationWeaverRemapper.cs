/*
 * Maps a UnityEngine.Object to its replacement by passing its instance ID to a native callback and
 * converting the returned GC handle back into an object.
 */
using System;
using UnityEngine;

namespace WinRTBridge
{
    internal class SerializationWeaverRemapper : IPPtrRemapper
    {
        private SerializationWeaverRemapper_GetScriptingWrapper remapper;
        public SerializationWeaverRemapper(SerializationWeaverRemapper_GetScriptingWrapper serializationRemapper_Remapper)
        {
            remapper = serializationRemapper_Remapper;
        }

        /// <summary>
        /// A null value, or one that is not a UnityEngine.Object, returns null without calling the
        /// callback.
        /// </summary>
        public object GetNewInstanceToReplaceOldInstance(object value)
        {
            var unityObject = value as UnityEngine.Object;
            if (unityObject != null)
            {
                return GCHandledObjects.GCHandleToObject(remapper(unityObject.m_InstanceID));
            }
            return null;
        }
    }
}
