/*
 * Reads fonts from a stream source, either a single font or a collection whose header lists
 * per-font offsets. It either builds an ActionContext holding metrics, style, char map and
 * kerning, or writes a new font stream from the font's entries. Loading goes through Load, which
 * opens the source, positions on the requested font with SelectFont, reads entries in a fixed
 * order into instance fields and turns them into a context in CreateContext. Save, the Write
 * methods and Subset later reopen the stream through the context's recorded source and select the
 * same font again by its full name. Every entry point replaces the reader and the table fields, so
 * the instance carries only the state of its latest call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

    internal class ActionStreamWriter
    {
        internal FontOptions Options;
        /// <summary>
        /// Entry names that WriteFiltered copies unchanged next to its rebuilt table; each is added
        /// only when the source font contains it.
        /// </summary>
        private static readonly string[] copiedTableNames = new string[8]
        {
            PdfNamedAction.DecodeString("ᝋ໌᠉௏๑ᜑ೏ฑ", 13),
            PdfNamedAction.DecodeString("ᝋ໌᠉௏๑ᜑ೏ฑ", 13),
            PdfNamedAction.DecodeString("ᝋ໌᠉௏๑ᜑ೏ฑ", 13),
            PdfNamedAction.DecodeString("ᝋུ᠌௛๔ᜎ೅", 13),
            PdfNamedAction.DecodeString("ᝋུ᠌௛๔ᜎ೅", 13),
            PdfNamedAction.DecodeString("᝗ུ᠌௛๔ᜎ೅", 13),
            PdfNamedAction.DecodeString("᝗ุ᠌௛๔ᜎ೅", 13),
            PdfNamedAction.DecodeString("᝗ุ᠌௛๔ᜎ೅", 13)
        };
        /// <summary>
        /// Maps each full font name found in a collection to the byte offset of that font;
        /// IndexCollection fills it and SelectFont reads it.
        /// </summary>
        private readonly IDictionary fontOffsets;
        private spr᩸ dataStream;
        private IResultSink headTable;
        private HorizontalHeaderTable horizontalHeader;
        private CharMapTable charMapTable;
        private bool isCollection;
        private PairMap kerningTable;
        private LocaTable2 locaTable;
        private Os2Table os2Table;
        private NameTable nameTable;
        /// <summary>
        /// Rebuilt streams from the subsetter, set in WriteWithGlyphs and WriteSubset and consumed
        /// only by WriteTables.
        /// </summary>
        private MemoryStream glyphStream;
        private MemoryStream locationStream;
        private MemoryStream metricsStream;
        /// <summary>
        /// Set by ReadCollectionHeader together with collectionOffsets: the number of fonts a
        /// collection lists and their offsets from the start of the stream.
        /// </summary>
        private int fontCount;
        private uint[] collectionOffsets;
        private NameIndexTable nameIndexTable;
        /// <summary>
        /// Style hint given to LoadBytesWithName. GetFontStyle consults it only when the font's own
        /// data yields Regular, and it stays set for later loads on this instance.
        /// </summary>
        private string styleName;
        private FontReader reader;
        /// <summary>
        /// Passed in with the char map and the read-only flag when CreateContext builds the
        /// context's char map; nothing in this class assigns it.
        /// </summary>
        internal Dictionary<char, int> charToGlyph;
        internal spr៏ subsetOptions;
        private SortedList sortedEntries;
        public ActionStreamWriter()
        {
            fontOffsets = DictionaryFactory.ᜀ();
        }
        /// <summary>
        /// Opens the source once, loads the named font and attaches the source to the context so
        /// later writes can reopen it. The stream is disposed even when loading throws.
        /// </summary>
        public ActionContext Load(SerializerBase source, string fontName)
        {
            Stream stream = source.OpenStream();
            try
            {
                ActionContext context = LoadStream(stream, fontName);
                context.Source(source);
                return context;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        public ActionContext LoadFile(string path, string fontName)
        {
            return Load(new spr᭫(path), fontName);
        }
        public ActionContext LoadBytes(byte[] data, string fontName)
        {
            return Load(new ByteArrayStreamSource(data), fontName);
        }
        public ActionContext LoadBytesWithName(byte[] data, string style, string fontName)
        {
            styleName = style;
            return Load(new ByteArrayStreamSource(data), fontName);
        }
        /// <summary>
        /// Order matters here: ReadMetrics needs the horizontal header and loca fields read just
        /// before it, and CreateContext reads every field filled here. For a single font fontName
        /// is ignored; for a collection it picks the member.
        /// </summary>
        private ActionContext LoadStream(Stream stream, string fontName)
        {
            reader = new FontReader(stream);
            SelectFont(fontName);
            ReadHeadTable();
            ReadNameTable();
            ReadOs2Table();
            ReadHorizontalHeader();
            ReadLocaTable();
            ReadMetrics();
            ReadDataStream();
            ReadKerning();
            return CreateContext();
        }
        /// <summary>
        /// Lists the fonts a source holds without building contexts: one descriptor per collection
        /// member, one for a single font. An empty source, a font that fails to load, or any
        /// exception while reading all yield an empty array.
        /// </summary>
        internal FontDescriptor3[] ReadFontRecords(SerializerBase source)
        {
            try
            {
                if (!source.HasData())
                {
                    return new FontDescriptor3[0];
                }
                Stream stream = source.OpenStream();
                try
                {
                    reader = new FontReader(stream);
                    if (ReadCollectionHeader())
                    {
                        return ReadCollectionDescriptors(source);
                    }
                    if (!TrySeekFont(0))
                    {
                        return new FontDescriptor3[0];
                    }
                    FontDescriptor3 descriptor = ReadDescriptor(source, false);
                    return new FontDescriptor3[1]
                    {
                        descriptor
                    };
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
                return new FontDescriptor3[0];
            }
        }
        /// <summary>
        /// Reads only the entries needed for style and names, starting from the reader's current
        /// font position. The last constructor argument records whether one particular entry is
        /// present. Full and family names from every language record are put into maps keyed by the
        /// name itself, so duplicates collapse to one entry.
        /// </summary>
        private FontDescriptor3 ReadDescriptor(SerializerBase source, bool inCollection)
        {
            ReadHeadTable();
            ReadNameTable();
            ReadOs2Table();
            bool flag = reader.Entries().ContainsKey(PdfNamedAction.DecodeString("ᝋ໌᠟ᠮ୐ᜒᩂቕ", 4));
            FontStyle fontStyle = GetFontStyle();
            string fullName = nameTable.ᜂ(NameString.FullFontName);
            string familyName = nameTable.ᜂ(NameString.FamilyName);
            sprិ fullNames = new sprិ(false);
            string[] fullNameArray = nameTable.ᜃ(NameString.FullFontName);
            foreach (string name in fullNameArray)
            {
                fullNames[name] = name;
            }
            sprិ familyNames = new sprិ(false);
            string[] familyNameArray = nameTable.ᜃ(NameString.FamilyName);
            foreach (string name in familyNameArray)
            {
                familyNames[name] = name;
            }
            return new FontDescriptor3(source, fullName, familyName, fullNames, familyNames, fontStyle, inCollection, flag);
        }
        /// <summary>
        /// Seeks each offset from the collection header in turn, calls Validate on the font there
        /// and reads its descriptor. With a font count of zero it returns an empty array.
        /// </summary>
        private FontDescriptor3[] ReadCollectionDescriptors(SerializerBase source)
        {
            if (fontCount > 0)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < fontCount; i++)
                {
                    reader.Stream().Position = collectionOffsets[i];
                    reader.Validate();
                    FontDescriptor3 value = ReadDescriptor(source, true);
                    arrayList.Add(value);
                }
                return (FontDescriptor3[])arrayList.ToArray(typeof(FontDescriptor3));
            }
            return new FontDescriptor3[0];
        }
        /// <summary>
        /// Visits each collection member and reads its name entry. Every full-font name in any
        /// language maps to that member's offset, so a name shared by two members ends up with the
        /// later offset. Throws when the header listed no fonts.
        /// </summary>
        private void IndexCollection()
        {
            if (fontCount <= 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠥུᜋೕฦ", 1));
            }
            for (int index = 0; index < fontCount; index++)
            {
                reader.Stream().Position = collectionOffsets[index];
                reader.Validate();
                reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌", 1));
                ParseNames();
                string[] names = nameTable.ᜃ(NameString.FullFontName);
                foreach (string key in names)
                {
                    fontOffsets[key] = collectionOffsets[index];
                }
            }
        }
        /// <summary>
        /// Writes the selected font back out unchanged: every entry of the reader is copied under
        /// its own key into a new writer built from the header value, then written to output.
        /// </summary>
        internal void Save(ActionContext context, Stream output)
        {
            if (context == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥุᜋ", 17));
            }
            Stream stream = context.Source().OpenStream();
            try
            {
                reader = new FontReader(stream);
                SelectFont(context.FullName());
                IPdfWriter writer = new IPdfWriter(reader.Header().ᜃ);
                foreach (string item in reader.Entries().Keys)
                {
                    writer.ᜀ(item, reader.ReadEntry(item));
                }
                writer.ᜀ(output);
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
        /// Rebuilds the font for the glyphs in glyphContext. The subsetter returns new metrics,
        /// glyph and location streams, and the count it returns must equal glyphContext.ᜆ();
        /// otherwise the method throws before anything is written. dataContext and glyphContext are
        /// then applied to the data stream and the name index table before WriteTables assembles
        /// the output.
        /// </summary>
        internal void WriteWithGlyphs(ActionContext context, HostContext dataContext, HostContext glyphContext, Stream output)
        {
            if (context == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥุᜋ", 7));
            }
            if (glyphContext == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌ೎", 7));
            }
            if (output == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌ೎", 7));
            }
            Stream stream = context.Source().OpenStream();
            try
            {
                reader = new FontReader(stream);
                SelectFont(context.FullName());
                ReadHeadTable();
                ReadHorizontalHeader();
                ReadLocaTable();
                ReadMetrics();
                ReadDataStream();
                ReadNameIndexTable();
                sprᯬ subsetter = new sprᯬ(reader.Source(), headTable.ᜀ());
                ushort glyphCount = (ushort)subsetter.ᜀ(GetEntry(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 7)), GetEntry(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 7)), charMapTable, glyphContext);
                if (glyphCount != glyphContext.ᜆ())
                {
                    throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠧ๐۝ᜓᩁ࠿", 7));
                }
                metricsStream = subsetter.ᜃ();
                glyphStream = subsetter.ᜂ();
                locationStream = subsetter.ᜄ();
                // The loca count and the metric count both take the new glyph count so the
                // rewritten tables agree with the rebuilt streams.
                locaTable.ᜍ = glyphCount;
                horizontalHeader.NumberOfHMetrics = glyphCount;
                dataStream.ᜀ(dataContext);
                nameIndexTable.Read(glyphContext);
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
        /// Same rebuild as WriteWithGlyphs, but the returned glyph count is not checked and the
        /// data stream and name index table are written as read.
        /// </summary>
        internal void WriteSubset(ActionContext context, HostContext glyphContext, Stream output)
        {
            if (context == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌ೦", 6));
            }
            if (output == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌ೎", 6));
            }
            Stream stream = context.Source().OpenStream();
            try
            {
                reader = new FontReader(stream);
                SelectFont(context.FullName());
                ReadHeadTable();
                ReadHorizontalHeader();
                ReadLocaTable();
                ReadMetrics();
                ReadDataStream();
                ReadNameIndexTable();
                sprᯬ subsetter = new sprᯬ(reader.Source(), headTable.ᜀ());
                ushort glyphCount = (ushort)subsetter.ᜀ(GetEntry(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 6)), GetEntry(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 6)), charMapTable, glyphContext);
                metricsStream = subsetter.ᜃ();
                glyphStream = subsetter.ᜂ();
                locationStream = subsetter.ᜄ();
                locaTable.ᜍ = glyphCount;
                horizontalHeader.NumberOfHMetrics = glyphCount;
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
        /// Rebuilds one entry for glyphContext. With tableOnly set, the rebuilt table alone goes to
        /// output; otherwise a new font stream holds the rebuilt table plus each entry from
        /// copiedTableNames that the source contains.
        /// </summary>
        internal void WriteFiltered(ActionContext context, HostContext glyphContext, Stream output, bool tableOnly)
        {
            if (context == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌᝎᠥุᜋ", 14));
            }
            if (glyphContext == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌᝎᠥ๑", 14));
            }
            if (output == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥั๖ᜀ", 14));
            }
            Stream stream = context.Source().OpenStream();
            try
            {
                reader = new FontReader(stream);
                SelectFont(context.FullName());
                reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌᝎ", 14));
                sprᬄ table = sprᬄ.ᜀ(reader.Source());
                table.ᜀ(glyphContext);
                if (!tableOnly)
                {
                    IPdfWriter writer = new IPdfWriter(reader.Header().ᜃ);
                    writer.ᜀ(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌᝎ", 14), table.ᜂ());
                    string[] names = copiedTableNames;
                    foreach (string text in names)
                    {
                        if (reader.Entries().ContainsKey(text))
                        {
                            writer.ᜀ(text, reader.ReadEntry(text));
                        }
                    }
                    writer.ᜀ(output);
                }
                else
                {
                    table.ᜀ(output);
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
        /// Runs only the subsetter against glyphContext with glyphLimit and returns its Hashtable.
        /// Nothing is written, and only the entry read by ReadHeadTable is parsed beforehand.
        /// </summary>
        internal Hashtable Subset(ActionContext context, HostContext glyphContext, int glyphLimit)
        {
            if (context == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌᝎᠥุᜋ", 14));
            }
            if (glyphContext == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("ᝋ໌ᠥัᜌᝎᠥ๑", 14));
            }
            Stream stream = context.Source().OpenStream();
            try
            {
                reader = new FontReader(stream);
                SelectFont(context.FullName());
                ReadHeadTable();
                sprᯬ subsetter = new sprᯬ(reader.Source(), headTable.ᜀ());
                return subsetter.ᜀ(GetEntry(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 14)), GetEntry(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 14)), glyphContext, glyphLimit);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        private void ReadNameIndexTable()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᡰᜍᝍᠢࠧℰᝦͰ", 18));
            nameIndexTable = new NameIndexTable(reader.Source());
        }
        /// <summary>
        /// Positions the reader on the wanted font and sets isCollection. A single font is loaded
        /// from offset 0 and fontName is ignored. For a collection, the header is parsed, every
        /// member is indexed by full name, and the reader moves to the offset stored for fontName.
        /// Throws when the font at the chosen offset fails to load.
        /// </summary>
        private void SelectFont(string fontName)
        {
            isCollection = false;
            if (!ReadCollectionHeader())
            {
                if (!TrySeekFont(0))
                {
                    throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚୒ᜎᜧベ₧ͰݧԞీڀᡧ࡞ﺠЦΞܧᰠέ", 11));
                }
                return;
            }
            isCollection = true;
            IndexCollection();
            uint offset = (uint)fontOffsets[fontName];
            if (!TrySeekFont((int)offset))
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚୒ᜎࡰᜱ", 11));
            }
        }
        private bool TrySeekFont(int offset)
        {
            reader.Stream().Position = offset;
            return reader.TryLoad();
        }
        private void ReadHeadTable()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠧ๐ۘ࠰Ͱ", 9));
            headTable = IResultSink.ᜀ(reader.Source());
        }
        private void ReadHorizontalHeader()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠢ๓", 3));
            horizontalHeader = new HorizontalHeaderTable(reader.Source());
        }
        private void ReadLocaTable()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠮᜄ᝱ᡬࠢ฿᝱", 11));
            locaTable = new LocaTable2(reader.Source());
        }
        private void ReadNameTable()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠮ᜚೏ไᜀ", 15));
            ParseNames();
        }
        private void ReadOs2Table()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠢୖ", 3));
            os2Table = new Os2Table(reader.Source());
        }
        /// <summary>
        /// Builds the char map from the entry it seeks, passing the metric count from the
        /// horizontal header and the count field of the loca table. Both must have been read first;
        /// a null field throws instead.
        /// </summary>
        private void ReadMetrics()
        {
            if (horizontalHeader == null)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠮ᜚೏ไᜀ≵ᜎ๝᝱ࠨ⭲ͰఄঽႧᜎᩦެ᠙๔օለᡧ࡞ﹱ", 14));
            }
            if (locaTable == null)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠮ᜚೏ไᜀ≴ᜎ๝᝱ࠨ⭲ͰఄঽႧᜎᩦެ ᜊຨ๕ᜅꩶ℞ͰControlFactory", 14));
            }
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠭᝰᜑࠫᄍथԮℰᜦπᠩ๖ᡪ஦ᔲЧⱚᜎᵠв", 14));
            charMapTable = new CharMapTable(reader.Source(), horizontalHeader.NumberOfHMetrics, locaTable.ᜍ);
        }
        private void ReadDataStream()
        {
            reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠳ᝖᜕ࠃᜂஶᜀ", 19));
            dataStream = spr᩸.ᜀ(reader.Source());
        }
        /// <summary>
        /// An absent entry yields an empty PairMap, so CreateContext can read kerningTable.Table()
        /// after LoadStream either way.
        /// </summary>
        private void ReadKerning()
        {
            if (reader.Entries().ContainsKey(PdfNamedAction.DecodeString("ᝋ໌ᠱ๔ᜓƑᜅᡗπᥩꢂ", 1)))
            {
                reader.SeekEntry(PdfNamedAction.DecodeString("ᝋ໌ᠱ๔ᜓƑᜅᡗπᥩꢂ", 1));
                kerningTable = PairMap.Read(reader.Source());
            }
            else
            {
                kerningTable = new PairMap();
            }
        }
        private ActionContext CreateContext()
        {
            ActionContext context = new ActionContext();
            // The collection flag from SelectFont is recorded through IsDirty, and IsSubset is set
            // only when the checked entry exists.
            context.IsDirty(isCollection);
            if (reader.Entries().ContainsKey(PdfNamedAction.DecodeString("ᝋ໌  ᝎ", 12)))
            {
                context.IsSubset(true);
            }
            context.TypoAscent((int)headTable.ᜋ);
            context.MinY((int)headTable.ᜎ);
            context.MaxX((int)headTable.ᜐ);
            context.MaxY((int)headTable.ᜍ);
            context.SlantAngle((int)headTable.ᜏ);
            context.Tables(os2Table);
            context.ReadNames(nameTable);
            // Ascender, descender and cap height come from one of three branches. When IsSubset
            // was set, they come from SubscriptXOffset and SubscriptYOffset, with their sum as cap
            // height. When HasTypoMetrics is true, they come from WidthClass and the negated
            // FsType, with cap height adding SubscriptXSize. Otherwise the first branch is used
            // plus a gap adjustment.
            if (context.IsSubset())
            {
                context.Ascender((int)os2Table.SubscriptXOffset);
                context.Descender((int)os2Table.SubscriptYOffset);
                context.CapHeight(os2Table.SubscriptXOffset + os2Table.SubscriptYOffset);
            }
            else if (os2Table.HasTypoMetrics())
            {
                context.Ascender((int)os2Table.WidthClass);
                context.Descender(-os2Table.FsType);
                context.CapHeight(os2Table.WidthClass - os2Table.FsType + os2Table.SubscriptXSize);
            }
            else
            {
                context.Ascender((int)os2Table.SubscriptXOffset);
                context.Descender((int)os2Table.SubscriptYOffset);
                // The gap is LineGap minus how far the summed pair exceeds Ascender minus
                // Descender, floored at zero. Example: offsets 800 and 200, Ascender 900,
                // Descender -200, LineGap 100 give 100 - (1000 - 1100) = 200, so cap height is
                // 1200.
                int val = Math.Max(0, horizontalHeader.LineGap - (os2Table.SubscriptXOffset + os2Table.SubscriptYOffset - (horizontalHeader.Ascender - horizontalHeader.Descender)));
                context.CapHeight(os2Table.SubscriptXOffset + os2Table.SubscriptYOffset + val);
            }
            // When HasReservedFlags is true, the excess of ascender plus descender over
            // headTable.ᜋ is stored with UnitsPerEm and split between the two, with the odd unit
            // going to the descender. Cap height gains 30% of the old sum minus that excess,
            // floored at zero. Example: 900 and 300 over 1000 give excess 200, so ascender becomes
            // 1000, descender 400, extra is 360 - 200 = 160, and cap height is 1560.
            if (os2Table.HasReservedFlags())
            {
                int num = context.Ascender() + context.Descender() - headTable.ᜋ;
                int num2 = num / 2;
                int num3 = num - num2;
                int num4 = (int)(0.3 * (context.Ascender() + context.Descender()));
                context.UnitsPerEm(num);
                num4 -= num;
                num = (num4 > 0) ? num4 : 0;
                context.Ascender(context.Ascender() + num2);
                context.Descender(context.Descender() + num3);
                context.CapHeight(context.Ascender() + context.Descender() + num);
            }
            // FontSize receives the caret angle in degrees as the negated atan2 of run over rise.
            // A run of 0 gives 0; run 1 with rise 1 gives -45.
            context.FontSize((float)(0.0 - Math.Atan2(horizontalHeader.CaretSlopeRun, horizontalHeader.CaretSlopeRise) * 180.0 / Math.PI));
            context.XHeight((int)os2Table.SuperscriptXOffset);
            context.MinX((int)os2Table.SuperscriptYSize);
            context.Flags((int)os2Table.FamilyClass);
            context.Leading((int)os2Table.StrikeoutPosition);
            context.StemWidth((int)os2Table.Reserved4);
            context.BoldWeight((int)os2Table.Reserved3);
            context.Style(GetFontStyle());
            context.Height((int)os2Table.AvgCharWidth);
            context.IsCached(os2Table.HasReservedFlags());
            // The data stream's flag and HasHighUnicodeBit are combined with a non-short-circuit
            // or; the result is then passed in when the char map is built.
            context.IsReadOnly(dataStream.ᜁ() | os2Table.HasHighUnicodeBit());
            context.CharMap(dataStream.ᜀ(charMapTable, context.IsReadOnly(), charToGlyph));
            context.DataStream(dataStream);
            // IsResolved needs the 4 bit set and the 8 bit clear in Version: 4 or 5 give true, 12
            // gives false.
            context.IsResolved((os2Table.Version & 4) != 0 && (os2Table.Version & 8) == 0);
            context.KerningPairs(kerningTable.Table());
            return context;
        }
        /// <summary>
        /// Starts from headTable.ᜁ() when os2Table.SelectionFlags is zero, else from
        /// os2Table.Style(). Bold and Italic are added when the check against the subfamily name
        /// passes for the matching decoded word. Only if the result is still Regular is styleName
        /// checked the same way, so the hint never overrides a style the font declares.
        /// </summary>
        private FontStyle GetFontStyle()
        {
            FontStyle fontStyle;
            if (os2Table.SelectionFlags == 0)
            {
                fontStyle = headTable.ᜁ();
            }
            else
            {
                fontStyle = os2Table.Style();
            }
            string text = nameTable.ᜁ(NameString.SubFamilyName);
            if (sprḬ.ᜀ(text, PdfNamedAction.DecodeString("ᝋบẑᄓ", 7), true))
            {
                fontStyle |= FontStyle.Bold;
            }
            if (sprḬ.ᜀ(text, PdfNamedAction.DecodeString("ᝋ๶๔ᜓ", 7), true))
            {
                fontStyle |= FontStyle.Italic;
            }
            if (fontStyle != FontStyle.Regular)
            {
                return fontStyle;
            }
            if (sprḬ.ᜀ(styleName, PdfNamedAction.DecodeString("ᝋบẑᄓ", 7), true))
            {
                fontStyle |= FontStyle.Bold;
            }
            if (sprḬ.ᜀ(styleName, PdfNamedAction.DecodeString("ᝋ๶๔ᜓ", 7), true))
            {
                fontStyle |= FontStyle.Italic;
            }
            return fontStyle;
        }
        /// <summary>
        /// Looks up an entry by name and throws with the name formatted into the message when it is
        /// absent, so callers never receive null.
        /// </summary>
        private ArchiveEntry GetEntry(string name)
        {
            ArchiveEntry entry = (ArchiveEntry)reader.Entries()[name];
            if (entry == null)
            {
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("ᝋ໌ᠮ᜚೏ไᜀ⭐Ͱఁҧḧ☺Ҷ᝞੓ొᜎ๝᝱ࠨ⭲ͰఄঽႧᜎᩦެ໸ᜀெ๕ᜎ๶๔ᜏᠮᜑࠠᡧἢබ♫̰ݦ᱿ܦꢂ฿᠙ᜏऀ", 10), name));
            }
            return entry;
        }
        /// <summary>
        /// Reads from the start of the stream: a four-character tag, a version that must be 65536
        /// or 131072, then a font count and that many offsets read as uint. The count is rejected
        /// when negative or larger than the remaining bytes divided by four, so with 40 bytes left
        /// at most 10 offsets are accepted. Version 131072 carries three more values, which are
        /// read and dropped.
        /// </summary>
        private bool ReadCollectionHeader()
        {
            reader.Source().ᜃ().Position = 0L;
            string text = new string(reader.Source().ᜀ(4));
            if (text != PdfNamedAction.DecodeString("ᝋ໌᠛ࡩ৸൤ࠥਹ", 19))
            {
                // A mismatch here or below returns false before fontCount and collectionOffsets
                // are touched, leaving their earlier values.
                return false;
            }
            int version = reader.Source().ᜅ();
            if (version != 65536 && version != 131072)
            {
                return false;
            }
            int count = reader.Source().ᜅ();
            long remaining = reader.Source().ᜃ().Length - reader.Source().ᜃ().Position;
            if (count < 0 || count > remaining / 4)
            {
                return false;
            }
            fontCount = count;
            collectionOffsets = new uint[fontCount];
            for (int i = 0; i < fontCount; i++)
            {
                collectionOffsets[i] = reader.Source().ᜇ();
            }
            if (version == 131072)
            {
                reader.Source().ᜇ();
                reader.Source().ᜇ();
                reader.Source().ᜇ();
            }
            return true;
        }
        /// <summary>
        /// Parses a format-0 name table from the current position: a count and a string-storage
        /// offset follow the format, then one record of six ushort fields per name. Each call
        /// replaces nameTable, and any other format throws.
        /// </summary>
        private void ParseNames()
        {
            long tableStart = reader.Source().ᜃ().Position;
            ushort format = reader.Source().ᜉ();
            if (format != 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("ᝋ໌ᠨࠦࡨℰᜅᜁ⭐Ͱᜅὲെᜎ࠴ᠮพᜍ", 5));
            }
            ushort count = reader.Source().ᜉ();
            ushort stringOffset = reader.Source().ᜉ();
            nameTable = new NameTable();
            for (int i = 0; i < count; i++)
            {
                int platformId = reader.Source().ᜉ();
                int encodingId = reader.Source().ᜉ();
                int languageId = reader.Source().ᜉ();
                int nameId = reader.Source().ᜉ();
                int length = reader.Source().ᜉ();
                int offset = reader.Source().ᜉ();
                Encoding encoding = null;
                // Platform 0, and platform 3 with encoding 0, 1 or 10, are read as big-endian
                // UTF-16. Platform 1 with encodings 0 to 3 or 25 uses code page 1252. Platform 2
                // uses a decoded encoding name chosen by encoding id. Records left without an
                // encoding are skipped.
                switch (platformId)
                {
                    case 0:
                        encoding = Encoding.BigEndianUnicode;
                        break;
                    case 1:
                        if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
                        {
                            encoding = Encoding.GetEncoding(1252);
                        }
                        break;
                    case 2:
                        string encodingName = PdfNamedAction.DecodeString("ᝋ໌᠉ᜈયഐ༒ᜅࠣ", 5);
                        if (encodingId == 0)
                        {
                            encodingName = PdfNamedAction.DecodeString("ᝋ໌ᠨࠦࡨℰᜅᜁ⭐Ͱᜅὲെᜎ࠴ᠠࠧࠪࠤᜎᝅࠠᝨᜑࠬᜒࠪᜅࠦʹ", 5);
                        }
                        else if (encodingId == 1)
                        {
                            encodingName = PdfNamedAction.DecodeString("ᝋ໌ᠨࠦࡨℰᜅᜁ⭐Ͱᜅὲെᜎ࠴ᜢᜍᠢ୑ᠥᠷႧѷᚺᎠᾭᵬỌྶцↅὙὥⲫ•ɲ؏Ƚ֏ƿᬁ᠑", 5);
                        }
                        else if (encodingId == 2)
                        {
                            encodingName = PdfNamedAction.DecodeString("ᝋ໌ᠨࠦࡨℰᜅᜁ⭐Ͱᜅὲെᜎ࠴ᜢᜍᠢ୑ᠥᜆᝰ᝟ᠢ᜾᜞ᜈᝍࠦࡨℰᜅ᠂ᜎ࠴ᠮ୏ᜋ", 5);
                        }
                        encoding = Encoding.GetEncoding(encodingName);
                        break;
                    case 3:
                        if (encodingId == 0 || encodingId == 1 || encodingId == 10)
                        {
                            encoding = Encoding.BigEndianUnicode;
                        }
                        break;
                }
                if (encoding == null)
                {
                    continue;
                }
                // Each string lies at table start plus storage offset plus record offset. The
                // record position is saved and restored around the read so the next record is
                // parsed in sequence.
                long position = reader.Source().ᜃ().Position;
                reader.Source().ᜃ().Position = tableStart + stringOffset + offset;
                byte[] buffer = reader.Source().ᜁ(length);
                string text = encoding.GetString(buffer);
                nameTable.ᜀ((NameString)nameId, languageId, text);
                reader.Source().ᜃ().Position = position;
            }
        }
        /// <summary>
        /// Assembles the output font in this order. Entries copied from the source when present are
        /// interleaved with entries built from the fields the caller prepared: horizontalHeader,
        /// locaTable, the subsetter's three streams, dataStream and nameIndexTable. The writer then
        /// produces the output stream.
        /// </summary>
        private void WriteTables(Stream output)
        {
            IPdfWriter writer = new IPdfWriter(reader.Header().ᜃ);
            CopyTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14));
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), horizontalHeader.ᜃ());
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), locaTable.ᜃ());
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), locationStream.ToArray());
            CopyTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14));
            CopyTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14));
            CopyTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14));
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), metricsStream.ToArray());
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), glyphStream.ToArray());
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), dataStream.ᜃ());
            CopyTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14));
            CopyTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14));
            AddTable(writer, PdfNamedAction.DecodeString("ᝋ໌ᠦ๓๚๖", 14), nameIndexTable.ᜃ());
            writer.ᜀ(output);
        }
        /// <summary>
        /// Copies the raw entry bytes only when the source font has the entry; an absent entry is
        /// left out instead of raising an error.
        /// </summary>
        private void CopyTable(IPdfWriter writer, string name)
        {
            if (reader.Entries().ContainsKey(name))
            {
                writer.ᜀ(name, reader.ReadEntry(name));
            }
        }
        private void AddTable(IPdfWriter writer, string name, byte[] data)
        {
            writer.ᜀ(name, data);
        }
    }
