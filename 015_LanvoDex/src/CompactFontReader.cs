/*
 * Parses a compact font binary from a BitSource into the FontCore given to the constructor. It
 * fills the CharTable indexes, a top-level FontTableSet and, for CID fonts, one FontTableSet per
 * font dict entry. Parse reads in a fixed order: BitBuffer reads each index, and ChunkWriter
 * decodes dict blocks. The resource, font and trailer writers then read charset, private dict and
 * font select data, all from the same BitSource.
 */
using System;

internal partial class CompactFontReader
{

    #region private fields

    private BitSource source;
    private byte headerSize;

    private BitBuffer bitBuffer;
    private ChunkWriter chunkWriter;
    private ResourceWriter resourceWriter;
    private FontWriter fontWriter;
    private TrailerWriter trailerWriter;

    #endregion

    #region constructor

    public CompactFontReader(BitSource lex, FontCore graphicsList)
    {
        source = lex;
        this.font = graphicsList;

        bitBuffer = new BitBuffer(lex);
        chunkWriter = new ChunkWriter(this, lex);
        resourceWriter = new ResourceWriter(graphicsList, this.source);
        fontWriter = new FontWriter(graphicsList, this.source);
        trailerWriter = new TrailerWriter(graphicsList, this.source);
    }

    #endregion

    public FontCore Parse()
    {
        // The first two header bytes are skipped. The third gives the header length, which is used
        // to seek to the first index, so any extra header bytes are passed over.
        source.ReadByte();
        source.ReadByte();
        headerSize = source.ReadByte();
        source.ReadOffsetSize();
        source.Seek(headerSize);

        font.CharTable.Header.SetHeaderSize(headerSize);
        // These four indexes are read in this fixed order with no seek between them, so the order
        // must match the stream layout.
        bitBuffer.ReadIndex(font.CharTable.NameIndex);
        bitBuffer.ReadIndex(font.CharTable.TopDictIndex);
        bitBuffer.ReadIndex(font.CharTable.StringIndex);
        bitBuffer.ReadIndex(font.CharTable.GlobalSubrIndex);
        font.FallbackGlyph = new FontTableSet(true);
        // Only entry 0 of the top dict index is decoded. Its CharStringsOffset and FontDictOffset
        // drive the seeks that follow, so it must be decoded before them.
        font.CharTable.TopDictIndex.GetEntryRange(0, out var start, out var end);
        chunkWriter.ReadBlock(font.FallbackGlyph, font.CharTable.TopDictIndex.Data, start, end);
        source.Seek(font.FallbackGlyph.PrimaryTable.CharStringsOffset);
        bitBuffer.ReadIndex(font.CharTable.CharStringsIndex);
        resourceWriter.Read(font.CharTable.Charset);

        if (!font.Options.IsCid())
        {
            fontWriter.Read(font.CharTable.PrivateDict);
        }

        // CID fonts skip the single private dict and instead read a font dict index. Each entry is
        // decoded into its own FontTableSet in font.Glyphs, and the font select data is read last.
        if (font.Options.IsCid())
        {
            source.Seek(font.FallbackGlyph.PrimaryTable.FontDictOffset);
            bitBuffer.ReadIndex(font.CharTable.FontDictIndex);
            font.Glyphs = new FontTableSet[font.CharTable.FontDictIndex.Count];
            int i = 0;

            while (i < font.CharTable.FontDictIndex.Count)
            {
                font.Glyphs[i] = new FontTableSet(false);
                font.CharTable.FontDictIndex.GetEntryRange(i, out var firstChar, out var lastChar);
                chunkWriter.ReadBlock(font.Glyphs[i], font.CharTable.FontDictIndex.Data, firstChar, lastChar);
                i++;
            }

            trailerWriter.Read(font.CharTable.FontSelect);
        }

        font.CharTable.Header.SetVersion(ResolveCharSetVersion((ushort)font.CharTable.GlobalSubrIndex.Count));

        return font;
    }

    /// <summary>
    /// Returns 0 when the top dict CharStringType is 1. Otherwise it maps the count by thresholds:
    /// below 1240 gives 107, 1240 to 33899 gives 1131, and 33900 or more gives 32768. For example,
    /// a global subroutine count of 2000 yields 1131.
    /// </summary>
    internal int ResolveCharSetVersion(ushort charSetVersion)
    {
        int resolvedValue = 0;
        if (font.FallbackGlyph.PrimaryTable.CharStringType != 1)
        {
            if (charSetVersion >= 33900)
                resolvedValue = 32768;
            else if (charSetVersion >= 1240)
                resolvedValue = 1131;
            else
                resolvedValue = 107;
        }
        else
            resolvedValue = 0;

        return resolvedValue;
    }
}
