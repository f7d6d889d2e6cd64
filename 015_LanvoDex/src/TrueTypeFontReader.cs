/*
 * Reads TrueType fonts and font collections through a CrossRefReader2, turns their tables into
 * FontDescriptor and FontRequest objects, and writes full or subset copies of a font. Each public
 * path first creates a new reader over a stream and calls ReadHeader, or ReadCollectionHeader, to
 * load the table directory of the wanted font. It then calls a fixed sequence of Read methods,
 * each of which seeks to one table entry and stores the parsed table in a field. Later steps
 * consume those fields: ReadOffsetTable needs the horizontal header and maxp table,
 * CreateDescriptor reads nearly all of them, and WriteFont builds a ResourceStore from copied and
 * rebuilt tables. All this state is overwritten on every call, so calls on one instance must not
 * overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

/// <summary>
/// Represents a TrueType font.
/// </summary>
internal partial class TrueTypeFontReader
{
    #region Fields

    internal StringTransform transform;

    /// <summary>
    /// Passed to cmapSubtable.BuildCharMap when CreateDescriptor builds the descriptor's character
    /// map.
    /// </summary>
    internal Dictionary<char, int> CharacterMap;

    /// <summary>
    /// Shared by all Read methods; each load, save or enumeration replaces it with a reader over
    /// its own stream.
    /// </summary>
    internal BigEndianReader3 dataReader;

    /// <summary>
    /// Maps each full font name in a collection to the byte offset of that font's table directory.
    /// ReadCollectionNames fills it and ReadHeader looks names up in it.
    /// </summary>
    private readonly System.Collections.IDictionary collectionOffsets;

    private CMapSubtable cmapSubtable;
    /// <summary>
    /// Supplies NumberOfHMetrics to OffsetTable2 and several metrics to CreateDescriptor; the
    /// subset writers overwrite NumberOfHMetrics before the header is serialized.
    /// </summary>
    private HeadTable horizontalHeader;
    private bool isCollection;
    private global::CharacterMap characterTable;
    private MaxpTable2 maxpTable;
    private FontHeader fontHeader;
    private NameTable2 nameTable;
    private MemoryStream glyphStream;
    private MemoryStream locaStream;
    private MemoryStream tableStream;
    /// <summary>
    /// Set by ReadCollectionHeader, and reset to 0 when the stored count cannot fit in the
    /// remaining bytes.
    /// </summary>
    private int fontCount;
    /// <summary>
    /// One directory offset per font in the collection, in header order; read by
    /// ReadCollectionNames and CreateCollectionRequests.
    /// </summary>
    private uint[] fontOffsets;
    private OffsetTable2 offsetTable;

    private SymbolTable symbolTable;
    /// <summary>
    /// Only the three-argument byte overload sets this. It stays set for later calls on the same
    /// instance, and GetFontStyle uses it only when the tables alone give a regular style.
    /// </summary>
    private string styleHint;
    private CrossRefReader2 reader;

    private System.Collections.SortedList sortedTables;


    #endregion

    /// <summary>
    /// Creates a new TrueTypeFontReader.
    /// </summary>
    public TrueTypeFontReader()
    {
        // Built here once, so names gathered from one collection stay on the instance until later
        // reads overwrite their keys.
        collectionOffsets = CaseInsensitiveTables.CreateCaseInsensitiveTable();
    }

    /// <summary>
    /// Parses the font while the stream is open and records the source on the descriptor. The
    /// stream is disposed on return, so the save methods reopen the data through
    /// descriptor.Owner().
    /// </summary>
    public FontDescriptor Load(StreamSource source, string fontName)
    {
        using (Stream str = source.GetStream())
        {
            FontDescriptor doc = LoadFromStream(str, fontName);
            doc.SetSource(source);
            return doc;
        }
    }
    /// <summary>
    /// Loads a font descriptor from a font file.
    /// </summary>
    /// <param name="path">The path to the font on the disk.</param>
    /// <param name="fontName">The full name of the font within a collection.</param>
    public FontDescriptor Load(string path, string fontName)
    {
        return Load(new FileResource(path), fontName);
    }
    public FontDescriptor Load(byte[] data, string fontName)
    {
        return Load(new StreamContentSource(data), fontName);
    }
    /// <summary>
    /// The hint is stored before loading, so GetFontStyle can read it while CreateDescriptor runs.
    /// </summary>
    public FontDescriptor Load(byte[] data, string style, string fontName)
    {
        styleHint = style;
        return Load(new StreamContentSource(data), fontName);
    }

    /// <summary>
    /// Loads a font descriptor from a stream.
    /// </summary>
    /// <param name="font">The stream of the font.</param>
    /// <param name="fontName">The full name of the font within a collection.</param>
    private FontDescriptor LoadFromStream(System.IO.Stream font, string fontName)
    {
        // The order matters. ReadHeader loads the directory that every seek depends on,
        // ReadOffsetTable throws unless the horizontal header and maxp table are already read, and
        // CreateDescriptor reads every field set here.
        reader = new CrossRefReader2(font);
        ReadHeader(fontName);
        ReadHead();
        ReadNames();
        ReadFontHeader();
        ReadHorizontalHeader();
        ReadMaxp();
        ReadOffsetTable();
        ReadCMap();
        ReadCharacterTable();
        return CreateDescriptor();
    }

    /// <summary>
    /// Lists the faces in a file without building descriptors. An unavailable source, a non-font
    /// file or any exception while reading gives an empty array, never an error.
    /// </summary>
    internal FontRequest[] ReadFonts(StreamSource source)
    {
        try
        {
            if (source.IsAvailable())
            {
                using (Stream str = source.GetStream())
                {
                    reader = new CrossRefReader2(str);
                    // Besides detecting a collection, this fills fontCount and fontOffsets, which
                    // CreateCollectionRequests walks.
                    if (ReadCollectionHeader())
                    {
                        return CreateCollectionRequests(source);
                    }
                    // A single font has its table directory at offset 0; IsValidOffset also loads
                    // that directory for CreateRequest.
                    if (IsValidOffset(0))
                    {
                        return new[] { CreateRequest(source, false) };
                    }
                    return new FontRequest[0];
                }
            }
            return new FontRequest[0];
        }
        catch (Exception)
        {
            return new FontRequest[0];
        }
    }

    /// <summary>
    /// Reads only the tables needed to describe a face, taken from whichever directory the reader
    /// has loaded. The two name lists hold every localized variant keyed by itself, so duplicate
    /// names collapse into one entry.
    /// </summary>
    private FontRequest CreateRequest(StreamSource source, bool inCollection)
    {
        ReadHead();
        ReadNames();
        ReadFontHeader();
        // True only when the loaded directory has an entry under this key.
        bool isScalable = reader.Entries().ContainsKey(PdfNamedAction.b("", 5));
        FontStyle style = GetFontStyle();
        string fullName = nameTable.GetLocalizedName(NameString.FullFontName);
        string familyName = nameTable.GetLocalizedName(NameString.FamilyName);

        SortedListWithDefaults fullNames = new SortedListWithDefaults(false);
        foreach (var name in nameTable.GetAllNames(NameString.FullFontName))
        {
            fullNames[name] = name;
        }
        SortedListWithDefaults familyNames = new SortedListWithDefaults(false);
        foreach (var name in nameTable.GetAllNames(NameString.FamilyName))
        {
            familyNames[name] = name;
        }

        return new FontRequest(source, fullName, familyName, fullNames, familyNames, style, inCollection, isScalable);

    }

    /// <summary>
    /// For each offset it moves the stream to that font's directory, and EnsureLoaded reloads the
    /// entries before CreateRequest reads from them. A count of 0 gives an empty array.
    /// </summary>
    private FontRequest[] CreateCollectionRequests(StreamSource source)
    {
        System.Collections.ArrayList fonts = new System.Collections.ArrayList();
        if (fontCount > 0)
        {
            for (int k = 0; k < fontCount; ++k)
            {
                reader.BaseStream().Position = fontOffsets[k];
                reader.EnsureLoaded();
                fonts.Add(CreateRequest(source, true));
            }
            return (FontRequest[])fonts.ToArray(typeof(FontRequest));
        }
        return new FontRequest[0];
    }

    /// <summary>
    /// Fills collectionOffsets from every font's name table and throws when the collection holds no
    /// fonts. If two fonts share a full name, the later font's offset wins.
    /// </summary>
    private void ReadCollectionNames()
    {
        if (fontCount <= 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 5));
        }
        for (int ttcIndex = 0; ttcIndex < fontCount; ++ttcIndex)
        {
            reader.BaseStream().Position = fontOffsets[ttcIndex];
            reader.EnsureLoaded();
            // The seek is resolved against the directory that EnsureLoaded just loaded for this
            // font.
            reader.SeekToObject(PdfNamedAction.b("", 5));
            ReadNameTable();
            string[] fullNames = nameTable.GetAllNames(NameString.FullFontName);
            foreach (string fullName in fullNames)
            {
                collectionOffsets[fullName] = fontOffsets[ttcIndex];
            }
        }
    }

    /// <summary>
    /// Copies every table of the selected font unchanged into a new store with the same header
    /// version. For a collection, descriptor.FullName() picks the face through ReadHeader.
    /// </summary>
    internal void Save(FontDescriptor descriptor, System.IO.Stream output)
    {
        if (descriptor == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        using (var data = descriptor.Owner().GetStream())
        {
            reader = new CrossRefReader2(data);
            ReadHeader(descriptor.FullName());
            ResourceStore newFont = new ResourceStore(reader.Header().Version);

            foreach (string key in reader.Entries().Keys)
            {
                //Read each table.
                newFont.AddEntry(key, reader.ReadObjectData(key));
            }
            newFont.WriteTo(output);

        }
    }

    /// <summary>
    /// Writes a font that keeps only the glyphs in subset and whose character map becomes
    /// characters. Tables are read in the same order as in LoadFromStream, because ReadOffsetTable
    /// depends on the two tables read just before it.
    /// </summary>
    internal void SaveSubset(FontDescriptor descriptor, IntKeyedSortedList characters, IntKeyedSortedList subset, System.IO.Stream output)
    {
        if (descriptor == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (subset == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (output == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        using (var data = descriptor.Owner().GetStream())
        {
            //Read the font.
            reader = new CrossRefReader2(data);
            ReadHeader(descriptor.FullName());
            ReadHead();
            ReadHorizontalHeader();
            ReadMaxp();
            ReadOffsetTable();
            ReadCMap();
            ReadSymbolTable();
            //Get the subset font. 
            GlyphSubsetter subsetter = new GlyphSubsetter(reader.Source(), head.GetUsesShortOffsets());
            // Compile receives two table directory entries, the parsed offset table and the glyph
            // list, and returns the number of glyphs it emitted. Its three streams then hold the
            // rebuilt tables that WriteFont stores.
            ushort subsetIdx = (ushort)(subsetter.Compile(GetTable(PdfNamedAction.b("", 16)), GetTable(PdfNamedAction.b("", 16)), offsetTable, subset));
            // Every requested glyph must be emitted; for example, a subset of 12 that compiles to
            // 11 throws before anything is written.
            if (subsetIdx != subset.Count())
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 16));
            }
            tableStream = subsetter.TableStream();
            glyphStream = subsetter.GlyphStream();
            locaStream = subsetter.LocaStream();
            // The glyph count and the horizontal metrics count are both set to the compiled count,
            // so with 12 glyphs both become 12 and the rebuilt tables describe exactly the written
            // glyphs.
            maxpTable.NumGlyphs = subsetIdx;
            horizontalHeader.NumberOfHMetrics = subsetIdx;
            // Only this overload replaces the cmap and prepares the symbol table for the subset.
            cmapSubtable.SetTable(characters);
            symbolTable.Prepare(subset);
            WriteFont(output);
        }
    }

    /// <summary>
    /// Like the overload above, but it has no count check and writes the cmap and symbol table as
    /// they were read. They are still read here because WriteFont serializes them.
    /// </summary>
    internal void SaveSubset(FontDescriptor descriptor, IntKeyedSortedList subset, System.IO.Stream output)
    {
        if (descriptor == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        if (output == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        using (var data = descriptor.Owner().GetStream())
        {
            //Read the font.
            reader = new CrossRefReader2(data);
            ReadHeader(descriptor.FullName());
            ReadHead();
            ReadHorizontalHeader();
            ReadMaxp();
            ReadOffsetTable();
            ReadCMap();
            ReadSymbolTable();
            //Get the subset font. 
            GlyphSubsetter subsetter = new GlyphSubsetter(reader.Source(), head.GetUsesShortOffsets());
            ushort subsetIdx = (ushort)(subsetter.Compile(GetTable(PdfNamedAction.b("", 10)), GetTable(PdfNamedAction.b("", 10)), offsetTable, subset));
            tableStream = subsetter.TableStream();
            glyphStream = subsetter.GlyphStream();
            locaStream = subsetter.LocaStream();
            maxpTable.NumGlyphs = subsetIdx;
            horizontalHeader.NumberOfHMetrics = subsetIdx;
            WriteFont(output);
        }
    }

    /// <summary>
    /// Rebuilds one table through ActionParser for the given subset. When programOnly is true, only
    /// that rebuilt table goes to output; otherwise a new font holds it plus each listed table
    /// found in the source.
    /// </summary>
    internal void SaveSubsetWithNames(FontDescriptor descriptor, IntKeyedSortedList subset, System.IO.Stream output, bool programOnly)
    {
        if (descriptor == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        if (subset == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        if (output == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        using (var data = descriptor.Owner().GetStream())
        {
            reader = new CrossRefReader2(data);
            ReadHeader(descriptor.FullName());
            reader.SeekToObject(PdfNamedAction.b("", 15));
            ActionParser parser = ActionParser.Parse(reader.Source());
            parser.BuildArguments(subset);
            if (programOnly)
            {
                parser.WriteToStream(output);
                // Returns inside the using block, so the source stream is still disposed.
                return;
            }
            ResourceStore newFont = new ResourceStore(reader.Header().Version);
            newFont.AddEntry(PdfNamedAction.b("", 15), parser.ToBytes());
            // Names missing from the source directory are skipped instead of raising an error.
            foreach (string key in subsetTableNames)
            {
                //Read each table.
                if (reader.Entries().ContainsKey(key))
                {
                    newFont.AddEntry(key, reader.ReadObjectData(key));
                }
            }
            newFont.WriteTo(output);
        }
    }

    /// <summary>
    /// Returns the per-glyph entries that BuildGlyphEntries gives for the subset and count, and
    /// writes no font. Only the head table is read, because the subsetter needs just its offset
    /// format.
    /// </summary>
    internal Hashtable SubsetGlyphs(FontDescriptor descriptor, IntKeyedSortedList subset, int count)
    {
        if (descriptor == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (subset == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        using (var data = descriptor.Owner().GetStream())
        {
            //Read the font.
            reader = new CrossRefReader2(data);
            ReadHeader(descriptor.FullName());
            ReadHead();
            //Get the subset font. 
            GlyphSubsetter subsetter = new GlyphSubsetter(reader.Source(), head.GetUsesShortOffsets());
            var canvasGlyphDimensions = subsetter.BuildGlyphEntries(GetTable(PdfNamedAction.b("", 8)), GetTable(PdfNamedAction.b("", 8)), subset, count);
            return canvasGlyphDimensions;
        }
    }

    /// <summary>
    /// Reads the symbol table.
    /// </summary>
    private void ReadSymbolTable()
    {
        reader.SeekToObject(PdfNamedAction.b("", 7));
        symbolTable = new SymbolTable(reader.Source());
    }

    /// <summary>
    /// Reads the generic information from the font file.
    /// </summary>
    /// <param name="fontName">The full name of the font within a collection.</param>
    private void ReadHeader(string fontName)
    {
        // isCollection is reset on every call, so a descriptor created later reflects only this
        // file.
        isCollection = false;
        if (ReadCollectionHeader())
        {
            isCollection = true;
            // Every collection name is gathered before the lookup, because the requested font can
            // be any face in the file.
            ReadCollectionNames();
            // fontName must match a full name recorded by ReadCollectionNames; the stored value is
            // unboxed as uint.
            uint offset = (uint)collectionOffsets[fontName];
            // Besides validating, this loads the selected font's directory, which every later seek
            // uses.
            if (!IsValidOffset((int)offset))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 10));
            }
        }
        else if (!IsValidOffset(0))
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 10));
        }
    }

    /// <summary>
    /// Validates the font at the given position.
    /// </summary>
    /// <param name="pos">Position in the font.</param>
    /// <returns>Returns true if the font is valid.</returns>
    private bool IsValidOffset(int pos)
    {
        // Moves the stream to the directory and loads it; the entries stay loaded on the reader as
        // a side effect of the check.
        reader.BaseStream().Position = pos;
        if (reader.LoadEntries() == false)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Reads the font head table.
    /// </summary>
    private void ReadHead()
    {
        reader.SeekToObject(PdfNamedAction.b("", 0));
        // head supplies the units per em, the bounding box, a fallback style and the short-offset
        // flag used by the subsetter.
        head = HeadTable2.Read(reader.Source());
    }

    /// <summary>
    /// Reads the metrics header table.
    /// </summary>
    private void ReadHorizontalHeader()
    {
        reader.SeekToObject(PdfNamedAction.b("", 1));
        horizontalHeader = new HeadTable(reader.Source());
    }

    /// <summary>
    /// Reads the maxp table.
    /// </summary>
    private void ReadMaxp()
    {
        reader.SeekToObject(PdfNamedAction.b("", 0));
        maxpTable = new MaxpTable2(reader.Source());
    }

    /// <summary>
    /// Reads the font name table.
    /// </summary>
    private void ReadNames()
    {
        reader.SeekToObject(PdfNamedAction.b("", 5));
        ReadNameTable();
    }

    /// <summary>
    /// Reads the font header table.
    /// </summary>
    private void ReadFontHeader()
    {
        reader.SeekToObject(PdfNamedAction.b("", 12));
        fontHeader = new FontHeader(reader.Source());
    }

    /// <summary>
    /// Reads the offset table.
    /// </summary>
    private void ReadOffsetTable()
    {
        // OffsetTable2 is sized from NumberOfHMetrics and NumGlyphs, so both tables must already
        // be parsed.
        if (horizontalHeader == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        if (maxpTable == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        reader.SeekToObject(PdfNamedAction.b("", 12));
        offsetTable = new OffsetTable2(reader.Source(), horizontalHeader.NumberOfHMetrics, maxpTable.NumGlyphs);
    }

    /// <summary>
    /// Reads the character map subtable.
    /// </summary>
    private void ReadCMap()
    {
        reader.SeekToObject(PdfNamedAction.b("", 13));
        cmapSubtable = CMapSubtable.Read(reader.Source());
    }


    /// <summary>
    /// Reads the character table.
    /// </summary>
    private void ReadCharacterTable()
    {
        // This table is optional. Without it an empty CharacterMap is used, so CreateDescriptor
        // can still call Table().
        if (reader.Entries().ContainsKey(PdfNamedAction.b("", 11)))
        {
            reader.SeekToObject(PdfNamedAction.b("", 11));
            characterTable = global::CharacterMap.ReadTable(reader.Source());
        }
        else
        {
            characterTable = new global::CharacterMap();
        }
    }

    /// <summary>
    /// Creates the font descriptor from the tables read.
    /// </summary>
    /// <returns>The font descriptor.</returns>
    private FontDescriptor CreateDescriptor()
    {
        // Ascent, descent and line height come from one of three branches, and may then be
        // adjusted when the font header reports the long format.
        FontDescriptor descriptor = new FontDescriptor();
        descriptor.SetIsCollection(isCollection);
        if (reader.Entries().ContainsKey(PdfNamedAction.b("", 1)))
        {
            descriptor.SetHasVerticalMetrics(true);
        }
        descriptor.SetUnitsPerEm((int)head.UnitsPerEm);
        descriptor.SetBoundsBottom((int)head.YMin);
        descriptor.SetBoundsTop((int)head.YMax);
        descriptor.SetBoundsLeft((int)head.XMin);
        descriptor.SetBoundsRight((int)head.XMax);
        descriptor.SetFontHeader(fontHeader);
        descriptor.LoadNames(nameTable);
        // Embedded and proportional fonts share the same ascent and descent; fixed-pitch fonts use
        // the negated YMax as the descent.
        if (descriptor.IsEmbedded())
        {
            descriptor.SetAscent((int)fontHeader.MinRightBearing);
            descriptor.SetDescent((int)fontHeader.MaxExtent);
            descriptor.SetLineHeight(fontHeader.MinRightBearing + fontHeader.MaxExtent);
        }
        else if (fontHeader.IsFixedPitch())
        {
            descriptor.SetAscent((int)fontHeader.XMax);
            descriptor.SetDescent(-fontHeader.YMax);
            descriptor.SetLineHeight(fontHeader.XMax - fontHeader.YMax + fontHeader.MacStyle);
        }
        else
        {
            descriptor.SetAscent((int)fontHeader.MinRightBearing);
            descriptor.SetDescent((int)fontHeader.MaxExtent);
            // The gap is clamped at 0. For example, LowestRecPpem 1100, MinRightBearing 800,
            // MaxExtent 200, XMin 900 and MacStyle 0 give 1100 - (1000 - 900) = 1000, so the line
            // height is 2000.
            int lineGap = Math.Max(0, horizontalHeader.LowestRecPpem - (fontHeader.MinRightBearing + fontHeader.MaxExtent - (horizontalHeader.XMin - horizontalHeader.MacStyle)));
            descriptor.SetLineHeight(fontHeader.MinRightBearing + fontHeader.MaxExtent + lineGap);
        }
        if (fontHeader.IsLongFormat())
        {
            // The excess over units per em is split with truncating division. For example, ascent
            // 800, descent 300 and 1000 units give an excess of 100 and shares of 50 and 50. An
            // excess of 101 gives 50 and 51, and one of -101 gives -50 and -51.
            int excess = descriptor.Ascent() + descriptor.Descent() - head.UnitsPerEm;
            int ascentShare = excess / 2;
            int descentShare = excess - ascentShare;
            // Uses the unadjusted sum. In the example, (int)(0.3 * 1100) = 330 minus 100 leaves
            // 230, so the ascent becomes 850, the descent 350 and the line height 1200 + 230 =
            // 1430.
            int gap = (int)(0.3 * (descriptor.Ascent() + descriptor.Descent()));
            gap -= excess;
            excess = gap > 0 ? gap : 0;
            descriptor.SetAscent(descriptor.Ascent() + ascentShare);
            descriptor.SetDescent(descriptor.Descent() + descentShare);
            descriptor.SetLineHeight(descriptor.Ascent() + descriptor.Descent() + excess);
        }
        // Converts the horizontal header's YMax and XMax values into degrees and negates the
        // result; YMax 1 and XMax 1 give -45.
        descriptor.SetItalicAngle((float)(-Math.Atan2((double)horizontalHeader.YMax, (double)horizontalHeader.XMax) * 180d / Math.PI));
        descriptor.SetCaretOffset((int)fontHeader.CaretOffset);
        descriptor.SetSlopeRun((int)fontHeader.SlopeRun);
        descriptor.SetReserved4((int)fontHeader.Reserved4);
        descriptor.SetReserved3((int)fontHeader.Reserved3);
        descriptor.SetHorizontalMetricsCount((int)fontHeader.HorizontalMetricsCount);
        descriptor.SetReserved6((int)fontHeader.Reserved6);
        descriptor.SetStyle(GetFontStyle());
        descriptor.SetXMin((int)fontHeader.XMin);
        // The non-short-circuit | evaluates both checks every time.
        descriptor.SetIsSymbolic(cmapSubtable.IsSupported() | fontHeader.IsHighBitSet());
        descriptor.SetCharMap(cmapSubtable.BuildCharMap(offsetTable, descriptor.IsReadOnly(), CharacterMap));
        descriptor.SetCMapSubtable(cmapSubtable);
        // True only when the bit with value 4 is set and the bit with value 8 is clear: 4 or 6
        // give true, and 12 gives false.
        bool styleFlag = (fontHeader.UnitsPerEm & 4) != 0 && (fontHeader.UnitsPerEm & 8) == 0;
        descriptor.SetStyleFlag(styleFlag);
        descriptor.SetCharacterTable(characterTable.Table());
        return descriptor;
    }

    /// <summary>
    /// Determines the font's style.
    /// </summary>
    /// <returns>The font's style.</returns>
    private FontStyle GetFontStyle()
    {
        // The base style comes from head when the font header's Flags is 0, and from the font
        // header otherwise. Matches in the subfamily name can only add Bold or Italic, never
        // remove them.
        FontStyle fontStyle;
        if (fontHeader.Flags == 0)
        {
            fontStyle = head.GetStyle();
        }
        else
        {
            fontStyle = fontHeader.Style();
        }
        string subFamilyName = nameTable.GetName(NameString.SubFamilyName);
        if (DataUtilities.ContainsText(subFamilyName, PdfNamedAction.b("", 18), true))
            fontStyle |= FontStyle.Bold;
        if (DataUtilities.ContainsText(subFamilyName, PdfNamedAction.b("", 18), true))
            fontStyle |= FontStyle.Italic;
        // The hint is consulted only when neither the tables nor the subfamily name produced a
        // style.
        if (fontStyle == FontStyle.Regular)
        {
            if (DataUtilities.ContainsText(styleHint, PdfNamedAction.b("", 18), true))
                fontStyle |= FontStyle.Bold;
            if (DataUtilities.ContainsText(styleHint, PdfNamedAction.b("", 18), true))
                fontStyle |= FontStyle.Italic;
        }
        return fontStyle;
    }

    /// <summary>
    /// Gets the table directory entry.
    /// </summary>
    /// <param name="type">The table name.</param>
    /// <returns>The table directory entry.</returns>
    /// <exception cref="System.InvalidOperationException">If the requested table has not been loaded.</exception>
    private TableDirectoryEntry GetTable(string type)
    {
        // When the lookup gives null, the method throws an InvalidOperationException whose message
        // is formatted with the requested name; callers never receive null.
        TableDirectoryEntry rawData = (TableDirectoryEntry)reader.Entries()[type];
        if (rawData == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 10), type));
        }
        return rawData;
    }
    #region Read methods

    /// <summary>
    /// Reads the collection header, if the file is a font collection.
    /// </summary>
    /// <returns>True if the file is a font collection.</returns>
    private bool ReadCollectionHeader()
    {
        // Always rewinds to the start of the file, so it can run before or after other reads.
        reader.Source().BaseStream().Position = 0L;
        string tag = new string(reader.Source().ReadChars(4));
        if (tag != PdfNamedAction.b("", 19))
        {
            return false;
        }
        int version = reader.Source().ReadBigEndianInt32();
        // Only the two collection header versions, stored as 16.16 fixed values 65536 and 131072,
        // are accepted; any other value makes the file count as a single font.
        if (version != 65536 && version != 131072)
        {
            return false;
        }
        fontCount = reader.Source().ReadBigEndianInt32();
        Stream collectionStream = reader.Source().BaseStream();
        long remaining = collectionStream.Length - collectionStream.Position;
        // Each offset takes 4 bytes, so for example 3 fonts need 12 bytes after the count. A
        // negative or oversized count is rejected before any array is allocated.
        if (fontCount < 0 || (long)fontCount * 4L > remaining)
        {
            fontCount = 0;
            return false;
        }
        fontOffsets = new uint[fontCount];
        for (int i = 0; i < fontCount; ++i)
        {
            fontOffsets[i] = reader.Source().ReadBigEndianUInt32();
        }
        if (version == 131072)
        {
            // The three extra 32-bit fields of a version 2 header are read and discarded.
            reader.Source().ReadBigEndianUInt32();
            reader.Source().ReadBigEndianUInt32();
            reader.Source().ReadBigEndianUInt32();
        }
        return true;
    }

    /// <summary>
    /// Expects the stream at the start of the name table. Each string offset is relative to
    /// tableStart plus stringOffset: with tableStart 1000, stringOffset 30 and a record offset 8,
    /// the string starts at 1038.
    /// </summary>
    private void ReadNameTable()
    {
        //Header
        long tableStart = reader.Source().BaseStream().Position;
        ushort format = reader.Source().ReadBigEndianUInt16();
        if (format == 0) //Format Selector. Always 0.
        {
            ushort count = reader.Source().ReadBigEndianUInt16(); //Number of Name Records that follow.
            ushort stringOffset = reader.Source().ReadBigEndianUInt16(); //Offset to start of string storage.
            nameTable = new NameTable2();
            for (int i = 0; i < count; ++i)
            {
                //Read NameRecord (12 bytes)
                ushort platformID = reader.Source().ReadBigEndianUInt16(); //Platform ID.
                ushort platformSpecificID = reader.Source().ReadBigEndianUInt16(); //Platform-specific encoding ID.
                ushort languageID = reader.Source().ReadBigEndianUInt16(); //Language ID.
                ushort nameID = reader.Source().ReadBigEndianUInt16(); //Name ID.
                ushort length = reader.Source().ReadBigEndianUInt16(); //String length (in bytes).
                ushort offset = reader.Source().ReadBigEndianUInt16(); //String offset from start of storage area (in bytes).
                Encoding intEncoding = null;
                switch (platformID)
                {
                    case 0: //Unicode
                        intEncoding = Encoding.BigEndianUnicode;
                        break;
                    case 1: //Macintosh
                        switch (platformSpecificID)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 25:
                                // Listed Macintosh encodings are decoded with code page 1252.
                                // Other Macintosh encodings leave the encoding null, so those
                                // records are skipped.
                                intEncoding = Encoding.GetEncoding(1252);
                                break;
                            default:
                                break;
                        }
                        break;
                    case 2:
                        {
                            string encodingName = PdfNamedAction.b("", 8);
                            switch (platformSpecificID)
                            {
                                case 0:
                                    encodingName = PdfNamedAction.b("", 8);
                                    break;
                                case 1:
                                    encodingName = PdfNamedAction.b("", 8);
                                    break;
                                case 2:
                                    encodingName = PdfNamedAction.b("", 8);
                                    break;
                                default:
                                    break;
                            }
                            // Every platform 2 record gets an encoding, because encodingName
                            // always has a value before this call.
                            intEncoding = Encoding.GetEncoding(encodingName);
                        }
                        break;
                    case 3: //Windows
                        switch (platformSpecificID)
                        {
                            case 0: //Symbol
                            case 1: //UCS-2
                            case 10: //UCS-4
                                intEncoding = Encoding.BigEndianUnicode;
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                //Unrecognized platform or invalid encoding
                if (intEncoding != null)
                {
                    //Read String
                    long recordsStart = reader.Source().BaseStream().Position;
                    // Jumps to the string and, after decoding, returns to the next record in the
                    // directory.
                    reader.Source().BaseStream().Position = tableStart + stringOffset + offset;
                    byte[] content = reader.Source().ReadBytes(length);
                    string str = intEncoding.GetString(content);

                    nameTable.SetName((NameString)nameID, languageID, str);

                    reader.Source().BaseStream().Position = recordsStart;
                }
            }
        }
        else
        {
            // Only name table format 0 is read; any other format aborts the load.
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
    }

    /// <summary>
    /// Writes the font tables to the stream.
    /// </summary>
    /// <param name="output">The output stream.</param>
    private void WriteFont(System.IO.Stream output)
    {
        // Requires the fields set by a subset save: both header tables, the cmap, the symbol table
        // and the three subsetter streams. Copied tables are included only when present in the
        // source, while rebuilt ones are always added.
        ResourceStore store = new ResourceStore(reader.Header().Version);
        CopyTable(store, PdfNamedAction.b("", 10));
        AddTable(store, PdfNamedAction.b("", 10), horizontalHeader.ToByteArray());
        AddTable(store, PdfNamedAction.b("", 10), maxpTable.ToByteArray());
        AddTable(store, PdfNamedAction.b("", 10), locaStream.ToArray());
        CopyTable(store, PdfNamedAction.b("", 10));
        CopyTable(store, PdfNamedAction.b("", 10));
        CopyTable(store, PdfNamedAction.b("", 10));
        AddTable(store, PdfNamedAction.b("", 10), tableStream.ToArray());
        AddTable(store, PdfNamedAction.b("", 10), glyphStream.ToArray());
        AddTable(store, PdfNamedAction.b("", 10), cmapSubtable.ToByteArray());
        CopyTable(store, PdfNamedAction.b("", 10));
        CopyTable(store, PdfNamedAction.b("", 10));
        AddTable(store, PdfNamedAction.b("", 10), symbolTable.ToByteArray());
        store.WriteTo(output);
    }

    private void CopyTable(ResourceStore store, string name)
    {
        // Tables absent from the source are left out rather than written empty.
        if (reader.Entries().ContainsKey(name))
        {
            store.AddEntry(name, reader.ReadObjectData(name));
        }
    }

    private void AddTable(ResourceStore store, string name, byte[] data)
    {
        store.AddEntry(name, data);
    }

    #endregion

    /// <summary>
    /// The tables that SaveSubsetWithNames copies, when present, next to its rebuilt table.
    /// </summary>
    static readonly String[] subsetTableNames = {PdfNamedAction.b("", 15), PdfNamedAction.b("", 15),
                                         PdfNamedAction.b("", 15), PdfNamedAction.b("", 15),
                                         PdfNamedAction.b("", 15), PdfNamedAction.b("", 15),
                                         PdfNamedAction.b("", 15), PdfNamedAction.b("", 15) };

}
