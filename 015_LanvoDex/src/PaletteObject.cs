/*
 * Holds a metafile palette read by ReadFrom. A leading 32-bit value becomes Count, which is also
 * returned as the GDI object index. One 16-bit field is skipped, then a 16-bit entry count is
 * read, followed by one 32-bit value per PaletteEntry.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PaletteObject : IGdiObject
{
  private int count;
  private PaletteEntry[] entries;

  internal PaletteEntry[] Entries
  {
    get
    {
      return this.entries;
    }
  }

  public int Count
  {
    get
    {
      return this.count;
    }
    set
    {
      this.count = value;
    }
  }

  int IGdiObject.GetIndex() => this.Count;

  MfGdiObjectType IGdiObject.ObjectType
  {
    get
    {
      return MfGdiObjectType.Palette;
    }
  }

  internal void ReadFrom(MetafileReader reader)
  {
    this.count = reader.ReadInt32();
    reader.ReadInt16();
    // ReadInt16 is signed, so a negative value here makes the array allocation throw.
    int length = (int) reader.ReadInt16();
    this.entries = new PaletteEntry[length];
    for (int index = 0; index < length; ++index)
      this.entries[index] = new PaletteEntry(reader.ReadInt32());
  }
}
