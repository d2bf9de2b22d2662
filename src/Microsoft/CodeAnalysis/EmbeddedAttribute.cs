/*
 * An empty, sealed marker attribute that is internal to this assembly.
 */
using System;

namespace Microsoft.CodeAnalysis
{
  internal sealed class EmbeddedAttribute : Attribute
  {
  }
}
