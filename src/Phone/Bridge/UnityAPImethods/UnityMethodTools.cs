/*
 * Looks up nineteen public static methods on UnityEngine.Internal.$MethodUtility by their exact
 * parameter lists, binds each one to a matching private delegate, and writes the native-callable
 * function pointers of those delegates into a table supplied by the caller.
 * InitializeFunctionTable does all three steps in one pass. The delegates stay in instance fields
 * because a pointer from Marshal.GetFunctionPointerForDelegate is valid only while its delegate is
 * still reachable, so this object must outlive any native use of the table. The order of the
 * writes at the end fixes the table layout that the native side reads.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using BridgeInterface;

namespace WinRTBridge
{
    /// <summary>
    /// The delegates are the only state. Calling InitializeFunctionTable again binds new delegates
    /// and overwrites the table, and after that the earlier delegates are no longer held here.
    /// </summary>
    public sealed class MethodTools : IMethodTools 
    {
        /// <summary>
        /// Each field holds the delegate whose function pointer sits in the table. Reassigning or
        /// clearing one while native code still holds the old pointer leaves that pointer without a
        /// live delegate.
        /// </summary>
        private GetUnityTypeDelegate getUnityTypeDelegate;
        private GetSystemTypeHandleDelegate getSystemTypeHandleDelegate;
        private CreateInstanceDelegate createInstanceDelegate;
        private InvokeDefaultConstructorDelegate invokeDefaultConstructorDelegate;
        private InvokeMethodDelegate invokeMethodDelegate;

        /// <summary>
        /// The six typed invoke variants share one delegate type. Each reflected method must
        /// therefore take (Int64, Int64, IntPtr) and declare a return type that CreateDelegate
        /// accepts for Int64.
        /// </summary>
        private InvokeMethodTypeDelegate invokeMethodBooleanDelegate;
        private InvokeMethodTypeDelegate invokeMethodInt32Delegate;
        private InvokeMethodTypeDelegate invokeMethodSingleDelegate;
        private InvokeMethodTypeDelegate invokeMethodDoubleDelegate;
        private InvokeMethodTypeDelegate invokeMethodStringDelegate;
        private InvokeMethodTypeDelegate invokeMethodClassDelegate;

        /// <summary>
        /// Field accessors come in get/set pairs for each value kind, and the table keeps each
        /// getter directly before its setter.
        /// </summary>
        private GetFieldBooleanDelegate getFieldBooleanDelegate;
        private SetFieldBooleanDelegate setFieldBooleanDelegate;
        private GetFieldSingleDelegate getFieldSingleDelegate;
        private SetFieldSingleDelegate setFieldSingleDelegate;
        private GetFieldStructDelegate getFieldStructDelegate;
        private SetFieldStructDelegate setFieldStructDelegate;
        private GetFieldInt64Delegate getFieldInt64Delegate;
        private SetFieldInt64Delegate setFieldInt64Delegate;

        /// <summary>
        /// table is the address of a native array of at least 19 pointer-sized slots. It arrives as
        /// a 32-bit int and is reinterpreted as IntPtr*, and slots 0 to 18 are filled.
        /// </summary>
        unsafe public void InitializeFunctionTable(int table)
        {
            // The true argument makes GetType throw if the type is missing, so a mismatched
            // UnityEngine assembly fails here before any slot is written.
            Type methodUtilityType = AssemblyProvider.UnityEngineAssembly.GetType("UnityEngine.Internal.$MethodUtility", true);

            // Shared parameter list (instance, argument, method pointer) for the six typed
            // InvokeMethod lookups below.
            Type[] twoInt64OneIntPtr = new Type[] { typeof(Int64), typeof(Int64), typeof(IntPtr) }; 
       
            // Each lookup needs a public static method declared on this type with exactly the
            // listed parameter types. GetMethod otherwise returns null, and the matching
            // CreateDelegate call below then throws NullReferenceException, still before the table
            // is touched.
            var getUnityTypeMethod = methodUtilityType.GetMethod("GetUnityType", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(int), typeof(IntPtr) }, null);
            var getSystemTypeHandleMethod = methodUtilityType.GetMethod("GetSystemTypeHandle", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(IntPtr) }, null);
            var createInstanceMethod = methodUtilityType.GetMethod("CreateInstance", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[]{typeof(IntPtr)}, null);
            var invokeDefaultConstructorMethod = methodUtilityType.GetMethod("InvokeDefaultConstructor", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64) }, null);
            // typeof(Int64*) matches a parameter that receives a native pointer to the argument
            // values, which is why the method is marked unsafe.
            var invokeMethodMethod = methodUtilityType.GetMethod("InvokeMethod", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(Int64*), typeof(IntPtr) }, null);

            var invokeMethodBoolean = methodUtilityType.GetMethod("InvokeMethodBoolean", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, twoInt64OneIntPtr, null);
            var invokeMethodInt32 = methodUtilityType.GetMethod("InvokeMethodInt32", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, twoInt64OneIntPtr, null);
            var invokeMethodSingle = methodUtilityType.GetMethod("InvokeMethodSingle", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, twoInt64OneIntPtr, null);
            var invokeMethodDouble = methodUtilityType.GetMethod("InvokeMethodDouble", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, twoInt64OneIntPtr, null);
            var invokeMethodString = methodUtilityType.GetMethod("InvokeMethodString", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, twoInt64OneIntPtr, null);
            var invokeMethodClass  = methodUtilityType.GetMethod("InvokeMethodClass", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, twoInt64OneIntPtr, null);

            var getFieldBooleanMethod = methodUtilityType.GetMethod("GetFieldBoolean", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(IntPtr) }, null);
            var setFieldBooleanMethod = methodUtilityType.GetMethod("SetFieldBoolean", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(bool), typeof(IntPtr) }, null);
            var getFieldSingleMethod = methodUtilityType.GetMethod("GetFieldSingle", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(IntPtr) }, null);
            var setFieldSingleMethod = methodUtilityType.GetMethod("SetFieldSingle", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(Single), typeof(IntPtr) }, null);
            // The struct accessors carry an Int32 index and move a single Single per call, so a
            // struct field is read or written one float component at a time.
            var getFieldStructMethod = methodUtilityType.GetMethod("GetFieldStruct", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(Int32), typeof(IntPtr) }, null);
            var setFieldStructMethod = methodUtilityType.GetMethod("SetFieldStruct", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(Single), typeof(Int32), typeof(IntPtr) }, null);
            var getFieldInt64Method = methodUtilityType.GetMethod("GetFieldInt64", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(IntPtr) }, null);
            var setFieldInt64Method = methodUtilityType.GetMethod("SetFieldInt64", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Int64), typeof(Int64), typeof(IntPtr) }, null);

            // CreateDelegate binds each static method directly. A parameter or return type that
            // differs from the delegate's signature throws ArgumentException.
            getUnityTypeDelegate = (GetUnityTypeDelegate)getUnityTypeMethod.CreateDelegate(typeof(GetUnityTypeDelegate));
            getSystemTypeHandleDelegate = (GetSystemTypeHandleDelegate)getSystemTypeHandleMethod.CreateDelegate(typeof(GetSystemTypeHandleDelegate));
            createInstanceDelegate = (CreateInstanceDelegate)createInstanceMethod.CreateDelegate(typeof(CreateInstanceDelegate));
            invokeDefaultConstructorDelegate = (InvokeDefaultConstructorDelegate)invokeDefaultConstructorMethod.CreateDelegate(typeof(InvokeDefaultConstructorDelegate));
            invokeMethodDelegate = (InvokeMethodDelegate)invokeMethodMethod.CreateDelegate(typeof(InvokeMethodDelegate));

            invokeMethodBooleanDelegate = (InvokeMethodTypeDelegate)invokeMethodBoolean.CreateDelegate(typeof(InvokeMethodTypeDelegate));
            invokeMethodInt32Delegate = (InvokeMethodTypeDelegate)invokeMethodInt32.CreateDelegate(typeof(InvokeMethodTypeDelegate));
            invokeMethodSingleDelegate = (InvokeMethodTypeDelegate)invokeMethodSingle.CreateDelegate(typeof(InvokeMethodTypeDelegate));
            invokeMethodDoubleDelegate = (InvokeMethodTypeDelegate)invokeMethodDouble.CreateDelegate(typeof(InvokeMethodTypeDelegate));
            invokeMethodStringDelegate = (InvokeMethodTypeDelegate)invokeMethodString.CreateDelegate(typeof(InvokeMethodTypeDelegate));
            invokeMethodClassDelegate = (InvokeMethodTypeDelegate)invokeMethodClass.CreateDelegate(typeof(InvokeMethodTypeDelegate));

            getFieldBooleanDelegate = (GetFieldBooleanDelegate)getFieldBooleanMethod.CreateDelegate(typeof(GetFieldBooleanDelegate));
            setFieldBooleanDelegate = (SetFieldBooleanDelegate)setFieldBooleanMethod.CreateDelegate(typeof(SetFieldBooleanDelegate));
            getFieldSingleDelegate = (GetFieldSingleDelegate)getFieldSingleMethod.CreateDelegate(typeof(GetFieldSingleDelegate));
            setFieldSingleDelegate = (SetFieldSingleDelegate)setFieldSingleMethod.CreateDelegate(typeof(SetFieldSingleDelegate));
            getFieldStructDelegate = (GetFieldStructDelegate)getFieldStructMethod.CreateDelegate(typeof(GetFieldStructDelegate));
            setFieldStructDelegate = (SetFieldStructDelegate)setFieldStructMethod.CreateDelegate(typeof(SetFieldStructDelegate));
            getFieldInt64Delegate = (GetFieldInt64Delegate)getFieldInt64Method.CreateDelegate(typeof(GetFieldInt64Delegate));
            setFieldInt64Delegate = (SetFieldInt64Delegate)setFieldInt64Method.CreateDelegate(typeof(SetFieldInt64Delegate));

            // Slot order is the contract with native code: 0 is GetUnityType, 1
            // GetSystemTypeHandle, 2 CreateInstance, 3 InvokeDefaultConstructor and 4
            // InvokeMethod. Slots 5 to 10 hold the typed invokes in Boolean, Int32, Single,
            // Double, String, Class order, and slots 11 to 18 hold the getter/setter pairs for
            // Boolean, Single, struct and Int64. Inserting or reordering a write shifts every
            // later slot, and the final write does not advance the pointer because nothing follows
            // it.
            IntPtr* functionTableIntPtr = (IntPtr*)table;
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(getUnityTypeDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(getSystemTypeHandleDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(createInstanceDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeDefaultConstructorDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodDelegate);

            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodBooleanDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodInt32Delegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodSingleDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodDoubleDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodStringDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(invokeMethodClassDelegate);

            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(getFieldBooleanDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(setFieldBooleanDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(getFieldSingleDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(setFieldSingleDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(getFieldStructDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(setFieldStructDelegate);
            *(functionTableIntPtr++) = Marshal.GetFunctionPointerForDelegate(getFieldInt64Delegate);
            *functionTableIntPtr = Marshal.GetFunctionPointerForDelegate(setFieldInt64Delegate);
        }

        /// <summary>
        /// These signatures must match the reflected methods exactly, because they are the shapes
        /// native code calls through the table.
        /// </summary>
        private delegate IntPtr GetUnityTypeDelegate(int id, IntPtr methodPtr);
        private delegate long GetSystemTypeHandleDelegate(IntPtr managedHandle);
        private delegate Int64 CreateInstanceDelegate(IntPtr managedHandle);
        private delegate Int64 InvokeDefaultConstructorDelegate(Int64 instance);
        unsafe private delegate Int64 InvokeMethodDelegate(Int64 instance, Int64* args, IntPtr methodPtr);

        /// <summary>
        /// Whatever return type the method name suggests, the value crosses the table as an Int64.
        /// </summary>
        private delegate Int64 InvokeMethodTypeDelegate(Int64 instance, Int64 arg, IntPtr unityMethod);

        private delegate Boolean GetFieldBooleanDelegate(Int64 instance, IntPtr getterMethodPtr);
        private delegate void SetFieldBooleanDelegate(Int64 instance, Boolean value, IntPtr setterMethodPtr);
        private delegate Single GetFieldSingleDelegate(Int64 instance, IntPtr getterMethodPtr);
        private delegate void SetFieldSingleDelegate(Int64 instance, Single value, IntPtr setterMethodPtr);
        /// <summary>
        /// index selects which Single component of the struct field is read. The setter pairs it
        /// with the value to store.
        /// </summary>
        private delegate Single GetFieldStructDelegate(Int64 instance, Int32 index, IntPtr getterMethodPtr);
        private delegate void SetFieldStructDelegate(Int64 instance, Single value, Int32 index, IntPtr setterMethodPtr);
        private delegate Int64 GetFieldInt64Delegate(Int64 instance, IntPtr getterMethodPtr);
        private delegate void SetFieldInt64Delegate(Int64 instance, Int64 value, IntPtr setterMethodPtr);
    }
}
