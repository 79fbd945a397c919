// Stand-in for the engine's generated UnityEngine.Internal.$MethodUtility, not the engine itself.
// '$' is no C# name, so it is IL, assembled into a module of the UnityEngine assembly.
// A method that takes a method pointer calls it with its other arguments, as the engine invokes the
// scripting method that the pointer names. Managed objects cross as GCHandles.
.module MethodUtility.netmodule
.assembly extern mscorlib { .publickeytoken = (B7 7A 5C 56 19 34 E0 89) .ver 4:0:0:0 }

.class public abstract sealed auto ansi UnityEngine.Internal.'$MethodUtility' extends [mscorlib]System.Object
{
    .method private static object Target(native int handle) cil managed
    {
        .locals init (valuetype [mscorlib]System.Runtime.InteropServices.GCHandle h)
        ldarg.0
        call valuetype [mscorlib]System.Runtime.InteropServices.GCHandle [mscorlib]System.Runtime.InteropServices.GCHandle::FromIntPtr(native int)
        stloc.0
        ldloca.s h
        call instance object [mscorlib]System.Runtime.InteropServices.GCHandle::get_Target()
        ret
    }

    .method private static int64 Handle(object 'value') cil managed
    {
        ldarg.0
        call valuetype [mscorlib]System.Runtime.InteropServices.GCHandle [mscorlib]System.Runtime.InteropServices.GCHandle::Alloc(object)
        call native int [mscorlib]System.Runtime.InteropServices.GCHandle::ToIntPtr(valuetype [mscorlib]System.Runtime.InteropServices.GCHandle)
        conv.i8
        ret
    }

    .method public static native int GetUnityType(int32 id, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        calli unmanaged cdecl native int(int32)
        ret
    }

    .method public static int64 GetSystemTypeHandle(native int managedHandle) cil managed
    {
        ldarg.0
        call object UnityEngine.Internal.'$MethodUtility'::Target(native int)
        callvirt instance class [mscorlib]System.Type [mscorlib]System.Object::GetType()
        call int64 UnityEngine.Internal.'$MethodUtility'::Handle(object)
        ret
    }

    // A new instance of the type behind the handle, its constructor not yet run.
    .method public static int64 CreateInstance(native int managedHandle) cil managed
    {
        ldarg.0
        call object UnityEngine.Internal.'$MethodUtility'::Target(native int)
        castclass [mscorlib]System.Type
        call object [mscorlib]System.Runtime.Serialization.FormatterServices::GetUninitializedObject(class [mscorlib]System.Type)
        call int64 UnityEngine.Internal.'$MethodUtility'::Handle(object)
        ret
    }

    .method public static int64 InvokeDefaultConstructor(int64 'instance') cil managed
    {
        .locals init (object o)
        ldarg.0
        conv.i
        call object UnityEngine.Internal.'$MethodUtility'::Target(native int)
        stloc.0
        ldloc.0
        callvirt instance class [mscorlib]System.Type [mscorlib]System.Object::GetType()
        ldsfld class [mscorlib]System.Type[] [mscorlib]System.Type::EmptyTypes
        callvirt instance class [mscorlib]System.Reflection.ConstructorInfo [mscorlib]System.Type::GetConstructor(class [mscorlib]System.Type[])
        ldloc.0
        ldnull
        callvirt instance object [mscorlib]System.Reflection.MethodBase::Invoke(object, object[])
        pop
        ldarg.0
        ret
    }

    .method public static int64 InvokeMethod(int64 'instance', int64* args, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64*)
        ret
    }

    .method public static int64 InvokeMethodBoolean(int64 'instance', int64 arg, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64)
        ret
    }

    .method public static int64 InvokeMethodInt32(int64 'instance', int64 arg, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64)
        ret
    }

    .method public static int64 InvokeMethodSingle(int64 'instance', int64 arg, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64)
        ret
    }

    .method public static int64 InvokeMethodDouble(int64 'instance', int64 arg, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64)
        ret
    }

    .method public static int64 InvokeMethodString(int64 'instance', int64 arg, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64)
        ret
    }

    .method public static int64 InvokeMethodClass(int64 'instance', int64 arg, native int methodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl int64(int64, int64)
        ret
    }

    // A boolean crosses to the scripting method as a 4-byte integer.
    .method public static bool GetFieldBoolean(int64 'instance', native int getterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        calli unmanaged cdecl int32(int64)
        ldc.i4.0
        cgt.un
        ret
    }

    .method public static void SetFieldBoolean(int64 'instance', bool 'value', native int setterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl void(int64, int32)
        ret
    }

    .method public static float32 GetFieldSingle(int64 'instance', native int getterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        calli unmanaged cdecl float32(int64)
        ret
    }

    .method public static void SetFieldSingle(int64 'instance', float32 'value', native int setterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl void(int64, float32)
        ret
    }

    .method public static float32 GetFieldStruct(int64 'instance', int32 index, native int getterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl float32(int64, int32)
        ret
    }

    .method public static void SetFieldStruct(int64 'instance', float32 'value', int32 index, native int setterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        ldarg.3
        calli unmanaged cdecl void(int64, float32, int32)
        ret
    }

    .method public static int64 GetFieldInt64(int64 'instance', native int getterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        calli unmanaged cdecl int64(int64)
        ret
    }

    .method public static void SetFieldInt64(int64 'instance', int64 'value', native int setterMethodPtr) cil managed
    {
        ldarg.0
        ldarg.1
        ldarg.2
        calli unmanaged cdecl void(int64, int64)
        ret
    }
}
