/*
 * A palette read from a metafile stream that reports itself to the GDI object table as a Palette.
 * Entries stays null until Read has run.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PaletteObject : IGdiObjectInfo
{
    // Fields
    private int version;
    private PaletteEntry[] entries;

    // Methods
    internal void Read(MetafileReader A_0)
    {
        this.version = A_0.ReadInt32();
        // This 16-bit value is read only to move the reader forward and is then discarded.
        A_0.ReadInt16();
        // Gives the number of 32-bit entries that follow. A count of 0 gives an empty array, and a
        // negative count makes the array allocation throw.
        int num = A_0.ReadInt16();
        this.entries = new PaletteEntry[num];
        for (int i = 0; i < num; i++)
        {
            this.entries[i] = new PaletteEntry(A_0.ReadInt32());
        }
    }

    // Properties


    internal PaletteEntry[] Entries
    {
        get
        {
            return this.entries;
        }
    }

   
    public int Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }

    MfGdiObjectType IGdiObjectInfo.ObjectType
    {
        get
        {
            return MfGdiObjectType.Palette;
        }
    }
}
