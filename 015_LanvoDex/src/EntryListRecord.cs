/*
 * Binary record holding a list of RecordEntry items whose count is set from outside through
 * EntryCount and is not read from the stream.
 */
using System.IO;

internal class EntryListRecord : BinaryRecord
{
  private System.Collections.ArrayList entries = new System.Collections.ArrayList();
  private ushort entryCount;

  internal System.Collections.ArrayList Entries()
  {
    return this.entries;
  }

  internal ushort EntryCount()
  {
    return this.entryCount;
  }

  internal void EntryCount(ushort value)
  {
    this.entryCount = value;
  }

  protected override void Read(BinaryReader reader)
  {
    // A leading ushort is read and discarded; EntryCount must already be set, since it alone
    // decides how many entries follow.
    reader.ReadUInt16();
    for (int index = this.entryCount; index > 0; --index)
    {
      RecordEntry entry = new RecordEntry();
      entry.Deserialize(reader);
      this.entries.Add(entry);
    }
  }

  protected override void Write(BinaryWriter writer)
  {
    writer.Write((ushort) 4);
    foreach (RecordEntry entry in this.Entries())
      entry.Serialize(writer);
  }
}
