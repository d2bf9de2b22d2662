/*
 * Holds nullability flags as a byte array; the single-byte constructor wraps its value in a
 * one-element array, and the other stores the given array.
 */
using System;

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableAttribute : Attribute
  {
    public readonly byte[] NullableFlags;

    public NullableAttribute(byte value) => this.NullableFlags = new byte[1]
    {
      value
    };

    public NullableAttribute(byte[] value) => this.NullableFlags = value;
  }
}
