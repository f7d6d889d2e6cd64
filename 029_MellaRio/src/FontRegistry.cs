using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FontRegistry
{
    private const int MicrosoftPlatformId = 3;
    private const int SymbolEncodingId = 0;
    private const int UnicodeEncodingId = 1;
    private const int EnglishLanguageId = 1033;
    internal static ArrayList FontFolders;
    internal static ArrayList FontDirectories;
    private static string currentFontPath;
    internal BinaryStreamReader2 reader;
    public SortedList RecordIndex;
    private DocumentSummary summary;
    private FontHeadTable header;
    private MaxProfileTable format;
    private Hashtable names;
    private FontFile fontFile;
    private CellFormatTable entryTable;
    private RecordTable5 aobp;
    private CompressedStringTable stringTable;
    private EndianWriter writer;
    private MemoryStream mainStream;
    private MemoryStream dataStream;
    private MemoryStream tableStream;
    private static Hashtable resolvedNames;
    private static Hashtable familyNames;
    private static Hashtable knownFamilies;
    internal static readonly Hashtable FontFiles;
    private static readonly Hashtable metricsCache;
    private static readonly Hashtable fontCaches;
    private static readonly string[] requiredTables;
    private static readonly string[] optionalTables;
    private static readonly int[] log2Table;
    internal static PackageArchive defaultOverride;
    private GlyphVisitor usedGlyphs = new GlyphVisitor();

    static FontRegistry()
    {
        FontFolders = new ArrayList();
        FontDirectories = new ArrayList();
        resolvedNames = CollectionConverter.CreateCaseInsensitiveHashtable();
        familyNames = CollectionConverter.CreateCaseInsensitiveHashtable();
        knownFamilies = CollectionConverter.CreateCaseInsensitiveHashtable();
        FontFiles = CollectionConverter.CreateCaseInsensitiveHashtable();
        metricsCache = CollectionConverter.CreateCaseInsensitiveHashtable();
        fontCaches = CollectionConverter.CreateCaseInsensitiveHashtable();
        requiredTables = new string[]
        {
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18)
        };
        optionalTables = new string[]
        {
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18),
            RecordTableEnumerator.b("", 18)
        };
        log2Table = new int[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
        defaultOverride = null;
    }

    internal FontRegistry(bool rescan)
    {
        bool lockTaken = false;
        Monitor.Enter(FontFiles, ref lockTaken);
        try
        {
            if (rescan || FontFiles.Count == 0)
            {
                int systemDirectoryLength = 0;
                try
                {
                    systemDirectoryLength = Environment.SystemDirectory.Length;
                }
                catch
                {
                }

                if (systemDirectoryLength >= 2)
                {
                    this.LoadFontFiles();
                }
                else
                {
                    this.LoadFontFolders();
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(FontFiles);
            }
        }
    }

    internal static string GetFontFolder()
    {
        if (FontFolders.Count == 0)
        {
            return "";
        }

        return (string)FontFolders[0];
    }

    internal static void SetFontFolder(string folder)
    {
        FontFolders = new ArrayList();
        FontFolders.Add(folder);
    }

    internal static bool HasFontFolder
    {
        get
        {
            if (GetFontFolder() != null)
            {
                return GetFontFolder().Length > 0;
            }

            return false;
        }
    }

    internal static TextMetrics GetFont(string name, FontStyle style, bool exact)
    {
        bool lockTaken = false;
        FontCache cache;
        Monitor.Enter(fontCaches, ref lockTaken);
        try
        {
            cache = (FontCache)fontCaches[name];
            if (cache == null)
            {
                cache = BuildFontCache(name);
                if (cache != null)
                {
                    fontCaches[name] = cache;
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(fontCaches);
            }
        }

        if (cache == null)
        {
            return null;
        }

        return cache.Lookup(style, exact);
    }

    public static TextMetrics FindFontForChar(char[] text, int index, FontStyle style, bool exact)
    {
        bool metricsLocked = false;
        Monitor.Enter(metricsCache, ref metricsLocked);
        try
        {
            foreach (DictionaryEntry entry in metricsCache)
            {
                TextMetrics cached = (TextMetrics)entry.Value;
                uint codePoint = 0u;
                int length = GetCodePoint(text, index, out codePoint);
                if (length != 2 && cached != null && cached.GlyphMapper().ContainsKey((int)codePoint))
                {
                    return cached;
                }
            }

            bool cachesLocked = false;
            Monitor.Enter(fontCaches, ref cachesLocked);
            try
            {
                foreach (string key in FontFiles.Keys)
                {
                    string familyName = key.Substring(0, key.IndexOf(RecordTableEnumerator.b("", 17)));
                    FontCache cache = new FontCache(familyName);
                    string path = (string)FontFiles[key];
                    string extension = Path.GetExtension(path);
                    if (!(ByteUtil.EqualsIgnoreCase(extension, RecordTableEnumerator.b("", 17)) || ByteUtil.EqualsIgnoreCase(extension, RecordTableEnumerator.b("", 17)) || ByteUtil.EqualsIgnoreCase(extension, RecordTableEnumerator.b("", 17))))
                    {
                        continue;
                    }

                    FontRegistry registry = new FontRegistry(false);
                    try
                    {
                        TextMetrics metrics = registry.GetMetrics(path, familyName);
                        uint codePoint = 0u;
                        int length = GetCodePoint(text, index, out codePoint);
                        if (length == 2 || metrics == null || !metrics.GlyphMapper().ContainsKey((int)codePoint))
                        {
                            continue;
                        }

                        cache.Register(metrics);
                        if (!fontCaches.ContainsKey(familyName))
                        {
                            fontCaches.Add(familyName, cache);
                        }

                        if (!metricsCache.ContainsKey(path + familyName))
                        {
                            metricsCache.Add(path + familyName, metrics);
                        }

                        return metrics;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            finally
            {
                if (cachesLocked)
                {
                    Monitor.Exit(fontCaches);
                }
            }

            return null;
        }
        finally
        {
            if (metricsLocked)
            {
                Monitor.Exit(metricsCache);
            }
        }
    }

    internal static TextMetrics GetFontOrDefault(string name, FontStyle style, bool exact)
    {
        TextMetrics metrics = null;
        try
        {
            if (name.StartsWith(RecordTableEnumerator.b("", 11)))
            {
                name = RecordTableEnumerator.b("", 11);
            }

            metrics = GetFont(ResolveFontName(name), style, exact);
        }
        catch
        {
            metrics = GetFont("Arial", style, exact);
        }

        if (metrics != null)
        {
            return metrics;
        }

        return GetFont("Arial", style, exact);
    }

    internal TextMetrics GetMetrics(string path, string name)
    {
        bool lockTaken = false;
        TextMetrics metrics;
        Monitor.Enter(metricsCache, ref lockTaken);
        try
        {
            metrics = (TextMetrics)metricsCache[path + name];
            if (metrics == null)
            {
                metrics = this.LoadMetrics(path, name);
                metrics.FilePath(path);
                metrics.FontSource(fontFile);
                metricsCache.Add(path + name, metrics);
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(metricsCache);
            }
        }

        return metrics;
    }

    internal TextMetrics LoadMetrics(string path, string name)
    {
        long offset = 0L;
        currentFontPath = path;
        Stream stream = File.OpenRead(path);
        try
        {
            reader = new BinaryStreamReader2(stream);
            if (path.ToLower().EndsWith(RecordTableEnumerator.b("", 0)))
            {
                uint faceCount = this.GetFontCount(reader);
                for (uint face = 0u; face < faceCount; face++)
                {
                    offset = 12 + face * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = reader.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadTableDirectory();
                    this.ReadSummary();
                    Hashtable allNames = this.ReadAllNames();
                    foreach (Hashtable entry in allNames.Values)
                    {
                        if (((string)entry[4]).Equals(name))
                        {
                            stream.Seek(offset, SeekOrigin.Begin);
                            this.ReadTableDirectory();
                            this.ReadSummary();
                            this.ReadNameTable();
                            this.ReadFontFile();
                            this.ReadHeaderRecord();
                            this.ReadFormatRecord();
                            this.ReadEntryTable();
                            this.ReadRecordTable();
                            return this.CreateMetrics();
                        }
                    }
                }
            }
            else
            {
                offset = 0L;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadTableDirectory();
            this.ReadSummary();
            this.ReadNameTable();
            this.ReadFontFile();
            this.ReadHeaderRecord();
            this.ReadFormatRecord();
            this.ReadEntryTable();
            this.ReadRecordTable();
            return this.CreateMetrics();
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    internal GlyphVisitor BuildGlyphTable(TextMetrics metrics)
    {
        GlyphVisitor table = new GlyphVisitor();
        int segmentCount = metrics.HeaderTable().SegmentCountX2 / 2;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            int start = metrics.HeaderTable().StartCodes[segment];
            int end = metrics.HeaderTable().EndCodes[segment];
            for (int code = start; code <= end; code++)
            {
                Region2 margins = metrics.GlyphMapper().FindItem(code);
                table.abbs(code, margins.FirstColumn());
            }
        }

        return table;
    }

    internal void SaveSubset(TextMetrics metrics, GlyphVisitor lookupGlyphs, GlyphVisitor glyphs, Stream output, bool includeLookups, bool copyWhole)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (glyphs == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (output == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        Stream stream = File.OpenRead(metrics.FilePath());
        try
        {
            reader = new BinaryStreamReader2(stream);
            long offset = 0L;
            if (metrics.FilePath().ToLower().EndsWith(RecordTableEnumerator.b("", 12)))
            {
                uint faceCount = this.GetFontCount(reader);
                for (uint face = 0u; face < faceCount; face++)
                {
                    offset = 12 + face * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = reader.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadTableDirectory();
                    this.ReadSummary();
                    this.ReadNameTable();
                    if (((string)names[4]).Equals(metrics.FontName()))
                    {
                        break;
                    }
                }
            }
            else
            {
                offset = 0L;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadTableDirectory();
            if (copyWhole || metrics.HasHinting())
            {
                ByteUtil.CopyFileToStream(metrics.FilePath(), output);
                return;
            }

            this.ReadSummary();
            this.ReadHeaderRecord();
            this.ReadFormatRecord();
            this.ReadEntryTable();
            if (includeLookups)
            {
                this.ReadRecordTable();
                this.ReadCompressedStrings();
            }

            bool shortOffsets = summary.Descent == 0;
            RecordStreamWriter2 workbookWriter = new RecordStreamWriter2(reader, shortOffsets, entryTable);
            ushort glyphCount = (ushort)workbookWriter.WriteRecord(this.GetTable(RecordTableEnumerator.b("", 12)), this.GetTable(RecordTableEnumerator.b("", 12)), glyphs);
            if (glyphCount != glyphs.abbv())
            {
                throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
            }

            mainStream = workbookWriter.BodyStream();
            dataStream = workbookWriter.ShapeStream();
            tableStream = workbookWriter.ExtraStream();
            format.Length = glyphCount;
            header.Value16 = glyphCount;
            if (includeLookups)
            {
                aobp.BuildIndex(lookupGlyphs);
                stringTable.Load(glyphs);
            }

            this.WriteOutput(includeLookups, output);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    internal Hashtable BuildGlyphIndex(TextMetrics metrics, GlyphVisitor glyphs, int options)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        if (glyphs == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        long offset = 0L;
        Stream stream = File.OpenRead(metrics.FilePath());
        try
        {
            reader = new BinaryStreamReader2(stream);
            if (!metrics.FilePath().ToLower().EndsWith(RecordTableEnumerator.b("", 5)))
            {
                offset = 0L;
                stream.Seek(offset, SeekOrigin.Begin);
                this.ReadTableDirectory();
                this.ReadSummary();
                bool shortOffsets = summary.Descent == 0;
                RecordStreamWriter2 workbookWriter = new RecordStreamWriter2(reader, shortOffsets, entryTable);
                return workbookWriter.ReadEntries(this.GetTable(RecordTableEnumerator.b("", 5)), this.GetTable(RecordTableEnumerator.b("", 5)), glyphs, options);
            }
            else
            {
                uint faceCount = this.GetFontCount(reader);
                for (uint face = 0u; face < faceCount; face++)
                {
                    offset = 12 + face * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = reader.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadTableDirectory();
                    this.ReadSummary();
                    Hashtable allNames = this.ReadAllNames();
                    foreach (Hashtable entry in allNames.Values)
                    {
                        if (((string)entry[4]).Equals(metrics.FontName()))
                        {
                            stream.Seek(offset, SeekOrigin.Begin);
                            this.ReadTableDirectory();
                            this.ReadSummary();
                            bool faceShortOffsets = summary.Descent == 0;
                            RecordStreamWriter2 faceWriter = new RecordStreamWriter2(reader, faceShortOffsets, entryTable);
                            return faceWriter.ReadEntries(this.GetTable(RecordTableEnumerator.b("", 5)), this.GetTable(RecordTableEnumerator.b("", 5)), glyphs, options);
                        }
                    }
                }

                return null;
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

    internal void WriteFont(TextMetrics metrics, GlyphVisitor glyphs, Stream output, bool includeLookups, bool copyWhole)
    {
        if (metrics == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (glyphs == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (output == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        Stream stream = File.OpenRead(metrics.FilePath());
        try
        {
            reader = new BinaryStreamReader2(stream);
            long offset = 0L;
            if (metrics.FilePath().ToLower().EndsWith(RecordTableEnumerator.b("", 14)))
            {
                uint faceCount = this.GetFontCount(reader);
                for (uint face = 0u; face < faceCount; face++)
                {
                    offset = 12 + face * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = reader.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadTableDirectory();
                    this.ReadSummary();
                    this.ReadNameTable();
                    if (((string)names[4]).Equals(metrics.FontName()))
                    {
                        break;
                    }
                }
            }
            else
            {
                offset = 0L;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadTableDirectory();
            this.ReadSummary();
            this.ReadHeaderRecord();
            this.ReadFormatRecord();
            this.ReadEntryTable();
            bool shortOffsets = summary.Descent == 0;
            RecordStreamWriter2 workbookWriter = new RecordStreamWriter2(reader, shortOffsets, entryTable);
            ushort glyphCount = (ushort)workbookWriter.WriteRecord(this.GetTable(RecordTableEnumerator.b("", 14)), this.GetTable(RecordTableEnumerator.b("", 14)), glyphs);
            mainStream = workbookWriter.BodyStream();
            dataStream = workbookWriter.ShapeStream();
            tableStream = workbookWriter.ExtraStream();
            format.Length = glyphCount;
            header.Value16 = glyphCount;
            writer = new EndianWriter(output);
            int dataOffset = this.WriteTableDirectory();
            writer.OutputStream().Position = dataOffset;
            this.WriteTables();
            writer.OutputStream().Position = 0L;
            this.WriteTableDirectory();
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

#if MELLARIO_FONTSUBSET_UNUSED // WriteFont(Document4, ...): called only by the out PageImageExporter.2 (fonts.aoci); Document4 is declared nowhere
    internal void WriteFont(Document4 document, GlyphVisitor glyphs, Stream output, bool includeLookups, bool copyWhole)
    {
        if (document == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        if (glyphs == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        if (output == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        Stream stream = File.OpenRead(document.__n71ee45a3c0db9a9865f7313d());
        try
        {
            char[] signature = new char[3];
            for (int index = 0; index < signature.Length; index++)
            {
                signature[index] = (char)stream.ReadByte();
            }

            string tag = new string(signature);
            reader = new BinaryStreamReader2(stream);
            long offset = 0L;
            if (document.__n71ee45a3c0db9a9865f7313d().ToLower().EndsWith(RecordTableEnumerator.b("", 16)) || RecordTableEnumerator.b("", 16).Equals(tag))
            {
                stream.Seek(0L, SeekOrigin.Begin);
                uint faceCount = this.GetFontCount(reader);
                for (uint face = 0u; face < faceCount; face++)
                {
                    offset = 12 + face * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = reader.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadTableDirectory();
                    this.ReadSummary();
                    this.ReadNameTable();
                    if (((string)names[4]).Equals(document.__nc837649cce43f2729138e72c()))
                    {
                        break;
                    }
                }
            }
            else
            {
                offset = 0L;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadTableDirectory();
            this.ReadSummary();
            this.ReadHeaderRecord();
            this.ReadFormatRecord();
            this.ReadEntryTable();
            bool shortOffsets = summary.Descent == 0;
            RecordStreamWriter2 workbookWriter = new RecordStreamWriter2(reader, shortOffsets, entryTable);
            ushort glyphCount = (ushort)workbookWriter.WriteRecord(this.GetTable(RecordTableEnumerator.b("", 16)), this.GetTable(RecordTableEnumerator.b("", 16)), glyphs);
            mainStream = workbookWriter.BodyStream();
            dataStream = workbookWriter.ShapeStream();
            tableStream = workbookWriter.ExtraStream();
            format.Length = glyphCount;
            header.Value16 = glyphCount;
            writer = new EndianWriter(output);
            int dataOffset = this.WriteTableDirectory();
            writer.OutputStream().Position = dataOffset;
            this.WriteTables();
            writer.OutputStream().Position = 0L;
            this.WriteTableDirectory();
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
#endif

    private void WriteOutput(bool includeLookups, Stream output)
    {
        writer = new EndianWriter(output);
        int dataOffset = this.WriteDirectory(includeLookups);
        writer.OutputStream().Position = dataOffset;
        this.WriteAllTables(includeLookups);
        writer.OutputStream().Position = 0L;
        this.WriteDirectory(includeLookups);
    }

    private int WriteDirectory(bool includeLookups)
    {
        writer.WriteInt32(65536);
        ArrayList tables = new ArrayList();
        this.CollectTables(requiredTables, tables);
        if (includeLookups)
        {
            this.CollectTables(optionalTables, tables);
        }

        writer.WriteInt16(tables.Count);
        int exponent = log2Table[tables.Count];
        int searchRange = (1 << exponent) * 16;
        writer.WriteInt16(searchRange);
        writer.WriteInt16(exponent);
        int rangeShift = tables.Count * 16 - searchRange;
        writer.WriteInt16(rangeShift);
        int dataOffset = (int)writer.OutputStream().Position + tables.Count * 16;
        foreach (FileHeader2 table in tables)
        {
            table.Write(writer);
        }

        return dataOffset;
    }

    private void CollectTables(string[] tableNames, ArrayList tables)
    {
        foreach (string tableName in tableNames)
        {
            FileHeader2 table = this.GetTable(tableName);
            if (table == null)
            {
                continue;
            }

            tables.Add(table);
        }
    }

    private void WriteAllTables(bool includeLookups)
    {
        this.CopyTable(RecordTableEnumerator.b("", 0));
        this.WriteTable(RecordTableEnumerator.b("", 0), header.ToMemoryStream());
        this.WriteTable(RecordTableEnumerator.b("", 0), format.ToMemoryStream());
        this.WriteTable(RecordTableEnumerator.b("", 0), tableStream);
        this.CopyTable(RecordTableEnumerator.b("", 0));
        this.CopyTable(RecordTableEnumerator.b("", 0));
        this.CopyTable(RecordTableEnumerator.b("", 0));
        this.WriteTable(RecordTableEnumerator.b("", 0), mainStream);
        this.WriteTable(RecordTableEnumerator.b("", 0), dataStream);
        if (includeLookups)
        {
            this.CopyTable(RecordTableEnumerator.b("", 0));
            this.CopyTable(RecordTableEnumerator.b("", 0));
            this.WriteTable(RecordTableEnumerator.b("", 0), aobp.SerializeToStream());
            this.WriteTable(RecordTableEnumerator.b("", 0), stringTable.SerializeToStream());
        }
    }

    private void ReadCompressedStrings()
    {
        this.SeekTable(RecordTableEnumerator.b("", 17));
        stringTable = new CompressedStringTable(reader);
    }

    internal static FontCache BuildFontCache(string name)
    {
        FontCache cache = new FontCache(name);
        foreach (string key in FontFiles.Keys)
        {
            string familyName = key.Substring(0, key.IndexOf(RecordTableEnumerator.b("", 5)));
            if (!familyName.Equals(name))
            {
                continue;
            }

            string path = (string)FontFiles[key];
            string extension = Path.GetExtension(path);
            bool supported = ByteUtil.EqualsIgnoreCase(extension, RecordTableEnumerator.b("", 5)) || ByteUtil.EqualsIgnoreCase(extension, RecordTableEnumerator.b("", 5)) || ByteUtil.EqualsIgnoreCase(extension, RecordTableEnumerator.b("", 5));
            if (!supported)
            {
                continue;
            }

            FontRegistry registry = new FontRegistry(false);
            try
            {
                TextMetrics metrics = registry.GetMetrics(path, name);
                cache.Register(metrics);
            }
            catch (Exception)
            {
            }
        }

        return cache;
    }

    internal void ReadTableDirectory()
    {
        reader.ReadInt();
        RecordIndex = new SortedList();
        int tableCount = reader.ReadUShort();
        reader.ReadUShort();
        reader.ReadUShort();
        reader.ReadUShort();
        for (int index = 0; index < tableCount; index++)
        {
            FileHeader2 table = new FileHeader2(reader);
            RecordIndex.Add(table.Signature, table);
        }
    }

    internal void ReadSummary()
    {
        this.SeekTable(RecordTableEnumerator.b("", 14));
        summary = new DocumentSummary(reader);
    }

    internal void ReadHeaderRecord()
    {
        this.SeekTable(RecordTableEnumerator.b("", 17));
        header = new FontHeadTable(reader);
    }

    internal void ReadFormatRecord()
    {
        this.SeekTable(RecordTableEnumerator.b("", 17));
        format = new MaxProfileTable(reader);
    }

    internal Hashtable ReadAllNames()
    {
        this.SeekTable(RecordTableEnumerator.b("", 18));
        int tableStart = (int)reader.Source().Position;
        ushort version = reader.ReadUShort();
        if (version != 0)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 18));
        }

        ushort recordCount = reader.ReadUShort();
        ushort stringOffset = reader.ReadUShort();
        Hashtable byLanguage = new Hashtable();
        Hashtable entries = null;
        for (int index = 0; index < recordCount; index++)
        {
            reader.ReadUShort();
            ushort encodingId = reader.ReadUShort();
            ushort languageId = reader.ReadUShort();
            ushort nameId = reader.ReadUShort();
            ushort length = reader.ReadUShort();
            ushort offset = reader.ReadUShort();
            if (encodingId != UnicodeEncodingId && encodingId != SymbolEncodingId)
            {
                continue;
            }

            if (languageId == 0)
            {
                continue;
            }

            if (byLanguage.ContainsKey(languageId))
            {
                entries = (Hashtable)byLanguage[languageId];
            }
            else
            {
                entries = new Hashtable();
                byLanguage[languageId] = entries;
            }

            int position = (int)reader.Source().Position;
            reader.Source().Position = tableStart + stringOffset + offset;
            byte[] data = reader.ReadBytes(length);
            if (!entries.Contains((int)nameId))
            {
                entries[(int)nameId] = Encoding.BigEndianUnicode.GetString(data);
            }

            reader.Source().Position = position;
        }

        return byLanguage;
    }

    internal void ReadNameTable()
    {
        this.SeekTable(RecordTableEnumerator.b("", 8));
        int tableStart = (int)reader.Source().Position;
        ushort version = reader.ReadUShort();
        if (version != 0)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 8));
        }

        ushort recordCount = reader.ReadUShort();
        ushort stringOffset = reader.ReadUShort();
        names = new Hashtable();
        for (int index = 0; index < recordCount; index++)
        {
            ushort platformId = reader.ReadUShort();
            ushort encodingId = reader.ReadUShort();
            ushort languageId = reader.ReadUShort();
            ushort nameId = reader.ReadUShort();
            ushort length = reader.ReadUShort();
            ushort offset = reader.ReadUShort();
            if (platformId != MicrosoftPlatformId)
            {
                continue;
            }

            if (encodingId != UnicodeEncodingId && encodingId != SymbolEncodingId)
            {
                continue;
            }

            if (languageId != EnglishLanguageId)
            {
                continue;
            }

            int position = (int)reader.Source().Position;
            reader.Source().Position = tableStart + stringOffset + offset;
            byte[] data = reader.ReadBytes(length);
            if (!names.Contains((int)nameId))
            {
                names[(int)nameId] = Encoding.BigEndianUnicode.GetString(data);
            }

            reader.Source().Position = position;
        }
    }

    internal void ReadFontFile()
    {
        this.SeekTable(RecordTableEnumerator.b("", 15));
        fontFile = new FontFile(reader);
    }

    internal void ReadEntryTable()
    {
        if (header == null)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
        }

        if (format == null)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
        }

        this.SeekTable(RecordTableEnumerator.b("", 7));
        entryTable = new CellFormatTable(reader, header.Value16, format.Length);
    }

    internal void ReadRecordTable()
    {
        this.SeekTable(RecordTableEnumerator.b("", 12));
        aobp = new RecordTable5(reader);
    }

    internal int FindCmapOffset()
    {
        this.SeekTable(RecordTableEnumerator.b("", 11));
        int tableStart = (int)reader.Source().Position;
        ushort version = reader.ReadUShort();
        if (version != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 11));
        }

        ushort subtableCount = reader.ReadUShort();
        for (int index = 0; index < subtableCount; index++)
        {
            ushort platformId = reader.ReadUShort();
            ushort encodingId = reader.ReadUShort();
            int offset = reader.ReadInt();
            if (platformId != MicrosoftPlatformId)
            {
                continue;
            }

            if (encodingId != UnicodeEncodingId && encodingId != SymbolEncodingId)
            {
                continue;
            }

            int position = (int)reader.Source().Position;
            int subtableStart = tableStart + offset;
            reader.Source().Position = subtableStart;
            ushort subtableFormat = reader.ReadUShort();
            if (subtableFormat == 4)
            {
                return subtableStart;
            }

            reader.Source().Position = position;
        }

        return -1;
    }

    internal TextMetrics CreateMetrics()
    {
        TextMetrics metrics = new TextMetrics();
        metrics.EmSize2(summary.Revision);
        metrics.PaddingLeft(summary.MinX);
        metrics.PaddingTop(summary.MinY);
        metrics.PaddingRight(summary.MaxX);
        metrics.PaddingBottom(summary.MaxY);
        metrics.FontName(this.GetRequiredName(ExportFormat2.FamilyName));
        metrics.StyleName(this.GetRequiredName(ExportFormat2.SubfamilyName));
        metrics.FamilyName(this.GetRequiredName(ExportFormat2.FullName));
        metrics.FullName(this.GetName(ExportFormat2.PostScriptName));
        metrics.Ascent(header.Value1);
        metrics.Descent(Math.Abs(header.Value2));
        metrics.CellSize(metrics.Ascent() + metrics.Descent() + header.Value3);
        metrics.ScaleFactor((float)(-Math.Atan2(header.Value9, header.Value8) * 180d / Math.PI));
        metrics.CacheVersion(header.Value4);
        metrics.GlyphCount(summary.Version);
        metrics.OriginX(fontFile.TopMargin);
        metrics.OriginY(fontFile.BottomMargin);
        metrics.ClipRight(fontFile.Top);
        metrics.ClipBottom(fontFile.Bottom);
        metrics.ClipLeft(fontFile.Indent);
        metrics.ClipTop(fontFile.RightMargin);
        metrics.Style(fontFile.ComputeStyle);
        metrics.Weight(fontFile.Descender);
        metrics.CmapTable(this.GetTable(RecordTableEnumerator.b("", 1)));
        metrics.KernTable(this.GetTable(RecordTableEnumerator.b("", 1)));
        metrics.IsVertical(summary.Descent == 0);
        metrics.GlyphMapper(aobp.FindCells(entryTable, metrics.FontName()));
        metrics.HeaderTable(aobp);
        metrics.LookupIndex(new LookupIndex(reader, this.GetTable(RecordTableEnumerator.b("", 1)), metrics.GlyphMapper().Count + 1));
        metrics.GlyphOutlines(entryTable);
        FileHeader2 hintTable = this.GetTable(RecordTableEnumerator.b("", 1));
        if (hintTable != null)
        {
            metrics.HasHinting(true);
            reader.Source().Position = hintTable.Revision;
            SheetReader4 sheetReader = new SheetReader4(reader);
            metrics.UsesSubpixel(sheetReader.HasCurrent());
        }

        metrics.IsLoaded((fontFile.Underline & 4) != 0 && (fontFile.Underline & 8) == 0);
        return metrics;
    }

    internal void SeekTable(string tableName)
    {
        FileHeader2 table = this.GetTable(tableName);
        reader.Source().Position = table.Revision;
    }

    internal FileHeader2 GetTable(string tableName)
    {
        FileHeader2 table = (FileHeader2)RecordIndex[tableName];
        if (table == null)
        {
            return null;
        }

        return table;
    }

    internal byte[] ReadTable(string tableName)
    {
        FileHeader2 table = this.GetTable(tableName);
        reader.Source().Position = table.Revision;
        return reader.ReadBytes(table.Length);
    }

    internal string GetName(ExportFormat2 key)
    {
        return (string)names[(int)key];
    }

    internal string GetRequiredName(ExportFormat2 key)
    {
        string value = this.GetName(key);
        if (value == null)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 0));
        }

        return value;
    }

    internal int WriteTableDirectory()
    {
        writer.WriteInt32(65536);
        int tableCount = requiredTables.Length;
        writer.WriteUInt16((ushort)tableCount);
        int exponent = log2Table[tableCount];
        int searchRange = (1 << exponent) * 16;
        writer.WriteUInt16((ushort)searchRange);
        writer.WriteUInt16((ushort)exponent);
        int rangeShift = tableCount * 16 - searchRange;
        writer.WriteUInt16((ushort)rangeShift);
        int dataOffset = (int)writer.OutputStream().Position + tableCount * 16;
        for (int index = 0; index < tableCount; index++)
        {
            FileHeader2 table = this.GetTable(requiredTables[index]);
            if (table != null)
            {
                table.Write(writer);
            }
        }

        return dataOffset;
    }

    internal void WriteTables()
    {
        this.CopyTable(RecordTableEnumerator.b("", 13));
        this.WriteTable(RecordTableEnumerator.b("", 13), header.ToMemoryStream());
        this.WriteTable(RecordTableEnumerator.b("", 13), format.ToMemoryStream());
        this.WriteTable(RecordTableEnumerator.b("", 13), tableStream);
        this.CopyTable(RecordTableEnumerator.b("", 13));
        this.CopyTable(RecordTableEnumerator.b("", 13));
        this.CopyTable(RecordTableEnumerator.b("", 13));
        this.WriteTable(RecordTableEnumerator.b("", 13), mainStream);
        this.WriteTable(RecordTableEnumerator.b("", 13), dataStream);
    }

    internal void WriteTable(string tableName, MemoryStream data)
    {
        FileHeader2 table = this.GetTable(tableName);
        table.Revision = (int)writer.OutputStream().Position;
        writer.WriteBytes(data.GetBuffer(), 0, (int)data.Length);
        table.Version = FileHeader2.ComputeChecksum(data.GetBuffer(), 0, (int)data.Length);
        table.Length = (int)data.Length;
        this.AlignOutput();
    }

    internal void CopyTable(string tableName)
    {
        try
        {
            FileHeader2 table = this.GetTable(tableName);
            reader.Source().Position = table.Revision;
            byte[] data = reader.ReadBytes(table.Length);
            table.Revision = (int)writer.OutputStream().Position;
            writer.WriteBytes(data, 0, data.Length);
            this.AlignOutput();
        }
        catch
        {
        }
    }

    internal void AlignOutput()
    {
        ByteUtil.AlignStreamPosition(writer.OutputStream(), 4);
    }

    internal uint GetFontCount(BinaryStreamReader2 source)
    {
        source.ReadBytes(8);
        return source.ReadUInt();
    }

    internal ArrayList ReadFontNames(string path)
    {
        ArrayList result = new ArrayList();
        currentFontPath = path;
        string previousName = "";
        string familyName = "";
        Stream stream = File.OpenRead(path);
        try
        {
            reader = new BinaryStreamReader2(stream);
            Hashtable allNames = null;
            string extension = Path.GetExtension(path).ToLower();
            if (extension == RecordTableEnumerator.b("", 5))
            {
                uint faceCount = this.GetFontCount(reader);
                for (uint face = 0u; face < faceCount; face++)
                {
                    long offset = 12 + face * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = reader.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadTableDirectory();
                    this.ReadSummary();
                    allNames = this.ReadAllNames();
                    if (allNames.ContainsKey((ushort)1033))
                    {
                        familyName = (string)((Hashtable)allNames[(ushort)1033])[1];
                    }

                    foreach (Hashtable entry in allNames.Values)
                    {
                        string alias = "";
                        if (entry[1] != null)
                        {
                            alias = (string)entry[1];
                        }

                        if (alias.Length <= 0)
                        {
                            continue;
                        }

                        if (previousName.Equals(alias))
                        {
                            continue;
                        }

                        if (!familyNames.ContainsKey(familyName))
                        {
                            familyNames.Add(familyName, new Hashtable());
                        }

                        Hashtable aliases = (Hashtable)familyNames[familyName];
                        if (!familyName.Equals(alias))
                        {
                            aliases[alias] = 0;
                        }

                        previousName = alias;
                        result.Add(familyName + RecordTableEnumerator.b("", 5) + entry[2]);
                    }
                }
            }
            else if (extension == RecordTableEnumerator.b("", 5) || extension == RecordTableEnumerator.b("", 5))
            {
                this.ReadTableDirectory();
                this.ReadSummary();
                allNames = this.ReadAllNames();
                if (allNames.ContainsKey((ushort)1033))
                {
                    familyName = (string)((Hashtable)allNames[(ushort)1033])[1];
                    try
                    {
                        if (DefaultLabels.DefaultTimeoutTicks < stream.Length)
                        {
                            Hashtable english = (Hashtable)allNames[(ushort)1033];
                            if (((string)english[2]).ToLower() == RecordTableEnumerator.b("", 5))
                            {
                                DefaultLabels.PrimaryLabel = (string)english[1];
                                DefaultLabels.DefaultTimeoutTicks = stream.Length;
                                DefaultLabels.SecondaryLabel = (string)english[2];
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                foreach (Hashtable entry in allNames.Values)
                {
                    string alias = "";
                    if (entry[1] != null)
                    {
                        alias = (string)entry[1];
                    }

                    if (alias.Length <= 0)
                    {
                        continue;
                    }

                    if (previousName.Equals(alias))
                    {
                        continue;
                    }

                    if (!familyNames.ContainsKey(familyName))
                    {
                        familyNames.Add(familyName, new Hashtable());
                    }

                    Hashtable aliases = (Hashtable)familyNames[familyName];
                    if (!familyName.Equals(alias))
                    {
                        aliases[alias] = 0;
                    }

                    previousName = alias;
                    result.Add(familyName + RecordTableEnumerator.b("", 5) + entry[2]);
                }
            }

            return result;
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    internal void LoadFontFiles()
    {
        string lastFile = "";
        if (FontFolders.Count != 0)
        {
            foreach (string folder in FontFolders)
            {
                try
                {
                    string[] files = Directory.GetFiles(folder);
                    foreach (string file in files)
                    {
                        lastFile = file;
                        ArrayList fontNames = this.ReadFontNames(file);
                        foreach (object fontName in fontNames)
                        {
                            if (fontName != null && !FontFiles.ContainsKey((string)fontName))
                            {
                                FontFiles[(string)fontName] = file;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        if (FontDirectories.Count > 0)
        {
            try
            {
                foreach (string file in FontDirectories)
                {
                    lastFile = file;
                    ArrayList fontNames = this.ReadFontNames(file);
                    foreach (object fontName in fontNames)
                    {
                        if (fontName != null && !FontFiles.ContainsKey((string)fontName))
                        {
                            FontFiles[(string)fontName] = file;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new RecordException(ErrorCode.InvalidFontFile, RecordTableEnumerator.b("", 8) + lastFile + RecordTableEnumerator.b("", 8) + ex.StackTrace);
            }
        }

        try
        {
            string windowsDirectory = Path.GetDirectoryName(Environment.SystemDirectory);
            string fontsDirectory = Path.Combine(windowsDirectory, RecordTableEnumerator.b("", 8));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RecordTableEnumerator.b("", 8), false))
            {
                if (key == null)
                {
                    return;
                }

                string[] valueNames = key.GetValueNames();
                foreach (string valueName in valueNames)
                {
                    string file = Path.Combine(fontsDirectory, (string)key.GetValue(valueName));
                    ArrayList fontNames = this.ReadFontNames(file);
                    foreach (object fontName in fontNames)
                    {
                        if (fontName != null && !FontFiles.ContainsKey((string)fontName))
                        {
                            FontFiles[(string)fontName] = file;
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    internal static string ResolveFontName(string name)
    {
        bool lockTaken = false;
        Monitor.Enter(resolvedNames, ref lockTaken);
        try
        {
            name = name.Trim(new char[] { '\0' });
            string resolved = (string)resolvedNames[name];
            if (resolved != null)
            {
                return resolved;
            }

            foreach (string family in familyNames.Keys)
            {
                if (family.ToLower().Equals(name.ToLower()))
                {
                    resolved = family;
                    break;
                }

                Hashtable aliases = (Hashtable)familyNames[family];
                if (aliases.Count != 0 && aliases.Contains(name))
                {
                    resolved = family;
                    break;
                }
            }

            if (resolved != null && resolved.Length > 0)
            {
                resolvedNames[name] = resolved;
                return resolved;
            }

            foreach (string family in familyNames.Keys)
            {
                if (family.ToLower().StartsWith(name.ToLower()))
                {
                    return family;
                }
            }

            return name;
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(resolvedNames);
            }
        }
    }

    internal void LoadFontFolders()
    {
        if (FontFolders.Count != 0)
        {
            foreach (string folder in FontFolders)
            {
                try
                {
                    string[] files = Directory.GetFiles(folder);
                    foreach (string file in files)
                    {
                        ArrayList fontNames = this.ReadFontNames(file);
                        foreach (object fontName in fontNames)
                        {
                            if (fontName != null && !FontFiles.ContainsKey((string)fontName))
                            {
                                FontFiles[(string)fontName] = file;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        if (FontDirectories.Count > 0)
        {
            foreach (string file in FontDirectories)
            {
                try
                {
                    ArrayList fontNames = this.ReadFontNames(file);
                    foreach (object fontName in fontNames)
                    {
                        if (fontName != null && !FontFiles.ContainsKey((string)fontName))
                        {
                            FontFiles[(string)fontName] = file;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        try
        {
            DirectoryInfo directory = new DirectoryInfo(RecordTableEnumerator.b("", 10));
            FileInfo[] files = directory.GetFiles();
            foreach (FileInfo info in files)
            {
                string file = info.FullName;
                ArrayList fontNames = this.ReadFontNames(file);
                foreach (object fontName in fontNames)
                {
                    FontFiles[(string)fontName] = file;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    internal static bool CanRender(string fontName, FontStyle style, string text)
    {
        TextMetrics metrics = GetFontOrDefault(fontName, style, false);
        if (metrics.FontName() != ResolveFontName(fontName))
        {
            return false;
        }

        char[] chars = text.ToCharArray();
        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == '\n' || chars[index] == '\r')
            {
                continue;
            }

            uint codePoint = 0u;
            int length = GetCodePoint(chars, index, out codePoint);
            if (length == 2)
            {
                index++;
            }

            if (!metrics.GlyphMapper().ContainsKey((int)codePoint))
            {
                return false;
            }
        }

        return true;
    }

    public static int GetCodePoint(char[] text, int index, out uint codePoint)
    {
        if (index < 0 || index >= text.Length)
        {
            codePoint = uint.MaxValue;
            return 0;
        }

        ushort high = text[index];
        if (high < 55296 || high > 57343)
        {
            codePoint = high;
            return 1;
        }

        if (high >= 56320 || index + 2 > text.Length)
        {
            codePoint = uint.MaxValue;
            return 0;
        }

        ushort low = text[index + 1];
        if (low < 56320 || low > 57343)
        {
            codePoint = uint.MaxValue;
            return 0;
        }

        codePoint = (low & 1023u) + (((high & 1023u) + 64u) << 10);
        return 2;
    }
}
