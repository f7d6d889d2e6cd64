/*
 * Loads font data into a PrivateFontCollection owned by this loader and returns a family from it
 * by name. A byte-array source is copied into unmanaged memory, and a stream source is added by
 * its Path. Any other source type adds nothing. FindFamily then returns the first family whose
 * name IsSameText matches, or null. Dispose releases the collection, and later loads would hit the
 * null field.
 */
using System;
using System.Drawing.Text;
using System.Drawing;

internal class FontLoader : IDisposable
{
    public FontLoader()
    {
        this.fontCollection = new PrivateFontCollection();
    }

    private PrivateFontCollection fontCollection;

    public void Dispose()
    {
        if (this.fontCollection != null)
        {
            this.fontCollection.Dispose();
            this.fontCollection = null;
        }
        System.GC.SuppressFinalize(this);
    }

    public FontFamily LoadFontFamily(FontDescriptor2 descriptor)
    {
        AddFont(descriptor.GetFontFile().GetSource());
        return FindFamily(descriptor.GetFamilyName());
    }

    private void AddFont(ContentElement source)
    {
        if (source is ByteArraySource2)
            AddMemoryFont((ByteArraySource2)source);
        else if (source is StreamSource2)
            fontCollection.AddFontFile(((StreamSource2)source).Path);
    }

    private void AddMemoryFont(ByteArraySource2 source)
    {
        byte[] fontdata = source.Data;
        // AddMemoryFont takes an unmanaged pointer, so the bytes are copied into a CoTaskMem
        // buffer. The finally block frees it even if adding throws.
        System.IntPtr data = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(fontdata.Length);
        System.Runtime.InteropServices.Marshal.Copy(fontdata, 0, data, fontdata.Length);
        try
        {
            fontCollection.AddMemoryFont(data, fontdata.Length);
        }
        finally
        {
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(data);
        }
    }

    private FontFamily FindFamily(string familyName)
    {
        FontFamily result = null;
        foreach (var family in fontCollection.Families)
        {
            if (GeneralUtils.IsSameText(family.Name, familyName))
            {
                result = family;
                break;
            }
        }
        return result;
    }
}
