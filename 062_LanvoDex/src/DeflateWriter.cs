/*
 * Reads TrueType-style font files and font collections, builds FontMetrics and FontFace
 * descriptions from their tables, and writes whole or subset font files back out. Every public
 * entry point makes a new PdfObjectParser over a stream and calls SelectFont first, which
 * positions the parser on the right table directory; the Read*Table helpers then seek single
 * tables and keep parsed results in instance fields. CreateMetrics and WriteTables combine those
 * fields, so they depend on the reads that come before them. FontMetrics keeps its StreamSource so
 * that the writing methods can reopen the same data later.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

/// <summary>
/// All parse state lives in instance fields, and each call replaces it. Calls on one instance
/// therefore must not overlap.
/// </summary>
internal class DeflateWriter
{
    internal FontContext context;
    private static readonly string[] tablesToCopy;
    /// <summary>
    /// Maps each full font name found in a collection to the byte offset of that font's table
    /// directory. BuildFontOffsetMap fills it and SelectFont reads it.
    /// </summary>
    private readonly IDictionary fontOffsets;
    private CmapTable cmapTable;
    private HeadTable headTable;
    private HheaTable hheaTable;
    private WidthTable widthTable;
    private bool isCollection;
    private KernTable kernTable;
    private MaxpTable maxpTable;
    private Os2Table os2Table;
    private NameTable3 nameTable;
    private MemoryStream glyphStream;
    private MemoryStream componentStream;
    private MemoryStream compositeStream;
    private int fontCount;
    /// <summary>
    /// One offset per font in a collection, filled by ReadCollectionHeader in file order; fontCount
    /// holds its length.
    /// </summary>
    private uint[] fontStartOffsets;
    private PostTable postTable;
    private PdfObjectParser parser;
    /// <summary>
    /// Handed unchanged to cmapTable.BuildMapping in CreateMetrics; nothing shown here assigns it.
    /// </summary>
    internal System.Collections.Generic.Dictionary<char, int> charToGlyphIndex;
    internal BigEndianReader2 cmapLookup;

    public DeflateWriter()
    {
        fontOffsets = CollectionFactory.CreateCaseInsensitiveTable();
    }

    /// <summary>
    /// The stream is disposed once loading ends. The source is stored on the result so that
    /// WriteFont, WriteSubset and the other writers can reopen the same bytes.
    /// </summary>
    public FontMetrics Load(StreamSource source, string fontName)
    {
        using (Stream stream = source.OpenStream())
        {
            FontMetrics result = Load(stream, fontName);
            result.GlyphSource = source;
            return result;
        }
    }

    public FontMetrics Load(string path, string fontName)
    {
        return Load(new FileSource(path), fontName);
    }

    public FontMetrics Load(byte[] data, string fontName)
    {
        return Load(new ByteArraySource(data), fontName);
    }

    /// <summary>
    /// Order matters here. SelectFont must place the parser before any table seek. Maxp and hhea
    /// must come before the width table, which throws without them. CreateMetrics then uses every
    /// table read here.
    /// </summary>
    private FontMetrics Load(Stream stream, string fontName)
    {
        parser = new PdfObjectParser(stream);
        SelectFont(fontName);
        ReadHeadTable();
        ReadNameTable();
        ReadOs2Table();
        ReadHheaTable();
        ReadMaxpTable();
        ReadWidthTable();
        ReadCmapTable();
        ReadKernTable();
        return CreateMetrics();
    }

    /// <summary>
    /// Returns one face for a single font, one per member for a collection, or an empty array when
    /// the source is empty, unrecognised or fails to parse, because any exception is swallowed.
    /// </summary>
    internal FontFace[] GetFontFaces(StreamSource source)
    {
        try
        {
            if (source.HasContent)
            {
                using (Stream stream = source.OpenStream())
                {
                    parser = new PdfObjectParser(stream);
                    if (ReadCollectionHeader())
                    {
                        return GetCollectionFaces(source);
                    }
                    if (ReadTableDirectoryAt(0))
                    {
                        return new[]
                        {
                            CreateFontFace(source, false)
                        };
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return new FontFace[0];
    }

    /// <summary>
    /// Expects the parser to sit on a table directory already. Head, name and OS/2 are read because
    /// GetFontStyle needs all three. The flag only records whether a table tagged "Shading" is
    /// present.
    /// </summary>
    private FontFace CreateFontFace(StreamSource source, bool inCollection)
    {
        ReadHeadTable();
        ReadNameTable();
        ReadOs2Table();
        bool hasShading = parser.GetTables().ContainsKey("Shading");
        FontStyle fontStyle = GetFontStyle();
        string fullname = nameTable.LookupName(NameString.FullFontName);
        string familyname = nameTable.LookupName(NameString.FamilyName);
        NameCollection fullNames = new NameCollection(false);
        string[] array = nameTable.GetAllNames(NameString.FullFontName);
        foreach (string text in array)
        {
            fullNames[text] = text;
        }
        NameCollection familyNames = new NameCollection(false);
        string[] array2 = nameTable.GetAllNames(NameString.FamilyName);
        foreach (string text2 in array2)
        {
            familyNames[text2] = text2;
        }

        return new FontFace(source, fullname, familyname, fullNames, familyNames, fontStyle, inCollection, hasShading);
    }

    /// <summary>
    /// Each member is reached by moving the stream to its start offset and rereading the directory.
    /// A failure there throws, and GetFontFaces catches it.
    /// </summary>
    private FontFace[] GetCollectionFaces(StreamSource source)
    {
        if (fontCount <= 0)
        {
            return new FontFace[0];
        }
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < fontCount; i++)
        {
            parser.GetStream().Position = fontStartOffsets[i];
            parser.ReadTableDirectory();
            arrayList.Add(CreateFontFace(source, true));
        }
        return (FontFace[])arrayList.ToArray(typeof(FontFace));
    }

    /// <summary>
    /// A header that declares zero fonts passes ReadCollectionHeader but ends here with an
    /// exception. If two members share a full name, the later member's offset replaces the earlier
    /// one.
    /// </summary>
    private void BuildFontOffsetMap()
    {
        if (fontCount <= 0)
        {
            throw new InvalidOperationException("---");
        }
        for (int i = 0; i < fontCount; i++)
        {
            parser.GetStream().Position = fontStartOffsets[i];
            parser.ReadTableDirectory();
            parser.SeekTable("---");
            ReadNames();
            string[] array = nameTable.GetAllNames(NameString.FullFontName);
            foreach (string key in array)
            {
                fontOffsets[key] = fontStartOffsets[i];
            }
        }
    }

    /// <summary>
    /// Copies every table of the selected font byte for byte into a new file with the source's
    /// version. Within a collection, metrics.FullName picks the member.
    /// </summary>
    internal void WriteFont(FontMetrics metrics, Stream output)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException("---");
        }
        Stream stream = metrics.GlyphSource.OpenStream();
        try
        {
            parser = new PdfObjectParser(stream);
            SelectFont(metrics.FullName);
            FontFileWriter writer = new FontFileWriter(parser.GetOffsetTable().Version);
            foreach (string text in parser.GetTables().Keys)
            {
                writer.AddTable(text, parser.GetTableData(text));
            }
            writer.WriteTo(output);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Head is read first for its loca format, and hhea and maxp before the width table. The loader
    /// must return exactly as many glyphs as the subset holds, otherwise this throws. The glyph
    /// counts in maxp and hhea are then overwritten so that the rewritten tables match the subset.
    /// </summary>
    internal void WriteSubset(FontMetrics metrics, GlyphSubset characters, GlyphSubset glyphs, Stream output)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException("---");
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException("---");
        }
        if (output == null)
        {
            throw new ArgumentNullException("---");
        }
        Stream stream = metrics.GlyphSource.OpenStream();
        try
        {
            parser = new PdfObjectParser(stream);
            SelectFont(metrics.FullName);
            ReadHeadTable();
            ReadHheaTable();
            ReadMaxpTable();
            ReadWidthTable();
            ReadCmapTable();
            ReadPostTable();
            GlyphLoader loader = new GlyphLoader(parser.GetReader(), headTable.GetShortLocFormat());
            // Both glyf and loca must exist, because GetTable throws when a tag is absent.
            ushort glyphCount = (ushort)loader.WriteGlyphs(GetTable("glyf"), GetTable("loca"), widthTable, glyphs);
            if (glyphCount != glyphs.GetCount())
            {
                throw new InvalidOperationException("---");
            }
            // The three loader streams become tables of the output in WriteTables, so they must be
            // taken before WriteTables runs.
            compositeStream = loader.CompositeStream;
            glyphStream = loader.OutputStream;
            componentStream = loader.ComponentStream;
            maxpTable.NumGlyphs = glyphCount;
            hheaTable.GlyphCount = glyphCount;
            cmapTable.SetCharMap(characters);
            postTable.ReadTable(glyphs);
            WriteTables(output);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Parses one table into a CompactFontTable and trims it to the given glyphs. With
    /// writeTableOnly, only that table's bytes are written. Otherwise it is wrapped in a full font
    /// file together with whichever tablesToCopy entries the source has.
    /// </summary>
    internal void WriteSubsetTable(FontMetrics metrics, GlyphSubset glyphs, Stream output, bool writeTableOnly)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException("---");
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException("---");
        }
        if (output == null)
        {
            throw new ArgumentNullException("---");
        }
        Stream stream = metrics.GlyphSource.OpenStream();
        try
        {
            parser = new PdfObjectParser(stream);
            SelectFont(metrics.FullName);
            parser.SeekTable("---");
            CompactFontTable table = CompactFontTable.Parse(parser.GetReader());
            table.ReadItems(glyphs);
            if (!writeTableOnly)
            {
                FontFileWriter writer = new FontFileWriter(parser.GetOffsetTable().Version);
                writer.AddTable("---", table.ToBytes());
                string[] array = tablesToCopy;
                foreach (string text in array)
                {
                    if (parser.GetTables().ContainsKey(text))
                    {
                        writer.AddTable(text, parser.GetTableData(text));
                    }
                }
                writer.WriteTo(output);
            }
            else
            {
                table.WriteTo(output);
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Only head is needed, for the loca format. GSUB and GPOS must both be present, or GetTable
    /// throws before the loader runs.
    /// </summary>
    internal Hashtable GetGlyphComponents(FontMetrics metrics, GlyphSubset glyphs, int limit)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException("---");
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException("---");
        }
        Stream stream = metrics.GlyphSource.OpenStream();
        try
        {
            parser = new PdfObjectParser(stream);
            SelectFont(metrics.FullName);
            ReadHeadTable();
            GlyphLoader loader = new GlyphLoader(parser.GetReader(), headTable.GetShortLocFormat());
            return loader.ReadGlyphComponents(GetTable("GSUB"), GetTable("GPOS"), glyphs, limit);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    private void ReadPostTable()
    {
        parser.SeekTable("---");
        postTable = new PostTable(parser.GetReader());
    }

    /// <summary>
    /// When there is no collection header, the directory at offset 0 is used and fontName is
    /// ignored. For a collection, every member's names are read to build the offset map, and the
    /// named member's directory is loaded.
    /// </summary>
    private void SelectFont(string fontName)
    {
        isCollection = false;
        if (!ReadCollectionHeader())
        {
            if (!ReadTableDirectoryAt(0))
            {
                throw new InvalidOperationException("---");
            }
            return;
        }
        isCollection = true;
        BuildFontOffsetMap();
        // The lookup is by a full font name as BuildFontOffsetMap stored it.
        uint num = (uint)fontOffsets[fontName];
        if (!ReadTableDirectoryAt((int)num))
        {
            throw new InvalidOperationException("---");
        }
    }

    private bool ReadTableDirectoryAt(int offset)
    {
        parser.GetStream().Position = offset;
        return parser.TryReadTableDirectory();
    }

    private void ReadHeadTable()
    {
        parser.SeekTable("---");
        headTable = HeadTable.Read(parser.GetReader());
    }

    private void ReadHheaTable()
    {
        parser.SeekTable("---");
        hheaTable = new HheaTable(parser.GetReader());
    }

    private void ReadMaxpTable()
    {
        parser.SeekTable("---");
        maxpTable = new MaxpTable(parser.GetReader());
    }

    private void ReadNameTable()
    {
        parser.SeekTable("---");
        ReadNames();
    }

    private void ReadOs2Table()
    {
        parser.SeekTable("---");
        os2Table = new Os2Table(parser.GetReader());
    }

    /// <summary>
    /// Needs both the hhea glyph count and the maxp glyph count, so ReadHheaTable and ReadMaxpTable
    /// must run first.
    /// </summary>
    private void ReadWidthTable()
    {
        if (maxpTable == null)
        {
            throw new InvalidOperationException("---");
        }
        if (hheaTable == null)
        {
            throw new InvalidOperationException("---");
        }
        parser.SeekTable("---");
        widthTable = new WidthTable(parser.GetReader(), hheaTable.GlyphCount, maxpTable.NumGlyphs);
    }

    private void ReadCmapTable()
    {
        parser.SeekTable("---");
        cmapTable = CmapTable.Parse(parser.GetReader());
    }

    /// <summary>
    /// When the table is absent, an empty KernTable stands in, so CreateMetrics can always call
    /// GetPairs.
    /// </summary>
    private void ReadKernTable()
    {
        if (parser.GetTables().ContainsKey("---"))
        {
            parser.SeekTable("---");
            kernTable = KernTable.Read(parser.GetReader());
        }
        else
        {
            kernTable = new KernTable();
        }
    }

    /// <summary>
    /// Head bounds, OS/2 values and names are copied across, then one of three ways of setting
    /// Ascent, Descent and CapHeight is chosen. When HasTable is set, the Win values are used
    /// directly. Otherwise typo metrics are used when OS/2 asks for them, and Win metrics plus an
    /// extra gap in the remaining case.
    /// </summary>
    private FontMetrics CreateMetrics()
    {
        FontMetrics metrics = new FontMetrics();
        metrics.IsReady = isCollection;
        if (parser.GetTables().ContainsKey("---"))
        {
            metrics.HasTable = true;
        }
        metrics.UnitsPerEm = (int)headTable.UnitsPerEm;
        metrics.MaxX = (int)headTable.XMin;
        metrics.MaxY = (int)headTable.YMin;
        metrics.StemV = (int)headTable.XMax;
        metrics.ItalicAngle = (int)headTable.YMax;
        metrics.TableDirectory = os2Table;
        metrics.LoadNames(nameTable);
        if (metrics.HasTable)
        {
            metrics.Ascent = (int)os2Table.WinAscent;
            metrics.Descent = (int)os2Table.WinDescent;
            metrics.CapHeight = os2Table.WinAscent + os2Table.WinDescent;
        }
        else if (os2Table.UseTypoMetrics())
        {
            metrics.Ascent = (int)os2Table.TypoAscender;
            metrics.Descent = -os2Table.TypoDescender;
            metrics.CapHeight = os2Table.TypoAscender - os2Table.TypoDescender + os2Table.TypoLineGap;
        }
        else
        {
            metrics.Ascent = (int)os2Table.WinAscent;
            metrics.Descent = (int)os2Table.WinDescent;
            // With WinAscent 900, WinDescent 300, Ascender 800, YMin -200 and XMax 300, the
            // difference is 300 - (1200 - 1000) = 100, so CapHeight becomes 1300. A negative
            // result is clamped to 0.
            int extraGap = Math.Max(0, hheaTable.XMax - (os2Table.WinAscent + os2Table.WinDescent - (hheaTable.Ascender - hheaTable.YMin)));
            metrics.CapHeight = os2Table.WinAscent + os2Table.WinDescent + extraGap;
        }
        // The excess over UnitsPerEm is split between Ascent and Descent, and the gap is 30% of
        // their sum minus that excess, floored at 0. With Ascent 900, Descent 300 and UnitsPerEm
        // 1000, the excess is 200 and each side gains 100. The gap is 360 - 200 = 160, giving
        // Ascent 1000, Descent 400 and CapHeight 1560.
        if (os2Table.NeedsMetricAdjustment())
        {
            int excess = metrics.Ascent + metrics.Descent - headTable.UnitsPerEm;
            // Integer division truncates toward zero, so descentShare takes any odd remainder. An
            // excess of -99 splits into -49 and -50.
            int ascentShare = excess / 2;
            int descentShare = excess - ascentShare;
            int gap = (int)(0.3 * (metrics.Ascent + metrics.Descent));
            gap -= excess;
            excess = gap > 0 ? gap : 0;
            metrics.Ascent = metrics.Ascent + ascentShare;
            metrics.Descent = metrics.Descent + descentShare;
            metrics.CapHeight = metrics.Ascent + metrics.Descent + excess;
        }
        // This is the angle from atan2 turned into degrees and negated. XMin 1 with LineGap 1
        // gives -45.
        metrics.PointSize = (float)(-Math.Atan2(hheaTable.XMin, hheaTable.LineGap) * 180d / Math.PI);
        metrics.XHeight = (int)os2Table.XHeight;
        metrics.MinY = (int)os2Table.MinY;
        metrics.AvgWidth = (int)os2Table.AvgWidth;
        metrics.MinX = (int)os2Table.MinX;
        metrics.LineGap = (int)os2Table.LineGap;
        metrics.NumGlyphs = (int)os2Table.NumGlyphs;
        metrics.Style = GetFontStyle();
        metrics.Weight = (int)os2Table.Weight;
        // The non-short-circuit | evaluates both IsValid and IsSymbolic before the result is
        // passed to BuildMapping.
        metrics.IsLoaded = cmapTable.IsValid | os2Table.IsSymbolic();
        metrics.CharMap = cmapTable.BuildMapping(widthTable, metrics.IsLoaded, charToGlyphIndex);
        metrics.Owner = cmapTable;
        // True only when bit 0x4 is set and bit 0x8 is clear. A value of 0x4 gives true and 0xC
        // gives false.
        bool value = (os2Table.EmbeddingType & 0x4) != 0 && (os2Table.EmbeddingType & 0x8) == 0;
        metrics.IsInitialized = value;
        metrics.KerningTable = kernTable.GetPairs();
        return metrics;
    }

    /// <summary>
    /// The base style comes from OS/2 unless its version is 0, in which case head's style is used.
    /// The subfamily name can then only add Italic or Bold, never remove them.
    /// </summary>
    private FontStyle GetFontStyle()
    {
        FontStyle fontStyle = os2Table.Version != 0 ? os2Table.GetStyle() : headTable.GetStyle();
        string text = nameTable.GetRequiredName(NameString.SubFamilyName);
        if (Utilities.ContainsText(text, "---", true))
        {
            fontStyle |= FontStyle.Italic;
        }
        if (Utilities.ContainsText(text, "---", true))
        {
            fontStyle |= FontStyle.Bold;
        }
        return fontStyle;
    }

    /// <summary>
    /// Unlike CopyTable, a missing tag is an error here, because the callers cannot proceed without
    /// the table.
    /// </summary>
    private TableRecord GetTable(string tag)
    {
        TableRecord record = (TableRecord)parser.GetTables()[tag];
        if (record == null)
        {
            throw new InvalidOperationException(string.Format("---", tag));
        }
        return record;
    }

    /// <summary>
    /// Reads from position 0 and fills fontCount and fontStartOffsets only when the tag and one of
    /// the two accepted versions match. The declared count must fit in the remaining bytes as
    /// 4-byte offsets: 40 bytes left allows at most 10 fonts. For version 131072, three more 32-bit
    /// words are read past after the offsets.
    /// </summary>
    private bool ReadCollectionHeader()
    {
        parser.GetReader().BaseStream.Position = 0L;
        string text = new string(parser.GetReader().ReadCharArray(4));
        if (text != "---")
        {
            return false;
        }
        int version = parser.GetReader().ReadInt32();
        if (version != 65536 && version != 131072)
        {
            return false;
        }
        int count = parser.GetReader().ReadInt32();
        Stream baseStream = parser.GetReader().BaseStream;
        long remaining = baseStream.Length - baseStream.Position;
        if (count < 0 || count > remaining / 4)
        {
            return false;
        }
        fontCount = count;
        fontStartOffsets = new uint[fontCount];
        for (int i = 0; i < fontCount; i++)
        {
            fontStartOffsets[i] = parser.GetReader().ReadUInt32();
        }
        if (version == 131072)
        {
            parser.GetReader().ReadUInt32();
            parser.GetReader().ReadUInt32();
            parser.GetReader().ReadUInt32();
        }
        return true;
    }

    /// <summary>
    /// Expects the stream at the start of the name table, and that start is saved as position. Each
    /// record holds six 16-bit fields, and its string lies at table start plus stringOffset plus
    /// the record offset. For a table at 1000, stringOffset 78 and offset 12, the string is read at
    /// 1090. The position is then restored for the next record.
    /// </summary>
    private void ReadNames()
    {
        long position = parser.GetReader().BaseStream.Position;
        ushort format = parser.GetReader().ReadUInt16();
        if (format != 0)
        {
            throw new InvalidOperationException("---");
        }
        ushort count = parser.GetReader().ReadUInt16();
        ushort stringOffset = parser.GetReader().ReadUInt16();
        nameTable = new NameTable3();
        for (int i = 0; i < count; i++)
        {
            BigEndianReader2 reader = parser.GetReader();
            int platformId = reader.ReadUInt16();
            int encodingId = reader.ReadUInt16();
            int languageId = reader.ReadUInt16();
            int nameId = reader.ReadUInt16();
            int length = reader.ReadUInt16();
            int offset = reader.ReadUInt16();
            System.Text.Encoding encoding = null;
            switch (platformId)
            {
                case 0:
                    encoding = System.Text.Encoding.BigEndianUnicode;
                    break;
                // Only these encoding IDs are decoded, using the Windows-1252 code page. Records
                // whose encoding stays null are skipped.
                case 1:
                    if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
                    {
                        encoding = System.Text.Encoding.GetEncoding(1252);
                    }
                    break;
                // Every encoding ID gets a name, with a default for IDs other than 0, 1 and 2, so
                // platform 2 records always go through Encoding.GetEncoding.
                case 2:
                {
                    string encodingName = "---";
                    if (encodingId == 0)
                    {
                        encodingName = "---";
                    }
                    else if (encodingId == 1)
                    {
                        encodingName = "---";
                    }
                    else if (encodingId == 2)
                    {
                        encodingName = "---";
                    }
                    encoding = System.Text.Encoding.GetEncoding(encodingName);
                    break;
                }
                case 3:
                    if (encodingId == 0 || encodingId == 1 || encodingId == 10)
                    {
                        encoding = System.Text.Encoding.BigEndianUnicode;
                    }
                    break;
            }
            if (encoding != null)
            {
                int position2 = (int)parser.GetReader().BaseStream.Position;
                parser.GetReader().BaseStream.Position = position + stringOffset + offset;
                byte[] bytes = parser.GetReader().ReadByteArray(length);
                string name = encoding.GetString(bytes);
                nameTable.SetName((NameString)nameId, languageId, name);
                parser.GetReader().BaseStream.Position = position2;
            }
        }
    }

    /// <summary>
    /// Tables from the source are copied only when present. Hhea, maxp, cmap, post and the three
    /// glyph-loader streams are written from the state WriteSubset prepared, so this must run after
    /// it.
    /// </summary>
    private void WriteTables(Stream output)
    {
        FontFileWriter target = new FontFileWriter(parser.GetOffsetTable().Version);
        CopyTable(target, "---");
        AddTable(target, "---", hheaTable.ToBytes());
        AddTable(target, "---", maxpTable.ToBytes());
        AddTable(target, "---", componentStream.ToArray());
        CopyTable(target, "---");
        CopyTable(target, "---");
        CopyTable(target, "---");
        AddTable(target, "---", compositeStream.ToArray());
        AddTable(target, "---", glyphStream.ToArray());
        AddTable(target, "---", cmapTable.ToBytes());
        CopyTable(target, "---");
        CopyTable(target, "---");
        AddTable(target, "---", postTable.ToBytes());
        target.WriteTo(output);
    }

    private void CopyTable(FontFileWriter writer, string tag)
    {
        if (parser.GetTables().ContainsKey(tag))
        {
            writer.AddTable(tag, parser.GetTableData(tag));
        }
    }

    private void AddTable(FontFileWriter writer, string tag, byte[] data)
    {
        writer.AddTable(tag, data);
    }

    /// <summary>
    /// The eight tags copied, when present, around the rebuilt table in WriteSubsetTable.
    /// </summary>
    static DeflateWriter()
    {
        tablesToCopy = new string[8]
        {
            "---",
            "---",
            "---",
            "---",
            "---",
            "---",
            "---",
            "---"
        };
    }
}
