/*
 * Registers a font's data in a PrivateFontCollection, taken either from a file path or from
 * in-memory bytes, then returns the first loaded family whose name matches the font's family name,
 * or null when none does. Dispose releases the collection.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Loads embedded font data into a private font collection.
/// </summary>
internal class PrivateFontLoader : IDisposable
{
    private PrivateFontCollection fonts;

    public PrivateFontLoader()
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

    public FontFamily LoadFont(EmfFont font)
    {
        AddFont(font.Source.Content);
        return FindFamily(font.FamilyName);
    }

    private void AddFont(ContentItem2 item)
    {
        if (item is IFontFileReference)
        {
            fonts.AddFontFile(((IFontFileReference)item).FilePath);
            return;
        }

        if (item is ByteData)
        {
            // Other content kinds add nothing, so the lookup runs only over fonts loaded earlier.
            AddFont((ByteData)item);
        }
    }

    private void AddFont(ByteData data)
    {
        byte[] bytes = data.GetBytes();
        // AddMemoryFont takes a pointer, so the bytes are first copied into unmanaged memory.
        IntPtr memory = Marshal.AllocCoTaskMem(bytes.Length);
        Marshal.Copy(bytes, 0, memory, bytes.Length);
        try
        {
            fonts.AddMemoryFont(memory, bytes.Length);
        }
        finally
        {
            Marshal.FreeCoTaskMem(memory);
        }
    }

    private FontFamily FindFamily(string familyName)
    {
        // The collection grows with every LoadFont call, and families are searched in the
        // collection's order.
        FontFamily[] families = fonts.Families;
        for (int i = 0; i < families.Length; i++)
        {
            FontFamily family = families[i];
            if (FontNameHelper.IsSameName(family.Name, familyName))
            {
                return family;
            }
        }

        return null;
    }
}
