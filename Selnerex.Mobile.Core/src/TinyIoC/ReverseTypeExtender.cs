/*
 * Extension methods on Type that each return the matching Type property, so code written with call
 * syntax such as type.IsClass() or type.BaseType() compiles against this Type. Every method
 * forwards exactly one property with no added logic, so the result always equals the property's
 * value. The class is not public, so only code in this assembly sees these methods.
 */
using System;
using Xamarin.Forms;
using System.Reflection;

namespace Selnerex.Mobile.Core.TinyIoC
{
    #region ReverseExtensions
    /// <summary>
    /// Extenders for .net 4 -> pcl reverse
    /// </summary>
    static class ReverseTypeExtender
    {
        public static bool IsClass(this Type type)
        {
            return type.IsClass;
        }
        public static bool IsAbstract(this Type type)
        {
            return type.IsAbstract;
        }
        public static bool IsInterface(this Type type)
        {
            return type.IsInterface;
        }
        public static bool IsPrimitive(this Type type)
        {
            return type.IsPrimitive;
        }
        public static bool IsValueType(this Type type)
        {
            return type.IsValueType;
        }
        public static bool IsGenericType(this Type type)
        {
            return type.IsGenericType;
        }
        public static bool IsGenericParameter(this Type type)
        {
            return type.IsGenericParameter;
        }
        public static bool IsGenericTypeDefinition(this Type type)
        {
            return type.IsGenericTypeDefinition;
        }
        public static Type BaseType(this Type type)
        {
            return type.BaseType;
        }
        public static Assembly Assembly(this Type type)
        {
            return type.Assembly;
        }
    }
    #endregion
}
