/// <summary>
/// Name with an index and a count; HasName is false for null or empty names.
/// </summary>
internal struct NamedEntry2
  {
    public string Name;
    public int Index;
    public int Count;

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasName()
    {
      return !string.IsNullOrEmpty(this.Name);
    }
  }
