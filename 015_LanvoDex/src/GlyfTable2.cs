/*
 * Exposes a glyph table limited to the glyph indices held in a SyncedPageWrapper buffer. Validity
 * checks and glyph lookups answer only for indices in that buffer, delegating those to
 * Font.Owner.Sibling and otherwise returning false or null. ReadRawTable copies each selected
 * glyph's bytes from the font data into a new stream in ascending index order, then lets
 * WriteTable produce the output. SetGlyphSet must run before any other member here, since each one
 * reads glyphSet.
 */
using System;
using System.IO;

internal class GlyfTable2 : GlyfTable
{
    private SyncedPageWrapper glyphSet;

    /// <summary>
    /// The base gets the source's font with zero offset, length and checksum; glyphSet stays null
    /// until SetGlyphSet is called.
    /// </summary>
    public GlyfTable2(GlyfTable source) : base(source.Font, 0u, 0u, 0u)
    {
    }

    internal void SetGlyphSet(SyncedPageWrapper glyphSet)
    {
        this.glyphSet = glyphSet;
    }

    public override bool IsValidGlyphIndex(int glyphIndex)
    {
        if (this.glyphSet.Buffer.Contains(glyphIndex))
        {
            return this.Font.Owner.Sibling.IsValidGlyphIndex(glyphIndex);
        }
        return false;
    }

    public override GlyphPage GetGlyph(int glyphIndex)
    {
        if (this.glyphSet.Buffer.Contains(glyphIndex))
        {
            return this.Font.Owner.Sibling.GetGlyph(glyphIndex);
        }
        return null;
    }

    internal override void ReadRawTable(out byte[] data, out uint length, out uint checksum)
    {
        using (BigEndianReader reader = new BigEndianReader(this.Font.Value.abju()))
        {
            length = 0u;
            foreach (int glyph in this.glyphSet.Buffer)
            {
                uint start = this.Source.Child.__n434c9b5ae514646bbd91b500().zzv(glyph);
                uint end = this.Source.Child.__n434c9b5ae514646bbd91b500().zzv(glyph + 1);
                length += (uint) Math.Abs((end - start));
            }

            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter3 writer = new BigEndianWriter3(stream, true);
                byte[] buffer = new byte[0x100];
                // Walking every index below the count from zzv() and skipping non-members writes
                // glyphs in ascending index order, whatever order the buffer enumerates in.
                for (int index = 0; index < this.Source.Child.__n434c9b5ae514646bbd91b500().zzv(); index++)
                {
                    if (!this.glyphSet.Buffer.Contains(index))
                    {
                        continue;
                    }
                    uint start = this.Source.Child.__n434c9b5ae514646bbd91b500().zzv(index);
                    uint end = this.Source.Child.__n434c9b5ae514646bbd91b500().zzv(index + 1);
                    // The seek adds Source.Sibling.Offset to the glyph's start offset, so a glyph
                    // with offsets 120 and 180 is read from that base plus 120.
                    reader.Seek((this.Source.Sibling.Offset + start));
                    // A glyph's size is the gap between its offset and the next one: 120 and 180
                    // give 60 bytes, and equal offsets give an empty glyph.
                    int size = (int) Math.Abs((end - start));
                    this.glyphSet.Tables().Child.__n434c9b5ae514646bbd91b500().zzv(index);
                    // The buffer starts at 256 bytes and is replaced only by a larger one, so a
                    // 300-byte glyph swaps in a 300-byte array that later glyphs reuse.
                    if (buffer.Length < size)
                    {
                        buffer = new byte[size];
                    }
                    reader.ReadInto(size, buffer, 0);
                    // Only size bytes are written, so leftovers in the buffer from a larger
                    // earlier glyph never reach the output.
                    writer.WriteBytes(buffer, size);
                }
                this.WriteTable(writer, stream, out data, out length, out checksum);
            }
        }
    }
}
