/*
 * Creates 1D, 2D or 3D arrays from an Int64 type handle, returning each as Int64.
 */
using System;

namespace BridgeInterface
{
    public interface IObjectInstantiation
    {
        Int64 CreateArray(Int64 typeHandle, Int32 size);
        Int64 CreateArray2D(Int64 typeHandle, Int32 size1, Int32 size2);
        Int64 CreateArray3D(Int64 typeHandle, Int32 size1, Int32 size2, Int32 size3);
    }
}
