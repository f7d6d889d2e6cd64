/*
 * Font settings that carry a name; Duplicate casts the result of this object's ICloneable.Clone
 * back to NamedStyle.
 */
using System;
using System.Runtime.CompilerServices;

internal class NamedStyle : FontSettings
{
  private string name;

  [SpecialName]
  internal string GetName()
  {
    return this.name;
  }

  [SpecialName]
  internal void SetName(string value)
  {
    this.name = value;
  }

  internal NamedStyle Duplicate()
  {
    return (NamedStyle) ((ICloneable) this).Clone();
  }
}
