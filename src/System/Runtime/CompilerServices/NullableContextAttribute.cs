/*
 * Stores a single nullability flag byte for classes, structs, methods, interfaces or delegates,
 * once per target and not inherited.
 */
using System;

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableContextAttribute : Attribute
  {
    public readonly byte Flag;

    public NullableContextAttribute(byte value) => this.Flag = value;
  }
}
