/*
 * Creates one ObjectReference2 per instance in the constructor, and GetObjectRef returns that same
 * object on every call.
 */
using System.Runtime.CompilerServices;

internal abstract class DefaultsBase : IObjectProvider
{
  private ObjectReference2 objectRef;

  public DefaultsBase()
  {
      objectRef = new ObjectReference2();
  }

  [SpecialName]
  public ObjectReference2 GetObjectRef()
  {
      return objectRef;
  }
}
