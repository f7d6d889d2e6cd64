/// <summary>
/// Abstract entry compared and hashed by Key; two entries are equal when string.Compare of their
/// keys returns zero.
/// </summary>
internal abstract class NamedEntry
{
#region accessors_accessors

  public abstract string Key { get; }

public override bool Equals(object obj)
{
  NamedEntry item=obj as NamedEntry;
  if(item!=null)
  {
return string.Compare(Key,item.Key)==0;
  }
  return base.Equals(obj);
}

  public override int GetHashCode()
  {
return Key.GetHashCode();
  }
#endregion accessors_accessors
}	// end class NamedEntry
