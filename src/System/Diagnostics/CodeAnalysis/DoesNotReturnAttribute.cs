/*
 * Marks a method as never returning normally, which nullable flow analysis uses when it checks
 * code after a call.
 */
using System;
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
        public DoesNotReturnAttribute()
        {
        }
    }

}
