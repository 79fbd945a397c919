/*
 * Exposes an array's Int64 address, length and object, plus boxed indexed access.
 */
using System;

namespace BridgeInterface
{
    public interface IScriptingPinnedArray
    {
        Int64 Ptr { get; }
        int Length { get; }
        object ArrayObject { get; }
        void SetValue(int index, object value);
        object GetValue(int index);
    }
}
