/*
 * Loads font data into a private GDI+ font collection and looks up a family by name. GetFontFamily
 * adds the metrics' typeface source, either from in-memory bytes or from a file path. It then
 * scans every family in the collection for a name match. The collection accumulates fonts across
 * calls and is released by Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

internal class PrivateFontLoader : IDisposable
{
    PrivateFontCollection pfc;
    public PrivateFontLoader()
    {
        pfc = new PrivateFontCollection();
    }

    /// <summary>
    /// Setting the field to null makes a repeated Dispose call skip the collection.
    /// </summary>
    public void Dispose()
    {
        if (pfc != null)
        {
            pfc.Dispose();
            pfc = null;
        }
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns null when no loaded family's name matches FontName. Sources other than
    /// StreamContentSource and FileResource add nothing to the collection.
    /// </summary>
    public System.Drawing.FontFamily GetFontFamily(FontMetrics metrics)
    {
        AddFontSource(metrics.Typeface.ujv());
        return FindFamily(metrics.FontName);
    }
    void AddFontSource(StreamSource source)
    {
        if (source is StreamContentSource)
            AddMemoryFont((StreamContentSource)source);
        else if (source is FileResource)
        {
            pfc.AddFontFile(((FileResource)source).Path);
        }
    }

    void AddMemoryFont(StreamContentSource fontProgram)
    {
        byte[] buff = fontProgram.Content;
        // Pinning stops the array from moving while its address is passed to AddMemoryFont. The
        // handle is freed in finally even if adding the font fails.
        var fontBuffer = System.Runtime.InteropServices.GCHandle.Alloc(buff, System.Runtime.InteropServices.GCHandleType.Pinned);
        try
        {
            pfc.AddMemoryFont(fontBuffer.AddrOfPinnedObject(), buff.Length);
        }
        finally
        {
            fontBuffer.Free();
        }
    }

    System.Drawing.FontFamily FindFamily(string familyName)
    {
        foreach (var ff in pfc.Families)
        {
            if (DataUtilities.AreEqual(ff.Name, familyName))
            {
                return ff;
            }
        }
        return null;
    }


}
