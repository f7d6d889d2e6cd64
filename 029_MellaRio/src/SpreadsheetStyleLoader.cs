/*
 * Indexes font files that use the TrueType/OpenType table-directory layout, and serves parsed
 * formats and subset copies of them. A scan picked by the constructor (LoadStylesFromDisk or
 * ScanDirectories) reads each file's name records through CollectStyleNames and fills the static
 * styleFiles and familyNames tables. ResolveFormat then normalizes a requested name, finds the
 * matching files through LoadStyleEntry and builds one CellFormat6 per file with CreateStyle,
 * caching at both steps. Instance methods share state: ReadSectionIndex must run first at the
 * start of a font's directory, and then the Load* methods fill the table fields that
 * BuildCurrentFormat and the writers read. The writers emit the directory, write the tables after
 * it and then rewrite the directory so it holds the new offsets, lengths and checksums.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.Win32;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SpreadsheetStyleLoader
{
    // Constants
    #region Fields

    private const int PlatformWindows = 3;
    /// <summary>
    /// Name-record encoding ids accepted next to EncodingUnicode; ReadStringTables,
    /// ReadStringRecords and ReadSectionLength all accept either one.
    /// </summary>
    private const int EncodingSymbol = 0;
    private const int EncodingUnicode = 1;
    /// <summary>
    /// Language id of the name records that ReadStringRecords keeps; CollectStyleNames uses it,
    /// cast to ushort, as a key into the per-language tables.
    /// </summary>
    private const int LanguageEnglishUs = 1033;

    #endregion

    #region Internal Variables/Objects

    /// <summary>
    /// Directories whose files the scans read one by one. SetInputPath replaces the whole list.
    /// </summary>
    internal static ArrayList InputPaths;
    /// <summary>
    /// Individual file paths that the scans read after the directories in InputPaths.
    /// </summary>
    internal static ArrayList ExtraPaths;
    private static string currentPath;
    /// <summary>
    /// Reader over the file currently open; each public entry point replaces it before parsing, and
    /// the Load* methods read through it.
    /// </summary>
    internal EndianReader Reader;
    /// <summary>
    /// Maps each section signature to its FileHeader record for the font being read;
    /// ReadSectionIndex rebuilds it, and every seek, copy and write looks sections up here.
    /// </summary>
    public SortedList SectionIndex;
    /// <summary>
    /// Parsed tables of the current font. The Load* methods fill these fields, and later steps on
    /// the same instance read them, so the load order in the callers matters.
    /// </summary>
    private HeaderInfo header;
    private StyleRecord layout;
    private StyleRecord3 styleTable;
    /// <summary>
    /// Name strings of the current font, keyed by the boxed int name id, filled by
    /// ReadStringRecords and read through GetStringByKey.
    /// </summary>
    private Hashtable names;
    private FormatInfo2 formatInfo;
    private ColorPalette2 palette;
    private ExtendedFormatTable extendedFormats;
    private RecordWriter7 writer;
    /// <summary>
    /// Rebuilt table data produced by GlyphSubsetWriter; WriteTables and WriteTrailers write these
    /// streams into the output.
    /// </summary>
    private MemoryStream headerStream;
    private MemoryStream glyphStream;
    private MemoryStream auxStream;
    /// <summary>
    /// Static caches shared by all instances. normalizedNames maps a requested name to its family,
    /// and familyNames maps a family to a table of its alias names.
    /// </summary>
    private static Hashtable normalizedNames;
    private static Hashtable familyNames;
    private static Hashtable reservedNames;
    /// <summary>
    /// styleFiles maps a "family + separator + subfamily" key to a file path, createdStyles maps
    /// path + family to a built CellFormat6, and cachedEntries maps a normalized name to a
    /// StyleEntry.
    /// </summary>
    private static readonly Hashtable styleFiles;
    private static readonly Hashtable createdStyles;
    private static readonly Hashtable cachedEntries;
    private static readonly string[] sectionNames;
    private static readonly string[] extraSectionNames;
    /// <summary>
    /// Floor of log2 for indexes 0 to 20, used to derive the directory search fields; the section
    /// count must stay at 20 or fewer.
    /// </summary>
    private static readonly int[] log2Table;
    internal static EntryList SharedContext;
    private GlyphMap glyphs = new GlyphMap();

    #endregion

    /// <summary>
    /// Creates the shared tables once per process, before any scan or lookup can use them.
    /// </summary>
    static SpreadsheetStyleLoader()
    {
        InputPaths = new ArrayList();
        ExtraPaths = new ArrayList();
        normalizedNames = TableFactory.Create();
        familyNames = TableFactory.Create();
        reservedNames = TableFactory.Create();
        styleFiles = TableFactory.Create();
        createdStyles = TableFactory.Create();
        cachedEntries = TableFactory.Create();
        // Nine section names whose order sets the order of the directory records in the output;
        // extraSectionNames adds four more when extra tables are included.
        sectionNames = new string[]
        {
            CellsColor.Decode("", 4), CellsColor.Decode("", 4), CellsColor.Decode("", 4),
            CellsColor.Decode("", 4), CellsColor.Decode("", 4), CellsColor.Decode("", 4),
            CellsColor.Decode("", 4), CellsColor.Decode("", 4), CellsColor.Decode("", 4)
        };
        extraSectionNames = new string[]
        {
            CellsColor.Decode("", 4), CellsColor.Decode("", 4), CellsColor.Decode("", 4), CellsColor.Decode("", 4)
        };
        // Example: log2Table[9] is 3 and log2Table[13] is 3, while log2Table[16] is 4.
        log2Table = new int[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
        SharedContext = null;
    }

    /// <summary>
    /// Runs a scan only when asked to, or when no file has been indexed yet. A loader built with
    /// false after an earlier scan therefore does no disk work.
    /// </summary>
    internal SpreadsheetStyleLoader(bool rescan)
    {
        // Holding the styleFiles lock keeps two constructors from scanning and filling the shared
        // tables at the same time.
        lock (styleFiles)
        {
            int length = 0;
            if (rescan || styleFiles.Count == 0)
            {
                try
                {
                    // If reading SystemDirectory throws, length stays 0 and the directory scan
                    // below is used instead of the registry-based one.
                    length = Environment.SystemDirectory.Length;
                }
                catch
                {
                }
                if (length >= 2)
                {
                    this.LoadStylesFromDisk();
                }
                else
                {
                    this.ScanDirectories();
                }
            }
        }
    }

    /// <summary>
    /// Gets the first configured input path, or an empty string.
    /// </summary>
    internal static string FirstInputPath()
    {
        // Returns an empty string rather than null when no path is set, so callers can test Length
        // directly.
        if (InputPaths.Count == 0)
        {
            return "";
        }
        return (string)InputPaths[0];
    }

    /// <summary>
    /// Replaces the configured input paths by a single path.
    /// </summary>
    internal static void SetInputPath(string path)
    {
        // Builds a new list instead of clearing the old one, so code that still holds the previous
        // list keeps its old contents.
        InputPaths = new ArrayList();
        InputPaths.Add(path);
    }

    internal static bool HasInputPath()
    {
        // The null check matters only when the stored first path is itself null, as after
        // SetInputPath(null).
        if (FirstInputPath() != null)
        {
            return FirstInputPath().Length > 0;
        }
        return false;
    }

    /// <summary>
    /// Looks up or loads the StyleEntry for name under the cachedEntries lock, then picks the
    /// format for the style outside the lock.
    /// </summary>
    internal static CellFormat6 LoadCachedFormat(string name, FontStyle style, bool flag)
    {
        StyleEntry entry;
        lock (cachedEntries)
        {
            entry = (StyleEntry)cachedEntries[name];
            if (entry == null)
            {
                entry = LoadStyleEntry(name);
                // A null entry is not cached, so a later call tries to load it again.
                if (entry == null)
                {
                    return null;
                }
                // LoadStyleEntry returns an entry even when no file could be parsed, so an empty
                // entry is cached too.
                cachedEntries[name] = entry;
            }
        }
        return entry.GetFormat(style, flag);
    }

    /// <summary>
    /// Tries the normalized name first and falls back to a fixed decoded name when the lookup
    /// throws or finds nothing. The fallback can itself return null.
    /// </summary>
    internal static CellFormat6 ResolveFormat(string name, FontStyle style, bool flag)
    {
        CellFormat6 format = null;
        try
        {
            // Names that start with this decoded prefix are replaced outright by the decoded name.
            if (name.StartsWith(CellsColor.Decode("", 15)))
            {
                name = CellsColor.Decode("", 15);
            }
            format = LoadCachedFormat(NormalizeName(name), style, flag);
        }
        catch
        {
            format = LoadCachedFormat(CellsColor.Decode("", 15), style, flag);
        }
        if (format == null)
        {
            format = LoadCachedFormat(CellsColor.Decode("", 15), style, flag);
        }
        return format;
    }

    /// <summary>
    /// Builds a format once per path and family pair. The concatenated string is the cache key. If
    /// CreateStyle throws, nothing is cached and the exception propagates.
    /// </summary>
    internal CellFormat6 GetOrCreateStyle(string path, string family)
    {
        CellFormat6 format;
        lock (createdStyles)
        {
            format = (CellFormat6)createdStyles[path + family];
            if (format == null)
            {
                format = this.CreateStyle(path, family);
                // The file path and format info are stored on the format so later subset writes
                // can reopen the same file and section.
                format.SetFilePath(path);
                format.SetFormatInfo(this.formatInfo);
                createdStyles.Add(path + family, format);
            }
        }
        return format;
    }

    /// <summary>
    /// Parses the font at path into a CellFormat6. For a collection file it first picks the member
    /// whose name id 4 equals family in any language.
    /// </summary>
    internal CellFormat6 CreateStyle(string path, string family)
    {
        long offset = 0L;
        currentPath = path;
        using (Stream stream = File.OpenRead(path))
        {
            this.Reader = new EndianReader(stream);
            // Paths ending in this decoded suffix are treated as collections. ReadOffset skips 8
            // header bytes and reads the member count, and member i's offset is stored at byte 12
            // + 4i (for example, member 2 at byte 20).
            if (path.ToLower().EndsWith(CellsColor.Decode("", 17)))
            {
                uint count = this.ReadOffset(this.Reader);
                for (uint i = 0; i < count; i++)
                {
                    offset = 12u + i * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = this.Reader.ReadUInt32();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadSectionIndex();
                    this.LoadHeader();
                    // The first pass reads only the directory, the header and the names in all
                    // languages, which is just enough to compare the family.
                    Hashtable tables = this.ReadStringTables();
                    foreach (Hashtable table in tables.Values)
                    {
                        if (((string)table[4]).Equals(family))
                        {
                            // After a match, the code seeks back to the member start and reloads
                            // in full. LoadLayout and LoadStyleTable must come before
                            // LoadColorPalette, because it throws when either is null.
                            stream.Seek(offset, SeekOrigin.Begin);
                            this.ReadSectionIndex();
                            this.LoadHeader();
                            this.ReadStringRecords();
                            this.LoadFormatInfo();
                            this.LoadLayout();
                            this.LoadStyleTable();
                            this.LoadColorPalette();
                            this.LoadExtFormatTable();
                            return this.BuildCurrentFormat();
                        }
                    }
                }
            }
            else
            {
                // A single-font file has its directory at byte 0. A collection with no matching
                // member falls through with offset left at the last member read, or at 0 when the
                // count is 0.
                offset = 0L;
            }
            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadSectionIndex();
            this.LoadHeader();
            this.ReadStringRecords();
            this.LoadFormatInfo();
            this.LoadLayout();
            this.LoadStyleTable();
            this.LoadColorPalette();
            this.LoadExtFormatTable();
            return this.BuildCurrentFormat();
        }
    }

    /// <summary>
    /// Maps each character code covered by the format's segments to the value of its glyph run.
    /// Segment count is SegCountX2 / 2, and each segment adds every code from its start to its end
    /// inclusive; a segment from 0x41 to 0x43 adds three entries.
    /// </summary>
    internal GlyphMap BuildGlyphMap(CellFormat6 format)
    {
        GlyphMap map = new GlyphMap();
        int segmentCount = format.GetCharacterMap().SegCountX2 / 2;
        for (int i = 0; i < segmentCount; i++)
        {
            int start = format.GetCharacterMap().StartCodes[i];
            int end = format.GetCharacterMap().EndCodes[i];
            for (int code = start; code <= end; code++)
            {
                char ch = (char)code;
                FormatRun run = format.GetGlyphTable().GetRun(ch);
                map.Add((int)ch, run.GetValue());
            }
        }
        return map;
    }

    /// <summary>
    /// Writes a subset of the font to output. Depending on the flags, it either copies the file
    /// unchanged or rebuilds its tables around the glyphs in subset.
    /// </summary>
    internal void ProcessStyleStream(CellFormat6 format, GlyphMap glyphs, GlyphMap subset, Stream output, bool includeExtra, bool copyWhole)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 6));
        }
        if (subset == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 6));
        }
        if (output == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 6));
        }
        using (Stream stream = File.OpenRead(format.GetFilePath()))
        {
            this.Reader = new EndianReader(stream);
            long offset = 0L;
            // Member search for collections. The break leaves offset at the member whose name id 4
            // equals the format's family name, and the position is then reset there for the real
            // pass.
            if (format.GetFilePath().ToLower().EndsWith(CellsColor.Decode("", 6)))
            {
                uint count = this.ReadOffset(this.Reader);
                for (uint i = 0; i < count; i++)
                {
                    offset = 12u + i * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = this.Reader.ReadUInt32();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadSectionIndex();
                    this.LoadHeader();
                    this.ReadStringRecords();
                    if (((string)this.names[4]).Equals(format.GetFamilyName()))
                    {
                        break;
                    }
                }
            }
            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadSectionIndex();
            // A whole-file copy skips all table parsing and returns right away.
            if (copyWhole || format.IsEmbeddedWhole())
            {
                FlagDecoder.CopyTo(format.GetFilePath(), output);
                return;
            }
            this.LoadHeader();
            this.LoadLayout();
            this.LoadStyleTable();
            this.LoadColorPalette();
            // The extra tables must be loaded before the subset writer runs, because they are
            // applied to the subset afterwards.
            if (includeExtra)
            {
                this.LoadExtFormatTable();
                this.LoadExtendedTable();
            }
            // LocFormat 0 selects the short offset form passed to the subset writer.
            bool shortOffsets = this.header.LocFormat == 0;
            GlyphSubsetWriter subsetWriter = new GlyphSubsetWriter(this.Reader, shortOffsets, this.palette);
            ushort glyphCount = (ushort)subsetWriter.AddGlyph(this.FindSection(CellsColor.Decode("", 6)), this.FindSection(CellsColor.Decode("", 6)), subset);
            // Every glyph requested in subset must be written; a mismatch in count stops the write
            // with an exception.
            if (glyphCount != subset.GetCount())
            {
                throw new InvalidOperationException(CellsColor.Decode("", 6));
            }
            this.headerStream = subsetWriter.HeaderStream();
            this.glyphStream = subsetWriter.GlyphStream();
            this.auxStream = subsetWriter.AuxStream();
            // The rebuilt tables must carry the new glyph count, so both records are updated
            // before WriteOutput serializes them.
            this.styleTable.GlyphCount = glyphCount;
            this.layout.Part16 = glyphCount;
            if (includeExtra)
            {
                this.segmentTable.InitializeTables(glyphs);
                this.extendedFormats.Apply(subset);
            }
            this.WriteOutput(includeExtra, output);
        }
    }

    /// <summary>
    /// Returns the component table that the subset writer builds for glyphs from the font's
    /// sections. For a collection with no member matching the family name, it returns null.
    /// </summary>
    internal Hashtable LoadStyleRecords(CellFormat6 format, GlyphMap glyphs, int count)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 13));
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 13));
        }
        long offset = 0L;
        using (Stream stream = File.OpenRead(format.GetFilePath()))
        {
            this.Reader = new EndianReader(stream);
            if (format.GetFilePath().ToLower().EndsWith(CellsColor.Decode("", 13)))
            {
                uint total = this.ReadOffset(this.Reader);
                for (uint i = 0; i < total; i++)
                {
                    offset = 12u + i * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = this.Reader.ReadUInt32();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadSectionIndex();
                    this.LoadHeader();
                    Hashtable tables = this.ReadStringTables();
                    foreach (Hashtable table in tables.Values)
                    {
                        if (((string)table[4]).Equals(format.GetFamilyName()))
                        {
                            stream.Seek(offset, SeekOrigin.Begin);
                            this.ReadSectionIndex();
                            this.LoadHeader();
                            bool shortOffsets = this.header.LocFormat == 0;
                            // The writer receives the palette field as it stands on this instance,
                            // because this method does not call LoadColorPalette.
                            GlyphSubsetWriter subsetWriter = new GlyphSubsetWriter(this.Reader, shortOffsets, this.palette);
                            return subsetWriter.BuildComponentTable(this.FindSection(CellsColor.Decode("", 13)), this.FindSection(CellsColor.Decode("", 13)), glyphs, count);
                        }
                    }
                }
                return null;
            }
            offset = 0L;
            stream.Seek(offset, SeekOrigin.Begin);
            this.ReadSectionIndex();
            this.LoadHeader();
            bool isShort = this.header.LocFormat == 0;
            GlyphSubsetWriter writerForFile = new GlyphSubsetWriter(this.Reader, isShort, this.palette);
            return writerForFile.BuildComponentTable(this.FindSection(CellsColor.Decode("", 13)), this.FindSection(CellsColor.Decode("", 13)), glyphs, count);
        }
    }

    /// <summary>
    /// Writes a subset for glyphs from the font behind format. It first locates the matching
    /// collection member the same way ProcessStyleStream does, then hands off to WriteSubset.
    /// </summary>
    internal void WriteStyleStream(CellFormat6 format, GlyphMap glyphs, Stream output, bool flag1, bool flag2)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 12));
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 12));
        }
        if (output == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 12));
        }
        using (Stream stream = File.OpenRead(format.GetFilePath()))
        {
            this.Reader = new EndianReader(stream);
            long offset = 0L;
            if (format.GetFilePath().ToLower().EndsWith(CellsColor.Decode("", 12)))
            {
                uint count = this.ReadOffset(this.Reader);
                for (uint i = 0; i < count; i++)
                {
                    offset = 12u + i * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = this.Reader.ReadUInt32();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadSectionIndex();
                    this.LoadHeader();
                    this.ReadStringRecords();
                    if (((string)this.names[4]).Equals(format.GetFamilyName()))
                    {
                        break;
                    }
                }
            }
            this.WriteSubset(stream, offset, glyphs, output, CellsColor.Decode("", 12));
        }
    }

    /// <summary>
    /// Same as WriteStyleStream, but the file path and family name come from an ExternalSource.
    /// </summary>
    internal void WriteExternalStyle(ExternalSource source, GlyphMap glyphs, Stream output, bool flag1, bool flag2)
    {
        if ((object)source == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 2));
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 2));
        }
        if (output == null)
        {
            throw new ArgumentNullException(CellsColor.Decode("", 2));
        }
        using (Stream stream = File.OpenRead(source.GetFilePath()))
        {
            this.Reader = new EndianReader(stream);
            long offset = 0L;
            if (source.GetFilePath().ToLower().EndsWith(CellsColor.Decode("", 2)))
            {
                uint count = this.ReadOffset(this.Reader);
                for (uint i = 0; i < count; i++)
                {
                    offset = 12u + i * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = this.Reader.ReadUInt32();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadSectionIndex();
                    this.LoadHeader();
                    this.ReadStringRecords();
                    if (((string)this.names[4]).Equals(source.GetFamilyName()))
                    {
                        break;
                    }
                }
            }
            this.WriteSubset(stream, offset, glyphs, output, CellsColor.Decode("", 2));
        }
    }

    /// <summary>
    /// Rebuilds and writes a subset containing only the fixed section set. It uses
    /// WriteSectionTable and WriteTrailers, so none of the extra tables are written.
    /// </summary>
    private void WriteSubset(Stream stream, long offset, GlyphMap glyphs, Stream output, string sectionName)
    {
        stream.Seek(offset, SeekOrigin.Begin);
        this.ReadSectionIndex();
        this.LoadHeader();
        this.LoadLayout();
        this.LoadStyleTable();
        this.LoadColorPalette();
        bool shortOffsets = this.header.LocFormat == 0;
        GlyphSubsetWriter subsetWriter = new GlyphSubsetWriter(this.Reader, shortOffsets, this.palette);
        ushort glyphCount = (ushort)subsetWriter.AddGlyph(this.FindSection(sectionName), this.FindSection(sectionName), glyphs);
        this.headerStream = subsetWriter.HeaderStream();
        this.glyphStream = subsetWriter.GlyphStream();
        this.auxStream = subsetWriter.AuxStream();
        this.styleTable.GlyphCount = glyphCount;
        this.layout.Part16 = glyphCount;
        this.writer = new RecordWriter7(output);
        // First pass reserves room for the directory and returns where table data starts. The
        // tables are written there, and then the directory is written again at position 0 with the
        // offsets, lengths and checksums that AddSection and CopySection updated.
        int dataOffset = this.WriteSectionTable();
        this.writer.GetStream().Position = (long)dataOffset;
        this.WriteTrailers();
        this.writer.GetStream().Position = 0L;
        this.WriteSectionTable();
    }

    /// <summary>
    /// Same two-pass layout as WriteSubset, but it uses WriteDirectory and WriteTables so that
    /// extra sections can be included.
    /// </summary>
    private void WriteOutput(bool includeExtra, Stream output)
    {
        this.writer = new RecordWriter7(output);
        int dataOffset = this.WriteDirectory(includeExtra);
        this.writer.GetStream().Position = (long)dataOffset;
        this.WriteTables(includeExtra);
        this.writer.GetStream().Position = 0L;
        this.WriteDirectory(includeExtra);
    }

    /// <summary>
    /// Writes the directory header and one record per section present in the font; sections the
    /// font lacks are left out. Example: 9 sections give shift 3, range (1 &lt;&lt; 3) * 16 = 128
    /// and rest 9 * 16 - 128 = 16.
    /// </summary>
    private int WriteDirectory(bool includeExtra)
    {
        this.writer.WriteInt32(65536);
        ArrayList sections = new ArrayList();
        this.CollectSections(sectionNames, sections);
        if (includeExtra)
        {
            this.CollectSections(extraSectionNames, sections);
        }
        this.writer.Write(sections.Count);
        int shift = log2Table[sections.Count];
        int range = (1 << shift) * 16;
        this.writer.Write(range);
        this.writer.Write(shift);
        int rest = sections.Count * 16 - range;
        this.writer.Write(rest);
        // Table data starts right after the 16-byte records that follow the header.
        int dataOffset = (int)this.writer.GetStream().Position + sections.Count * 16;
        foreach (FileHeader section in sections)
        {
            section.Write(this.writer);
        }
        return dataOffset;
    }

    /// <summary>
    /// Adds the FileHeader of each listed name that the font has, keeping the order of the list.
    /// </summary>
    private void CollectSections(string[] sectionNameList, ArrayList sections)
    {
        foreach (string name in sectionNameList)
        {
            FileHeader section = this.FindSection(name);
            if (section != null)
            {
                sections.Add(section);
            }
        }
    }

    /// <summary>
    /// Sets the byte order of the output tables. Copied sections keep their source bytes, and added
    /// sections come from the rebuilt streams. A missing copied section is skipped silently by
    /// CopySection.
    /// </summary>
    private void WriteTables(bool includeExtra)
    {
        this.CopySection(CellsColor.Decode("", 11));
        this.AddSection(CellsColor.Decode("", 11), this.layout.ToStream());
        this.AddSection(CellsColor.Decode("", 11), this.styleTable.ToStream());
        this.AddSection(CellsColor.Decode("", 11), this.auxStream);
        this.CopySection(CellsColor.Decode("", 11));
        this.CopySection(CellsColor.Decode("", 11));
        this.CopySection(CellsColor.Decode("", 11));
        this.AddSection(CellsColor.Decode("", 11), this.headerStream);
        this.AddSection(CellsColor.Decode("", 11), this.glyphStream);
        if (includeExtra)
        {
            this.CopySection(CellsColor.Decode("", 11));
            this.CopySection(CellsColor.Decode("", 11));
            this.AddSection(CellsColor.Decode("", 11), this.segmentTable.Serialize());
            this.AddSection(CellsColor.Decode("", 11), this.extendedFormats.Serialize());
        }
    }

    /// <summary>
    /// Reads the extended format table from its decoded section; ProcessStyleStream calls this only
    /// when extra tables are included.
    /// </summary>
    private void LoadExtendedTable()
    {
        this.SeekToSection(CellsColor.Decode("", 3));
        this.extendedFormats = new ExtendedFormatTable(this.Reader);
    }

    /// <summary>
    /// Collects formats for family from every indexed file. It compares the family with the part of
    /// each styleFiles key before a decoded separator, and it keeps only files with one of three
    /// decoded extensions.
    /// </summary>
    internal static StyleEntry LoadStyleEntry(string family)
    {
        StyleEntry entry = new StyleEntry(family);
        foreach (string key in styleFiles.Keys)
        {
            string name = key.Substring(0, key.IndexOf(CellsColor.Decode("", 15)));
            if (!name.Equals(family))
            {
                continue;
            }
            string path = (string)styleFiles[key];
            string extension = Path.GetExtension(path);
            bool supported = FlagDecoder.Matches(extension, CellsColor.Decode("", 15))
                || FlagDecoder.Matches(extension, CellsColor.Decode("", 15))
                || FlagDecoder.Matches(extension, CellsColor.Decode("", 15));
            if (!supported)
            {
                continue;
            }
            // styleFiles is non-empty here, so this loader does not rescan. A rescan would change
            // the table that is being enumerated.
            SpreadsheetStyleLoader loader = new SpreadsheetStyleLoader(false);
            try
            {
                CellFormat6 format = loader.GetOrCreateStyle(path, family);
                entry.AddFormat(format);
            }
            catch (Exception)
            {
            }
        }
        return entry;
    }

    /// <summary>
    /// Must be called with the stream at the start of a font directory. It skips the 4-byte version
    /// and three 16-byte-count search fields and reads count records; SortedList.Add throws on a
    /// duplicate signature.
    /// </summary>
    internal void ReadSectionIndex()
    {
        this.Reader.ReadInt32();
        this.SectionIndex = new SortedList();
        int count = this.Reader.ReadUInt16();
        this.Reader.ReadUInt16();
        this.Reader.ReadUInt16();
        this.Reader.ReadUInt16();
        for (int i = 0; i < count; i++)
        {
            FileHeader section = new FileHeader(this.Reader);
            this.SectionIndex.Add(section.Signature, section);
        }
    }

    /// <summary>
    /// SeekToSection throws NullReferenceException when the section is missing, because SortedList
    /// returns null for an absent key.
    /// </summary>
    internal void LoadHeader()
    {
        this.SeekToSection(CellsColor.Decode("", 5));
        this.header = new HeaderInfo(this.Reader);
    }

    internal void LoadLayout()
    {
        this.SeekToSection(CellsColor.Decode("", 0));
        this.layout = new StyleRecord(this.Reader);
    }

    internal void LoadStyleTable()
    {
        this.SeekToSection(CellsColor.Decode("", 11));
        this.styleTable = new StyleRecord3(this.Reader);
    }

    /// <summary>
    /// Reads all name strings, grouped by language.
    /// </summary>
    internal Hashtable ReadStringTables()
    {
        this.SeekToSection(CellsColor.Decode("", 12));
        int start = (int)this.Reader.GetStream().Position;
        ushort format = this.Reader.ReadUInt16();
        if (format != 0)
        {
            // Only name-table format 0 is read.
            throw new NotSupportedException(CellsColor.Decode("", 12));
        }
        ushort count = this.Reader.ReadUInt16();
        ushort storageOffset = this.Reader.ReadUInt16();
        Hashtable tables = new Hashtable();
        Hashtable table = null;
        for (int i = 0; i < count; i++)
        {
            this.Reader.ReadUInt16();
            ushort encoding = this.Reader.ReadUInt16();
            ushort language = this.Reader.ReadUInt16();
            ushort nameId = this.Reader.ReadUInt16();
            ushort length = this.Reader.ReadUInt16();
            ushort stringOffset = this.Reader.ReadUInt16();
            if ((encoding != EncodingUnicode && encoding != EncodingSymbol) || language == 0)
            {
                continue;
            }
            if (tables.ContainsKey(language))
            {
                table = (Hashtable)tables[language];
            }
            else
            {
                table = new Hashtable();
                tables[language] = table;
            }
            int saved = (int)this.Reader.GetStream().Position;
            // String bytes live at section start + storage offset + record offset. For example,
            // 1000 + 54 + 10 gives 1064. The record position is saved and restored so the loop can
            // continue.
            this.Reader.GetStream().Position = (long)(start + storageOffset + stringOffset);
            byte[] bytes = this.Reader.ReadBytes((int)length);
            // The first string for a name id wins; later duplicates in the same language are
            // ignored.
            if (!table.Contains((int)nameId))
            {
                table[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);
            }
            this.Reader.GetStream().Position = (long)saved;
        }
        return tables;
    }

    /// <summary>
    /// Reads the Windows US English name strings of the current section.
    /// </summary>
    internal void ReadStringRecords()
    {
        this.SeekToSection(CellsColor.Decode("", 15));
        int start = (int)this.Reader.GetStream().Position;
        ushort format = this.Reader.ReadUInt16();
        if (format != 0)
        {
            throw new NotSupportedException(CellsColor.Decode("", 15));
        }
        ushort count = this.Reader.ReadUInt16();
        ushort storageOffset = this.Reader.ReadUInt16();
        this.names = new Hashtable();
        for (int i = 0; i < count; i++)
        {
            ushort platform = this.Reader.ReadUInt16();
            ushort encoding = this.Reader.ReadUInt16();
            ushort language = this.Reader.ReadUInt16();
            ushort nameId = this.Reader.ReadUInt16();
            ushort length = this.Reader.ReadUInt16();
            ushort stringOffset = this.Reader.ReadUInt16();
            if (platform != PlatformWindows || (encoding != EncodingUnicode && encoding != EncodingSymbol) || language != LanguageEnglishUs)
            {
                continue;
            }
            int saved = (int)this.Reader.GetStream().Position;
            this.Reader.GetStream().Position = (long)(start + storageOffset + stringOffset);
            byte[] bytes = this.Reader.ReadBytes((int)length);
            if (!this.names.Contains((int)nameId))
            {
                this.names[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);
            }
            this.Reader.GetStream().Position = (long)saved;
        }
    }

    internal void LoadFormatInfo()
    {
        this.SeekToSection(CellsColor.Decode("", 15));
        this.formatInfo = new FormatInfo2(this.Reader);
    }

    /// <summary>
    /// Needs layout and styleTable loaded first, because their Part16 and GlyphCount values size
    /// the palette.
    /// </summary>
    internal void LoadColorPalette()
    {
        if (this.layout == null)
        {
            throw new InvalidOperationException(CellsColor.Decode("", 13));
        }
        if (this.styleTable == null)
        {
            throw new InvalidOperationException(CellsColor.Decode("", 13));
        }
        this.SeekToSection(CellsColor.Decode("", 13));
        this.palette = new ColorPalette2(this.Reader, this.layout.Part16, this.styleTable.GlyphCount);
    }

    /// <summary>
    /// Fills the segmentTable field, which BuildCurrentFormat and the extra-table write path read.
    /// </summary>
    internal void LoadExtFormatTable()
    {
        this.SeekToSection(CellsColor.Decode("", 0));
        this.segmentTable = new SegmentTableRecord(this.Reader);
    }

    /// <summary>
    /// Returns the absolute position of the first Windows-platform subtable with encoding 0 or 1
    /// whose format is 4, or -1 when none is found. Each record is 8 bytes (two ushorts and an
    /// int). A record offset of 20 from a section at 500 gives 520.
    /// </summary>
    internal int ReadSectionLength()
    {
        this.SeekToSection(CellsColor.Decode("", 1));
        int start = (int)this.Reader.GetStream().Position;
        ushort version = this.Reader.ReadUInt16();
        if (version != 0)
        {
            throw new InvalidOperationException(CellsColor.Decode("", 1));
        }
        ushort count = this.Reader.ReadUInt16();
        for (int i = 0; i < count; i++)
        {
            ushort platform = this.Reader.ReadUInt16();
            ushort encoding = this.Reader.ReadUInt16();
            int subtableOffset = this.Reader.ReadInt32();
            if (platform != PlatformWindows || (encoding != EncodingUnicode && encoding != EncodingSymbol))
            {
                continue;
            }
            int saved = (int)this.Reader.GetStream().Position;
            int position = start + subtableOffset;
            this.Reader.GetStream().Position = (long)position;
            ushort format = this.Reader.ReadUInt16();
            if (format == 4)
            {
                return position;
            }
            // On a non-matching format, the position is restored so the next record is read from
            // the table.
            this.Reader.GetStream().Position = (long)saved;
        }
        return -1;
    }

    /// <summary>
    /// Builds a CellFormat6 from the tables loaded so far, so the header, names, format info,
    /// layout, palette and segment table must already be loaded. It throws when a required name
    /// string is absent.
    /// </summary>
    internal CellFormat6 BuildCurrentFormat()
    {
        CellFormat6 format = new CellFormat6();
        format.SetMinX((int)this.header.MinX);
        format.SetMinY((int)this.header.MinY);
        format.SetMaxX((int)this.header.MaxX);
        format.SetMaxY((int)this.header.MaxY);
        format.SetMacStyle((int)this.header.MacStyle);
        format.SetFamilyName(this.GetRequiredString(ExportFormat2.FamilyName));
        format.SetSubfamilyName(this.GetRequiredString(ExportFormat2.SubfamilyName));
        format.SetFullName(this.GetRequiredString(ExportFormat2.FullName));
        format.SetPostScriptName(this.GetStringByKey(ExportFormat2.PostScriptName));
        format.SetAscent((int)this.layout.Part1);
        format.SetDescent((int)Math.Abs(this.layout.Part2));
        // Line height is computed as MaxY + MinX + Part3.
        format.SetLineHeight(format.GetMaxY() + format.GetMinX() + this.layout.Part3);
        // The angle is -atan2(Part9, Part8) in degrees. Part9 = -1 and Part8 = 5 give about 11.31.
        format.SetItalicAngle((float)(-Math.Atan2((double)this.layout.Part9, (double)this.layout.Part8) * 180d / Math.PI));
        format.SetMaxAdvance((int)this.layout.Part4);
        format.SetUnitsPerEm(this.header.UnitsPerEm);
        format.SetWeightClass((int)this.formatInfo.WeightClass);
        format.SetWidthClass((int)this.formatInfo.WidthClass);
        format.SetStrikeoutSize((int)this.formatInfo.StrikeoutSize);
        format.SetStrikeoutPosition((int)this.formatInfo.StrikeoutPosition);
        format.SetCapHeight((int)this.formatInfo.CapHeight);
        format.SetXHeight((int)this.formatInfo.XHeight);
        format.SetPanose(this.formatInfo.GetPanose());
        format.SetFamilyClass((int)this.formatInfo.FamilyClass);
        format.SetPrimarySection(this.FindSection(CellsColor.Decode("", 10)));
        format.SetSecondarySection(this.FindSection(CellsColor.Decode("", 10)));
        this.FindSection(CellsColor.Decode("", 10));
        format.SetShortOffsets(this.header.LocFormat == 0);
        format.SetResolvedName(this.segmentTable.ResolveName(this.palette, format.GetFamilyName()));
        format.SetSegmentTable(this.segmentTable);
        // The table header is sized at one more than the glyph table's count.
        format.SetTableHeader(new TableHeader(this.Reader, this.FindSection(CellsColor.Decode("", 10)), format.GetGlyphTable().Count + 1));
        format.SetPalette(this.palette);
        FileHeader section = this.FindSection(CellsColor.Decode("", 10));
        // The extra section is optional. When it is present, its parse result sets the validity
        // flag.
        if (section != null)
        {
            format.SetHasExtraTable(true);
            this.Reader.GetStream().Position = (long)section.Flags;
            RecordSession session = new RecordSession(this.Reader);
            format.SetExtraTableValid(session.HasResult());
        }
        // Embeddable only when bit 4 of TypeFlags is set and bit 8 is clear. A value of 4 gives
        // true, 12 gives false and 0 gives false.
        format.SetEmbeddable((this.formatInfo.TypeFlags & 4) != 0 && (this.formatInfo.TypeFlags & 8) == 0);
        return format;
    }

    /// <summary>
    /// Moves to the section's start, which the FileHeader's Flags holds; a missing section throws
    /// NullReferenceException.
    /// </summary>
    internal void SeekToSection(string name)
    {
        FileHeader section = this.FindSection(name);
        this.Reader.GetStream().Position = (long)section.Flags;
    }

    /// <summary>
    /// Returns null for an unknown signature instead of throwing.
    /// </summary>
    internal FileHeader FindSection(string name)
    {
        return (FileHeader)this.SectionIndex[name];
    }

    internal byte[] ReadSectionBytes(string name)
    {
        FileHeader section = this.FindSection(name);
        this.Reader.GetStream().Position = (long)section.Flags;
        return this.Reader.ReadBytes(section.Count);
    }

    /// <summary>
    /// Returns null when the id was not among the kept name records.
    /// </summary>
    internal string GetStringByKey(ExportFormat2 key)
    {
        return (string)this.names[(int)key];
    }

    internal string GetRequiredString(ExportFormat2 key)
    {
        string value = this.GetStringByKey(key);
        if (value == null)
        {
            throw new InvalidOperationException(CellsColor.Decode("", 12));
        }
        return value;
    }

    /// <summary>
    /// Writes the directory header for the fixed set of nine section names, using the same
    /// derivation as WriteDirectory: 9 gives range 128, shift 3 and rest 16.
    /// </summary>
    internal int WriteSectionTable()
    {
        this.writer.WriteInt32(65536);
        int count = sectionNames.Length;
        this.writer.Write((ushort)count);
        int shift = log2Table[count];
        int range = (1 << shift) * 16;
        this.writer.Write((ushort)range);
        this.writer.Write((ushort)shift);
        int rest = count * 16 - range;
        this.writer.Write((ushort)rest);
        int dataOffset = (int)this.writer.GetStream().Position + count * 16;
        for (int i = 0; i < count; i++)
        {
            FileHeader section = this.FindSection(sectionNames[i]);
            if (section != null)
            {
                section.Write(this.writer);
            }
        }
        return dataOffset;
    }

    /// <summary>
    /// Writes the fixed section set in the same order as the first part of WriteTables.
    /// </summary>
    internal void WriteTrailers()
    {
        this.CopySection(CellsColor.Decode("", 2));
        this.AddSection(CellsColor.Decode("", 2), this.layout.ToStream());
        this.AddSection(CellsColor.Decode("", 2), this.styleTable.ToStream());
        this.AddSection(CellsColor.Decode("", 2), this.auxStream);
        this.CopySection(CellsColor.Decode("", 2));
        this.CopySection(CellsColor.Decode("", 2));
        this.CopySection(CellsColor.Decode("", 2));
        this.AddSection(CellsColor.Decode("", 2), this.headerStream);
        this.AddSection(CellsColor.Decode("", 2), this.glyphStream);
    }

    /// <summary>
    /// Records the section's new offset, checksum and length before padding. The padding is not
    /// counted in Count.
    /// </summary>
    internal void AddSection(string name, MemoryStream data)
    {
        FileHeader section = this.FindSection(name);
        // GetBuffer may be longer than the data, so only data.Length bytes are written and
        // checksummed.
        section.Flags = (int)this.writer.GetStream().Position;
        this.writer.Write(data.GetBuffer(), 0, (int)data.Length);
        section.Version = FileHeader.ComputeChecksum(data.GetBuffer(), 0, (int)data.Length);
        section.Count = (int)data.Length;
        this.PadToBoundary();
    }

    /// <summary>
    /// Copies a section's source bytes to the current output position and updates its offset. Any
    /// failure, including a missing section, is swallowed, so the section is left out of the
    /// output.
    /// </summary>
    internal void CopySection(string name)
    {
        try
        {
            FileHeader section = this.FindSection(name);
            this.Reader.GetStream().Position = (long)section.Flags;
            byte[] bytes = this.Reader.ReadBytes(section.Count);
            section.Flags = (int)this.writer.GetStream().Position;
            this.writer.Write(bytes, 0, bytes.Length);
            this.PadToBoundary();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Padding after each section means the next section starts where the padding ends.
    /// </summary>
    internal void PadToBoundary()
    {
        FlagDecoder.PadTo(this.writer.GetStream(), 4);
    }

    /// <summary>
    /// Skips the 8-byte collection tag and version and returns the member count stored next.
    /// </summary>
    internal uint ReadOffset(EndianReader reader)
    {
        reader.ReadBytes(8);
        return reader.ReadUInt32();
    }

    /// <summary>
    /// Lists the family and style names found in a file and records the family aliases.
    /// </summary>
    internal ArrayList CollectStyleNames(string path)
    {
        ArrayList result = new ArrayList();
        currentPath = path;
        string lastName = "";
        string family = "";
        using (Stream stream = File.OpenRead(path))
        {
            this.Reader = new EndianReader(stream);
            Hashtable tables = null;
            string extension = Path.GetExtension(path).ToLower();
            if (extension == CellsColor.Decode("", 6))
            {
                uint count = this.ReadOffset(this.Reader);
                for (uint i = 0; i < count; i++)
                {
                    long offset = 12u + i * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = this.Reader.ReadUInt32();
                    stream.Seek(offset, SeekOrigin.Begin);
                    this.ReadSectionIndex();
                    this.LoadHeader();
                    tables = this.ReadStringTables();
                    // The family comes from language 1033 when it exists; otherwise it stays at
                    // the previous member's value, or "" for the first member.
                    if (tables.ContainsKey((ushort)LanguageEnglishUs))
                    {
                        // The lookup must use a ushort key, because ReadStringTables stores
                        // languages as boxed ushort values, and a boxed int would not match.
                        family = (string)((Hashtable)tables[(ushort)LanguageEnglishUs])[1];
                    }
                    foreach (Hashtable table in tables.Values)
                    {
                        string name = "";
                        if (table[1] != null)
                        {
                            name = (string)table[1];
                        }
                        // lastName skips only a name equal to the one added just before it;
                        // repeats that are not adjacent are added again.
                        if (name.Length <= 0 || lastName.Equals(name))
                        {
                            continue;
                        }
                        if (!familyNames.ContainsKey(family))
                        {
                            familyNames.Add(family, new Hashtable());
                        }
                        Hashtable aliases = (Hashtable)familyNames[family];
                        if (!family.Equals(name))
                        {
                            aliases[name] = 0;
                        }
                        lastName = name;
                        // A missing name id 2 concatenates as an empty string.
                        result.Add(family + CellsColor.Decode("", 6) + table[2]);
                    }
                }
            }
            else if (extension == CellsColor.Decode("", 6) || extension == CellsColor.Decode("", 6))
            {
                this.ReadSectionIndex();
                this.LoadHeader();
                tables = this.ReadStringTables();
                if (tables.ContainsKey((ushort)LanguageEnglishUs))
                {
                    family = (string)((Hashtable)tables[(ushort)LanguageEnglishUs])[1];
                    try
                    {
                        // Among single-font files whose name id 2 matches a decoded value, this
                        // keeps the names and length of the largest file seen so far. Any
                        // exception here, such as a missing id 2, is ignored.
                        if (DefaultLabels.DefaultTimeoutTicks < stream.Length)
                        {
                            Hashtable english = (Hashtable)tables[(ushort)LanguageEnglishUs];
                            if (((string)english[2]).ToLower() == CellsColor.Decode("", 6))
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
                foreach (Hashtable table in tables.Values)
                {
                    string name = "";
                    if (table[1] != null)
                    {
                        name = (string)table[1];
                    }
                    if (name.Length <= 0 || lastName.Equals(name))
                    {
                        continue;
                    }
                    if (!familyNames.ContainsKey(family))
                    {
                        familyNames.Add(family, new Hashtable());
                    }
                    Hashtable aliases = (Hashtable)familyNames[family];
                    if (!family.Equals(name))
                    {
                        aliases[name] = 0;
                    }
                    lastName = name;
                    result.Add(family + CellsColor.Decode("", 6) + table[2]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Fills styleFiles from three sources in order: the input directories, the extra files and a
    /// registry-listed folder. Because an existing key is never overwritten, earlier sources take
    /// precedence.
    /// </summary>
    internal void LoadStylesFromDisk()
    {
        string current = "";
        if (InputPaths.Count != 0)
        {
            foreach (string directory in InputPaths)
            {
                // A failing file ends the scan of its directory but not of the other directories.
                try
                {
                    string[] files = Directory.GetFiles(directory);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        current = file;
                        ArrayList found = this.CollectStyleNames(file);
                        foreach (object name in found)
                        {
                            if (name != null && !styleFiles.ContainsKey((string)name))
                            {
                                styleFiles[(string)name] = file;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (ExtraPaths.Count > 0)
        {
            try
            {
                foreach (string file in ExtraPaths)
                {
                    current = file;
                    ArrayList found = this.CollectStyleNames(file);
                    foreach (object name in found)
                    {
                        if (name != null && !styleFiles.ContainsKey((string)name))
                        {
                            styleFiles[(string)name] = file;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FormulaException3(ErrorCode.StyleLoadFailed, CellsColor.Decode("", 16) + current + CellsColor.Decode("", 16) + ex.StackTrace);
            }
        }
        try
        {
            // Registry values hold file names that are resolved against a decoded folder under the
            // parent of the system directory. A missing key ends the scan without error.
            string windowsDirectory = Path.GetDirectoryName(Environment.SystemDirectory);
            string stylesDirectory = Path.Combine(windowsDirectory, CellsColor.Decode("", 16));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CellsColor.Decode("", 16), false))
            {
                if (key == null)
                {
                    return;
                }
                string[] valueNames = key.GetValueNames();
                for (int i = 0; i < valueNames.Length; i++)
                {
                    string file = Path.Combine(stylesDirectory, (string)key.GetValue(valueNames[i]));
                    current = file;
                    ArrayList found = this.CollectStyleNames(file);
                    foreach (object name in found)
                    {
                        if (name != null && !styleFiles.ContainsKey((string)name))
                        {
                            styleFiles[(string)name] = file;
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Maps a requested name to a known family name, cached in normalizedNames. Leading and
    /// trailing '\0' characters are trimmed first. A case-insensitive family match or an alias
    /// match wins, and a miss returns the trimmed name without caching it, so a later scan can
    /// still resolve it.
    /// </summary>
    internal static string NormalizeName(string name)
    {
        lock (normalizedNames)
        {
            name = name.Trim(new char[1]);
            string match = (string)normalizedNames[name];
            if (match != null)
            {
                return match;
            }
            // Hashtable enumeration order is unspecified, so when several families match, the one
            // found first is returned.
            foreach (string family in familyNames.Keys)
            {
                if (family.ToLower().Equals(name.ToLower()))
                {
                    match = family;
                    break;
                }
                Hashtable aliases = (Hashtable)familyNames[family];
                if (aliases.Count != 0 && aliases.Contains(name))
                {
                    match = family;
                    break;
                }
            }
            if (match != null && match.Length > 0)
            {
                normalizedNames[name] = match;
                return match;
            }
        }
        return name;
    }

    /// <summary>
    /// Scan used when the system directory length is below 2. Failures are ignored per directory
    /// and per extra file. The last source, a fixed decoded directory, overwrites existing keys, so
    /// its files take precedence.
    /// </summary>
    internal void ScanDirectories()
    {
        if (InputPaths.Count != 0)
        {
            foreach (string directory in InputPaths)
            {
                try
                {
                    string[] files = Directory.GetFiles(directory);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        ArrayList found = this.CollectStyleNames(file);
                        foreach (object name in found)
                        {
                            if (name != null && !styleFiles.ContainsKey((string)name))
                            {
                                styleFiles[(string)name] = file;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (ExtraPaths.Count > 0)
        {
            foreach (string file in ExtraPaths)
            {
                try
                {
                    ArrayList found = this.CollectStyleNames(file);
                    foreach (object name in found)
                    {
                        if (name != null && !styleFiles.ContainsKey((string)name))
                        {
                            styleFiles[(string)name] = file;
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
            DirectoryInfo directoryInfo = new DirectoryInfo(CellsColor.Decode("", 2));
            FileInfo[] files = directoryInfo.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                string file = fileInfo.FullName;
                ArrayList found = this.CollectStyleNames(file);
                foreach (object name in found)
                {
                    styleFiles[(string)name] = file;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// True when name resolves to its own family (not a fallback) and every character of text,
    /// ignoring '\n' and '\r', is in the glyph table. Empty text gives true.
    /// </summary>
    internal static bool ContainsGlyphs(string name, FontStyle style, string text)
    {
        CellFormat6 format = ResolveFormat(name, style, false);
        if (format.GetFamilyName() != NormalizeName(name))
        {
            return false;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\n' || text[i] == '\r')
            {
                continue;
            }
            if (!format.GetGlyphTable().ContainsKey(text[i]))
            {
                return false;
            }
        }
        return true;
    }
}
