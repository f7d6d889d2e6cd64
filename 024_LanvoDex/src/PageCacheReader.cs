/*
 * Serves glyph lookups and rebuilt table bytes only for the indices selected in a PageIndex.
 * HasPage and GetGlyph forward to the glyph data reached through iek() when pageIndex.tof()
 * accepts the index, and otherwise report the glyph absent. ReadPages copies the byte ranges of
 * the selected entries into a new stream in ascending index order. SetPageTable must be called
 * first because each of these methods reads pageIndex.
 */
using System;
using System.IO;

internal class PageCacheReader : GlyfTable
{
    private PageIndex pageIndex;

    /// <summary>
    /// Only source.iek() is kept; the numeric arguments passed to the base are all zero.
    /// </summary>
    public PageCacheReader(GlyfTable source) : base(source.iek(), 0u, 0u, 0u)
    {
    }

    internal void SetPageTable(PageIndex index)
    {
        pageIndex = index;
    }

    public override bool HasPage(int glyphIndex)
    {
        if (pageIndex.tof().npj(glyphIndex))
        {
            return iek().tok().asfl().HasGlyph(glyphIndex);
        }
        return false;
    }

    public override Glyph GetGlyph(int glyphIndex)
    {
        if (pageIndex.tof().npj(glyphIndex))
        {
            return iek().tok().asfl().GetGlyph(glyphIndex);
        }
        return null;
    }

    internal override void ReadPages(out byte[] data, out uint length, out uint checksum)
    {
        MemoryStream memoryStream = null;
        ByteSource source = new ByteSource(iek().toj().aech());
        try
        {
            length = 0u;
            foreach (int item in pageIndex.tof())
            {
                uint start = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(item);
                uint end = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(item + 1);
                length += (uint)Math.Abs((long)(end - start));
            }
            memoryStream = new MemoryStream();
            TableWriter2 writer = new TableWriter2(memoryStream, true);
            // The buffer is reused and only ever grown: a 60-byte entry fits in the initial 256
            // bytes, while a 300-byte entry replaces it with a 300-byte buffer that later entries
            // reuse.
            byte[] buffer = new byte[256];
            for (int i = 0; i < iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(); i++)
            {
                if (!pageIndex.tof().npj(i))
                {
                    continue;
                }
                uint start = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(i);
                uint end = iej().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(i + 1);
                source.iez((long)(iej().asfl().ien() + start));
                // Entry i spans from acnj(i) to acnj(i + 1), counted from iej().asfl().ien().
                int size = (int)Math.Abs((long)(end - start));
                pageIndex.__nbbb965ab0c80d6538cf2184b().asfk().__nbdd2d3af3a5a1213497d4f1f().acnj(i);
                if (buffer.Length < size)
                {
                    buffer = new byte[size];
                }
                source.iez(size, buffer, 0);
                // Only size bytes are written, not the whole buffer.
                writer.kzj(buffer, size);
            }
            iem(writer, memoryStream, out data, out length, out checksum);
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
            if (source != null)
            {
                ((IDisposable)source).Dispose();
            }
        }
    }
}
