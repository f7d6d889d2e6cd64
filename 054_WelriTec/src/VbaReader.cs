/*
 * Reads a package-style document stream into a Document. ReadVbaProject walks the child elements
 * of the root element, sends each recognised element name to a helper reader and skips the rest.
 * ReadEmbeddedParts decodes base64 part text, normalises it by extension and caches it by part
 * name; the macro and binary-record readers later pull those bytes back out through
 * GetEmbeddedData. Streams taken from an embedded compound file are kept for LoadOleObject, which
 * uses them to give OLE objects their native data. Qualified names from name entries are collected
 * in nameIndex, which IsNameIndexed and ShouldSkipVba test against the reader's current node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Documents.Converters;

internal class VbaReader : DocumentReaderBase
{
    /// <summary>
    /// Decoded part bytes keyed by part name, filled by ReadEmbeddedParts and read by
    /// GetEmbeddedData; a later part with the same name replaces the earlier one.
    /// </summary>
    private Dictionary<string, byte[]> embeddedParts;
    /// <summary>
    /// Stream bytes from the compound file read in ReadMacroStreams, keyed by stream name;
    /// LoadOleObject returns null for any name missing here.
    /// </summary>
    private Dictionary<string, byte[]> macroStreams;
    /// <summary>
    /// Exposed live through ListStyleNames(); nothing in this class adds entries, so other readers
    /// fill it.
    /// </summary>
    private Dictionary<ListStyle, string> listStyleNames;
    private Dictionary<ListLevel, string> listLevelNames;
    /// <summary>
    /// Each combined prefix and local name maps to itself, so only whether a key is present
    /// matters.
    /// </summary>
    private Dictionary<string, string> nameIndex;
    private PackageReader source;
    /// <summary>
    /// Set only by the four-argument constructor, otherwise false; reported by IsKeepRaw.
    /// </summary>
    private bool keepRaw;

    #region Ctor
    /// <summary>
    /// Allocates every cache and wraps the stream in a PackageReader; the loading options go to the
    /// base class.
    /// </summary>
    internal VbaReader(System.IO.Stream stream, Document doc, ReaderContext loadOption)
        : base(doc, loadOption)
    {
        this.embeddedParts = new Dictionary<string, byte[]>();
        this.macroStreams = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.nameIndex = new Dictionary<string, string>();
        this.source = new PackageReader(stream);
    }
    /// <summary>
    /// Chains to the three-argument constructor, so all caches exist before keepRaw is set.
    /// </summary>
    internal VbaReader(System.IO.Stream stream, Document doc, ReaderContext loadOption, bool keepRaw)
        : this(stream, doc, loadOption)
    {
        this.keepRaw = keepRaw;
    }
    /// <summary>
    /// Same setup as the first constructor but without loading options, leaving keepRaw false.
    /// </summary>
    internal VbaReader(System.IO.Stream stream, Document doc)
        : base(doc)
    {
        this.embeddedParts = new Dictionary<string, byte[]>();
        this.macroStreams = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.nameIndex = new Dictionary<string, string>();
        this.source = new PackageReader(stream);
    }

    #endregion
    internal void ReadVbaProject()
    {
        const int key = 15;
        this.GetDocument().IsTextFormat = false;
        // The second argument to ReadAttribute is the value used when the attribute is absent.
        CheckChPoint(
            this.source.ReadAttribute(BookmarkStart.b("", key), "") == BookmarkStart.b("", key));
        // Branches are tested in order, so the first matching name wins; nameless and unmatched
        // nodes are skipped so the reader keeps advancing.
        while (this.source.ReadWithin(BookmarkStart.b("", key)))
        {
            string name = this.source.GetName();
            if (name == null)
            {
                this.source.Skip();
            }
            else if (name == BookmarkStart.b("", key))
            {
                this.ReadNameEntry();
            }
            else if (name == BookmarkStart.b("", key))
            {
                ContentWriter.ReadBody(this);
            }
            else if (name == BookmarkStart.b("", key))
            {
                ContentWriter.ReadHeader(this);
            }
            else if (name == BookmarkStart.b("", key))
            {
                StyleSheetReader.Read(this);
            }
            else if (name == BookmarkStart.b("", key))
            {
            }
            else if (name == BookmarkStart.b("", key))
            {
                PartSerializer.ReadSettings(this);
            }
            else if (name == BookmarkStart.b("", key))
            {
                ListDefinitionReader.Read(this);
                // List definitions are read before the defaults in this branch.
                PartSerializer.ReadDefaults(this);
            }
            else if (name == BookmarkStart.b("", key))
            {
                this.ReadMacroStreams();
            }
            else if (name == BookmarkStart.b("", key))
            {
                this.ReadVbaData();
            }
            else if (name == BookmarkStart.b("", key))
            {
                this.source.Skip();
            }
            else if (name == BookmarkStart.b("", key))
            {
                ItemProcessor.Process((IVbaVisitor)this);
            }
            else if (name == BookmarkStart.b("", key))
            {
                ThemePartReader.Read(this);
            }
            else if (name == BookmarkStart.b("", key))
            {
                AutoTextWriter.Read(this);
            }
            else
            {
                this.source.Skip();
            }
        }

        // IsTextFormat is set back only after the loop ends; an exception from any helper leaves
        // it false.
        this.GetDocument().IsTextFormat = true;
        // Final processing runs after the flag is restored and before the call-stack loop is
        // closed.
        LoopMod();
        this.CloseMoreCallStakLoop();
    }
    /// <summary>
    /// True while the reader still has data and the current qualified name has not been registered
    /// in nameIndex.
    /// </summary>
    [SpecialName]
    internal override bool ShouldSkipVba()
    {
        return !this.IsNameIndexed() && !this.source.IsAtEnd();
    }
    /// <summary>
    /// Reads nodes until ReadNext reports false, keeping the last value seen for each of the two
    /// recognised names, then stores their concatenation; for example prefix "w" and local name "x"
    /// give the key "wx".
    /// </summary>
    private void ReadNameEntry()
    {
        const int key = 7;
        string prefix = "";
        string localName = "";
        while (this.source.ReadNext())
        {
            string name = this.source.GetName();
            if (name == null)
                continue;
            if (name == BookmarkStart.b("", key))
                prefix = this.source.ReadValue();
            else if (name == BookmarkStart.b("", key))
                localName = this.source.ReadValue();
        }
        string combined = prefix + localName;
        // Indexer assignment, so a repeated name overwrites instead of throwing.
        this.nameIndex[combined] = combined;
    }
    /// <summary>
    /// Reloads the package parts, takes one embedded part, opens it as a compound file and stores
    /// each of its streams after ReadCompressedStream.
    /// </summary>
    private void ReadMacroStreams()
    {
        const int key = 5;
        this.ReadPackageParts();
        var data = this.GetEmbeddedData(BookmarkStart.b("", key));
        // An empty part adds no streams, leaving macroStreams as it was.
        if (data.Length <= 0)
            return;
        var stream = new MemoryStream(data);
        var compoundFile = new CompoundFile2(stream);
        foreach (DictionaryEntry item in compoundFile.GetStreams())
        {
            // Each compound-file value is cast to MemoryStream; any other stream type would throw
            // InvalidCastException here.
            var buffer = ReadCompressedStream((MemoryStream)item.Value);
            this.macroStreams[(string)item.Key] = buffer;
        }
    }

    /// <summary>
    /// Starts reading after the first four bytes of the stream and passes the rest to the
    /// decompressor with the Stored method.
    /// </summary>
    private static byte[] ReadCompressedStream(Stream stream)
    {
        stream.Position = 4;
        var buffer = ZipCompressor.Decompress(stream, 0, CompressionMethod.Stored);
        return buffer;
    }
    /// <summary>
    /// Parses the embedded binary part as a run of records, each opened by a 32-bit tag; after a
    /// 10-byte header is dropped, tags are read until the stream ends, and a tag matching no case
    /// consumes only its own four bytes.
    /// </summary>
    private void ReadVbaData()
    {
        const int key = 2;
        var doc = this.GetDocument();
        this.ReadPackageParts();
        var stream = new MemoryStream(this.GetEmbeddedData(BookmarkStart.b("", key)));
        var binaryReader = new BinaryReader(stream);
        binaryReader.ReadBytes(10);
        while (stream.Position < stream.Length)
        {
            var flag = binaryReader.ReadInt32();
            switch (flag)
            {
                // This record carries two more 32-bit values, which are read and discarded.
                case -268369920:
                    {
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                        break;
                    }
                case -267976704:
                    {
                        var recordSize = binaryReader.ReadInt32();
                        binaryReader.ReadBytes(8);
                        var signatureLength = binaryReader.ReadInt32();
                        doc.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
                        if (signatureLength > 0)
                        {
                            doc.VbaSignature = ReadBlock(binaryReader, signatureLength);
                        }
                        var dataSize = binaryReader.ReadInt32();
                        // The fixed fields after the size take 20 bytes: 8 skipped, then signature
                        // length, events and data size at 4 each; for example recordSize 120 with
                        // a 30-byte signature leaves 70 compressed bytes.
                        var compressedLength = recordSize - signatureLength - 20;
                        if (compressedLength > 0)
                        {
                            var buffer = ReadBlock(binaryReader, compressedLength);
                            // dataSize is checked against the buffer before decompressing; a
                            // negative or larger value throws InvalidDataException.
                            if (dataSize < 0 || dataSize > buffer.Length)
                            {
                                throw new InvalidDataException();
                            }
                            var decompressData = ZipCompressor.Decompress(buffer, dataSize, CompressionMethod.Stored);

                            var decompressStream = new MemoryStream(decompressData);
                            var compoundFile = new CompoundFile2(decompressStream);
                            doc.VbaMacros = compoundFile.GetStreams();
                        }
                        break;
                    }
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267583488:
                    // A length-prefixed block, bounds-checked by ReadBlock before it is passed on.
                    var count = binaryReader.ReadInt32();
                    var data = ReadBlock(binaryReader, count);
                    this.VbaThumnailsData(data);
                    break;
            }
        }
    }
    /// <summary>
    /// Guards every variable-length read: a negative length or one past the remaining bytes throws
    /// InvalidDataException instead of returning a short array; for example 50 bytes left and
    /// length 60 throws.
    /// </summary>
    private static byte[] ReadBlock(BinaryReader reader, int length)
    {
        var stream = reader.BaseStream;
        if (length < 0 || length > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }
        return reader.ReadBytes(length);
    }
    private void VbaThumnailsData(byte[] data)
    {
        var memstream = new MemoryStream(data);
        memstream.Position = 0x10;
    }
    /// <summary>
    /// Moves to the first content node and visits every element inside it, calling ReadPart on each
    /// one whose name matches the expected part element.
    /// </summary>
    private void ReadPackageParts()
    {
        const int key = 10;
        this.source.MoveToContent();
        string rootName = this.source.GetName();
        while (this.source.ReadWithin(rootName))
        {
            string name = this.source.GetName();
            if (name != null && name == BookmarkStart.b("", key))
            {
                this.ReadPart();
            }
        }
    }
    [SpecialName]
    public override PackageReaderBase GetStorage()
    {
        return this.source;
    }
    /// <summary>
    /// Looks up the part name in macroStreams only; a miss returns null without changing oleObject.
    /// </summary>
    public override DocOleObject LoadOleObject(string partName, DocOleObject oleObject)
    {
        byte[] data = null;
        if (this.macroStreams.ContainsKey(partName))
        {
            data = this.macroStreams[partName];
        }
        else
        {
            return null;
        }

        using (MemoryStream stream = new MemoryStream(data))
        {
            // OleDataStream gets its own MemoryStream over the same array, so it stays usable
            // after the using block disposes stream.
            oleObject.OleDataStream = new MemoryStream(data);
            var type = oleObject.OleObjectType;
            switch (type)
            {
                // For these Office and Visio types the stored bytes are kept as they are.
                case OleObjectType.Excel_97_2003_Worksheet:
                case OleObjectType.ExcelMacroWorksheet:
                case OleObjectType.ExcelWorksheet:
                case OleObjectType.ExcelChart:
                case OleObjectType.ExcelBinaryWorksheet:
                case OleObjectType.WordDocument:
                case OleObjectType.WordMacroDocument:
                case OleObjectType.Word_97_2003_Document:
                case OleObjectType.PowerPointPresentation:
                case OleObjectType.PowerPoint_97_2003_Slide:
                case OleObjectType.PowerPointSlide:
                case OleObjectType.PowerPointMacroPresentation:
                case OleObjectType.PowerPointMacroSlide:
                case OleObjectType.PowerPoint_97_2003_Presentation:
                case OleObjectType.VisioDrawing:
                case OleObjectType.VisioDrawing_2013:
                    break;
                default:
                    {
                        // Any other type is opened as a compound storage; the builder's extracted
                        // data replaces the raw bytes, and Package objects also get a native file
                        // name and path.
                        stream.Position = 0;
                        FileContainer storage = new FileContainer(stream);
                        OleDataBuilder builder = new OleDataBuilder();
                        builder.SetStorage(storage.GetRootStorage());
                        data = builder.GetData();
                        if (oleObject.OleObjectType == OleObjectType.Package)
                        {
                            oleObject.SetNativeFileName(builder.GetFileName(), builder.GetPath());
                        }
                        break;
                    }
            }
        }
        oleObject.SetNativeData(data);
        oleObject.SetExtensionInternal(data, string.Empty);
        return oleObject;
    }
    /// <summary>
    /// Returns null, not an empty array, for unknown names.
    /// </summary>
    public override byte[] GetEmbeddedData(string partName)
    {
        if (this.embeddedParts.ContainsKey(partName))
        {
            return this.embeddedParts[partName];
        }
        return null;
    }
    public override string MapPartName(string partName)
    {
        return partName;
    }
    /// <summary>
    /// Any name that does not start with the expected prefix counts as external.
    /// </summary>
    public override bool IsExternalPart(string partName)
    {
        const int key = 1;
        return !partName.StartsWith(BookmarkStart.b("", key));
    }
    /// <summary>
    /// Reads the part-name attribute of the current element and returns without consuming the
    /// element when it is missing or empty.
    /// </summary>
    public override void ReadEmbeddedParts()
    {
        const int key = 18;
        var partName = this.source.ReadAttribute(BookmarkStart.b("", key), "");
        if (string.IsNullOrEmpty(partName))
            return;

        var content = this.source.ReadElementText();
        // Convert.FromBase64String throws FormatException if the element text is not valid base64.
        var buffer = Convert.FromBase64String(content);
        // Lower-casing makes the extension test case-insensitive; the first two branches use
        // NormalizeText, the third Normalize, and other extensions pass through unchanged.
        var ext = Path.GetExtension(partName).ToLower();
        if (ext == BookmarkStart.b("", key))
            buffer = KeyNormalizer.NormalizeText(buffer);
        else if (ext == BookmarkStart.b("", key))
            buffer = KeyNormalizer.NormalizeText(buffer);
        else if (ext == BookmarkStart.b("", key))
            buffer = KeyNormalizer.Normalize(buffer);

        // TrimCode runs on every part before it is cached.
        this.embeddedParts[partName] = this.TrimCode(buffer);
    }
    /// <summary>
    /// The shape is flagged as a textbox before TextboxReader reads its contents.
    /// </summary>
    public override void ApplyTextboxShape(ShapeBase shape)
    {
        shape.IsTextbox = true;
        TextboxReader.Read(this, shape);
    }

    /// <summary>
    /// Builds the key the same way ReadNameEntry does, prefix then local name, so a match means
    /// that qualified name was registered.
    /// </summary>
    [SpecialName]
    internal override bool IsNameIndexed()
    {
        var key = this.source.GetPrefix() + this.source.GetName();
        return this.nameIndex.ContainsKey(key);
    }
    /// <summary>
    /// This reader supports neither footnotes nor comments; this method and the next two always
    /// throw InvalidOperationException.
    /// </summary>
    internal override Footnote CreateFootnote(FootnoteType type, int fieldTextLen)
    {
        const int key = 17;
        throw new InvalidOperationException(BookmarkStart.b("", key));
    }
    internal override void AddComment(Comment comment)
    {
        const int key = 15;
        throw new InvalidOperationException(BookmarkStart.b("", key));
    }
    internal override Comment GetComment(int fieldTextLen)
    {
        const int key = 0;
        throw new InvalidOperationException(BookmarkStart.b("", key));
    }

    /// <summary>
    /// Always false for this reader.
    /// </summary>
    [SpecialName]
    internal override bool HasNoMacros()
    {
        return false;
    }
    /// <summary>
    /// Returns the live dictionary, so callers' changes are seen by every other user of this
    /// reader.
    /// </summary>
    [SpecialName]
    internal Dictionary<ListStyle, string> ListStyleNames() { return this.listStyleNames; }
    [SpecialName]
    internal Dictionary<ListLevel, string> ListLevelNames() { return this.listLevelNames; }

    [SpecialName]
    internal bool IsKeepRaw() { return this.keepRaw; }
}
