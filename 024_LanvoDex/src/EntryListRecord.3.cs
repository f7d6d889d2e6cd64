/*
 * Serializes a list of entries as a byte count followed by each entry's own encoding, and compares
 * two such records entry by entry in order.
 */
#region Namespaces

using System;
using System.Collections;
using System.IO;

#endregion

/// <summary>
/// Record holding a length-prefixed list of entries.
/// </summary>
internal class EntryListRecord : RecordBase
{
  #region Fields

  private ArrayList entries;

  #endregion

  #region Constructors

  public EntryListRecord()
  {
    entries = new ArrayList();
  }

  #endregion

  #region Properties

  public ArrayList Entries
  {
    get { return entries; }
    set { entries = value; }
  }

  #endregion

  #region Methods

  protected override void ReadEntries(BinaryReader reader)
  {
    int length = BinaryHelper.hyo(reader);
    // Entries are read until the position reaches this end, so the prefix counts bytes, not
    // entries. New entries are appended to whatever the list already holds.
    long end = reader.BaseStream.Position + length;
    while (reader.BaseStream.Position < end)
    {
      PropertyReader entry = new PropertyReader();
      entry.__n5feceb66ffc86f38d952786c(reader);
      Entries.Add(entry);
    }
  }

  protected override void WriteEntries(BinaryWriter writer)
  {
    int length = 0;
    // The prefix is the sum of each entry's anpz result. That sum must equal the bytes the entries
    // then write, or a reader would stop at the wrong place.
    foreach (PropertyReader entry in Entries)
    {
      length += entry.anpz();
    }

    BinaryHelper.hym(writer, length);

    foreach (PropertyReader entry in Entries)
    {
      entry.__n06de973bb45531d52cdbd483(writer);
    }
  }

  public override bool Equals2(object obj)
  {
    EntryListRecord other = obj as EntryListRecord;
    if (other == null)
      return false;

    if (Entries.Count != other.Entries.Count)
      return false;

    for (int i = 0; i < Entries.Count; i++)
    {
      // The comparison depends on order: the same entries in a different order make the records
      // unequal.
      if (!Entries[i].Equals(other.Entries[i]))
        return false;
    }

    return true;
  }

  #endregion
}
