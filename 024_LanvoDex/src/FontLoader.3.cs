/*
 * Loads fonts into a private font collection, either from a file path or from an in-memory byte
 * buffer. It then returns the collection's family whose name matches the requested one. Because
 * the search covers every family the collection holds, families from earlier loads on the same
 * instance can also be returned. Dispose releases the collection and sets the field to null.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

internal class FontLoader : IDisposable
{
    private PrivateFontCollection fonts;

    public FontLoader()
    {
        fonts = new PrivateFontCollection();
    }

    public void Dispose()
    {
        if (fonts != null)
        {
            fonts.Dispose();
            fonts = null;
        }
        GC.SuppressFinalize(this);
    }

    public FontFamily LoadFamily(FontInfo info)
    {
        AddFont(info.Descriptor().Group());
        return FindFamily(info.FamilyName());
    }

    private void AddFont(FontGroup group)
    {
        if (group is FileFontGroup)
        {
            fonts.AddFontFile(((FileFontGroup)group).FilePath());
            return;
        }
        // A group of any other type adds nothing, but the name lookup in LoadFamily still runs.
        if (group is MemoryFontGroup)
        {
            AddFont((MemoryFontGroup)group);
        }
    }

    private void AddFont(MemoryFontGroup group)
    {
        byte[] data = group.Data();
        // Pinning stops the garbage collector from moving the array while its address is handed to
        // AddMemoryFont; the finally block frees the handle even if that call throws.
        GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        try
        {
            fonts.AddMemoryFont(handle.AddrOfPinnedObject(), data.Length);
        }
        finally
        {
            handle.Free();
        }
    }

    private FontFamily FindFamily(string name)
    {
        FontFamily[] families = fonts.Families;
        for (int i = 0; i < families.Length; i++)
        {
            FontFamily family = families[i];
            if (AlignmentHelper.NamesEqual(family.Name, name))
            {
                return family;
            }
        }
        // Returns null when no loaded family name matches.
        return null;
    }
}
