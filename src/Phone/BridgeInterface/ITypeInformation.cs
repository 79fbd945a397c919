/*
 * Casts and type queries over Int64 handles; the two GetUnityType methods report assembly name,
 * namespace and name through three Int32 arguments and a Boolean result.
 */
using System;

namespace BridgeInterface
{
    public interface ITypeInformation
    {
        Int64 CastScriptingObjectToScriptingArray(Int64 objectWrapper);
        AppCallbackItemStub CastScriptingObjectToAppCallbackItemStub(Int64 objectWrapper);
        Boolean GetUnityType(Int64 typeHandle, Int32 assemblyName, Int32 namespaze, Int32 name);
        Boolean GetUnityTypeFromObject(Int64 objectHandle, Int32 assemblyName, Int32 namespaze, Int32 name);
        long CastObjectToArray(long objectHandle);
    }
}
