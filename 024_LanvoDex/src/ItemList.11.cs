/*
 * Holds an ordered list of ItemRecord2 entries and stores it as a block prefixed by its byte
 * length. Reading turns that length into an end position and reads entries until the stream
 * reaches it. Writing first sums each entry's acad() value into that prefix. Equals2 compares two
 * lists entry by entry.
 */
using System.Collections;
using System.IO;

internal partial class ItemList : RecordBase
{
  public ItemList()
  {
    this.items = new ArrayList();
  }

  public ArrayList get_Items()
  {
    return this.items;
  }

  public void set_Items(ArrayList value)
  {
    this.items = value;
  }

  protected override void ReadItems(BinaryReader reader)
  {
    // The prefix counts bytes, not items: at position 100 with a prefix of 24, entries are read
    // until the stream position reaches 124.
    int length = StreamHelper.fgg(reader);
    long end = reader.BaseStream.Position + (long) length;
    while (reader.BaseStream.Position < end)
    {
      ItemRecord2 item = new ItemRecord2();
      item.__n19581e27de7ced00ff1ce50b(reader);
      // Entries are appended in stream order, so list order matches file order, and Equals2
      // depends on that order.
      this.get_Items().Add((object) item);
    }
  }

  protected override void WriteItems(BinaryWriter writer)
  {
    // The prefix must be written before any entry, so a separate pass totals the acad() values
    // first; ReadItems later uses this total as the byte span to read.
    int size = 0;
    foreach (ItemRecord2 item in this.get_Items())
      size += item.acad();
    StreamHelper.fge(writer, size);
    foreach (ItemRecord2 item in this.get_Items())
      item.__n19581e27de7ced00ff1ce50b(writer);
  }

  /// <summary>
  /// Returns false for null or a non-ItemList. Otherwise counts must match and each pair at the
  /// same index must be Equal, so [a, b] and [b, a] are unequal.
  /// </summary>
  public override bool Equals2(object obj)
  {
    ItemList other = obj as ItemList;
    if (other == null)
      return false;
    if (this.get_Items().Count != other.get_Items().Count)
      return false;
    for (int i = 0; i < this.get_Items().Count; i++)
    {
      if (!this.get_Items()[i].Equals(other.get_Items()[i]))
        return false;
    }
    return true;
  }
}
