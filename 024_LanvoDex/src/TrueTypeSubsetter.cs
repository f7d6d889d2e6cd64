/*
 * Reads a font file or font collection through a PdfDocumentReader and does one of several things
 * with it: summarises one face as a PartUri with metrics, widths, cmap and kerning; lists every
 * face; or writes out a font rebuilt from its tables, mostly reduced to a requested glyph set.
 * Each public entry point opens the source stream, puts a new fontReader over it and calls
 * SelectFont to position on the right face's table directory. It then runs Read* helpers that each
 * seek one table and parse it into a field, and disposes the stream in a finally block. The parsed
 * tables live in instance fields shared by those helpers, BuildFont and WriteFont, so the reads
 * must follow SelectFont and precede their consumers, and one instance can serve only one call at
 * a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal partial class TrueTypeSubsetter
{
    /// <summary>
    /// Tags that WriteEmbeddedFont copies unchanged next to the subset table when it builds a whole
    /// font; tags missing from the source are skipped there.
    /// </summary>
    private static readonly string[] copiedTableTags;

    /// <summary>
    /// Maps each full font name found in a collection to the offset of that face's table directory.
    /// IndexCollection fills it, and nothing in this class removes entries, so names accumulate
    /// across calls on the same instance.
    /// </summary>
    private readonly IDictionary collectionOffsets;

    /// <summary>
    /// Parsed by ReadCmap, reduced by ApplySubset in WriteSubsetFont, serialized by WriteFont and
    /// handed to the PartUri built by BuildFont.
    /// </summary>
    private CmapTable cmapTable;

    /// <summary>
    /// Horizontal header; its NumberOfHMetrics sizes the glyph metrics read and is overwritten with
    /// the subset glyph count before WriteFont serializes it.
    /// </summary>
    private PdfResourceInfo horizontalHeader;

    /// <summary>
    /// Advance widths and side bearings read by ReadGlyphMetrics; the glyph subsetter and the cmap
    /// width table both draw from it.
    /// </summary>
    private GlyphMetrics glyphMetrics;

    /// <summary>
    /// Set by SelectFont; true when the source starts with a collection header, and copied into the
    /// built PartUri.
    /// </summary>
    private bool isCollection;

    private KerningTable kerningTable;

    /// <summary>
    /// Its NumGlyphs bounds the glyph metrics read and is replaced by the subset glyph count before
    /// it is written back out.
    /// </summary>
    private MetricsRecord maxProfile;

    private Os2Table os2Table;

    private NameTable nameTable;

    /// <summary>
    /// The three streams below come from TrueTypeGlyphSubsetter after WriteFontTables and are only
    /// turned into table data inside WriteFont.
    /// </summary>
    private MemoryStream glyphStream;

    private MemoryStream offsetStream;

    private MemoryStream fontStream;

    /// <summary>
    /// Number of faces in a collection, read by IsFontCollection; fontOffsets then holds one
    /// directory offset per face.
    /// </summary>
    private int fontCount;

    private uint[] fontOffsets;

    /// <summary>
    /// Read by ReadAuxiliaryTable before subsetting; WriteSubsetFont filters it to the glyph set,
    /// while WriteSubsetFontSimple writes it back unfiltered.
    /// </summary>
    private AuxiliaryTable auxiliaryTable;

    /// <summary>
    /// Set only by SubsetBytesWithName and consulted by GetFontStyle as a last fallback; it
    /// persists for later calls on the same instance.
    /// </summary>
    private string styleName;

    /// <summary>
    /// Replaced at the start of every entry point; every seek and table read in this class goes
    /// through it.
    /// </summary>
    private PdfDocumentReader fontReader;

    internal FontOptions Options;

    /// <summary>
    /// Passed to the cmap width table builder in BuildFont together with the glyph metrics and the
    /// font's character set.
    /// </summary>
    internal Dictionary<char, int> GlyphIndexByChar;

    internal BigEndianReader BaseReader;

    private SortedList fontFiles;

    public TrueTypeSubsetter()
    {
        this.collectionOffsets = CollectionFactory.CreateDictionary();
    }

    /// <summary>
    /// Parses the chosen face into a PartUri and records where it came from, so the Write* methods
    /// can reopen the same source later through GetSource. The stream opened here is disposed even
    /// when parsing throws, and any exception from ReadFont propagates to the caller.
    /// </summary>
    public PartUri Subset(ContentItem2 source, string fontName)
    {
        Stream stream = source.OpenStream();
        PartUri font = null;
        PartUri result;
        try
        {
            font = this.ReadFont(stream, fontName);
            font.SetSource(source);
            result = font;
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return result;
    }

    public PartUri SubsetFile(string fileName, string fontName)
    {
        return this.Subset(new IFontFileReference(fileName), fontName);
    }

    public PartUri SubsetBytes(byte[] data, string fontName)
    {
        return this.Subset(new ByteData(data), fontName);
    }

    /// <summary>
    /// Stores the style name before parsing, so GetFontStyle can fall back to it when neither the
    /// font's tables nor its subfamily name yield bold or italic.
    /// </summary>
    public PartUri SubsetBytesWithName(byte[] data, string styleName, string fontName)
    {
        this.styleName = styleName;
        return this.Subset(new ByteData(data), fontName);
    }

    /// <summary>
    /// Order matters: SelectFont positions the reader on the face's directory, and ReadGlyphMetrics
    /// needs the horizontal header and maximum profile read just before it. BuildFont then combines
    /// everything read here.
    /// </summary>
    private PartUri ReadFont(Stream stream, string fontName)
    {
        this.fontReader = new PdfDocumentReader(stream);
        this.SelectFont(fontName);
        this.ReadHead();
        this.ReadNames();
        this.ReadOs2();
        this.ReadHorizontalHeader();
        this.ReadMaxProfile();
        this.ReadGlyphMetrics();
        this.ReadCmap();
        this.ReadKerning();
        return this.BuildFont();
    }

    /// <summary>
    /// Lists the faces in a source without building full font objects. A missing source, an
    /// unreadable directory or any exception while reading yields an empty array instead of an
    /// error.
    /// </summary>
    internal FontFaceInfo[] ReadFontCollection(ContentItem2 source)
    {
        Stream stream = null;
        FontFaceInfo[] result;
        try
        {
            if (!source.Exists())
            {
                return new FontFaceInfo[0];
            }
            stream = source.OpenStream();
            try
            {
                this.fontReader = new PdfDocumentReader(stream);
                // IsFontCollection also loads fontCount and fontOffsets, which ReadCollectionFaces
                // walks next.
                if (this.IsFontCollection())
                {
                    result = this.ReadCollectionFaces(source);
                }
                else if (!this.ReadTableDirectoryAt(0))
                {
                    result = new FontFaceInfo[0];
                }
                else
                {
                    // A plain font file gives exactly one face, flagged as not being part of a
                    // collection.
                    result = new FontFaceInfo[] { this.ReadFaceInfo(source, false) };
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
        catch (Exception)
        {
            // Any failure, including a corrupt collection header, is reported as a source with no
            // faces.
            result = new FontFaceInfo[0];
        }
        return result;
    }

    /// <summary>
    /// Reads only what a face listing needs: the head, name and OS/2 tables for style and names.
    /// The full name and family name are the primary entries, and the tables collect every variant
    /// the name table holds.
    /// </summary>
    private FontFaceInfo ReadFaceInfo(ContentItem2 source, bool inCollection)
    {
        this.ReadHead();
        this.ReadNames();
        this.ReadOs2();
        // The flag records whether the face's table directory contains one specific tag; only the
        // presence of that tag is checked, not its content.
        bool sideBySide = this.fontReader.GetTables().ContainsKey(StringResources.Get(32760u));
        System.Drawing.FontStyle style = this.GetFontStyle();
        string fullFontName = this.nameTable.GetName(NameString.FullFontName);
        string familyName = this.nameTable.GetName(NameString.FamilyName);
        PartTable fullNames = new PartTable(false);
        string[] array = this.nameTable.GetNames(NameString.FullFontName);
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            fullNames[text] = text;
        }
        PartTable familyNames = new PartTable(false);
        string[] array2 = this.nameTable.GetNames(NameString.FamilyName);
        for (int j = 0; j < array2.Length; j++)
        {
            string text2 = array2[j];
            familyNames[text2] = text2;
        }
        return new FontFaceInfo(source, fullFontName, familyName, fullNames, familyNames, style, inCollection, sideBySide);
    }

    /// <summary>
    /// Visits each face in stored order, seeking to its directory offset and re-reading the table
    /// directory, so every ReadFaceInfo call sees that face's own tables.
    /// </summary>
    private FontFaceInfo[] ReadCollectionFaces(ContentItem2 source)
    {
        if (this.fontCount <= 0)
        {
            return new FontFaceInfo[0];
        }
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < this.fontCount; i++)
        {
            this.fontReader.GetStream().Position = (long)((ulong)this.fontOffsets[i]);
            this.fontReader.ReadTableDirectory();
            arrayList.Add(this.ReadFaceInfo(source, true));
        }
        return (FontFaceInfo[])arrayList.ToArray(typeof(FontFaceInfo));
    }

    /// <summary>
    /// Builds the name-to-offset index that SelectFont uses to find a face in a collection. It
    /// reads only each face's name table and throws when the collection declares no faces.
    /// </summary>
    private void IndexCollection()
    {
        if (this.fontCount <= 0)
        {
            throw new InvalidOperationException(StringResources.Get(32730u));
        }
        for (int i = 0; i < this.fontCount; i++)
        {
            this.fontReader.GetStream().Position = (long)((ulong)this.fontOffsets[i]);
            this.fontReader.ReadTableDirectory();
            this.fontReader.SeekTable(StringResources.Get(32691u));
            this.ReadNameTable();
            string[] array = this.nameTable.GetNames(NameString.FullFontName);
            string[] array2 = array;
            for (int j = 0; j < array2.Length; j++)
            {
                string key = array2[j];
                // When two faces share a full name, the later face's offset overwrites the earlier
                // one, so the last face in the collection wins.
                this.collectionOffsets[key] = this.fontOffsets[i];
            }
        }
    }

    /// <summary>
    /// Rewrites the selected face as a standalone font with no glyph reduction. Every tag in its
    /// directory is added with the data ReadTableData returns, under the source's offset-table
    /// version, which extracts a single face from a collection.
    /// </summary>
    internal void WriteSubset(PartUri font, Stream output)
    {
        if (font == null)
        {
            throw new ArgumentNullException(StringResources.Get(32551u));
        }
        Stream stream = font.GetSource().OpenStream();
        try
        {
            this.fontReader = new PdfDocumentReader(stream);
            this.SelectFont(font.GetFontName());
            ResourceMap map = new ResourceMap(this.fontReader.GetOffsetTable().Version);
            foreach (string tag in this.fontReader.GetTables().Keys)
            {
                map.AddTable(tag, this.fontReader.ReadTableData(tag));
            }
            map.WriteTo(output);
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
    /// Writes a font limited to the given glyphs. The cmap is reduced separately to cmapGlyphs,
    /// which is not null-checked, so the character mapping can cover fewer glyphs than the outline
    /// data does.
    /// </summary>
    internal void WriteSubsetFont(PartUri font, RuleContainer cmapGlyphs, RuleContainer glyphs, Stream output)
    {
        if (font == null)
        {
            throw new ArgumentNullException(StringResources.Get(32507u));
        }
        if (output == null)
        {
            throw new ArgumentNullException(StringResources.Get(32507u));
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException(StringResources.Get(32507u));
        }
        Stream stream = font.GetSource().OpenStream();
        try
        {
            this.fontReader = new PdfDocumentReader(stream);
            this.SelectFont(font.GetFontName());
            this.ReadHead();
            this.ReadHorizontalHeader();
            this.ReadMaxProfile();
            this.ReadGlyphMetrics();
            this.ReadCmap();
            this.ReadAuxiliaryTable();
            TrueTypeGlyphSubsetter subsetter = new TrueTypeGlyphSubsetter(this.fontReader.GetReader(), this.headTable.GetLocaFormat());
            ushort glyphCount = (ushort)subsetter.WriteFontTables(this.GetTableEntry(StringResources.Get(32542u)), this.GetTableEntry(StringResources.Get(32480u)), this.glyphMetrics, glyphs);
            // The subsetter must emit exactly one glyph per requested entry; otherwise the header
            // counts set below would not match the data, so the call throws.
            if ((int)glyphCount != glyphs.GetCount())
            {
                throw new InvalidOperationException(StringResources.Get(32430u));
            }
            this.fontStream = subsetter.FontStream();
            this.glyphStream = subsetter.GlyphStream();
            this.offsetStream = subsetter.OffsetStream();
            // Both counts equal the subset size, so the output declares one full horizontal metric
            // per kept glyph. For example, a 40-glyph subset sets NumGlyphs and NumberOfHMetrics
            // to 40.
            this.maxProfile.NumGlyphs = glyphCount;
            this.horizontalHeader.NumberOfHMetrics = glyphCount;
            this.cmapTable.ApplySubset(cmapGlyphs);
            this.auxiliaryTable.ApplySubset(glyphs);
            this.WriteFont(output);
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
    /// Variant of WriteSubsetFont that skips the glyph-count check and leaves the cmap and
    /// auxiliary table unfiltered. glyphs is not null-checked here before it reaches the subsetter.
    /// </summary>
    internal void WriteSubsetFontSimple(PartUri font, RuleContainer glyphs, Stream output)
    {
        if (font == null)
        {
            throw new ArgumentNullException(StringResources.Get(32419u));
        }
        if (output == null)
        {
            throw new ArgumentNullException(StringResources.Get(32419u));
        }
        Stream stream = font.GetSource().OpenStream();
        try
        {
            this.fontReader = new PdfDocumentReader(stream);
            this.SelectFont(font.GetFontName());
            this.ReadHead();
            this.ReadHorizontalHeader();
            this.ReadMaxProfile();
            this.ReadGlyphMetrics();
            this.ReadCmap();
            this.ReadAuxiliaryTable();
            TrueTypeGlyphSubsetter subsetter = new TrueTypeGlyphSubsetter(this.fontReader.GetReader(), this.headTable.GetLocaFormat());
            ushort glyphCount = (ushort)subsetter.WriteFontTables(this.GetTableEntry(StringResources.Get(32456u)), this.GetTableEntry(StringResources.Get(32480u)), this.glyphMetrics, glyphs);
            this.fontStream = subsetter.FontStream();
            this.glyphStream = subsetter.GlyphStream();
            this.offsetStream = subsetter.OffsetStream();
            this.maxProfile.NumGlyphs = glyphCount;
            this.horizontalHeader.NumberOfHMetrics = glyphCount;
            this.WriteFont(output);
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
    /// Subsets a font whose glyph data is loaded into CffFont from one table of the source. The
    /// result is written either as that table's bytes alone or wrapped in a complete font.
    /// </summary>
    internal void WriteEmbeddedFont(PartUri font, RuleContainer glyphs, Stream output, bool writeRawTable)
    {
        if (font == null)
        {
            throw new ArgumentNullException(StringResources.Get(32374u));
        }
        if (output == null)
        {
            throw new ArgumentNullException(StringResources.Get(32374u));
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException(StringResources.Get(32374u));
        }
        Stream stream = font.GetSource().OpenStream();
        try
        {
            this.fontReader = new PdfDocumentReader(stream);
            this.SelectFont(font.GetFontName());
            this.fontReader.SeekTable(StringResources.Get(32436u));
            // CffFont.Load starts reading at the position SeekTable just set, so the seek must
            // come first.
            CffFont cff = CffFont.Load(this.fontReader.GetReader());
            cff.Subset(glyphs);
            if (writeRawTable)
            {
                cff.WriteTo(output);
            }
            else
            {
                ResourceMap map = new ResourceMap(this.fontReader.GetOffsetTable().Version);
                map.AddTable(StringResources.Get(32436u), cff.ToBytes());
                // Only tags actually present in the source are copied; absent ones are skipped
                // without error.
                string[] array = copiedTableTags;
                for (int i = 0; i < array.Length; i++)
                {
                    string text = array[i];
                    if (this.fontReader.GetTables().ContainsKey(text))
                    {
                        map.AddTable(text, this.fontReader.ReadTableData(text));
                    }
                }
                map.WriteTo(output);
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
    /// Opens the font only far enough to read the head table, because the subsetter needs its
    /// location format to find glyphs. It then returns the glyph collection CollectGlyphs builds
    /// for the requested glyphs and mode. The null checks sit inside the try, so they throw before
    /// any stream exists, and the finally block disposes nothing in that case.
    /// </summary>
    internal Hashtable CreateGlyphMap(PartUri font, RuleContainer glyphs, int mode)
    {
        Stream stream = null;
        Hashtable result;
        try
        {
            if (font == null)
            {
                throw new ArgumentNullException(StringResources.Get(32363u));
            }
            if (glyphs == null)
            {
                throw new ArgumentNullException(StringResources.Get(32363u));
            }
            stream = font.GetSource().OpenStream();
            this.fontReader = new PdfDocumentReader(stream);
            this.SelectFont(font.GetFontName());
            this.ReadHead();
            TrueTypeGlyphSubsetter subsetter = new TrueTypeGlyphSubsetter(this.fontReader.GetReader(), this.headTable.GetLocaFormat());
            result = subsetter.CollectGlyphs(this.GetTableEntry(StringResources.Get(32355u)), this.GetTableEntry(StringResources.Get(32480u)), glyphs, mode);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return result;
    }

    private void ReadAuxiliaryTable()
    {
        this.fontReader.SeekTable(StringResources.Get(32436u));
        this.auxiliaryTable = new AuxiliaryTable(this.fontReader.GetReader());
    }

    /// <summary>
    /// Leaves the reader positioned on a parsed table directory. For a single font that is the
    /// directory at offset 0; for a collection it is the face whose full name equals fontName,
    /// found through IndexCollection. An unreadable directory throws.
    /// </summary>
    private void SelectFont(string fontName)
    {
        this.isCollection = false;
        if (!this.IsFontCollection())
        {
            if (!this.ReadTableDirectoryAt(0))
            {
                throw new InvalidOperationException(StringResources.Get(32347u));
            }
            return;
        }
        this.isCollection = true;
        this.IndexCollection();
        // The stored offset is unsigned, and the cast to int for ReadTableDirectoryAt assumes the
        // face directory lies below 2 GB.
        uint position = (uint)this.collectionOffsets[fontName];
        if (!this.ReadTableDirectoryAt((int)position))
        {
            throw new InvalidOperationException(StringResources.Get(32347u));
        }
    }

    /// <summary>
    /// Returns false instead of throwing when no valid table directory starts at the given offset.
    /// </summary>
    private bool ReadTableDirectoryAt(int offset)
    {
        this.fontReader.GetStream().Position = (long)offset;
        return this.fontReader.TryReadTableDirectory();
    }

    private void ReadHead()
    {
        this.fontReader.SeekTable(StringResources.Get(32313u));
        this.headTable = EncodingParams.Read(this.fontReader.GetReader());
    }

    private void ReadHorizontalHeader()
    {
        this.fontReader.SeekTable(StringResources.Get(32319u));
        this.horizontalHeader = new PdfResourceInfo(this.fontReader.GetReader());
    }

    private void ReadMaxProfile()
    {
        this.fontReader.SeekTable(StringResources.Get(32686u));
        this.maxProfile = new MetricsRecord(this.fontReader.GetReader());
    }

    private void ReadNames()
    {
        this.fontReader.SeekTable(StringResources.Get(32308u));
        this.ReadNameTable();
    }

    private void ReadOs2()
    {
        this.fontReader.SeekTable(StringResources.Get(32693u));
        this.os2Table = new Os2Table(this.fontReader.GetReader());
    }

    /// <summary>
    /// The metrics table has no count of its own, so its entries can only be read after the
    /// horizontal header and maximum profile supply NumberOfHMetrics and NumGlyphs. Calling it
    /// before either is read throws.
    /// </summary>
    private void ReadGlyphMetrics()
    {
        if (this.maxProfile == null || this.horizontalHeader == null)
        {
            throw new InvalidOperationException(StringResources.Get(32410u));
        }
        this.fontReader.SeekTable(StringResources.Get(32689u));
        this.glyphMetrics = new GlyphMetrics(this.fontReader.GetReader(), this.horizontalHeader.NumberOfHMetrics, this.maxProfile.NumGlyphs);
    }

    private void ReadCmap()
    {
        this.fontReader.SeekTable(StringResources.Get(32677u));
        this.cmapTable = CmapTable.Read(this.fontReader.GetReader());
    }

    /// <summary>
    /// Kerning is optional: without the table an empty KerningTable is used, so BuildFont can
    /// always call GetPairs.
    /// </summary>
    private void ReadKerning()
    {
        if (this.fontReader.GetTables().ContainsKey(StringResources.Get(32668u)))
        {
            this.fontReader.SeekTable(StringResources.Get(32668u));
            this.kerningTable = KerningTable.Read(this.fontReader.GetReader());
            return;
        }
        this.kerningTable = new KerningTable();
    }

    /// <summary>
    /// Turns the parsed tables into a PartUri carrying bounding box, vertical metrics, style,
    /// flags, widths, cmap and kerning. It relies on ReadFont having filled every table field
    /// first.
    /// </summary>
    private PartUri BuildFont()
    {
        PartUri font = new PartUri();
        font.SetIsCollection(this.isCollection);
        if (this.fontReader.GetTables().ContainsKey(StringResources.Get(32161u)))
        {
            font.SetHasOptionalTable(true);
        }
        font.SetUnitsPerEm((int)this.headTable.UnitsPerEm);
        font.SetYMin((int)this.headTable.YMin);
        font.SetYMax((int)this.headTable.YMax);
        font.SetXMin((int)this.headTable.XMin);
        font.SetXMax((int)this.headTable.XMax);
        font.SetOs2Table(this.os2Table);
        font.SetNameTable(this.nameTable);
        // Ascent and descent are positive distances here, so the line height is their sum plus any
        // gap.
        if (font.UsesWindowsMetrics())
        {
            font.SetAscent((int)this.os2Table.WinAscent);
            font.SetDescent((int)this.os2Table.WinDescent);
            font.SetLineHeight(this.os2Table.WinAscent + this.os2Table.WinDescent);
        }
        else if (this.os2Table.UseTypoMetrics())
        {
            // The typographic descender is stored as a negative value and is negated. For example,
            // TypoAscender 1500, TypoDescender -500 and TypoLineGap 200 give ascent 1500, descent
            // 500 and line height 2200.
            font.SetAscent((int)this.os2Table.TypoAscender);
            font.SetDescent(-this.os2Table.TypoDescender);
            font.SetLineHeight(this.os2Table.TypoAscender - this.os2Table.TypoDescender + this.os2Table.TypoLineGap);
        }
        else
        {
            font.SetAscent((int)this.os2Table.WinAscent);
            font.SetDescent((int)this.os2Table.WinDescent);
            // Adds the horizontal header's line gap only where it exceeds the extra room the
            // Windows metrics already have over the header's ascender-descender span. For example,
            // WinAscent 1900 and WinDescent 500 (sum 2400) against Ascender 1854 and Descender
            // -434 (span 2288) leave 112 units extra; a LineGap of 67 minus 112 is negative, so
            // externalLeading is 0 and the line height is 2400.
            int externalLeading = Math.Max(0, this.horizontalHeader.LineGap - (this.os2Table.WinAscent + this.os2Table.WinDescent - (this.horizontalHeader.Ascender - this.horizontalHeader.Descender)));
            font.SetLineHeight(this.os2Table.WinAscent + this.os2Table.WinDescent + externalLeading);
        }
        if (this.os2Table.NeedsLineSpacingAdjustment())
        {
            // The gap is what ascent plus descent exceed the em by, split between ascent and
            // descent with any odd unit going to descent. For example, ascent 1800, descent 500
            // and 2048 units per em give a gap of 252, split 126 and 126.
            int lineGap = font.GetAscent() + font.GetDescent() - this.headTable.UnitsPerEm;
            int ascentPart = lineGap / 2;
            int descentPart = lineGap - ascentPart;
            // With the same numbers, the extra space starts at 30 percent of 2300, which is 690,
            // minus the gap of 252, leaving 438. The final result is ascent 1926, descent 626 and
            // line height 2990. A negative extra space is clamped to 0.
            int extraSpace = (int)(0.3 * (double)(font.GetAscent() + font.GetDescent()));
            font.SetLineGap(lineGap);
            extraSpace -= lineGap;
            if (extraSpace < 0)
            {
                extraSpace = 0;
            }
            font.SetAscent(font.GetAscent() + ascentPart);
            font.SetDescent(font.GetDescent() + descentPart);
            font.SetLineHeight(font.GetAscent() + font.GetDescent() + extraSpace);
        }
        // Converts the caret slope to degrees, negated. An upright caret (run 0) gives 0; rise 5
        // with run 1 gives about -11.3 degrees.
        font.SetItalicAngle((float)(-Math.Atan2((double)this.horizontalHeader.CaretSlopeRun, (double)this.horizontalHeader.CaretSlopeRise) * 180.0 / 3.1415926535897931));
        font.SetWeight((int)this.os2Table.WeightClass);
        font.SetAverageWidth((int)this.os2Table.AverageCharWidth);
        font.SetXHeight((int)this.os2Table.XHeight);
        font.SetCapHeight((int)this.os2Table.CapHeight);
        font.SetFirstChar((int)this.os2Table.FirstCharIndex);
        font.SetLastChar((int)this.os2Table.LastCharIndex);
        font.SetStyle(this.GetFontStyle());
        font.SetWidthClass((int)this.os2Table.WidthClass);
        font.SetAdjustedSpacing(this.os2Table.NeedsLineSpacingAdjustment());
        font.SetFlags(this.cmapTable.GetFlags() | this.os2Table.GetFlags());
        font.SetGlyphWidths(this.cmapTable.CreateWidthTable(this.glyphMetrics, font.GetCharacterSet(), this.GlyphIndexByChar));
        font.SetCmap(this.cmapTable);
        // In the OS/2 embedding bits, 4 permits preview-and-print embedding and 8 permits editable
        // embedding. The font is marked print-preview-only when the first is set without the
        // second.
        bool printPreviewOnly = (this.os2Table.FsType & 4) != 0 && (this.os2Table.FsType & 8) == 0;
        font.SetPrintPreviewOnly(printPreviewOnly);
        font.SetKerning(this.kerningTable.GetPairs());
        return font;
    }

    /// <summary>
    /// Takes the base style from the OS/2 selection flags, or from the head table's style when
    /// those flags are all zero. It then adds bold or italic when the subfamily name contains the
    /// matching words.
    /// </summary>
    private FontStyle GetFontStyle()
    {
        FontStyle fontStyle;
        if (this.os2Table.FsSelection == 0)
        {
            fontStyle = this.headTable.GetMacStyle();
        }
        else
        {
            fontStyle = this.os2Table.GetFontStyle();
        }
        string subFamilyName = this.nameTable.FindName(NameString.SubFamilyName);
        if (FontNameHelper.Contains(subFamilyName, StringResources.Get(32635u), true))
        {
            fontStyle |= FontStyle.Bold;
        }
        if (FontNameHelper.Contains(subFamilyName, StringResources.Get(32603u), true))
        {
            fontStyle |= FontStyle.Italic;
        }
        // The style name given to SubsetBytesWithName is checked only when every earlier source
        // left the style Regular.
        if (fontStyle == FontStyle.Regular)
        {
            if (FontNameHelper.Contains(this.styleName, StringResources.Get(32635u), true))
            {
                fontStyle |= FontStyle.Bold;
            }
            if (FontNameHelper.Contains(this.styleName, StringResources.Get(32603u), true))
            {
                fontStyle |= FontStyle.Italic;
            }
        }
        return fontStyle;
    }

    /// <summary>
    /// Looks up a directory entry by tag and throws with the tag in the message when the face lacks
    /// it, rather than returning null to the subsetter.
    /// </summary>
    private TableDirectoryEntry GetTableEntry(string tag)
    {
        TableDirectoryEntry entry = (TableDirectoryEntry)this.fontReader.GetTables()[tag];
        if (entry == null)
        {
            throw new InvalidOperationException(string.Format(StringResources.Get(32323u), tag));
        }
        return entry;
    }

    /// <summary>
    /// Rewinds to the start of the stream and checks for a collection header. On success it leaves
    /// fontCount and fontOffsets filled for IndexCollection and ReadCollectionFaces.
    /// </summary>
    private bool IsFontCollection()
    {
        this.fontReader.GetReader().GetBaseStream().Position = 0L;
        string tag = new string(this.fontReader.GetReader().ReadChars(4));
        if (tag != StringResources.Get(32313u))
        {
            return false;
        }
        // Only header versions 1.0 and 2.0 are accepted; in 16.16 fixed-point form those are 65536
        // and 131072.
        int version = this.fontReader.GetReader().ReadInt32();
        if (version != 65536 && version != 131072)
        {
            return false;
        }
        this.fontCount = this.fontReader.GetReader().ReadInt32();
        // Each offset takes 4 bytes, so a count above the remaining length divided by 4 cannot be
        // genuine. Such a count, or a negative one, throws before the offset array is allocated.
        long available = this.fontReader.GetReader().GetBaseStream().Length - this.fontReader.GetReader().GetBaseStream().Position;
        if (this.fontCount < 0 || (long)this.fontCount > available / 4L)
        {
            throw new InvalidDataException();
        }
        this.fontOffsets = new uint[this.fontCount];
        for (int i = 0; i < this.fontCount; i++)
        {
            this.fontOffsets[i] = this.fontReader.GetReader().ReadUInt32();
        }
        // A version 2.0 header carries three further 32-bit fields after the offsets; they are
        // read and discarded.
        if (version == 131072)
        {
            this.fontReader.GetReader().ReadUInt32();
            this.fontReader.GetReader().ReadUInt32();
            this.fontReader.GetReader().ReadUInt32();
        }
        return true;
    }

    /// <summary>
    /// Parses a format 0 name table from the current position and throws on any other format. Each
    /// record's string lives at table start plus the storage offset plus the record's own offset.
    /// </summary>
    private void ReadNameTable()
    {
        long tableStart = this.fontReader.GetReader().GetBaseStream().Position;
        ushort format = this.fontReader.GetReader().ReadUInt16();
        if (format != 0)
        {
            throw new InvalidOperationException(StringResources.Get(32291u));
        }
        ushort count = this.fontReader.GetReader().ReadUInt16();
        ushort stringOffset = this.fontReader.GetReader().ReadUInt16();
        this.nameTable = new NameTable();
        for (int i = 0; i < (int)count; i++)
        {
            int platformId = this.fontReader.GetReader().ReadUInt16();
            int encodingId = this.fontReader.GetReader().ReadUInt16();
            int languageId = this.fontReader.GetReader().ReadUInt16();
            int nameId = this.fontReader.GetReader().ReadUInt16();
            int length = this.fontReader.GetReader().ReadUInt16();
            int offset = this.fontReader.GetReader().ReadUInt16();
            System.Text.Encoding encoding = null;
            // Records whose platform and encoding have no decoder here keep encoding null and are
            // skipped.
            switch (platformId)
            {
                case 0:
                    encoding = System.Text.Encoding.BigEndianUnicode;
                    break;
                case 1:
                    // Platform 1 strings in encodings 0 to 3 or 25 are all decoded with code page
                    // 1252.
                    if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
                    {
                        encoding = System.Text.Encoding.GetEncoding(1252);
                    }
                    break;
                case 2:
                {
                    // Platform 2 picks an encoding name by encoding ID, with a default name for
                    // IDs other than 0, 1 and 2.
                    string name = StringResources.Get(32281u);
                    switch (encodingId)
                    {
                        case 0:
                            name = StringResources.Get(32302u);
                            break;
                        case 1:
                            name = StringResources.Get(32283u);
                            break;
                        case 2:
                            name = StringResources.Get(32288u);
                            break;
                    }
                    encoding = System.Text.Encoding.GetEncoding(name);
                    break;
                }
                case 3:
                    if (encodingId == 0 || encodingId == 1 || encodingId == 10)
                    {
                        encoding = System.Text.Encoding.BigEndianUnicode;
                    }
                    break;
            }
            if (encoding == null)
            {
                continue;
            }
            // Reading a string moves the stream away from the record list, so the current position
            // is saved and restored afterwards; that way the next loop pass reads the next record
            // header.
            int recordPosition = (int)this.fontReader.GetReader().GetBaseStream().Position;
            this.fontReader.GetReader().GetBaseStream().Position = tableStart + (long)stringOffset + (long)offset;
            byte[] bytes = this.fontReader.GetReader().ReadBytes(length);
            string valueString = encoding.GetString(bytes);
            this.nameTable.Add((NameString)nameId, languageId, valueString);
            this.fontReader.GetReader().GetBaseStream().Position = (long)recordPosition;
        }
    }

    /// <summary>
    /// Assembles the output font in a ResourceMap that uses the source's offset-table version. Some
    /// tables are copied unchanged from the source, and the rest come from the modified in-memory
    /// tables and the subsetter's streams.
    /// </summary>
    private void WriteFont(Stream output)
    {
        ResourceMap map = new ResourceMap(this.fontReader.GetOffsetTable().Version);
        this.CopyTable(map, StringResources.Get(32274u));
        this.SetTable(map, StringResources.Get(32308u), this.horizontalHeader.ToBytes());
        this.SetTable(map, StringResources.Get(32319u), this.maxProfile.ToBytes());
        this.SetTable(map, StringResources.Get(32319u), this.offsetStream.ToArray());
        this.CopyTable(map, StringResources.Get(32340u));
        this.CopyTable(map, StringResources.Get(32347u));
        this.CopyTable(map, StringResources.Get(32313u));
        this.SetTable(map, StringResources.Get(32313u), this.fontStream.ToArray());
        this.SetTable(map, StringResources.Get(32363u), this.glyphStream.ToArray());
        this.SetTable(map, StringResources.Get(32313u), this.cmapTable.ToBytes());
        this.CopyTable(map, StringResources.Get(32313u));
        this.CopyTable(map, StringResources.Get(32274u));
        this.SetTable(map, StringResources.Get(32274u), this.auxiliaryTable.ToBytes());
        map.WriteTo(output);
    }

    /// <summary>
    /// Copies a source table unchanged when the face has it; a missing tag adds nothing.
    /// </summary>
    private void CopyTable(ResourceMap map, string tag)
    {
        if (!this.fontReader.GetTables().ContainsKey(tag))
        {
            return;
        }
        map.AddTable(tag, this.fontReader.ReadTableData(tag));
    }

    /// <summary>
    /// Adds generated table data under the tag regardless of what the source contains.
    /// </summary>
    private void SetTable(ResourceMap map, string tag, byte[] data)
    {
        map.AddTable(tag, data);
    }

    /// <summary>
    /// Fills copiedTableTags once per type, before any instance method can use it.
    /// </summary>
    static TrueTypeSubsetter()
    {
        TrueTypeSubsetter.copiedTableTags = new string[]
        {
            StringResources.Get(32308u),
            StringResources.Get(32319u),
            StringResources.Get(32363u),
            StringResources.Get(32347u),
            StringResources.Get(32340u),
            StringResources.Get(32408u),
            StringResources.Get(32451u),
            StringResources.Get(32466u)
        };
    }
}
