/// <summary>
/// Reads a palette record from a BinaryReader2 and reports its GDI object type as Palette.
/// </summary>
internal class PaletteObject : EmfRecord
{
    private int objectCount;
    private PackedFlags[] entries;

    internal PackedFlags[] GetEntries()
    {
        return entries;
    }

    public int __n4e07408562bedb8b60ce05c1()
    {
        return objectCount;
    }

    public void SetObjectCount(int value)
    {
        objectCount = value;
    }

    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType EmfRecord.__nd4735e3a265e16eee03f5971()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Palette;
    }

    /// <summary>
    /// Reads an Int32 into objectCount, skips one Int16, then reads an Int16 count of Int32
    /// entries, each wrapped in PackedFlags. A negative count makes the array allocation throw, and
    /// entries stays null until this runs.
    /// </summary>
    internal void __n5feceb66ffc86f38d952786c(BinaryReader2 reader)
    {
        objectCount = reader.ReadInt32();
        reader.ReadInt16();
        int count = reader.ReadInt16();
        entries = new PackedFlags[count];
        for (int i = 0; i < count; i++)
        {
            entries[i] = new PackedFlags(reader.ReadInt32());
        }
    }
}
