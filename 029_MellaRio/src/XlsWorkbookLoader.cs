/*
 * Builds and queries a static index of font files found in configured folders, single-file search
 * entries, and either a registry list or a default folder; the index maps family-and-style keys to
 * paths and family names to alternate names. Reading a face goes through one instance:
 * ReadStreamDirectory fills mDirectory from the face start, then each Create or Read method seeks
 * to a named table through that directory and stores the parsed result in an instance field, which
 * BuildWorksheet combines into a TextMeasurer. Loaded faces and family groups are cached in static
 * hashtables guarded by locks, so later lookups skip file access. The writing methods reopen the
 * source file, rebuild some tables through RecordStreamWriter2, and emit output in two passes: a
 * directory, then the padded table bytes, then the directory again with the offsets, lengths and
 * checksums recorded while writing.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using Microsoft.Win32;
using System.Drawing;


/// <summary>
/// Instance fields hold the tables of the one face currently being read, so the calls on one
/// instance must run in order: ReadStreamDirectory first, then the table readers, then
/// BuildWorksheet or a writer. Fields left from an earlier face stay set until they are read again.
/// </summary>
internal class XlsWorkbookLoader
{
    #region Constants
    /// <summary>
    /// Platform id a name or offset record must carry to be kept by ReadStringProperties and
    /// ReadStreamOffset; records with any other platform value are skipped.
    /// </summary>
    private const ushort default_charset = 3;
    private const int _MINSIZE = 0;
    private const int _MAXSIZE = 1;

    /// <summary>
    /// Language id of the names kept by ReadStringProperties. CollectWorkbookFiles casts it to
    /// ushort before looking it up, because ReadPropertyTable keys its groups by boxed ushort
    /// values and a boxed int 1033 would not match them.
    /// </summary>
    const int en_us_code = 1033;

    /// <summary>
    /// Separates the family name from the style part in every FilePathIndex key built by
    /// CollectWorkbookFiles; readers take the text before its first occurrence as the family.
    /// </summary>
    const string _DELIM = "|";
    /// <summary>
    /// Files with this extension are treated as collections: a face count is read and each face is
    /// reached through an offset list instead of starting at byte 0.
    /// </summary>
    const string COLLECTION_EXTENSION = ".ttc";
    const string SINGLE_EXTENSION = ".ttf";
    const string OPEN_EXTENSION = ".otf";
    /// <summary>
    /// Compared with the first three bytes of the file in WriteDocument, so a collection is
    /// recognised there even when the extension differs.
    /// </summary>
    const string COLLECTION_SIGNATURE = "col";

    /// <summary>
    /// LoadSheetByName replaces every family name that starts with this prefix by RESERVED_NAME
    /// before resolving it.
    /// </summary>
    const string RESERVED_PREFIX = "Reserved";
    const string RESERVED_NAME = "ReservedName";
    /// <summary>
    /// Family loaded by LoadSheetByName when resolving or loading the requested family throws or
    /// yields no face.
    /// </summary>
    const string DEFAULT_SHEET = "DefaultSheet";
    /// <summary>
    /// Compared with the lowercased English name id 2 of single-file faces; a match on a larger
    /// file than any seen before updates DefaultLabels.
    /// </summary>
    const string PREFERRED_STYLE = "preferred";

    /// <summary>
    /// Combined with the parent directory of Environment.SystemDirectory to form the folder against
    /// which registry values are resolved.
    /// </summary>
    const string SYSTEM_FOLDER = "SystemFolder";
    /// <summary>
    /// Subkey opened read-only under HKEY_LOCAL_MACHINE; each of its value names contributes one
    /// file path.
    /// </summary>
    const string REGISTRY_KEY = "RegistryKey";
    /// <summary>
    /// Relative folder scanned last by CollectDirectoryFiles; it resolves against the process
    /// current directory.
    /// </summary>
    const string DEFAULT_FOLDER = "DefaultFolder";

    /// <summary>
    /// Names looked up in mDirectory; SeekToStream moves the reader to the matching entry's
    /// Revision offset, so each name must exist in the face or the seek throws.
    /// </summary>
    const string HEADER_STREAM = "Header";
    const string LAYOUT_STREAM = "Layout";
    const string STYLES_STREAM = "Styles";
    const string PROPERTY_STREAM = "Properties";
    const string OPTIONS_STREAM = "Options";
    const string FORMATS_STREAM = "Formats";
    const string SHARED_STRINGS_STREAM = "SharedStrings";
    const string OFFSET_STREAM = "Offsets";
    const string STRING_TABLE_STREAM = "StringTable";
    const string INDEX_STREAM = "Index";
    const string DATA_STREAM = "Data";
    const string CATALOG_STREAM = "Catalog";
    const string BODY_STREAM = "Body";
    const string SHAPE_STREAM = "Shape";
    const string EXTRA_STREAM = "Extra";
    const string PROGRAM_STREAM = "Program";
    const string CONTROL_STREAM = "Control";

    /// <summary>
    /// Entries read by BuildWorksheet; FindStreamEntry returns null for any that is absent, and the
    /// summary entry only changes IsVisible and IsEnabled when present.
    /// </summary>
    const string LAYOUT_ENTRY = "LayoutEntry";
    const string PREVIEW_ENTRY = "PreviewEntry";
    const string CHECK_ENTRY = "CheckEntry";
    const string KERNING_ENTRY = "KerningEntry";
    const string SUMMARY_ENTRY = "SummaryEntry";

    /// <summary>
    /// Thrown by WriteWorkbook when the record count written differs from exportFontInfo.abek().
    /// </summary>
    const string COUNT_MISMATCH_MESSAGE = "The number of written entries does not match.";
    const string MISSING_TABLE_MESSAGE = "A required table has not been read.";
    const string UNSUPPORTED_TABLE_MESSAGE = "The table format is not supported.";
    const string MISSING_PROPERTY_MESSAGE = "A required property is missing.";
    const string LOAD_ERROR_MESSAGE = "Failed to load file: ";
    const string LOAD_ERROR_SEPARATOR = "\r\n";
    #endregion

    #region  Static fields
    /// <summary>
    /// Folders whose files are all scanned first by both scan methods. SetPendingPath replaces the
    /// whole list, and the change only takes effect at the next scan, which needs an empty index or
    /// forceScan.
    /// </summary>
    internal static System.Collections.ArrayList FontFolders = new System.Collections.ArrayList();

    /// <summary>
    /// Each entry is passed straight to CollectWorkbookFiles, so it is opened as a single file
    /// rather than enumerated as a folder.
    /// </summary>
    internal static System.Collections.ArrayList SearchDirectories = new System.Collections.ArrayList();

    /// <summary>
    /// Path of the file most recently opened by ReadWorksheet or CollectWorkbookFiles; being
    /// static, it is shared by every instance.
    /// </summary>
    static string _LastFontFilePath;

    #endregion

    /// <summary>
    /// Gets the first registered folder path, or an empty string.
    /// </summary>
    internal static string GetPendingPath()
    {
        // Only the first entry is ever returned; later folders in the list are ignored here.
        if (FontFolders.Count == 0)
        {
            return string.Empty;
        }
        return (string)FontFolders[0];
    }


    /// <summary>
    /// Initializes FontFolders list with specified folder path.
    /// </summary>
    internal static void SetPendingPath(string path)
    {
        FontFolders = new System.Collections.ArrayList();
        FontFolders.Add(path);
    }

    /// <summary>
    /// Gets true if at least one font folder has specified.
    /// </summary>
    internal static bool HasPendingPath
    {
        get
        {
            // True only when the first entry exists, is not null and has at least one character.
            return ((GetPendingPath() != null) && (GetPendingPath().Length > 0));
        }
    }


    #region Instance fields

    /// <summary>
    /// Reader over the file opened by the current entry method; it is replaced on each call and is
    /// only usable inside that method's using block, since the stream is disposed afterwards.
    /// </summary>
    internal EndianReader mPackage;

    /// <summary>
    /// Table entries of the current face keyed by Signature and rebuilt by every
    /// ReadStreamDirectory call; SortedList.Add throws if a face lists the same signature twice.
    /// </summary>
    public SortedList mDirectory;

    /// <summary>
    /// Header table; its Descent value of 0 selects the short record format for RecordStreamWriter2
    /// and sets IsLoaded.
    /// </summary>
    WorkbookHeader mCalc;
    /// <summary>
    /// Layout table; Value16 is passed to CellFormatTable as a count and is overwritten with the
    /// written record count before the table is reserialized.
    /// </summary>
    FixedRecord mFont;
    /// <summary>
    /// Styles table; its Length feeds CellFormatTable and is overwritten with the written record
    /// count like mFont.Value16.
    /// </summary>
    CellStyleTable mFormat;

    /// <summary>
    /// English name strings keyed by int name id, filled only by ReadStringProperties.
    /// </summary>
    Hashtable mName;
    FontRecord mWin1;
    /// <summary>
    /// Built from the Formats table using counts from mFont and mFormat, so it must be read after
    /// both.
    /// </summary>
    CellFormatTable mXf;
    RecordTable5 mTable;
    LzwStringTable mStyle;
    /// <summary>
    /// Writer over the caller's result stream, created at the start of each two-pass write.
    /// </summary>
    EndianWriter mWorkbook;

    /// <summary>
    /// Buffers produced by RecordStreamWriter2 and stored under the Body, Shape and Extra tables.
    /// </summary>
    System.IO.MemoryStream mSST;
    System.IO.MemoryStream mSupBook;
    System.IO.MemoryStream mExternName;

    private ByteTableReader mReader = new ByteTableReader();

    #endregion

    #region Static globals

    /// <summary>
    /// Memo of ResolveFontName results keyed by the trimmed request; its comparer is
    /// case-insensitive, so different casings share one result. Guarded by locking the table
    /// itself.
    /// </summary>
    static Hashtable s_TryGetCache = CollectionConverter.CreateCaseInsensitiveHashtable();
    /// <summary>
    /// Family name mapped to a Hashtable whose keys are that family's alternate names (values are
    /// always 0). Filled by CollectWorkbookFiles and searched by ResolveFontName; the inner tables
    /// use the default, case-sensitive comparer.
    /// </summary>
    static Hashtable s_EnumeratorCache = CollectionConverter.CreateCaseInsensitiveHashtable();
    static Hashtable s_MapCache = CollectionConverter.CreateCaseInsensitiveHashtable();

    /// <summary>
    /// Key made of family name, delimiter and style name, mapped to the file path. Scans keep the
    /// first path registered for a key, except the default-folder scan, which overwrites. The
    /// constructor locks on this table while scanning.
    /// </summary>
    internal static readonly Hashtable FilePathIndex = CollectionConverter.CreateCaseInsensitiveHashtable();

    /// <summary>
    /// Loaded faces keyed by path concatenated with family name, with no separator; both
    /// GetCachedWorksheet and LoadWorksheetFromChars add to it under its own lock.
    /// </summary>
    static readonly Hashtable FoldersMap = CollectionConverter.CreateCaseInsensitiveHashtable();

    /// <summary>
    /// Family name mapped to the FontGroup found for it; guarded by locking the table.
    /// </summary>
    static readonly Hashtable _BIG5 = CollectionConverter.CreateCaseInsensitiveHashtable();
    #endregion

    #region  Static members

    /// <summary>
    /// Names looked up, in order, when directory entries are written. WriteTableDirectory counts
    /// only the names found in mDirectory, while WriteStreamTable counts the array length.
    /// </summary>
    static readonly string[] TABLE_STREAMS = { "SST", "SST", "SST", "SST", "SST", "SST", "SST", "SST", "SST" };
    static readonly string[] CONTENT_STREAMS = { "CONTINUE", "CONTINUE", "CONTINUE", "CONTINUE" };
    /// <summary>
    /// Indexed by the directory entry count, so the count must be at most 20. For 9 entries:
    /// selector 3, searchRange (1 &lt;&lt; 3) * 16 = 128, rangeShift 9 * 16 - 128 = 16.
    /// </summary>
    static readonly int[] _LOG2_LOOKUP = { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };

    #endregion


    #region Instance members

    internal static RecordTable6 DefaultResolver = null;

    /// <summary>
    /// Gets a face of the font group with the given family name.
    /// </summary>
    internal static TextMeasurer LoadWorksheet(string familyName, FontStyle style, bool shouldConvertToOtf)
    {
        // FindSheet runs inside the lock, so two threads asking for the same uncached family do
        // not scan the files twice. FindSheet always returns a group, so a family with no readable
        // files is cached as an empty group and later calls skip the scan.
        FontGroup sharedFontInfo;

        lock (_BIG5)
        {
            sharedFontInfo = (FontGroup)_BIG5[familyName];
            if (sharedFontInfo == null)
            {
                sharedFontInfo = FindSheet(familyName);

                if (sharedFontInfo == null)
                    return null;

                _BIG5[familyName] = sharedFontInfo;
            }
        }

        return sharedFontInfo.FindFace(style, shouldConvertToOtf);
    }

    /// <summary>
    /// Gets a loaded or indexed font that has a glyph for the character at the given index.
    /// </summary>
    public static TextMeasurer LoadWorksheetFromChars(char[] text, int index, FontStyle style, bool shouldConvertToOtf)
    {
        // First pass checks faces already loaded. When the character at index starts a surrogate
        // pair, DecodeSurrogate returns 2 and every face is skipped, so characters outside the
        // basic plane never find a face in this method.
        lock (FoldersMap)
        {
            foreach (DictionaryEntry entry in FoldersMap)
            {
                TextMeasurer fontInfo = (TextMeasurer)entry.Value;
                UInt32 unicodeChar = 0;
                int count = DecodeSurrogate(text, index, out unicodeChar);

                if ((count == 2) || (fontInfo == null))
                    continue;

                if (fontInfo.GlyphMap.ContainsKey((int)unicodeChar))
                    return fontInfo;
            }

            // Second pass loads every indexed file of a supported extension until one maps the
            // character. The lock on _BIG5 is held so the group registered below is not added
            // twice by concurrent callers.
            lock (_BIG5)
            {
                foreach (string key in FilePathIndex.Keys)
                {
                    // Every key added by CollectWorkbookFiles contains the delimiter, so this
                    // yields the family part of the key.
                    string familyName = key.Substring(0, key.IndexOf(_DELIM));
                    FontGroup sharedFontInfo = new FontGroup(familyName);
                    string path = (string)FilePathIndex[key];
                    string ext = Path.GetExtension(path);

                    bool supported = ByteUtil.EqualsIgnoreCase(ext, SINGLE_EXTENSION)
                        || ByteUtil.EqualsIgnoreCase(ext, OPEN_EXTENSION)
                        || ByteUtil.EqualsIgnoreCase(ext, COLLECTION_EXTENSION);
                    if (!supported)
                        continue;

                    // The index is non-empty while its keys are being enumerated, so this
                    // constructor does not rescan and cannot modify FilePathIndex during the loop.
                    XlsWorkbookLoader loader = new XlsWorkbookLoader(false);

                    try
                    {
                        // GetCachedWorksheet adds the face to FoldersMap itself on a miss, which
                        // is why the add further down checks for the key first instead of calling
                        // Add outright.
                        TextMeasurer fontInfo = loader.GetCachedWorksheet(path, familyName);
                        UInt32 unicodeChar = 0;
                        int count = DecodeSurrogate(text, index, out unicodeChar);

                        if ((count == 2) || (fontInfo == null) || !fontInfo.GlyphMap.ContainsKey((int)unicodeChar))
                            continue;

                        sharedFontInfo.AddFace(fontInfo);

                        // The group only gets this first face that maps the character, and it is
                        // registered only if no group for the family exists yet; an existing group
                        // is left as it is.
                        if (!_BIG5.ContainsKey(familyName))
                            _BIG5.Add(familyName, sharedFontInfo);

                        if (!FoldersMap.ContainsKey(path + familyName))
                            FoldersMap.Add(path + familyName, fontInfo);

                        return fontInfo;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets a font by name, falling back to the default one.
    /// </summary>
    internal static TextMeasurer LoadSheetByName(string familyName, FontStyle style, bool shouldConvertToOtf)
    {
        TextMeasurer fontInfo = null;

        try
        {
            // Example: a request starting with RESERVED_PREFIX becomes RESERVED_NAME and is then
            // resolved like any other name.
            if (familyName.StartsWith(RESERVED_PREFIX))
                familyName = RESERVED_NAME;

            fontInfo = LoadWorksheet(ResolveFontName(familyName), style, shouldConvertToOtf);
        }
        catch
        {
            fontInfo = LoadWorksheet(DEFAULT_SHEET, style, shouldConvertToOtf);
        }

        if (fontInfo != null)
            return fontInfo;

        // A null result, for a family with no faces or with no face for the style, also falls
        // back; the method can still return null if the default family has no face.
        fontInfo = LoadWorksheet(DEFAULT_SHEET, style, shouldConvertToOtf);
        return fontInfo;
    }

    internal TextMeasurer GetCachedWorksheet(string path, string familyName)
    {
        TextMeasurer fontInfo;

        lock (FoldersMap)
        {
            // Cache key is path plus family, so one collection file can yield a separate cached
            // face for each family it holds.
            fontInfo = (TextMeasurer)FoldersMap[path + familyName];
            if (fontInfo == null)
            {
                // On a miss the file is parsed. If parsing throws, nothing is cached and the
                // exception reaches the caller. Label keeps the path so the write methods can
                // reopen the same file later.
                fontInfo = ReadWorksheet(path, familyName);
                fontInfo.Label = path;
                fontInfo.FontFile = mWin1;
                FoldersMap.Add(path + familyName, fontInfo);
            }
        }

        return fontInfo;
    }

    /// <summary>
    /// Opens the font file (physically on disk)...
    /// </summary>
    internal TextMeasurer ReadWorksheet(string path, string familyName)
    {
        long offset = 0;
        TextMeasurer fontInfo = null;
        _LastFontFilePath = path;

        // All table reads go through mPackage over this stream; the stream is disposed when the
        // method returns, so the returned TextMeasurer must not rely on reading from it
        // afterwards.
        using (Stream stream = File.OpenRead(path))
        {
            mPackage = new EndianReader(stream);

            // a collection holds more than one font, so we have to search for the right one
            if (path.ToLower().EndsWith(COLLECTION_EXTENSION))
            {
                // ReadStreamOffsetValue skips the first 8 bytes and reads the face count at byte
                // 8. The face offsets follow from byte 12, four bytes each, so face 2's offset is
                // read at 12 + 2 * 4 = 20.
                UInt32 fontCount = ReadStreamOffsetValue(mPackage);

                for (UInt32 fontIndex = 0; fontIndex < fontCount; fontIndex++)
                {
                    offset = 12u + fontIndex * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = mPackage.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);

                    ReadStreamDirectory();
                    CreateHeader();

                    // Only the directory and header are needed to find the Properties table; the
                    // name groups of all languages are compared against the requested family
                    // through name id 4.
                    Hashtable names = ReadPropertyTable();
                    foreach (Hashtable table in names.Values)
                    {
                        if (((string)table[4]).Equals(familyName))
                        {
                            // Reading names moved the stream away from the face start, and
                            // ReadStreamDirectory expects to start there, so the stream is moved
                            // back before the full read sequence.
                            stream.Seek(offset, SeekOrigin.Begin);
                            ReadStreamDirectory();
                            CreateHeader();
                            ReadStringProperties();
                            CreateSheetOptions();
                            // Order matters: CreateCellFormats throws unless CreateLayout and
                            // CreateStyles have already run, and BuildWorksheet needs every table
                            // read here.
                            CreateLayout();
                            CreateStyles();
                            CreateCellFormats();
                            CreateSharedStrings();
                            return BuildWorksheet();
                        }
                    }
                }
            }
            else
            {
                offset = 0;
            }

            // Reached for single-file faces and for collections with no matching face; in the
            // latter case offset still holds the last face's start, so the last face is built, and
            // an empty collection falls back to offset 0.
            stream.Seek(offset, SeekOrigin.Begin);
            ReadStreamDirectory();
            CreateHeader();
            ReadStringProperties();
            CreateSheetOptions();
            CreateLayout();
            CreateStyles();
            CreateCellFormats();
            CreateSharedStrings();
            fontInfo = BuildWorksheet();
        }

        return fontInfo;
    }

    internal ByteTableReader ReadIndexTable(TextMeasurer fontInfo)
    {
        ByteTableReader table = new ByteTableReader();
        // Segment count is stored doubled. Every code from a segment's start to its end inclusive
        // gets one entry, so a segment from 65 to 67 adds three entries, each paired with the
        // FirstColumn of the region found for that code.
        int segmentCount = fontInfo.Cursor.SegmentCountX2 / 2;

        for (int segment = 0; segment < segmentCount; segment++)
        {
            int start = fontInfo.Cursor.StartCodes[segment];
            int end = fontInfo.Cursor.EndCodes[segment];

            for (int code = start; code <= end; code++)
            {
                Region2 region = fontInfo.GlyphMap.FindItem(code);
                table.abeh(code, region.FirstColumn());
            }
        }

        return table;
    }

    internal void WriteWorkbook(TextMeasurer export, ByteTableReader indexTable, ByteTableReader exportFontInfo, Stream resultStream, bool fullTables, bool copyOriginal)
    {
        if (export == null)
            throw new ArgumentNullException("FontInfo");

        if (exportFontInfo == null)
            throw new ArgumentNullException("_exportFontInfo");

        if (resultStream == null)
            throw new ArgumentNullException("_resultStream");

        // Label is the path stored by GetCachedWorksheet, so the face must come from that method
        // for the file to be found.
        using (Stream stream = File.OpenRead(export.Label))
        {
            mPackage = new EndianReader(stream);
            long offset = 0;

            if (export.Label.ToLower().EndsWith(COLLECTION_EXTENSION))
            {
                UInt32 fontCount = ReadStreamOffsetValue(mPackage);

                for (UInt32 fontIndex = 0; fontIndex < fontCount; ++fontIndex)
                {
                    offset = 12u + fontIndex * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = mPackage.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);

                    ReadStreamDirectory();
                    CreateHeader();
                    ReadStringProperties();

                    // The face is chosen by English name id 4 as read into mName; the break keeps
                    // offset at the matching face, and without a match offset stays at the last
                    // face's start.
                    if (((string)mName[4]).Equals(export.FamilyName))
                        break;
                }
            }
            else
            {
                offset = 0;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            ReadStreamDirectory();

            // The whole source file is copied unchanged, with no table rebuilt, when asked for or
            // when BuildWorksheet found the summary entry and set IsVisible.
            if (copyOriginal || export.IsVisible)
            {
                ByteUtil.CopyFileToStream(export.Label, resultStream);
                return;
            }

            CreateHeader();
            CreateLayout();
            CreateStyles();
            CreateCellFormats();

            // The shared-string and string tables are only read when full tables will be written,
            // since only then are mTable and mStyle used.
            if (fullTables)
            {
                CreateSharedStrings();
                CreateStringTable();
            }

            bool shortFormat = mCalc.Descent == 0;
            RecordStreamWriter2 writer = new RecordStreamWriter2(mPackage, shortFormat, mXf);
            // The writer reads records through the Index and Data entries and writes those
            // selected by exportFontInfo; the returned count is cast to ushort, so counts above
            // 65535 wrap before the check below.
            ushort faceIndex = (ushort)writer.WriteRecord(FindStreamEntry(INDEX_STREAM), FindStreamEntry(DATA_STREAM), exportFontInfo);

            if (faceIndex != exportFontInfo.abek())
                throw new InvalidOperationException(COUNT_MISMATCH_MESSAGE);

            mSST = writer.BodyStream();
            mSupBook = writer.ShapeStream();
            mExternName = writer.ExtraStream();

            // The new count is stored into the Styles and Layout tables so that their reserialized
            // copies match the written records.
            mFormat.Length = faceIndex;
            mFont.Value16 = faceIndex;

            if (fullTables)
            {
                // With full tables, the shared-string table is rebuilt from indexTable and the
                // string table is reloaded from exportFontInfo before both are serialized in
                // WriteTableData.
                mTable.BuildIndex(indexTable);
                mStyle.Load(exportFontInfo);
            }

            WriteTables(fullTables, resultStream);
        }
    }

    internal Hashtable ReadSheetTable(TextMeasurer export, ByteTableReader exportFontInfo, int count)
    {
        if (export == null)
            throw new ArgumentNullException("FontInfo");

        if (exportFontInfo == null)
            throw new ArgumentNullException("_exportFontInfo");

        // Same face search as ReadWorksheet, except that a collection with no matching face
        // returns null instead of using the last face.
        long offset = 0;

        using (Stream stream = File.OpenRead(export.Label))
        {
            mPackage = new EndianReader(stream);

            if (export.Label.ToLower().EndsWith(COLLECTION_EXTENSION))
            {
                UInt32 fontCount = ReadStreamOffsetValue(mPackage);

                for (UInt32 fontIndex = 0; fontIndex < fontCount; ++fontIndex)
                {
                    offset = 12u + fontIndex * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = mPackage.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);

                    ReadStreamDirectory();
                    CreateHeader();

                    Hashtable names = ReadPropertyTable();
                    foreach (Hashtable table in names.Values)
                    {
                        if (((string)table[4]).Equals(export.FamilyName))
                        {
                            stream.Seek(offset, SeekOrigin.Begin);
                            ReadStreamDirectory();
                            CreateHeader();

                            // The Formats table is not read here, so the reader gets whatever
                            // CellFormatTable this instance read last, which is null on a fresh
                            // instance.
                            bool isShort = mCalc.Descent == 0;
                            RecordStreamWriter2 reader = new RecordStreamWriter2(mPackage, isShort, mXf);
                            return reader.ReadEntries(FindStreamEntry(INDEX_STREAM), FindStreamEntry(DATA_STREAM), exportFontInfo, count);
                        }
                    }
                }

                return null;
            }

            offset = 0;
            stream.Seek(offset, SeekOrigin.Begin);
            ReadStreamDirectory();
            CreateHeader();

            bool shortFormat = mCalc.Descent == 0;
            RecordStreamWriter2 writer = new RecordStreamWriter2(mPackage, shortFormat, mXf);
            return writer.ReadEntries(FindStreamEntry(INDEX_STREAM), FindStreamEntry(DATA_STREAM), exportFontInfo, count);
        }
    }

    /// <summary>
    /// Same face selection and record writing as WriteWorkbook, but without the copy shortcut, the
    /// count check or the full tables; output holds the TABLE_STREAMS directory and the summary
    /// tables only.
    /// </summary>
    internal void WriteSheetStream(TextMeasurer export, ByteTableReader exportFontInfo, Stream resultStream, bool type, bool v)
    {
        if (export == null)
            throw new ArgumentNullException("FontInfo");

        if (exportFontInfo == null)
            throw new ArgumentNullException("_exportFontInfo");

        if (resultStream == null)
            throw new ArgumentNullException("_resultStream");

        using (Stream stream = File.OpenRead(export.Label))
        {
            mPackage = new EndianReader(stream);
            long offset = 0;

            if (export.Label.ToLower().EndsWith(COLLECTION_EXTENSION))
            {
                UInt32 fontCount = ReadStreamOffsetValue(mPackage);

                for (UInt32 fontIndex = 0; fontIndex < fontCount; ++fontIndex)
                {
                    offset = 12u + fontIndex * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = mPackage.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);

                    ReadStreamDirectory();
                    CreateHeader();
                    ReadStringProperties();

                    if (((string)mName[4]).Equals(export.FamilyName))
                        break;
                }
            }
            else
            {
                offset = 0;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            ReadStreamDirectory();
            CreateHeader();
            CreateLayout();
            CreateStyles();
            CreateCellFormats();

            bool shortFormat = mCalc.Descent == 0;
            RecordStreamWriter2 writer = new RecordStreamWriter2(mPackage, shortFormat, mXf);
            ushort faceIndex = (ushort)writer.WriteRecord(FindStreamEntry(INDEX_STREAM), FindStreamEntry(DATA_STREAM), exportFontInfo);

            mSST = writer.BodyStream();
            mSupBook = writer.ShapeStream();
            mExternName = writer.ExtraStream();

            mFormat.Length = faceIndex;
            mFont.Value16 = faceIndex;

            mWorkbook = new EndianWriter(resultStream);
            // The first directory pass returns where table data starts. Each stored or copied
            // table then updates its entry's offset (and for stored tables length and checksum),
            // and the second pass at position 0 rewrites the directory with those values over the
            // same bytes.
            int position = WriteStreamTable();
            mWorkbook.BaseStream.Position = position;
            WriteSummaryStreams();
            mWorkbook.BaseStream.Position = 0;
            WriteStreamTable();
        }
    }

    internal void WriteDocument(TextMeasurer export, ByteTableReader exportFontInfo, Stream resultStream, bool type, bool v)
    {
        if (ReferenceEquals(export, null))
            throw new ArgumentNullException("FontInfo");

        if (exportFontInfo == null)
            throw new ArgumentNullException("_exportFontInfo");

        if (resultStream == null)
            throw new ArgumentNullException("_resultStream");

        using (Stream stream = File.OpenRead(export.Label))
        {
            // The first three bytes are read before mPackage wraps the stream; stream.ReadByte
            // returns -1 at end of file, which becomes the char 0xFFFF here.
            char[] signature = new char[3];
            for (int idx = 0; idx < signature.Length; idx++)
            {
                signature[idx] = (char)stream.ReadByte();
            }
            string header = new string(signature);

            mPackage = new EndianReader(stream);
            long offset = 0;

            if (export.Label.ToLower().EndsWith(COLLECTION_EXTENSION) || COLLECTION_SIGNATURE.Equals(header))
            {
                // The signature read advanced the stream by three bytes, and ReadStreamOffsetValue
                // expects to start at byte 0.
                stream.Seek(0, SeekOrigin.Begin);
                UInt32 fontCount = ReadStreamOffsetValue(mPackage);

                for (UInt32 fontIndex = 0; fontIndex < fontCount; ++fontIndex)
                {
                    offset = 12u + fontIndex * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = mPackage.ReadUInt();
                    stream.Seek(offset, SeekOrigin.Begin);

                    ReadStreamDirectory();
                    CreateHeader();
                    ReadStringProperties();

                    if (((string)mName[4]).Equals(export.FamilyName))
                        break;
                }
            }
            else
            {
                offset = 0;
            }

            // For a single-file face this seeks back to 0, so the three signature bytes are read
            // again as part of the directory.
            stream.Seek(offset, SeekOrigin.Begin);
            ReadStreamDirectory();
            CreateHeader();
            CreateLayout();
            CreateStyles();
            CreateCellFormats();

            bool shortFormat = mCalc.Descent == 0;
            RecordStreamWriter2 writer = new RecordStreamWriter2(mPackage, shortFormat, mXf);
            ushort faceIndex = (ushort)writer.WriteRecord(FindStreamEntry(INDEX_STREAM), FindStreamEntry(DATA_STREAM), exportFontInfo);

            mSST = writer.BodyStream();
            mSupBook = writer.ShapeStream();
            mExternName = writer.ExtraStream();

            mFormat.Length = faceIndex;
            mFont.Value16 = faceIndex;

            mWorkbook = new EndianWriter(resultStream);
            int position = WriteStreamTable();
            mWorkbook.BaseStream.Position = position;
            WriteSummaryStreams();
            mWorkbook.BaseStream.Position = 0;
            WriteStreamTable();
        }
    }

    /// <summary>
    /// Two-pass write: the directory at position 0, the table data after it, then the directory
    /// again at 0 now that the entries hold the output offsets. Position 0 assumes the result
    /// stream starts empty.
    /// </summary>
    private void WriteTables(bool fullTables, Stream resultStream)
    {
        mWorkbook = new EndianWriter(resultStream);
        int position = WriteTableDirectory(fullTables);
        mWorkbook.BaseStream.Position = position;
        WriteTableData(fullTables);
        mWorkbook.BaseStream.Position = 0;
        WriteTableDirectory(fullTables);
    }

    private int WriteTableDirectory(bool fullTables)
    {
        // The header is 12 bytes (one int and four shorts) followed by 16 bytes per entry; with 9
        // entries the table data starts at 12 + 144 = 156 when the stream started at 0.
        mWorkbook.WriteInt(65536);

        ArrayList entries = new ArrayList();
        CollectEntries(TABLE_STREAMS, entries);

        // Full tables add the CONTENT_STREAMS entries to the directory, and WriteTableData writes
        // matching data for them.
        if (fullTables)
            CollectEntries(CONTENT_STREAMS, entries);

        mWorkbook.WriteShort(entries.Count);
        int selector = _LOG2_LOOKUP[entries.Count];
        int searchRange = (1 << selector) * 16;
        mWorkbook.WriteShort(searchRange);
        mWorkbook.WriteShort(selector);
        int rangeShift = entries.Count * 16 - searchRange;
        mWorkbook.WriteShort(rangeShift);

        // Computed before the entries are written so the caller can move straight to where data
        // belongs.
        int result = (int)mWorkbook.BaseStream.Position + entries.Count * 16;

        foreach (PackageHeader entry in entries)
        {
            entry.Write(mWorkbook);
        }

        return result;
    }

    private void CollectEntries(string[] names, ArrayList entries)
    {
        foreach (string name in names)
        {
            PackageHeader entry = FindStreamEntry(name);
            // Names without a directory entry are left out, so the count written reflects only
            // tables this face contains.
            if (entry != null)
                entries.Add(entry);
        }
    }

    private void WriteTableData(bool fullTables)
    {
        // The order here fixes the table layout of the output. Copied tables keep the source
        // checksum and length; stored tables get both recomputed. mFont and mFormat are serialized
        // here, after their counts were updated.
        CopyStreamToBuffer(CATALOG_STREAM);
        StoreStream(LAYOUT_STREAM, mFont.ToMemoryStream());
        StoreStream(STYLES_STREAM, mFormat.ToMemoryStream());
        StoreStream(EXTRA_STREAM, mExternName);
        CopyStreamToBuffer(OPTIONS_STREAM);
        CopyStreamToBuffer(HEADER_STREAM);
        CopyStreamToBuffer(PROPERTY_STREAM);
        StoreStream(BODY_STREAM, mSST);
        StoreStream(SHAPE_STREAM, mSupBook);

        if (fullTables)
        {
            CopyStreamToBuffer(PROGRAM_STREAM);
            CopyStreamToBuffer(CONTROL_STREAM);
            StoreStream(SHARED_STRINGS_STREAM, mTable.SerializeToStream());
            StoreStream(STRING_TABLE_STREAM, mStyle.SerializeToStream());
        }
    }

    private void CreateStringTable()
    {
        SeekToStream(STRING_TABLE_STREAM);
        mStyle = new LzwStringTable(mPackage);
    }

    /// <summary>
    /// Collects the faces of all indexed files with the given family name.
    /// </summary>
    internal static FontGroup FindSheet(string familyName)
    {
        // The group is returned even when no file matches, so callers get an empty group rather
        // than null.
        FontGroup sharedFontInfo = new FontGroup(familyName);

        foreach (string key in FilePathIndex.Keys)
        {
            string etmFamilyName = key.Substring(0, key.IndexOf(_DELIM));
            // Comparison is case-sensitive, even though FilePathIndex itself compares keys
            // case-insensitively.
            if (!etmFamilyName.Equals(familyName))
                continue;

            string path = (string)FilePathIndex[key];
            string ext = Path.GetExtension(path);

            bool supported = ByteUtil.EqualsIgnoreCase(ext, SINGLE_EXTENSION)
                || ByteUtil.EqualsIgnoreCase(ext, OPEN_EXTENSION)
                || ByteUtil.EqualsIgnoreCase(ext, COLLECTION_EXTENSION);
            if (!supported)
                continue;

            // Iteration happens while the index holds keys, so this constructor skips rescanning.
            XlsWorkbookLoader loader = new XlsWorkbookLoader(false);

            try
            {
                TextMeasurer fontInfo = loader.GetCachedWorksheet(path, familyName);
                sharedFontInfo.AddFace(fontInfo);
            }
            catch (Exception)
            {
            }
        }

        return sharedFontInfo;
    }

    #endregion

    internal void ReadStreamDirectory()
    {
        // The stream must be at the face start. The leading 4-byte value and the three shorts
        // after the count are skipped; only the count and the entries are kept.
        mPackage.ReadInt();
        mDirectory = new SortedList();

        int count = mPackage.ReadUShort();
        mPackage.ReadUShort();
        mPackage.ReadUShort();
        mPackage.ReadUShort();

        for (int idx = 0; idx < count; idx++)
        {
            PackageHeader entry = new PackageHeader(mPackage);
            mDirectory.Add(entry.Signature, entry);
        }
    }

    internal void CreateHeader()
    {
        // SeekToStream dereferences the directory entry, so a face without this table throws a
        // NullReferenceException here; the same holds for every Create method.
        SeekToStream(HEADER_STREAM);
        mCalc = new WorkbookHeader(mPackage);
    }

    internal void CreateLayout()
    {
        SeekToStream(LAYOUT_STREAM);
        mFont = new FixedRecord(mPackage);
    }

    internal void CreateStyles()
    {
        SeekToStream(STYLES_STREAM);
        mFormat = new CellStyleTable(mPackage);
    }

    /// <summary>
    /// Reads all names, grouped by language.
    /// </summary>
    internal Hashtable ReadPropertyTable()
    {
        SeekToStream(PROPERTY_STREAM);
        // Record string offsets are relative to the table start, so it is saved before the header
        // is read.
        int start = (int)mPackage.BaseStream().Position;

        ushort format = mPackage.ReadUShort();
        if (format != 0)
            throw new NotSupportedException(UNSUPPORTED_TABLE_MESSAGE);

        ushort count = mPackage.ReadUShort();
        ushort stringOffset = mPackage.ReadUShort();

        Hashtable result = new Hashtable();
        Hashtable names = null;

        for (int idx = 0; idx < count; idx++)
        {
            // The first field of each 12-byte record is skipped here; unlike ReadStringProperties,
            // this method keeps records of every platform.
            mPackage.ReadUShort();
            ushort encoding = mPackage.ReadUShort();
            ushort language = mPackage.ReadUShort();
            ushort nameId = mPackage.ReadUShort();
            ushort length = mPackage.ReadUShort();
            ushort offset = mPackage.ReadUShort();

            if ((encoding != 1) && (encoding != 0))
                continue;

            // Language 0 is skipped; every other language gets its own group of names.
            if (language == 0)
                continue;

            if (result.ContainsKey(language))
            {
                names = (Hashtable)result[language];
            }
            else
            {
                names = new Hashtable();
                // Groups are keyed by the boxed ushort language, so lookups in the result must use
                // ushort keys.
                result[language] = names;
            }

            // The record list position is saved and restored around each string read so the next
            // record header is read from the right place.
            int position = (int)mPackage.BaseStream().Position;
            mPackage.BaseStream().Position = start + stringOffset + offset;
            byte[] bytes = mPackage.ReadBytes(length);

            // Only the first string for a name id in a language is kept; later duplicates are
            // ignored. Strings are decoded as big-endian UTF-16.
            if (!names.Contains((int)nameId))
                names[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);

            mPackage.BaseStream().Position = position;
        }

        return result;
    }

    /// <summary>
    /// Reads the English names of the current file.
    /// </summary>
    internal void ReadStringProperties()
    {
        SeekToStream(PROPERTY_STREAM);
        int start = (int)mPackage.BaseStream().Position;

        ushort format = mPackage.ReadUShort();
        if (format != 0)
            throw new NotSupportedException(UNSUPPORTED_TABLE_MESSAGE);

        ushort count = mPackage.ReadUShort();
        ushort stringOffset = mPackage.ReadUShort();
        mName = new Hashtable();

        for (int idx = 0; idx < count; idx++)
        {
            ushort platform = mPackage.ReadUShort();
            ushort encoding = mPackage.ReadUShort();
            ushort language = mPackage.ReadUShort();
            ushort nameId = mPackage.ReadUShort();
            ushort length = mPackage.ReadUShort();
            ushort offset = mPackage.ReadUShort();

            // Kept only when platform, encoding (0 or 1) and language all match, so a face without
            // such English records leaves mName empty and the required lookups in BuildWorksheet
            // throw.
            if (platform != default_charset)
                continue;

            if ((encoding != 1) && (encoding != 0))
                continue;

            if (language != en_us_code)
                continue;

            int position = (int)mPackage.BaseStream().Position;
            mPackage.BaseStream().Position = start + stringOffset + offset;
            byte[] bytes = mPackage.ReadBytes(length);

            if (!mName.Contains((int)nameId))
                mName[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);

            mPackage.BaseStream().Position = position;
        }
    }

    internal void CreateSheetOptions()
    {
        SeekToStream(OPTIONS_STREAM);
        mWin1 = new FontRecord(mPackage);
    }

    internal void CreateCellFormats()
    {
        // The null checks only catch tables never read on this instance; tables left from an
        // earlier face still pass.
        if (mFont == null)
            throw new InvalidOperationException(MISSING_TABLE_MESSAGE);

        if (mFormat == null)
            throw new InvalidOperationException(MISSING_TABLE_MESSAGE);

        SeekToStream(FORMATS_STREAM);
        mXf = new CellFormatTable(mPackage, mFont.Value16, mFormat.Length);
    }

    internal void CreateSharedStrings()
    {
        SeekToStream(SHARED_STRINGS_STREAM);
        mTable = new RecordTable5(mPackage);
    }

    internal int ReadStreamOffset()
    {
        SeekToStream(OFFSET_STREAM);
        // Subtable offsets in this table are relative to its start, which is saved here.
        int start = (int)mPackage.BaseStream().Position;

        ushort version = mPackage.ReadUShort();
        if (version != 0)
            throw new InvalidOperationException(UNSUPPORTED_TABLE_MESSAGE);

        ushort count = mPackage.ReadUShort();

        for (int idx = 0; idx < count; idx++)
        {
            ushort platform = mPackage.ReadUShort();
            ushort encoding = mPackage.ReadUShort();
            // Each record is two ushorts and a 4-byte offset; only the offset is used to reach the
            // subtable.
            int offset = mPackage.ReadInt();

            if (platform != default_charset)
                continue;

            if ((encoding != 1) && (encoding != 0))
                continue;

            int position = (int)mPackage.BaseStream().Position;
            int tableOffset = start + offset;
            mPackage.BaseStream().Position = tableOffset;
            ushort tableFormat = mPackage.ReadUShort();

            // Returns the absolute position of the first platform-3 subtable whose format value is
            // 4, or -1 when none matches.
            if (tableFormat == 4)
                return tableOffset;

            mPackage.BaseStream().Position = position;
        }

        return -1;
    }

    internal TextMeasurer BuildWorksheet()
    {
        TextMeasurer fontInfo = new TextMeasurer();

        fontInfo.EmSize = mCalc.Revision;
        fontInfo.Margin = mCalc.MinX;
        fontInfo.Padding = mCalc.MinY;
        fontInfo.Stride = mCalc.MaxX;
        fontInfo.Scale = mCalc.MaxY;
        // FamilyName, SubfamilyName and FullName must be present in mName or
        // InvalidOperationException is thrown; PostScriptName may be null.
        fontInfo.FamilyName = GetRequiredStringProperty(ExportFormat2.FamilyName);
        fontInfo.FontPath = GetRequiredStringProperty(ExportFormat2.SubfamilyName);
        fontInfo.FontFileName = GetRequiredStringProperty(ExportFormat2.FullName);
        fontInfo.Text = GetStringProperty(ExportFormat2.PostScriptName);
        fontInfo.Ascent = mFont.Value1;
        fontInfo.Descent = Math.Abs(mFont.Value2);
        // Example: Value1 1800, Value2 -400 and Value3 100 give Ascent 1800, Descent 400 and
        // Baseline 2300.
        fontInfo.Baseline = fontInfo.Ascent + fontInfo.Descent + mFont.Value3;
        // Angle in degrees from the two values; Value9 1 and Value8 0 give atan2 of 90 degrees,
        // stored as -90.
        fontInfo.Zoom = (float)(-Math.Atan2((double)mFont.Value9, (double)mFont.Value8) * 180d / Math.PI);
        fontInfo.Rank = mFont.Value4;
        fontInfo.UnitsPerEm = mCalc.Version;
        fontInfo.Leading = mWin1.TopMargin;
        fontInfo.Weight = mWin1.BottomMargin;
        fontInfo.Tracking = mWin1.Top;
        fontInfo.Offset = mWin1.Bottom;
        fontInfo.Spacing = mWin1.Indent;
        fontInfo.Kerning = mWin1.RightMargin;
        fontInfo.Style = mWin1.ComputeStyle;
        fontInfo.Index = mWin1.Descender;
        fontInfo.Layout = FindStreamEntry(LAYOUT_ENTRY);
        fontInfo.Preview = FindStreamEntry(PREVIEW_ENTRY);
        FindStreamEntry(CHECK_ENTRY);
        fontInfo.IsLoaded = mCalc.Descent == 0;
        // Needs mTable and mXf, so CreateSharedStrings and CreateCellFormats must have run first.
        fontInfo.GlyphMap = mTable.FindCells(mXf, fontInfo.FamilyName);
        fontInfo.Cursor = mTable;
        // Built from the entry's table with one more element than the glyph map holds.
        fontInfo.KerningData = new EntryTable(mPackage, FindStreamEntry(KERNING_ENTRY), fontInfo.GlyphMap.Count + 1);
        fontInfo.Table = mXf;

        PackageHeader entry = FindStreamEntry(SUMMARY_ENTRY);
        if (entry != null)
        {
            fontInfo.IsVisible = true;
            // The summary entry's Revision is used as an absolute file offset; its presence alone
            // sets IsVisible, which makes WriteWorkbook copy the source file unchanged.
            mPackage.BaseStream().Position = entry.Revision;
            RecordTableLoader loader = new RecordTableLoader(mPackage);
            fontInfo.IsEnabled = loader.HasCurrent();
        }

        // True only when bit value 4 is set and bit value 8 is clear: Underline 4 gives true, 12
        // gives false.
        fontInfo.IsDirty = ((mWin1.Underline & 4) != 0) && ((mWin1.Underline & 8) == 0);
        return fontInfo;
    }

    internal void SeekToStream(string name)
    {
        PackageHeader entry = FindStreamEntry(name);
        // Revision holds the absolute offset of the table in the source file; a missing entry
        // makes this line throw.
        mPackage.BaseStream().Position = entry.Revision;
    }

    internal PackageHeader FindStreamEntry(string name)
    {
        // The non-generic SortedList indexer returns null for a missing key, so callers must check
        // the result themselves.
        PackageHeader entry = (PackageHeader)mDirectory[name];
        if (entry == null)
            return null;

        return entry;
    }

    internal byte[] ReadStreamBytes(string name)
    {
        PackageHeader entry = FindStreamEntry(name);
        mPackage.BaseStream().Position = entry.Revision;
        // Reads exactly Length bytes from the table's offset; a missing name throws on the entry
        // dereference.
        return mPackage.ReadBytes(entry.Length);
    }

    internal string GetStringProperty(ExportFormat2 property)
    {
        // Null when the face has no English name with that id or when ReadStringProperties has not
        // run for it.
        return (string)mName[(int)property];
    }

    internal string GetRequiredStringProperty(ExportFormat2 property)
    {
        string value = GetStringProperty(property);
        if (value == null)
            throw new InvalidOperationException(MISSING_PROPERTY_MESSAGE);

        return value;
    }

    internal int WriteStreamTable()
    {
        mWorkbook.WriteInt(65536);

        // The count written is always the TABLE_STREAMS length, 9, so selector 3, searchRange 128
        // and rangeShift 16, while entries are written only for names present in mDirectory.
        int count = TABLE_STREAMS.Length;
        mWorkbook.WriteUShort((ushort)count);
        int selector = _LOG2_LOOKUP[count];
        int searchRange = (1 << selector) * 16;
        mWorkbook.WriteUShort((ushort)searchRange);
        mWorkbook.WriteUShort((ushort)selector);
        int rangeShift = count * 16 - searchRange;
        mWorkbook.WriteUShort((ushort)rangeShift);

        // With 9 entries and a stream starting at 0, data begins at 12 + 144 = 156.
        int result = (int)mWorkbook.BaseStream.Position + count * 16;

        for (int idx = 0; idx < count; idx++)
        {
            PackageHeader entry = FindStreamEntry(TABLE_STREAMS[idx]);
            if (entry != null)
                entry.Write(mWorkbook);
        }

        return result;
    }

    internal void WriteSummaryStreams()
    {
        // Same order and tables as the first part of WriteTableData.
        CopyStreamToBuffer(CATALOG_STREAM);
        StoreStream(LAYOUT_STREAM, mFont.ToMemoryStream());
        StoreStream(STYLES_STREAM, mFormat.ToMemoryStream());
        StoreStream(EXTRA_STREAM, mExternName);
        CopyStreamToBuffer(OPTIONS_STREAM);
        CopyStreamToBuffer(HEADER_STREAM);
        CopyStreamToBuffer(PROPERTY_STREAM);
        StoreStream(BODY_STREAM, mSST);
        StoreStream(SHAPE_STREAM, mSupBook);
    }

    internal void StoreStream(string name, MemoryStream data)
    {
        PackageHeader entry = FindStreamEntry(name);
        // The entry's offset is set to where its data starts in the output before writing, so the
        // second directory pass records it.
        entry.Revision = (int)mWorkbook.BaseStream.Position;
        // GetBuffer may return more bytes than were written, so both the write and the checksum
        // are limited to data.Length.
        mWorkbook.WriteBytes(data.GetBuffer(), 0, (int)data.Length);
        entry.Version = PackageHeader.ComputeChecksum(data.GetBuffer(), 0, (int)data.Length);
        entry.Length = (int)data.Length;
        // Padding comes after the length is recorded, so it is not counted in the table length.
        PadBufferToBoundary();
    }

    internal void CopyStreamToBuffer(string name)
    {
        try
        {
            PackageHeader entry = FindStreamEntry(name);
            // The source bytes are read at the old offset before Revision is reused for the output
            // offset; swapping the two steps would read from the wrong place.
            mPackage.BaseStream().Position = entry.Revision;
            byte[] bytes = mPackage.ReadBytes(entry.Length);
            entry.Revision = (int)mWorkbook.BaseStream.Position;
            mWorkbook.WriteBytes(bytes, 0, bytes.Length);
            PadBufferToBoundary();
        }
        catch
        {
        }
    }

    internal void PadBufferToBoundary()
    {
        // Called after each table so the next table starts at a 4-byte-aligned position.
        ByteUtil.AlignStreamPosition(mWorkbook.BaseStream, 4);
    }

    internal uint ReadStreamOffsetValue(EndianReader reader)
    {
        // The reader must be at byte 0: 8 bytes are skipped and the face count at byte 8 is
        // returned.
        reader.ReadBytes(8);
        return reader.ReadUInt();
    }

    /// <summary>
    /// Gets the index keys of all faces stored in a file.
    /// </summary>
    internal ArrayList CollectWorkbookFiles(string path)
    {
        ArrayList result = new ArrayList();
        _LastFontFilePath = path;
        // lastName persists across all faces of a collection, so a name equal to the one just
        // handled is skipped even when it comes from the next face.
        string lastName = "";
        string familyName = "";

        using (Stream stream = File.OpenRead(path))
        {
            mPackage = new EndianReader(stream);
            Hashtable names = null;

            // The lowercased extension selects the branch; files of any other extension yield an
            // empty list.
            switch (Path.GetExtension(path).ToLower())
            {
                case COLLECTION_EXTENSION:
                    UInt32 fontCount = ReadStreamOffsetValue(mPackage);

                    for (UInt32 fontIndex = 0; fontIndex < fontCount; fontIndex++)
                    {
                        long offset = 12u + fontIndex * 4u;
                        stream.Seek(offset, SeekOrigin.Begin);
                        offset = mPackage.ReadUInt();
                        stream.Seek(offset, SeekOrigin.Begin);

                        ReadStreamDirectory();
                        CreateHeader();
                        names = ReadPropertyTable();

                        // familyName comes from English name id 1; when a face has no English
                        // names it keeps the previous face's value, which is empty for the first
                        // face.
                        if (names.ContainsKey((ushort)en_us_code))
                            familyName = (string)((Hashtable)names[(ushort)en_us_code])[1];

                        foreach (Hashtable table in names.Values)
                        {
                            string name = "";
                            if (table[1] != null)
                                name = (string)table[1];

                            // Only a name repeating the one just handled is skipped, so duplicates
                            // separated by other names still add keys; callers keep only the first
                            // path for a key.
                            if ((name.Length <= 0) || lastName.Equals(name))
                                continue;

                            if (!s_EnumeratorCache.ContainsKey(familyName))
                                s_EnumeratorCache.Add(familyName, new Hashtable());

                            Hashtable aliases = (Hashtable)s_EnumeratorCache[familyName];
                            // Names of other languages that differ from the English family are
                            // recorded as aliases, which lets ResolveFontName map them back to the
                            // family.
                            if (!familyName.Equals(name))
                                aliases[name] = 0;

                            lastName = name;
                            // One key per language group: family, delimiter, then that group's
                            // name id 2; a missing id 2 leaves nothing after the delimiter.
                            result.Add(string.Concat(familyName, _DELIM, table[2]));
                        }
                    }
                    break;

                case SINGLE_EXTENSION:
                case OPEN_EXTENSION:
                    ReadStreamDirectory();
                    CreateHeader();
                    names = ReadPropertyTable();

                    if (names.ContainsKey((ushort)en_us_code))
                    {
                        familyName = (string)((Hashtable)names[(ushort)en_us_code])[1];

                        try
                        {
                            // When the English style name equals PREFERRED_STYLE, this records the
                            // family and style of the largest such file seen so far; any failure,
                            // such as a missing style name, is ignored.
                            if (DefaultLabels.DefaultTimeoutTicks < stream.Length)
                            {
                                Hashtable english = (Hashtable)names[(ushort)en_us_code];
                                if (((string)english[2]).ToLower() == PREFERRED_STYLE)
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

                    foreach (Hashtable table in names.Values)
                    {
                        string name = "";
                        if (table[1] != null)
                            name = (string)table[1];

                        if ((name.Length <= 0) || lastName.Equals(name))
                            continue;

                        if (!s_EnumeratorCache.ContainsKey(familyName))
                            s_EnumeratorCache.Add(familyName, new Hashtable());

                        Hashtable aliases = (Hashtable)s_EnumeratorCache[familyName];
                        if (!familyName.Equals(name))
                            aliases[name] = 0;

                        lastName = name;
                        result.Add(string.Concat(familyName, _DELIM, table[2]));
                    }
                    break;
            }
        }

        return result;
    }

    internal void CollectRegistryFiles()
    {
        string current = "";

        // Each folder is scanned in its own try, so an error stops the rest of that folder but not
        // the other folders.
        if (FontFolders.Count != 0)
        {
            foreach (string folder in FontFolders)
            {
                try
                {
                    string[] files = Directory.GetFiles(folder);

                    for (int idx = 0; idx < files.Length; idx = idx + 1)
                    {
                        string path = files[idx];
                        current = path;

                        ArrayList keys = CollectWorkbookFiles(path);
                        foreach (object key in keys)
                        {
                            if ((key != null) && !FilePathIndex.ContainsKey((string)key))
                                FilePathIndex[(string)key] = path;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        // Unlike the folder scan, any failure here stops the whole search-directory pass and is
        // rethrown as a CriteriaException naming the path being read and carrying the stack trace.
        if (SearchDirectories.Count > 0)
        {
            try
            {
                foreach (string directory in SearchDirectories)
                {
                    current = directory;

                    ArrayList keys = CollectWorkbookFiles(directory);
                    foreach (object key in keys)
                    {
                        if ((key != null) && !FilePathIndex.ContainsKey((string)key))
                            FilePathIndex[(string)key] = directory;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CriteriaException(StatusCode.LoadFailed, LOAD_ERROR_MESSAGE + current + LOAD_ERROR_SEPARATOR + ex.StackTrace);
            }
        }

        try
        {
            // Registry values are resolved against a folder next to Environment.SystemDirectory;
            // Path.Combine returns a rooted value unchanged, so absolute values in the registry
            // are used as they are.
            string windowsFolder = Path.GetDirectoryName(Environment.SystemDirectory);
            string systemFolder = Path.Combine(windowsFolder, SYSTEM_FOLDER);

            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY, false))
            {
                if (registryKey != null)
                {
                    foreach (string valueName in registryKey.GetValueNames())
                    {
                        string path = Path.Combine(systemFolder, (string)registryKey.GetValue(valueName));
                        current = path;

                        ArrayList keys = CollectWorkbookFiles(path);
                        foreach (object key in keys)
                        {
                            if ((key != null) && !FilePathIndex.ContainsKey((string)key))
                                FilePathIndex[(string)key] = path;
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
    /// Gets the indexed family name that matches the given name.
    /// </summary>
    internal static string ResolveFontName(string familyName)
    {
        lock (s_TryGetCache)
        {
            // Trailing and leading NUL characters are removed first, so names read from fixed-size
            // buffers resolve like plain names.
            familyName = familyName.Trim('\0');

            string resolved = (string)s_TryGetCache[familyName];
            if (resolved != null)
                return resolved;

            // A family matches when its name equals the request ignoring case, or when its alias
            // table holds the request exactly; the first such family in enumeration order wins and
            // is cached.
            foreach (string key in s_EnumeratorCache.Keys)
            {
                if (key.ToLower().Equals(familyName.ToLower()))
                {
                    resolved = key;
                    break;
                }

                Hashtable aliases = (Hashtable)s_EnumeratorCache[key];
                if ((aliases.Count != 0) && aliases.Contains(familyName))
                {
                    resolved = key;
                    break;
                }
            }

            if ((resolved != null) && (resolved.Length > 0))
            {
                s_TryGetCache[familyName] = resolved;
                return resolved;
            }

            // Prefix fallback: a request of "Sans" returns an indexed family such as "Sans Serif".
            // This result is not cached, hashtable order decides among several matches, and an
            // empty request matches the first family.
            foreach (string key in s_EnumeratorCache.Keys)
            {
                if (key.ToLower().StartsWith(familyName.ToLower()))
                    return key;
            }

            // With no match the trimmed request is returned unchanged, so the caller's later
            // lookup fails instead of this method.
            return familyName;
        }
    }

    internal void CollectDirectoryFiles()
    {
        if (FontFolders.Count != 0)
        {
            foreach (string folder in FontFolders)
            {
                try
                {
                    string[] files = Directory.GetFiles(folder);

                    for (int idx = 0; idx < files.Length; idx = idx + 1)
                    {
                        string path = files[idx];

                        ArrayList keys = CollectWorkbookFiles(path);
                        foreach (object key in keys)
                        {
                            if ((key != null) && !FilePathIndex.ContainsKey((string)key))
                                FilePathIndex[(string)key] = path;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        if (SearchDirectories.Count > 0)
        {
            // Unlike CollectRegistryFiles, a failing entry here is skipped and the remaining
            // entries are still read.
            foreach (string directory in SearchDirectories)
            {
                try
                {
                    ArrayList keys = CollectWorkbookFiles(directory);
                    foreach (object key in keys)
                    {
                        if ((key != null) && !FilePathIndex.ContainsKey((string)key))
                            FilePathIndex[(string)key] = directory;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        try
        {
            DirectoryInfo folder = new DirectoryInfo(DEFAULT_FOLDER);

            foreach (FileInfo file in folder.GetFiles())
            {
                string path = file.FullName;

                ArrayList keys = CollectWorkbookFiles(path);
                foreach (object key in keys)
                {
                    // Files in the default folder overwrite any path already indexed for the same
                    // key, unlike the earlier passes.
                    FilePathIndex[(string)key] = path;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    internal XlsWorkbookLoader(bool forceScan)
    {
        lock (FilePathIndex)
        {
            int max = 0;

            // Scans only when forced or when the index is empty, so normally the first instance
            // fills the index and later instances reuse it.
            if (forceScan || (FilePathIndex.Count == 0))
            {
                try
                {
                    max = Environment.SystemDirectory.Length;
                }
                catch { }

                // A readable system directory path of at least two characters selects the registry
                // scan; otherwise, including when reading it throws, the default-folder scan is
                // used.
                if (max >= 2)
                {
                    CollectRegistryFiles();
                }
                else
                {
                    CollectDirectoryFiles();
                }
            }
        }
    }

    /// <summary>
    /// Whether a font with the given family name has all glyphs for the specified string.
    /// </summary>
    /// <param name="familyName">Font name.</param>
    /// <param name="style">Font style.</param>
    /// <param name="chars">String to check for missing glyphs.</param>
    internal static bool IsMatchingFont(string familyName, FontStyle style, string chars)
    {
        // LoadSheetByName may fall back to the default family; comparing with the resolved request
        // makes any such fallback fail the check, and a null face throws here.
        TextMeasurer fontInfo = LoadSheetByName(familyName, style, false);

        if (fontInfo.FamilyName != ResolveFontName(familyName))
            return false;

        char[] charArray = chars.ToCharArray();

        for (int idx = 0; idx < charArray.Length; idx += 1)
        {
            // Line breaks are not checked, so text spanning lines matches only on its printable
            // characters.
            if ((charArray[idx] == '\n') || (charArray[idx] == '\r'))
                continue;

            // Grab code point and check it against the glyph map
            UInt32 unicodeChar = 0;
            int count = DecodeSurrogate(charArray, idx, out unicodeChar);
            // A surrogate pair consumes two chars, so the index skips the low half. Example: the
            // pair D83D DE00 yields code point 0x1F600 and one lookup.
            if (count == 2)
                idx += 1;

            // Invalid sequences give UInt32.MaxValue, which becomes -1 as an int key, so they
            // count as missing unless the map holds -1.
            if (fontInfo.GlyphMap.ContainsKey((int)unicodeChar) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the number of chars consumed: 1 for a char outside the surrogate range, 2 for a
    /// valid pair, and 0 with UInt32.MaxValue for an out-of-range index, a lone low surrogate, a
    /// high surrogate at the end, or a high surrogate not followed by a low one.
    /// </summary>
    public static int DecodeSurrogate(char[] value, int index, out UInt32 unicodeChar)
    {
        const int _UTF_16_INVALID = 0;
        const int _UTF_16_SINGLE = 1;
        const int _UTF_16_PAIR = 2;

        const UInt32 _SUPPLEMENTARY_MIN = 0x00010000;

        const UInt32 _HIGH_SURROGATE_MIN = 0x0000D800;
        const UInt32 _LOW_SURROGATE_MIN = 0x0000DC00;
        const UInt32 _LOW_SURROGATE_MAX = 0x0000DFFF;

        if ((index < 0) || (index >= value.Length))
        {
            unicodeChar = UInt32.MaxValue;
            return _UTF_16_INVALID;
        }
        UInt16 high = value[index];
        if (high < _HIGH_SURROGATE_MIN || high > _LOW_SURROGATE_MAX)
        {
            unicodeChar = high;
            return _UTF_16_SINGLE;
        }
        // A char at or above the low range is a lone low surrogate; index + 2 > length means there
        // is no second char to pair with.
        if (high >= _LOW_SURROGATE_MIN || index + 2 > value.Length)
        {
            unicodeChar = UInt32.MaxValue;
            return _UTF_16_INVALID;
        }
        UInt16 low = value[index + 1];
        if (low < _LOW_SURROGATE_MIN || low > _LOW_SURROGATE_MAX)
        {
            unicodeChar = UInt32.MaxValue;
            return _UTF_16_INVALID;
        }

        // Example: high D83D and low DE00 give (0x200 + (0x3D << 10)) + 0x10000 = 0x1F600.
        unicodeChar = (((low - _LOW_SURROGATE_MIN) + ((high - _HIGH_SURROGATE_MIN) << 10)) + _SUPPLEMENTARY_MIN);
        return _UTF_16_PAIR;
    }
}
