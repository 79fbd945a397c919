/*
 * Wraps a managed array so native code can reach its elements. Blittable arrays are pinned and
 * exposed by address through Ptr, while other arrays stay unpinned and are reached only through
 * GetValue and SetValue. The pin lasts until the finalizer frees the handle, so an address from
 * Ptr is usable only while the wrapper is reachable.
 */
using System;
using System.Runtime.InteropServices;
using BridgeInterface;
using System.Reflection;
using System.Collections.Generic;

namespace WinRTBridge
{
    public sealed class ScriptingPinnedArray : IScriptingPinnedArray
    {
        private GCHandle handle;
        private Array array;

        /// <summary>
        /// A target that is not an array leaves both array and handle unset, which gives a wrapper
        /// with Length 0 and Ptr 0.
        /// </summary>
        public ScriptingPinnedArray(object target)
        {
            this.array = target as Array;
            if (this.array != null && IsBlittable(this.array))
            {
                this.handle = GCHandle.Alloc(this.array, GCHandleType.Pinned);
            }
        }

        ~ScriptingPinnedArray()
        {
            if (this.handle.IsAllocated)
                this.handle.Free();
        }

        /// <summary>
        /// Holds the result per element type, is shared by all instances and is never cleared.
        /// </summary>
        internal static Dictionary<Type, bool> m_CachedBlittableTypes = new Dictionary<Type, bool>();
        /// <summary>
        /// A value type counts as blittable when none of its declared fields, static ones included,
        /// is a class type or bool. A struct field is accepted without checking its own fields. For
        /// example, float[] is pinned, while an array of a struct holding a bool or a string is
        /// not.
        /// </summary>
        internal static bool IsBlittable(Array array)
        {
            Type elemType = array.GetType().GetElementType();

            bool cachedBlittable;
            if (m_CachedBlittableTypes.TryGetValue(elemType, out cachedBlittable))
                return cachedBlittable;

            // calculate whether the type is blittable
            bool blittable = true;

            if (elemType.GetTypeInfo().IsClass || elemType.GetTypeInfo().IsInterface)
            {
                blittable = false;
            }
            if (blittable)
            {
                foreach (FieldInfo f in elemType.GetTypeInfo().DeclaredFields)
                {
                    if (f.FieldType.GetTypeInfo().IsClass || f.FieldType == typeof(bool))
                    {
                        blittable = false;
                        break;
                    }
                }
            }

            m_CachedBlittableTypes[elemType] = blittable;

            return blittable;
        }

        /// <summary>
        /// 0 means no usable address: the array is null, empty, or was not pinned.
        /// </summary>
        public Int64 Ptr
        {
            get
            {
                if (this.array == null || this.array.Length == 0 || !this.handle.IsAllocated)
                {
                    return 0;
                }

                return this.handle.AddrOfPinnedObject().ToInt64();
            }
        }

        /// <summary>
        /// Takes a single index, which Array accepts only for one-dimensional arrays. On
        /// multidimensional arrays this throws ArgumentException.
        /// </summary>
        public void SetValue(int index, object value)
        {
            this.array.SetValue(value, index);
        }

        public object GetValue(int index)
        {
            return this.array.GetValue(index);
        }

        /// <summary>
        /// Total element count across all dimensions, or 0 when no array is wrapped.
        /// </summary>
        public int Length
        {
            get
            {
                return this.array != null ? this.array.Length : 0;
            }
        }

        public object ArrayObject
        {
            get { return this.array; }
        }
    }
}
