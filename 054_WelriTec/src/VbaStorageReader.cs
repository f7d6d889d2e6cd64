/*
 * Reads a compound-file document storage through a CompoundFileReader and fills a Document from
 * it. ReadProject walks the named elements and maps each name through a lazily built table to one
 * of thirteen part kinds. For most kinds it passes this object to a helper importer, so those
 * helpers share its reader and caches. OLE object bytes and decoded embedded streams are cached in
 * dictionaries during the walk and served later by GetOleObject and GetStream. Macro data is
 * parsed from a binary record stream, decompressed and stored on the document as VBA macros,
 * events and signature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Overrides the DocumentContext3 hooks for reader access, OLE objects, streams and names; footnote
/// and comment lookups always throw InvalidOperationException.
/// </summary>
internal class VbaStorageReader : DocumentContext3
{
    private CompoundFileReader reader;
    /// <summary>
    /// Keyed by embedded element name; filled by ReadEmbeddedData and read by GetStream.
    /// </summary>
    private Dictionary<string, byte[]> streams;
    /// <summary>
    /// Keyed by storage entry name from ReadOleObjects; GetOleObject returns null for any name not
    /// present here.
    /// </summary>
    private Dictionary<string, byte[]> oleObjects;
    /// <summary>
    /// Handed out live through GetListStyleNames, so list helpers fill and read the same instance.
    /// </summary>
    private Dictionary<ListStyle, string> listStyleNames;
    private Dictionary<ListLevel, string> listLevelNames;
    /// <summary>
    /// Used as a set: key and value are the same concatenated string, and ContainsKnownKey checks
    /// membership.
    /// </summary>
    private Dictionary<string, string> knownKeys;
    /// <summary>
    /// Only the four-argument constructor sets this; the other constructors leave it false.
    /// </summary>
    private bool ignoreErrors;

    /// <summary>
    /// All caches are allocated before the reader wraps the stream, so they exist before any part
    /// handler runs.
    /// </summary>
    internal VbaStorageReader(Stream stream, Document document, DocumentLoadOptions options)
        : base(document, options)
    {
        streams = new Dictionary<string, byte[]>();
        oleObjects = new Dictionary<string, byte[]>();
        listStyleNames = new Dictionary<ListStyle, string>();
        listLevelNames = new Dictionary<ListLevel, string>();
        knownKeys = new Dictionary<string, string>();
        reader = new CompoundFileReader(stream);
    }

    internal VbaStorageReader(Stream stream, Document document, DocumentLoadOptions options, bool ignoreErrors)
        : this(stream, document, options)
    {
        this.ignoreErrors = ignoreErrors;
    }

    /// <summary>
    /// Same setup as the first constructor but calls the base without load options.
    /// </summary>
    internal VbaStorageReader(Stream stream, Document document)
        : base(document)
    {
        streams = new Dictionary<string, byte[]>();
        oleObjects = new Dictionary<string, byte[]>();
        listStyleNames = new Dictionary<ListStyle, string>();
        listLevelNames = new Dictionary<ListLevel, string>();
        knownKeys = new Dictionary<string, string>();
        reader = new CompoundFileReader(stream);
    }

    /// <summary>
    /// Turns the document's bdj flag off for the whole walk and back on afterwards, then calls nvf
    /// and nvh. Each loop pass takes the current element name. Null or unmapped names are skipped
    /// with a bare jgl() call, so the walk still advances.
    /// </summary>
    internal void ReadProject()
    {
        __n5feceb66ffc86f38d952786c().bdj = false;
        // nvi receives whether the attribute read by jge equals the expected value.
        nvi(reader.jge(BookmarkStart.b("", 15), "") == BookmarkStart.b("", 15));

        while (reader.jgl(BookmarkStart.b("", 15)))
        {
            string name = reader.jgd();
            if (name == null)
            {
                reader.jgl();
                continue;
            }

            // Built once on first use and kept in the static LookupTables.ahzd, so every reader
            // instance shares the same table.
            if (LookupTables.ahzd == null)
            {
                LookupTables.ahzd = new Dictionary<string, int>(13)
                {
                    { BookmarkStart.b("", 15), 0 },
                    { BookmarkStart.b("", 15), 1 },
                    { BookmarkStart.b("", 15), 2 },
                    { BookmarkStart.b("", 15), 3 },
                    { BookmarkStart.b("", 15), 4 },
                    { BookmarkStart.b("", 15), 5 },
                    { BookmarkStart.b("", 15), 6 },
                    { BookmarkStart.b("", 15), 7 },
                    { BookmarkStart.b("", 15), 8 },
                    { BookmarkStart.b("", 15), 9 },
                    { BookmarkStart.b("", 15), 10 },
                    { BookmarkStart.b("", 15), 11 },
                    { BookmarkStart.b("", 15), 12 }
                };
            }

            int partKind;
            if (!LookupTables.ahzd.TryGetValue(name, out partKind))
            {
                reader.jgl();
                continue;
            }

            // Case 4 consumes nothing and case 9 only advances the reader. In case 6,
            // WriteStylesPart runs before ApplyStyleIds.
            switch (partKind)
            {
                case 0:
                    ReadKnownKey();
                    break;
                case 1:
                    DocumentPropertyMapper.ApplyBuiltinProperties(this);
                    break;
                case 2:
                    DocumentPropertyMapper.ApplyCustomProperties(this);
                    break;
                case 3:
                    FontInfoImporter.abfl(this);
                    break;
                case 4:
                    break;
                case 5:
                    ListStyleReader.ReadLists(this);
                    break;
                case 6:
                    StylesPartWriter.WriteStylesPart(this);
                    ListStyleReader.ApplyStyleIds(this);
                    break;
                case 7:
                    ReadOleObjects();
                    break;
                case 8:
                    ReadMacros();
                    break;
                case 9:
                    reader.jgl();
                    break;
                case 10:
                    ShapeAttributeMapper.abik(this);
                    break;
                case 11:
                    VbaMacroLoader.ApplySettings(this);
                    break;
                case 12:
                    DocumentFactory.BuildDocument(this);
                    break;
                default:
                    reader.jgl();
                    break;
            }
        }

        // Restored only after the loop ends normally; an exception thrown by a handler leaves the
        // flag false.
        __n5feceb66ffc86f38d952786c().bdj = true;
        nvf();
        nvh();
    }

    /// <summary>
    /// Returns false whenever nvj() is true; otherwise it is the negation of the reader's result.
    /// </summary>
    internal override bool HasNoMacros()
    {
        if (nvj())
        {
            return false;
        }
        return !reader.__n5feceb66ffc86f38d952786c();
    }

    /// <summary>
    /// Reads child elements while jgo() is true and keeps the text of matching children. A missing
    /// child leaves its part as an empty string. A repeated key just overwrites the same entry.
    /// </summary>
    private void ReadKnownKey()
    {
        string prefix = "";
        string name = "";
        while (reader.jgo())
        {
            string element = reader.jgd();
            if (element == BookmarkStart.b("", 3))
            {
                prefix = reader.jgf();
            }
            else if (element == BookmarkStart.b("", 3))
            {
                name = reader.jgf();
            }
        }
        // Built as plain concatenation, matching the jgj() + jgd() key that ContainsKnownKey looks
        // up.
        string key = prefix + name;
        knownKeys[key] = key;
    }

    /// <summary>
    /// Returns early on an empty byte array. Otherwise the bytes are parsed as a CompoundFile2, and
    /// each root entry's MemoryStream value is unpacked by ReadOleData and cached under the entry
    /// name.
    /// </summary>
    private void ReadOleObjects()
    {
        PrepareBinaryData();
        byte[] data = __n4ec9599fc203d176a301536c(BookmarkStart.b("", 10));
        if (data.Length <= 0)
        {
            return;
        }

        MemoryStream stream = new MemoryStream(data);
        CompoundFile2 storage = new CompoundFile2(stream);
        IDictionaryEnumerator enumerator = storage.Root().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                byte[] content = ReadOleData((MemoryStream)entry.Value);
                oleObjects[(string)entry.Key] = content;
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, as a foreach loop would.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Skips the first four bytes, then passes the rest to ahku with size 0 and
    /// CompressionMethod.Stored.
    /// </summary>
    private static byte[] ReadOleData(Stream stream)
    {
        stream.Position = 4L;
        return DeflateCompressor.ahku(stream, 0, CompressionMethod.Stored);
    }

    /// <summary>
    /// After a 10-byte header, reads 32-bit record tags until the stream ends. A tag that matches
    /// no case consumes only its own four bytes, so the next four bytes are read as the following
    /// tag. BinaryReader.ReadInt32 throws EndOfStreamException when fewer than four bytes remain.
    /// </summary>
    private void ReadMacros()
    {
        Document document = __n5feceb66ffc86f38d952786c();
        PrepareBinaryData();
        MemoryStream stream = new MemoryStream(__n4ec9599fc203d176a301536c(BookmarkStart.b("", 3)));
        BinaryReader binaryReader = new BinaryReader(stream);
        binaryReader.ReadBytes(10);

        while (stream.Position < stream.Length)
        {
            int recordType = binaryReader.ReadInt32();
            switch (recordType)
            {
                // Record with two 32-bit values that are read and discarded.
                case -268369920:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                // Layout after the tag: total size, 8 skipped bytes, signature size, events value,
                // signature bytes, expected size, then compressed data.
                case -267976704:
                {
                    int totalSize = binaryReader.ReadInt32();
                    binaryReader.ReadBytes(8);
                    int signatureSize = binaryReader.ReadInt32();
                    document.VbaDocumentEvents = (VbaEventsKind)binaryReader.ReadInt32();
                    if (signatureSize > 0)
                    {
                        document.VbaSignature = binaryReader.ReadBytes(LimitToRemaining(stream, signatureSize));
                    }
                    int expectedSize = binaryReader.ReadInt32();
                    // The 20 equals the 8 skipped bytes plus the three 4-byte fields read after
                    // totalSize. For example, total 1000 with signature 100 gives 880 compressed
                    // bytes.
                    int compressedSize = totalSize - signatureSize - 20;
                    if (compressedSize > 0)
                    {
                        byte[] compressed = binaryReader.ReadBytes(LimitToRemaining(stream, compressedSize));
                        // Decompressed to expectedSize bytes and parsed as a compound file whose
                        // root becomes VbaMacros; with compressedSize zero or less, VbaMacros
                        // stays unchanged.
                        byte[] macros = DeflateCompressor.ahku(compressed, expectedSize, CompressionMethod.Stored);
                        CompoundFile2 storage = new CompoundFile2(new MemoryStream(macros));
                        document.VbaMacros = storage.Root();
                    }
                    break;
                }
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                // Length-prefixed block; the length is capped to the bytes left before reading.
                case -267583488:
                {
                    int length = binaryReader.ReadInt32();
                    byte[] block = binaryReader.ReadBytes(LimitToRemaining(stream, length));
                    OpenBlock(block);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Caps count at the bytes left, with remaining floored at 0 when the position is past the end.
    /// For example, length 50, position 40 and count 30 give 10. A count within range, including a
    /// negative one, is returned unchanged.
    /// </summary>
    private static int LimitToRemaining(Stream stream, int count)
    {
        long remaining = Math.Max(0L, stream.Length - stream.Position);
        return count > remaining ? (int)remaining : count;
    }

    private void OpenBlock(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        stream.Position = 16L;
    }

    /// <summary>
    /// Calls jgn, takes the current element name as the parent and scans its children, calling
    /// __n6f4b6612125fb3a0daecd279 for each matching name. ReadOleObjects and ReadMacros both call
    /// this before fetching bytes by name.
    /// </summary>
    private void PrepareBinaryData()
    {
        reader.jgn();
        string parent = reader.jgd();
        while (reader.jgl(parent))
        {
            string name = reader.jgd();
            if (name == BookmarkStart.b("", 12))
            {
                __n6f4b6612125fb3a0daecd279();
            }
        }
    }

    /// <summary>
    /// Exposes the same reader the walk uses, so helpers continue from the walk's current position.
    /// </summary>
    public override DocFieldReader Reader()
    {
        return reader;
    }

    /// <summary>
    /// Returns null and leaves oleObject untouched for unknown names. Listed Office and Visio types
    /// keep the raw cached bytes. Any other type is re-parsed as a CompoundStorage and its data is
    /// replaced by buffer.afkp(). For Package, zc is first called with afkr and afks, then again
    /// with the data and an empty string.
    /// </summary>
    public override DocOleObject GetOleObject(string name, DocOleObject oleObject)
    {
        if (!oleObjects.ContainsKey(name))
        {
            return null;
        }

        byte[] data = oleObjects[name];
        using (MemoryStream stream = new MemoryStream(data))
        {
            // yt gets its own stream over the bytes, so disposing the using stream does not close
            // it.
            oleObject.yt = new MemoryStream(data);
            OleObjectType type = oleObject.OleObjectType;
            if (type != OleObjectType.Excel_97_2003_Worksheet
                && type != OleObjectType.ExcelBinaryWorksheet
                && type != OleObjectType.ExcelChart
                && type != OleObjectType.ExcelMacroWorksheet
                && type != OleObjectType.ExcelWorksheet
                && type != OleObjectType.PowerPoint_97_2003_Presentation
                && type != OleObjectType.PowerPoint_97_2003_Slide
                && type != OleObjectType.PowerPointMacroPresentation
                && type != OleObjectType.PowerPointMacroSlide
                && type != OleObjectType.PowerPointPresentation
                && type != OleObjectType.PowerPointSlide
                && type != OleObjectType.VisioDrawing
                && type != OleObjectType.Word_97_2003_Document
                && type != OleObjectType.WordDocument
                && type != OleObjectType.WordMacroDocument
                && type != OleObjectType.VisioDrawing_2013)
            {
                stream.Position = 0L;
                CompoundStorage storage = new CompoundStorage(stream);
                OleBinaryBuffer buffer = new OleBinaryBuffer();
                buffer.afkq(storage.__n5feceb66ffc86f38d952786c());
                data = buffer.afkp();
                if (oleObject.OleObjectType == OleObjectType.Package)
                {
                    oleObject.zc(buffer.afkr(), buffer.afks());
                }
            }
        }

        oleObject.__n5feceb66ffc86f38d952786c(data);
        oleObject.zc(data, string.Empty);
        return oleObject;
    }

    /// <summary>
    /// Returns null for unknown names; otherwise it returns the cached array itself.
    /// </summary>
    public override byte[] GetStream(string name)
    {
        if (!streams.ContainsKey(name))
        {
            return null;
        }
        return streams[name];
    }

    /// <summary>
    /// Names pass through unchanged.
    /// </summary>
    public override string NormalizeName(string name)
    {
        return name;
    }

    /// <summary>
    /// Hides any name that starts with the prefix string.
    /// </summary>
    public override bool IsVisibleName(string name)
    {
        return !name.StartsWith(BookmarkStart.b("", 0));
    }

    /// <summary>
    /// A null or empty name attribute returns without reading the content. The content is
    /// base64-decoded, and Convert.FromBase64String throws FormatException on malformed text. The
    /// lowercased extension picks gzip decompression, header stripping or no change. The result
    /// goes through nvi and replaces any earlier entry with the same name.
    /// </summary>
    public override void ReadEmbeddedData()
    {
        string name = reader.jge(BookmarkStart.b("", 14), "");
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        string encoded = reader.jgp();
        byte[] data = Convert.FromBase64String(encoded);
        string extension = Path.GetExtension(name).ToLower();
        if (extension == BookmarkStart.b("", 14) || extension == BookmarkStart.b("", 14))
        {
            data = PropertyFormatter.DecompressGzip(data);
        }
        else if (extension == BookmarkStart.b("", 14))
        {
            data = PropertyFormatter.StripGzipHeader(data);
        }
        streams[name] = nvi(data);
    }

    public override void AddTextboxShape(ShapeBase shape)
    {
        // The flag is set before plw runs, so the appender sees the shape as a textbox.
        shape.IsTextbox = true;
        CommentBodyAppender.plw(this, shape);
    }

    internal override bool ContainsKnownKey()
    {
        return knownKeys.ContainsKey(reader.jgj() + reader.jgd());
    }

    /// <summary>
    /// This reader does not serve footnotes; the call always throws.
    /// </summary>
    internal override Footnote GetFootnote(FootnoteType type, int index)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 17));
    }

    /// <summary>
    /// Comments cannot be added through this reader; the call always throws.
    /// </summary>
    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 2));
    }

    /// <summary>
    /// Comment lookup always throws here as well.
    /// </summary>
    internal override Comment GetComment(int index)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 13));
    }

    internal override bool IsLegacy()
    {
        return false;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    internal Dictionary<ListStyle, string> GetListStyleNames()
    {
        return listStyleNames;
    }

    internal Dictionary<ListLevel, string> GetListLevelNames()
    {
        return listLevelNames;
    }

    internal bool IgnoreErrors()
    {
        return ignoreErrors;
    }
}
