/*
 * Extension methods that classify a Type by its TypeInfo or by its name and namespace.
 */
using System;
using System.Reflection;


namespace WinRTBridge
{
    static class TypeExtensions
    {
        /// <summary>
        /// True for user structs such as Vector3. False for primitives like int, for enums, and for
        /// decimal, a non-primitive value type that is excluded explicitly.
        /// </summary>
        public static bool IsStruct(this Type type)
        {
            TypeInfo typeInformation = type.GetTypeInfo();
            return typeInformation.IsValueType && !typeInformation.IsEnum && !typeInformation.IsPrimitive && type != typeof(decimal);
        }

        /// <summary>
        /// Only names are compared, so any List&lt;T&gt; matches; List&lt;int&gt;, for example,
        /// also has Name List`1.
        /// </summary>
        public static bool IsGenericList(this Type type)
        {
            return (type.Name == "List`1") && (type.Namespace == "System.Collections.Generic");
        }

        public static bool IsGenericDictionary(this Type type)
        {
            return (type.Name == "Dictionary`2") && (type.Namespace == "System.Collections.Generic");
        }

        public static bool IsUnityEngineObject(this Type t)
        {
            return typeof(UnityEngine.Object).GetTypeInfo().IsAssignableFrom(t.GetTypeInfo());
        }
    }
}
