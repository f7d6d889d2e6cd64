/*
 * Holds a palette GDI object parsed from an EMF+ stream, reporting itself through IMfGdiObject as
 * a Palette with its stored handle.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Forms;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PaletteObject : IMfGdiObject
{
    private int handle;
    /// <summary>
    /// Null until Read runs.
    /// </summary>
    private PaletteEntry[] entries;

    internal PaletteEntry[] Entries()
    {
        return entries;
    }

    public int Handle()
    {
        return handle;
    }

    int IMfGdiObject.GetHandle()
    {
        return Handle();
    }

    public void SetHandle(int value)
    {
        handle = value;
    }

    MfGdiObjectType IMfGdiObject.GetObjectType()
    {
        return MfGdiObjectType.Palette;
    }

    /// <summary>
    /// Reads a 32-bit handle, skips one 16-bit value, reads a 16-bit entry count, then reads that
    /// many 32-bit palette entries; a negative count makes the array allocation throw.
    /// </summary>
    internal void Read(EmfPlusStreamReader reader)
    {
        SetHandle(reader.ReadInt32());
        reader.ReadInt16();
        int count = reader.ReadInt16();
        entries = new PaletteEntry[count];
        for (int i = 0; i < count; i++)
        {
            entries[i] = new PaletteEntry(reader.ReadInt32());
        }
    }
}
