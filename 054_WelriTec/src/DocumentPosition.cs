/// <summary>
/// Holds an integer index with optional parent and owner document objects, all set once at
/// construction and returned unchanged by the getters.
/// </summary>
internal class DocumentPosition {
  private readonly int index;

  private readonly WelriTec.DocumentObject parent;

  private readonly WelriTec.DocumentObject owner;

  /// <summary>
  /// Leaves parent and owner null, so callers of GetParent or GetOwner must handle null.
  /// </summary>
  internal DocumentPosition(int index)
    : this(index, (WelriTec.DocumentObject)null, (WelriTec.DocumentObject)null)
  {
  }

  internal DocumentPosition(int index, WelriTec.DocumentObject parent, WelriTec.DocumentObject owner)
  {
    this.index = index;
    this.parent = parent;
    this.owner = owner;
  }

  internal int GetIndex()
  {
    return this.index;
  }

  internal WelriTec.DocumentObject GetParent()
  {
    return this.parent;
  }

  internal WelriTec.DocumentObject GetOwner()
  {
    return this.owner;
  }
}
