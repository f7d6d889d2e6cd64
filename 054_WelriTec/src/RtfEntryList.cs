/*
 * Keeps NamedProperty entries in insertion order in an untyped ArrayList, casting each one on
 * read, and answers queries by linear scan: whether any entry has a name, how many do, and the
 * first entry matching an id or name.
 */
using System.Collections;

internal class RtfEntryList
{
  private readonly ArrayList entries = new ArrayList();

  public RtfEntryList()
  {
  }

  public NamedProperty this[int index]
  {
    get { return (NamedProperty)entries[index]; }
    set { entries[index] = value; }
  }

  public int Count
  {
    get { return entries.Count; }
  }

  public bool HasMarkedEntry()
  {
    for (int i = 0; i < entries.Count; i++)
    {
      if (this[i].HasName())
        return true;
    }
    return false;
  }

  public int CountMarked()
  {
    int count = 0;
    for (int i = 0; i < entries.Count; i++)
    {
      if (this[i].HasName())
        count++;
    }
    return count;
  }

  public void Add(NamedProperty entry)
  {
    entries.Add(entry);
  }

  /// <summary>
  /// Returns the first match in insertion order, or null if nothing matches, so later entries with
  /// the same Id are never returned.
  /// </summary>
  public NamedProperty FindById(int id)
  {
    for (int i = 0; i < entries.Count; i++)
    {
      if (this[i].Id == id)
        return this[i];
    }
    return null;
  }

  public NamedProperty FindByName(string name)
  {
    for (int i = 0; i < entries.Count; i++)
    {
      // String == compares by value, so passing null finds the first entry whose Name is null.
      if (this[i].Name == name)
        return this[i];
    }
    return null;
  }
}
