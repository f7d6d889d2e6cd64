/*
 * Holds one parsed item as a name, an untyped value and an ObjectTypeEnum kind, each stored and
 * returned by its own getter and setter with no checks or conversion.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ParsedObject
{
  private string name;

  private object value;

  private ObjectTypeEnum objectType;

  [SpecialName]
  public string GetName()
  {
      return name;
  }

  [SpecialName]
  public void SetName(string A_0)
  {
      name = A_0;
  }

  [SpecialName]
  public object GetValue()
  {
      return value;
  }

  [SpecialName]
  public void SetValue(object A_0)
  {
      value = A_0;
  }

  [SpecialName]
  public ObjectTypeEnum GetObjectType()
  {
      return objectType;
  }

  [SpecialName]
  public void SetObjectType(ObjectTypeEnum A_0)
  {
      objectType = A_0;
  }
}
