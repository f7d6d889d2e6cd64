/*
 * Writes the root and its objects through ObjectSerializer and never asks to skip writing. One
 * owned IdMap is shared by Write and BuildTable, so both see the same key-to-id assignments.
 */
using System.Collections;
using System.IO;

internal sealed class MappedObjectWriter : ObjectWriterBase
{
  private readonly IdMap idMap = new IdMap();

  public MappedObjectWriter(StyleContext context)
    : base(context)
  {
    this.Initialize();
  }

  public override bool ShouldSkipWrite
  {
    get
    {
      return false;
    }
  }

  public override void Write(Stream stream)
  {
    new ObjectSerializer().Serialize(this.GetRoot(), this.GetObjects(), this.idMap, stream);
  }

  public override Hashtable BuildTable()
  {
    return new ObjectSerializer().CreateTable(this.GetRoot(), this.idMap, this.GetRoot().GetEntries());
  }

  protected override int GetOrAssignId(int key)
  {
    // A key seen before keeps its id. A new key takes NextId and is recorded, so asking again for
    // the same key returns the same id.
    if (this.idMap.ContainsKey(key))
      return (int) this.idMap.Get(key);
    int id = this.idMap.NextId();
    this.idMap.Add(key, (object) id);
    return id;
  }
}
