using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

/// <summary>
/// Parses a font from TrueType file.
/// </summary>
internal partial class TrueTypeFontParser
{
    internal StringTransform Metadata;

    /// <summary>
    /// Names of the tables copied unchanged when the character map is rebuilt.
    /// </summary>
    private static readonly string[] copiedTableNames;

    /// <summary>
    /// Stores font offsets by full font name.
    /// </summary>
    private readonly IDictionary fontOffsetsByName;

    /// <summary>
    /// Stores the character map.
    /// </summary>
    private CMapSubtable cmapTable;

    /// <summary>
    /// Stores base font Hhea.
    /// </summary>
    private HorizontalHeaderTable horizontalHeader;

    /// <summary>
    /// Stores horizontal metrics.
    /// </summary>
    private AdvanceWidthTable glyphTable;

    /// <summary>
    /// Is a value determining whether the font was read from a collection.
    /// </summary>
    private bool isCollection;

    /// <summary>
    /// Stores the optional extras table.
    /// </summary>
    private FontExtrasTable extrasTable;

    /// <summary>
    /// Stores Maxp.
    /// </summary>
    private TrueTypeMaxpTable maxProfile;

    /// <summary>
    /// Stores the font header table (read by ReadHeader).
    /// </summary>
    private HeaderTable apbt;

    /// <summary>
    /// Stores OS2.
    /// </summary>
    private Os2Table2 os2Table;

    /// <summary>
    /// Stores font table names.
    /// </summary>
    private FontNameTable2 nameTable;

    /// <summary>
    /// Stores glyph data of a subset.
    /// </summary>
    private MemoryStream glyphStream;

    /// <summary>
    /// Stores component data of a subset.
    /// </summary>
    private MemoryStream componentStream;

    /// <summary>
    /// Stores output data of a subset.
    /// </summary>
    private MemoryStream outputStream;

    /// <summary>
    /// Gets collection font count.
    /// </summary>
    private int fontCount;

    /// <summary>
    /// Stores base font file offsets.
    /// </summary>
    private uint[] fontOffsets;

    private PostScriptTable stringTable;

    /// <summary>
    /// Stores base font file path.
    /// </summary>
    private string fontPath;

    /// <summary>
    /// Stores base font file reader.
    /// </summary>
    private FontFileReader reader;

    /// <summary>
    /// A collection of reordered indexes of the unicode cmap.
    /// </summary>
    internal Dictionary<char, int> CharToGlyphIndex;

    internal BinaryInput CmapInput;

    /// <summary>
    /// The glyph indices
    /// </summary>
    private SortedList glyphIndices;

    /// <summary>
    /// Initializes static values.
    /// </summary>
    static TrueTypeFontParser()
    {
        copiedTableNames = new string[]
        {
            spr3288.f("0"),
            spr3288.f("1"),
            spr3288.f("2"),
            spr3288.f("3"),
            spr3288.f("4"),
            spr3288.f("5"),
            spr3288.f("6"),
            spr3288.f("7")
        };
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TrueTypeFontParser"/> class.
    /// </summary>
    public TrueTypeFontParser()
    {
        this.fontOffsetsByName = HashtableFactory.CreateCaseInsensitiveTable();
    }

    /// <summary>
    /// Parses the specified font instance.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="fontName">The name of the font to select in a collection.</param>
    /// <returns>
    /// True Type font definition
    /// </returns>
    public FontInfo Load(StreamSource font, string fontName)
    {
        using (Stream s = font.OpenStream())
        {
            FontInfo result = this.Parse(s, fontName);
            result.Parent = font;
            return result;
        }
    }

    /// <summary>
    /// Parses the specified font file.
    /// </summary>
    /// <param name="file">The font file.</param>
    /// <param name="fontName">The name of the font to select in a collection.</param>
    /// <returns>
    /// True Type font definition
    /// </returns>
    public FontInfo LoadFromPath(string file, string fontName)
    {
        return this.Load(new StreamSource2(file), fontName);
    }

    /// <summary>
    /// Parses the specified file.
    /// </summary>
    /// <param name="file">The file.</param>
    /// <param name="fontName">The name of the font to select in a collection.</param>
    /// <returns>
    /// True Type font definition
    /// </returns>
    public FontInfo LoadFromBytes(byte[] file, string fontName)
    {
        return this.Load(new ByteArraySource2(file), fontName);
    }

    /// <summary>
    /// Parses the specified file.
    /// </summary>
    /// <param name="file">The file.</param>
    /// <param name="filePath">The font file path.</param>
    /// <param name="fontName">The name of the font to select in a collection.</param>
    /// <returns>
    /// True Type font definition
    /// </returns>
    public FontInfo LoadFromBytesWithName(byte[] file, string filePath, string fontName)
    {
        this.fontPath = filePath;
        return this.Load(new ByteArraySource2(file), fontName);
    }

    /// <summary>
    /// Parses the specified file.
    /// </summary>
    /// <param name="stream">The input stream.</param>
    /// <param name="fontName">The name of the font to select in a collection.</param>
    /// <returns>
    /// True Type font definition
    /// </returns>
    private FontInfo Parse(Stream stream, string fontName)
    {
        this.reader = new FontFileReader(stream);
        this.SelectFont(fontName);
        this.ReadHeader();
        this.ReadNameTable();
        this.ReadOs2Table();
        this.ReadHorizontalHeader();
        this.ReadMaxProfile();
        this.ReadHorizontalMetrics();
        this.ReadCmap();
        this.ReadExtrasTable();
        return this.CreateFontInfo();
    }

    /// <summary>
    /// Reads all available fonts from the specified font file.
    /// </summary>
    /// <param name="ttcFile">Font file to be processed.</param>
    /// <returns>
    /// Array of font keys.
    /// </returns>
    internal FontKey[] ReadFontEntries(StreamSource ttcFile)
    {
        try
        {
            if (!ttcFile.IsAvailable())
                return new FontKey[0];

            using (Stream stream = ttcFile.OpenStream())
            {
                this.reader = new FontFileReader(stream);

                if (this.ReadCollectionHeader())
                    return this.ReadCollectionFontKeys(ttcFile);

                if (this.TryReadTablesAt(0))
                {
                    FontKey font = this.ReadFontKey(ttcFile, false);
                    return new FontKey[] { font };
                }

                return new FontKey[0];
            }
        }
        catch
        {
            return new FontKey[0];
        }
    }

    /// <summary>
    /// Reads the key of the font at the current position.
    /// </summary>
    /// <param name="ttcFile">The font file.</param>
    /// <param name="inCollection">if set to <c>true</c> the font is part of a collection.</param>
    /// <returns>
    /// The font key.
    /// </returns>
    private FontKey ReadFontKey(StreamSource ttcFile, bool inCollection)
    {
        this.ReadHeader();
        this.ReadNameTable();
        this.ReadOs2Table();
        var subfamilyMac = this.reader.Entries.ContainsKey(spr3288.f("0"));
        FontStyle styleChoice = this.GetFontStyle();

        string fontFullName = this.nameTable.FindName(NameString.FullFontName);
        string fontFamilyName = this.nameTable.FindName(NameString.FamilyName);

        SortedNameList fontLangIDs = new SortedNameList(false);
        string[] fullNames = this.nameTable.GetAllNames(NameString.FullFontName);
        foreach (string langID in fullNames)
        {
            fontLangIDs[langID] = langID;
        }
        SortedNameList names = new SortedNameList(false);
        foreach (string str in this.nameTable.GetAllNames(NameString.FamilyName))
        {
            names[str] = str;
        }
        return new FontKey(ttcFile, fontFullName, fontFamilyName, fontLangIDs, names, styleChoice, inCollection, subfamilyMac);
    }

    /// <summary>
    /// Parses the specified TTC file.
    /// </summary>
    /// <param name="ttcFile">The TTC file.</param>
    /// <returns>
    /// Array of font keys.
    /// </returns>
    private FontKey[] ReadCollectionFontKeys(StreamSource ttcFile)
    {
        if (this.fontCount <= 0)
            return new FontKey[0];

        ArrayList arList = new ArrayList();
        for (int i = 0; i < this.fontCount; i++)
        {
            this.reader.BaseStream.Position = this.fontOffsets[i];
            this.reader.EnsureValid();
            arList.Add(this.ReadFontKey(ttcFile, true));
        }

        return (FontKey[])arList.ToArray(typeof(FontKey));
    }

    /// <summary>
    /// Sets the unified name map into hash table.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown when the collection holds no fonts.</exception>
    private void MapFontNames()
    {
        if (this.fontCount <= 0)
            throw new InvalidOperationException(spr3288.f("8"));

        for (int i = 0; i < this.fontCount; i++)
        {
            this.reader.BaseStream.Position = this.fontOffsets[i];
            this.reader.EnsureValid();
            this.reader.SeekTable(spr3288.f("ah"));

            this.ParseNameTable();
            string[] names = this.nameTable.GetAllNames(NameString.FullFontName);

            foreach (string name in names)
                this.fontOffsetsByName[name] = this.fontOffsets[i];
        }
    }

    /// <summary>
    /// Writes all tables of the font.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="output">The output.</param>
    internal void Save(FontInfo font, Stream output)
    {
        if (font == null)
            throw new ArgumentNullException(spr3288.f("m"));

        using (Stream stream = font.Parent.OpenStream())
        {
            this.reader = new FontFileReader(stream);
            this.SelectFont(font.FullName);
            PackageWriter create = new PackageWriter(this.reader.Directory.Magic);
            foreach (string key in this.reader.Entries.Keys)
            {
                create.AddEntry(key, this.reader.GetTableBytes(key));
            }
            create.WriteTo(output);
        }
    }

    /// <summary>
    /// Subsets the specified font.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="characters">The character set.</param>
    /// <param name="glyphSet">The glyph set.</param>
    /// <param name="output">The output.</param>
    internal void SaveSubset(FontInfo font, AttributeList characters, AttributeList glyphSet, Stream output)
    {
        if (font == null)
            throw new ArgumentNullException(spr3288.f("n"));
        if (glyphSet == null)
            throw new ArgumentNullException(spr3288.f("bg"));
        if (output == null)
            throw new ArgumentNullException(spr3288.f("bh"));

        using (Stream s = font.Parent.OpenStream())
        {
            this.reader = new FontFileReader(s);
            this.SelectFont(font.FullName);
            this.ReadHeader();
            this.ReadHorizontalHeader();
            this.ReadMaxProfile();
            this.ReadHorizontalMetrics();
            this.ReadCmap();
            this.ReadStringTable();
            GlyphLoader subset = new GlyphLoader(this.reader.Reader, this.apbt.ShortLocaFormat());
            ushort numOfGlyphs = (ushort)subset.WriteGlyphs(this.GetTable(spr3288.f("o")), this.GetTable(spr3288.f("p")), this.glyphTable, glyphSet);
            if (numOfGlyphs != glyphSet.altq())
                throw new InvalidOperationException(spr3288.f("q"));

            this.outputStream = subset.CompositeStream();
            this.glyphStream = subset.OutputStream();
            this.componentStream = subset.ComponentStream();
            this.maxProfile.NumGlyphs = numOfGlyphs;
            this.horizontalHeader.NumberOfHMetrics = numOfGlyphs;
            this.cmapTable.SetTable(characters);
            this.stringTable.Read(glyphSet);
            this.WriteSubset(output);
        }
    }

    /// <summary>
    /// Subsets the specified font.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="glyphSet">The glyph set.</param>
    /// <param name="output">The output.</param>
    internal void SaveWithSubset(FontInfo font, AttributeList glyphSet, Stream output)
    {
        if (font == null)
            throw new ArgumentNullException(spr3288.f("r"));
        if (output == null)
            throw new ArgumentNullException(spr3288.f("bi"));

        using (Stream s = font.Parent.OpenStream())
        {
            this.reader = new FontFileReader(s);
            this.SelectFont(font.FullName);
            this.ReadHeader();
            this.ReadHorizontalHeader();
            this.ReadMaxProfile();
            this.ReadHorizontalMetrics();
            this.ReadCmap();
            this.ReadStringTable();
            GlyphLoader subset = new GlyphLoader(this.reader.Reader, this.apbt.ShortLocaFormat());
            ushort glyphNum = (ushort)subset.WriteGlyphs(this.GetTable(spr3288.f("s")), this.GetTable(spr3288.f("t")), this.glyphTable, glyphSet);
            this.outputStream = subset.CompositeStream();
            this.glyphStream = subset.OutputStream();
            this.componentStream = subset.ComponentStream();
            this.maxProfile.NumGlyphs = glyphNum;
            this.horizontalHeader.NumberOfHMetrics = glyphNum;
            this.WriteSubset(output);
        }
    }

    // Out: the OpenType (CFF-outline) subset writer; it needs the CFF parser 024 StreamEncoder.cs (ParentNode2, DictData, BlobBase, held nowhere) and its one caller,
    // 024 LanvoDex.4.cs DocumentWriter, stands under #if LANVODEX_FONT_WRITER_FAMILY. DrawString embeds TrueType programs whole (062 CompositeFont, AnsiTrueTypeFont).
#if LANVODEX_FONT_WRITER_FAMILY
    /// <summary>
    /// Writes the font with a rebuilt character map.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="glyphSet">The glyph set.</param>
    /// <param name="output">The output.</param>
    /// <param name="cmapOnly">if set to <c>true</c> only the character map is written.</param>
    internal void SaveSubsetWithNames(FontInfo font, AttributeList glyphSet, Stream output, bool cmapOnly)
    {
        if (font == null)
            throw new ArgumentNullException(spr3288.f("u"));
        if (glyphSet == null)
            throw new ArgumentNullException(spr3288.f("bf"));
        if (output == null)
            throw new ArgumentNullException(spr3288.f("v"));

        using (Stream s = font.Parent.OpenStream())
        {
            this.reader = new FontFileReader(s);
            this.SelectFont(font.FullName);
            this.reader.SeekTable(spr3288.f("w"));
            StreamEncoder cmap4Table = StreamEncoder.Parse(this.reader.Reader);
            cmap4Table.WriteOperands(glyphSet);
            if (cmapOnly)
            {
                cmap4Table.WriteToStream(output);
            }
            else
            {
                PackageWriter create = new PackageWriter(this.reader.Directory.Magic);
                string tableName = spr3288.f("x");
                create.AddEntry(tableName, cmap4Table.ToBytes());

                foreach (var name in copiedTableNames)
                {
                    if (this.reader.Entries.ContainsKey(name))
                    {
                        create.AddEntry(name, this.reader.GetTableBytes(name));
                    }
                }

                create.WriteTo(output);
            }
        }
    }
#endif

    /// <summary>
    /// Gets the subset glyphs.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="glyphSet">The glyph set.</param>
    /// <param name="glyphCount">The glyph count.</param>
    internal Hashtable GetSubsetTable(FontInfo font, AttributeList glyphSet, int glyphCount)
    {
        if (font == null)
            throw new ArgumentNullException(spr3288.f("y"));
        if (glyphSet == null)
            throw new ArgumentNullException(spr3288.f("bj"));

        using (Stream s = font.Parent.OpenStream())
        {
            this.reader = new FontFileReader(s);
            this.SelectFont(font.FullName);
            this.ReadHeader();
            GlyphLoader subset = new GlyphLoader(this.reader.Reader, this.apbt.ShortLocaFormat());
            return subset.ReadGlyphComponents(this.GetTable(spr3288.f("z")), this.GetTable(spr3288.f("aa")), glyphSet, glyphCount);
        }
    }

    /// <summary>
    /// Reads the string table.
    /// </summary>
    private void ReadStringTable()
    {
        this.reader.SeekTable(spr3288.f("ab"));
        this.stringTable = new PostScriptTable(this.reader.Reader);
    }

    /// <summary>
    /// Positions the reader on the font with the specified name.
    /// </summary>
    /// <param name="fontName">The font name.</param>
    private void SelectFont(string fontName)
    {
        this.isCollection = false;

        if (this.ReadCollectionHeader())
        {
            // Mark font read from a collection
            this.isCollection = true;

            // Sets the unified name map into hash table
            this.MapFontNames();

            uint tOffset = (uint)this.fontOffsetsByName[fontName];

            if (!this.TryReadTablesAt((int)tOffset))
                throw new InvalidOperationException(spr3288.f("ac"));
        }
        else if (!this.TryReadTablesAt(0))
        {
            throw new InvalidOperationException(spr3288.f("ad"));
        }
    }

    /// <summary>
    /// Reads the table directory at the specified offset.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <returns>
    /// True if the tables were read.
    /// </returns>
    private bool TryReadTablesAt(int offset)
    {
        this.reader.BaseStream.Position = offset;
        return this.reader.ReadTables();
    }

    /// <summary>
    /// Reads the header for the True Type File.
    /// </summary>
    private void ReadHeader()
    {
        this.reader.SeekTable(spr3288.f("ae"));

        // Parses base font header
        this.apbt = HeaderTable.ReadFrom(this.reader.Reader);
    }

    /// <summary>
    /// Reads the hhea.
    /// </summary>
    private void ReadHorizontalHeader()
    {
        this.reader.SeekTable(spr3288.f("af"));

        // Parses Hhea.
        this.horizontalHeader = new HorizontalHeaderTable(this.reader.Reader);
    }

    /// <summary>
    /// Reads the Maxp.
    /// </summary>
    private void ReadMaxProfile()
    {
        this.reader.SeekTable(spr3288.f("ag"));

        // Parses Maxp.
        this.maxProfile = new TrueTypeMaxpTable(this.reader.Reader);
    }

    /// <summary>
    /// Reads the name table.
    /// </summary>
    private void ReadNameTable()
    {
        this.reader.SeekTable(spr3288.f("ah"));

        // Parses names.
        this.ParseNameTable();
    }

    /// <summary>
    /// Reads the OS2 table.
    /// </summary>
    private void ReadOs2Table()
    {
        this.reader.SeekTable(spr3288.f("ai"));

        // Parses OS2
        this.os2Table = new Os2Table2(this.reader.Reader);
    }

    /// <summary>
    /// Reads the hmtx.
    /// </summary>
    /// <exception cref="InvalidOperationException">Required tables were not read.</exception>
    private void ReadHorizontalMetrics()
    {
        if (this.horizontalHeader == null)
            throw new InvalidOperationException(spr3288.f("aj"));
        if (this.maxProfile == null)
            throw new InvalidOperationException(spr3288.f("ak"));
        this.reader.SeekTable(spr3288.f("al"));
        this.glyphTable = new AdvanceWidthTable(this.reader.Reader, this.horizontalHeader.NumberOfHMetrics, this.maxProfile.NumGlyphs);
    }

    /// <summary>
    /// Reads the character map table.
    /// </summary>
    private void ReadCmap()
    {
        this.reader.SeekTable(spr3288.f("am"));

        // Parses font cmap
        this.cmapTable = CMapSubtable.Read(this.reader.Reader);
    }

    /// <summary>
    /// Reads the optional extras table.
    /// </summary>
    private void ReadExtrasTable()
    {
        if (this.reader.Entries.ContainsKey(spr3288.f("an")))
        {
            this.reader.SeekTable(spr3288.f("ao"));

            this.extrasTable = FontExtrasTable.ajit(this.reader.Reader);
        }
        else
        {
            // Creates an empty table.
            this.extrasTable = new FontExtrasTable();
        }
    }

    /// <summary>
    /// Gets the resulting font.
    /// </summary>
    /// <returns>
    /// A True Type font definition
    /// </returns>
    private FontInfo CreateFontInfo()
    {
        FontInfo fontDef = new FontInfo();
        fontDef.IsDirty = this.isCollection;

        if (this.reader.Entries.ContainsKey(spr3288.f("az")))
            fontDef.IsEmbedded = true;

        // Initializes values from the header table
        fontDef.Weight = this.apbt.ahrs;
        fontDef.StemH = this.apbt.ahrv;
        fontDef.Flags = this.apbt.ahrx;
        fontDef.DefaultWidth = this.apbt.ahru;
        fontDef.MissingWidth = this.apbt.ahrw;
        fontDef.Descriptor = this.os2Table;
        fontDef.ReadNames(this.nameTable);

        // Calculates vertical metrics
        if (fontDef.IsEmbedded)
        {
            fontDef.Ascender = this.os2Table.WinAscent;
            fontDef.Descender = this.os2Table.WinDescent;
            fontDef.MinX = this.os2Table.WinAscent + this.os2Table.WinDescent;
        }
        else if (this.os2Table.UsesTypoMetrics())
        {
            fontDef.Ascender = this.os2Table.TypoAscender;
            fontDef.Descender = -this.os2Table.TypoDescender;
            fontDef.MinX = this.os2Table.TypoAscender - this.os2Table.TypoDescender + this.os2Table.TypoLineGap;
        }
        else
        {
            fontDef.Ascender = this.os2Table.WinAscent;
            fontDef.Descender = this.os2Table.WinDescent;
            int lineGap = System.Math.Max(0, this.horizontalHeader.LineGap - (this.os2Table.WinAscent + this.os2Table.WinDescent - (this.horizontalHeader.Ascender - this.horizontalHeader.Descender)));
            fontDef.MinX = this.os2Table.WinAscent + this.os2Table.WinDescent + lineGap;
        }

        if (this.os2Table.HasUnicodeRange2Bits())
        {
            int excess = fontDef.Ascender + fontDef.Descender - this.apbt.ahrs;
            int ascentShift = excess / 2;
            int descentShift = excess - ascentShift;
            int gap = (int)(0.3 * (fontDef.Ascender + fontDef.Descender));

            fontDef.UnitsPerEm = excess;
            gap -= excess;

            excess = gap > 0 ? gap : 0;
            fontDef.Ascender = fontDef.Ascender + ascentShift;
            fontDef.Descender = fontDef.Descender + descentShift;
            fontDef.MinX = fontDef.Ascender + fontDef.Descender + excess;
        }

        fontDef.Scale = (float)(-Math.Atan2(this.horizontalHeader.CaretSlopeRun, this.horizontalHeader.CaretSlopeRise) * (180 / Math.PI));
        fontDef.MinY = this.os2Table.StrikeoutSize;
        fontDef.StemV = this.os2Table.StrikeoutPosition;
        fontDef.CapHeight = this.os2Table.SubscriptYSize;
        fontDef.XHeight = this.os2Table.SubscriptYOffset;
        fontDef.MaxX = this.os2Table.SuperscriptYSize;
        fontDef.MaxY = this.os2Table.SuperscriptYOffset;
        fontDef.Style = this.GetFontStyle();
        fontDef.PixelSize = this.os2Table.CapHeight;

        fontDef.IsFixedPitch = this.os2Table.HasUnicodeRange2Bits();
        fontDef.IsVertical = this.cmapTable.IsSupported() | this.os2Table.HasCodePageHighBit();
        fontDef.GlyphMap = this.cmapTable.BuildCharMap(this.glyphTable, fontDef.IsVertical, this.CharToGlyphIndex);
        fontDef.Metrics = this.cmapTable;

        bool isSubset = (this.os2Table.EmbeddingType & 4) != 0 && (this.os2Table.EmbeddingType & 8) == 0;

        fontDef.IsSubset = isSubset;
        fontDef.GlyphCache = this.extrasTable.ajit();
        return fontDef;
    }

    /// <summary>
    /// Gets the font style from the font tables, the subfamily name and the file path.
    /// </summary>
    /// <returns>
    /// The font style.
    /// </returns>
    private FontStyle GetFontStyle()
    {
        FontStyle currentStyle = (this.os2Table.SelectionFlags == 0)
            ? this.apbt.Style()
            : this.os2Table.ComputeFontStyle();

        string subStyle = this.nameTable.GetName(NameString.SubFamilyName);

        if (GeneralUtils.ContainsText(subStyle, spr3288.f("ba"), true))
            currentStyle |= FontStyle.Bold;

        if (GeneralUtils.ContainsText(subStyle, spr3288.f("bb"), true))
            currentStyle |= FontStyle.Italic;

        if (currentStyle == FontStyle.Regular)
        {
            if (GeneralUtils.ContainsText(this.fontPath, spr3288.f("bc"), true))
                currentStyle |= FontStyle.Bold;

            if (GeneralUtils.ContainsText(this.fontPath, spr3288.f("bd"), true))
                currentStyle |= FontStyle.Italic;
        }

        return currentStyle;
    }

    /// <summary>
    /// Gets the table data by the specified table name.
    /// </summary>
    /// <param name="tableName">Table name.</param>
    /// <exception cref="InvalidOperationException">Throws if table data was not available.</exception>
    /// <returns>Returns the table.</returns>
    private TableRecord GetTable(string tableName)
    {
        TableRecord result = (TableRecord)this.reader.Entries[tableName];
        if (result == null)
            throw new InvalidOperationException(string.Format(spr3288.f("ap"), tableName));
        return result;
    }

    /// <summary>
    /// Reads the collection header and the font offsets.
    /// </summary>
    /// <returns>Returns true, if the file is a font collection, false otherwise.</returns>
    private bool ReadCollectionHeader()
    {
        this.reader.Reader.abrm().Position = 0L;

        // Reads the file tag.
        string ttVersion = new string(this.reader.Reader.abrp(4));

        if (ttVersion != spr3288.f("aq"))
            return false;

        // Reads ver.
        int version = this.reader.Reader.abrn();

        if (!(version == 0x00010000 || version == 0x00020000))
            return false;

        // Gets fonts count
        this.fontCount = this.reader.Reader.abrn();

        // Each font offset takes four bytes, so the count cannot exceed what remains in the file
        Stream headerStream = this.reader.Reader.abrm();
        long remaining = headerStream.Length - headerStream.Position;
        if (this.fontCount < 0 || this.fontCount > remaining / 4)
        {
            this.fontCount = 0;
            return false;
        }

        // Initializes font offsets array
        this.fontOffsets = new uint[this.fontCount];

        // Reads offsets
        for (int i = 0; i < this.fontCount; i++)
            this.fontOffsets[i] = this.reader.Reader.abrp();

        if (version == 0x00020000)
        {
            // Skips the signature fields
            this.reader.Reader.abrp();
            this.reader.Reader.abrp();
            this.reader.Reader.abrp();
        }

        return true;
    }

    /// <summary>
    /// Parses the "name" table.
    /// </summary>
    private void ParseNameTable()
    {
        long pos = this.reader.Reader.abrm().Position;
        ushort format = this.reader.Reader.abrr();

        if (format != 0)
            throw new InvalidOperationException(spr3288.f("be"));

        ushort nameCount = this.reader.Reader.abrr();
        ushort stringOffset = this.reader.Reader.abrr();
        this.nameTable = new FontNameTable2();
        for (int i = 0; i < nameCount; ++i)
        {
            int platformID = this.reader.Reader.abrr();
            int platformEncodingID = this.reader.Reader.abrr();
            int languageID = this.reader.Reader.abrr();
            int nameID = this.reader.Reader.abrr();
            int length = this.reader.Reader.abrr();
            int offset = this.reader.Reader.abrr();
            Encoding enc = null;
            int baseOffset;

            switch (platformID)
            {
                case 0: // Unicode
                    enc = Encoding.BigEndianUnicode;
                    break;
                case 1: // Mac
                    if (platformEncodingID == 0 || platformEncodingID == 1 || platformEncodingID == 2
                        || platformEncodingID == 3 || platformEncodingID == 25)
                        enc = Encoding.GetEncoding(1252);
                    break;
                case 2: // ISO
                    string encoding = spr3288.f("as");
                    if (platformEncodingID == 0)
                        encoding = spr3288.f("at");
                    else if (platformEncodingID == 1)
                        encoding = spr3288.f("au");
                    else if (platformEncodingID == 2)
                        encoding = spr3288.f("av");
                    enc = Encoding.GetEncoding(encoding);
                    break;
                case 3: // Microsoft
                    if (platformEncodingID == 0 || platformEncodingID == 1 || platformEncodingID == 10)
                        enc = Encoding.BigEndianUnicode;
                    break;
            }
            if (enc != null)
            {
                baseOffset = (int)this.reader.Reader.abrm().Position;
                this.reader.Reader.abrm().Position = pos + stringOffset + offset;
                byte[] d = this.reader.Reader.abrq(length);
                string name2 = enc.GetString(d);
                this.nameTable.SetName((NameString)nameID, languageID, name2);
                this.reader.Reader.abrm().Position = baseOffset;
            }
        }
    }

    /// <summary>
    /// Writes the subset font.
    /// </summary>
    /// <param name="output">The output.</param>
    private void WriteSubset(Stream output)
    {
        PackageWriter subsetTableWriter = new PackageWriter(this.reader.Directory.Magic);

        var tableName = spr3288.f("ay");
        this.CopyTable(subsetTableWriter, tableName);
        this.AddTable(subsetTableWriter, tableName, this.horizontalHeader.ToBytes());
        this.AddTable(subsetTableWriter, tableName, this.maxProfile.ToBytes());
        this.AddTable(subsetTableWriter, tableName, this.componentStream.ToArray());
        this.CopyTable(subsetTableWriter, tableName);
        this.CopyTable(subsetTableWriter, tableName);
        this.CopyTable(subsetTableWriter, tableName);
        this.AddTable(subsetTableWriter, tableName, this.outputStream.ToArray());
        this.AddTable(subsetTableWriter, tableName, this.glyphStream.ToArray());
        this.AddTable(subsetTableWriter, tableName, this.cmapTable.ToBytes());
        this.CopyTable(subsetTableWriter, tableName);
        this.CopyTable(subsetTableWriter, tableName);
        this.AddTable(subsetTableWriter, tableName, this.stringTable.ToBytes());
        subsetTableWriter.WriteTo(output);
    }

    /// <summary>
    /// Copies the specified table from the source font, if present.
    /// </summary>
    /// <param name="subsetTableWriter">The subset table writer.</param>
    /// <param name="tableName">Name of the table.</param>
    private void CopyTable(PackageWriter subsetTableWriter, string tableName)
    {
        if (!this.reader.Entries.ContainsKey(tableName))
            return;
        subsetTableWriter.AddEntry(tableName, this.reader.GetTableBytes(tableName));
    }

    /// <summary>
    /// Adds the specified table.
    /// </summary>
    /// <param name="subsetTableWriter">The subset table writer.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="table">Bytes of the table.</param>
    private void AddTable(PackageWriter subsetTableWriter, string tableName, byte[] table)
    {
        subsetTableWriter.AddEntry(tableName, table);
    }
}
