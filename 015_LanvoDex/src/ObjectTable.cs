/*
 * Metafile palette object: Read fills the count and the entries, and the explicit EmfRecord
 * members report the palette type and that count.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class ObjectTable : EmfRecord
{
  private int entryCount;
  private PaletteEntry[] entries;

  internal PaletteEntry[] Entries() => this.entries;

  public int EntryCount() => this.entryCount;

  int EmfRecord.Count() => this.EntryCount();

  public void EntryCount(int value) => this.entryCount = value;

  MfGdiObjectType EmfRecord.ObjectType() => MfGdiObjectType.Palette;

  internal void Read(MetafileReader reader)
  {
    this.entryCount = reader.ReadInt32();
    reader.ReadInt16();
    // The array size comes from this second 16-bit field, not from entryCount, and one 32-bit
    // value is read per entry.
    int num = reader.ReadInt16();
    this.entries = new PaletteEntry[num];
    for (int index = 0; index < num; ++index)
      this.entries[index] = new PaletteEntry(reader.ReadInt32());
  }
}
