/*
 * Reads a document from XML storage wrapped around the given stream. Each top-level element is
 * matched by name against a cached table, and its index picks a loader for properties, fonts,
 * styles, embedded objects, the macro project, the background or a section. ReadBinaryData and
 * ReadEmbeddedParts fill the items cache of named byte arrays, which LoadBinary serves to
 * ReadEmbeddings and ReadVbaProject. ReadEmbeddings unpacks one item into buildInEventItems, which
 * RegisterOleObject later looks up by name to give OLE shapes their native data. Keys recorded by
 * ReadItemProperties in groupBookmark drive IsRevisionTracking and IsMainStory.
 */
using System;
using System.IO;
using System.Security;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using Spire.Compression.Zip;
using System.Collections;

internal partial class VbaProjectReader : sprῪ
{
    /// <summary>
    /// Every constructor must create all five dictionaries and the storage wrapper, because the
    /// reading and lookup methods use them without null checks.
    /// </summary>
    internal VbaProjectReader(Stream stream, WelriTec.Document doc, ContentSink sink)
        : base(doc, sink)
    {
        items = new Dictionary<string, byte[]>();
        buildInEventItems = new Dictionary<string, byte[]>();
        styles = new Dictionary<ListStyle, string>();
        listLevelStyles = new Dictionary<ListLevel, string>();
        groupBookmark = new Dictionary<string, string>();
        xmlStorage = new sprᤶ(stream);
    }

    /// <summary>
    /// The flag is returned by IsPreserved; the other constructors leave it false.
    /// </summary>
    internal VbaProjectReader(Stream stream, WelriTec.Document doc, ContentSink sink, bool hasNameSpace)
        : this(stream, doc, sink)
    {
        _hasXmlNameSpace = hasNameSpace;
    }
    /// <summary>
    /// Same setup as the first constructor, but the base is built without a content sink.
    /// </summary>
    internal VbaProjectReader(Stream stream, WelriTec.Document doc) : base(doc)
    {
        items = new Dictionary<string, byte[]>();
        buildInEventItems = new Dictionary<string, byte[]>();
        styles = new Dictionary<ListStyle, string>();
        listLevelStyles = new Dictionary<ListLevel, string>();
        groupBookmark = new Dictionary<string, string>();
        xmlStorage = new sprᤶ(stream);
    }
    internal void ReadAll()
    {
        string elementName;
        int elementIndex;
        // The document's asw flag stays false while elements are read and is set back to true
        // before the shape lists are sorted and synced.
        __n72e339a6c48df2d7f70e5ceb().asw = false;
        IsInitialized(xmlStorage.ᜀ(BookmarkStart.b("", 19), "") == BookmarkStart.b("", 19));
        while (xmlStorage.ᜃ(BookmarkStart.b("", 19)))
        {
            elementName = xmlStorage.ᜭ();
            if (elementName == null)
            {
                xmlStorage.ᜂ();
                continue;
            }
            // The name-to-index table is built once and kept in the static
            // KeywordTables.TokenTable201, so later readers reuse it. The order of the Add calls
            // fixes which element name reaches which switch case, 0 through 12.
            if (KeywordTables.TokenTable201 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(BookmarkStart.b("", 19), 0);
                table.Add(BookmarkStart.b("", 19), 1);
                table.Add(BookmarkStart.b("", 19), 2);
                table.Add(BookmarkStart.b("", 19), 3);
                table.Add(BookmarkStart.b("", 19), 4);
                table.Add(BookmarkStart.b("", 19), 5);
                table.Add(BookmarkStart.b("", 19), 6);
                table.Add(BookmarkStart.b("", 19), 7);
                table.Add(BookmarkStart.b("", 19), 8);
                table.Add(BookmarkStart.b("", 19), 9);
                table.Add(BookmarkStart.b("", 19), 10);
                table.Add(BookmarkStart.b("", 19), 11);
                table.Add(BookmarkStart.b("", 19), 12);
                KeywordTables.TokenTable201 = table;
            }
            // Names missing from the table are handed to xmlStorage.ᜂ and skipped, like null names
            // above.
            if (!KeywordTables.TokenTable201.TryGetValue(elementName, out elementIndex))
            {
                xmlStorage.ᜂ();
                continue;
            }
            switch (elementIndex)
            {
                case 0:
                    ReadItemProperties();
                    break;
                case 1:
                    DocumentPropertyLoader.LoadBuiltinProperties(this);
                    break;
                case 2:
                    DocumentPropertyLoader.LoadCustomProperties(this);
                    break;
                case 3:
                    sprἳ.WriteDefaultFonts(this);
                    break;
                case 4:
                    break;
                case 5:
                    PropertyLoader.ᜄ(this);
                    break;
                // Styles are read before PropertyLoader.ᜀ runs on the same reader.
                case 6:
                    sprḕ.ReadStyles(this);
                    PropertyLoader.ᜀ(this);
                    break;
                case 7:
                    ReadEmbeddings();
                    break;
                case 8:
                    ReadVbaProject();
                    break;
                case 9:
                    xmlStorage.ᜂ();
                    break;
                case 10:
                    ShapeImporter.ImportBackground((DocumentContext)this);
                    break;
                case 11:
                    spr᪱.ᜀ(this);
                    break;
                case 12:
                    DocumentSectionHelper.AddSection(this);
                    break;
                default:
                    xmlStorage.ᜂ();
                    break;
            }
        }
        __n72e339a6c48df2d7f70e5ceb().asw = true;
        SortShapeLists();
        SyncShapeAttributes();
    }
    /// <summary>
    /// Whether contains the custom child xml elements.
    /// </summary>
    internal override bool IsMainStory()
    {
        // True only when the current element does not match a key recorded by ReadItemProperties
        // and xmlStorage.ᜁ returns false.
        if (!this.IsRevisionTracking())
            return !xmlStorage.ᜁ();
        return false;
    }
    /// <summary>
    /// Read item properties.
    /// </summary>
    void ReadItemProperties()
    {
        string key = null;
        string id = "", uri = "";
        // Any value not found among the children stays empty, so the key is id followed by uri.
        // For example, id "x1" and uri "u" give "x1u".
        while (xmlStorage.ᜧ())
        {
            key = xmlStorage.ᜭ();
            // Children with no name are skipped.
            if (key == null)
                continue;
            //Id.
            if (key == BookmarkStart.b("", 15))
                id = xmlStorage.ᜪ();
            //SchemaRef URI.
            else if (key == BookmarkStart.b("", 15))
                uri = xmlStorage.ᜪ();
        }
        string k = id + uri;
        // The indexer overwrites a repeated key instead of throwing; IsRevisionTracking rebuilds
        // the same kind of concatenated key from the current element.
        groupBookmark[k] = k;
    }
    /// <summary>
    /// Read embedded files.
    /// </summary>
    void ReadEmbeddings()
    {
        // Binary data is read first so that the items cache holds the entry looked up on the next
        // line.
        ReadBinaryData();
        byte[] data = LoadBinary(BookmarkStart.b("", 13));
        // An empty item leaves buildInEventItems unchanged.
        if (data.Length > 0)
        {
            Stream stream = new MemoryStream(data);
            CompoundStorage reader = new CompoundStorage(stream);
            // Each root entry is cast to a string key and a Stream value; an entry of another type
            // throws InvalidCastException. A repeated key replaces the earlier content.
            foreach (DictionaryEntry entry in reader.Root())
            {
                byte[] buffer = ExtractContent((Stream)entry.Value);
                buildInEventItems[(string)entry.Key] = buffer;
            }
        }
    }
    /// <summary>
    /// Extract the real content.
    /// </summary>
    static byte[] ExtractContent(Stream stream)
    {
        //Skip 4 byte header.
        stream.Position = 4;
        // Only the bytes after the 4-byte header are passed to the helper, with
        // CompressionMethod.Stored.
        byte[] data = ZipCompressionHelper.DecompressStreamLength(stream, 0, CompressionMethod.Stored);
        return data;
    }
    /// <summary>
    /// Read vba project strorage.
    /// </summary>
    void ReadVbaProject()
    {
        //Get current WelriTec.Document.
        WelriTec.Document document = __n72e339a6c48df2d7f70e5ceb();
        // Refreshes the items cache before the project bytes are looked up by name.
        ReadBinaryData();
        //Read all bytes from vba project storage stream.
        MemoryStream memoryStream = new MemoryStream(LoadBinary(BookmarkStart.b("", 10)));
        //create BinaryReader used to parse binary stream.
        BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
        // The first 10 bytes are a fixed header read before the first record.
        binaryReader.ReadBytes(10);
        // Each record starts with a 4-byte id. An id with no case consumes only those 4 bytes, and
        // the next 4 are read as the next id.
        while (memoryStream.Position < memoryStream.Length)
        {
            //Read structure id.
            int repeatedStructure = binaryReader.ReadInt32();
            switch (repeatedStructure)
            {
                // This record holds a storage-end value, 8 skipped bytes, the signature length,
                // the document events value, the signature, compression info and then the macro
                // data.
                case -267976704:
                    int vbaStorageEnd = binaryReader.ReadInt32();
                    binaryReader.ReadBytes(8);
                    int signatureLength = binaryReader.ReadInt32();
                    document.VbaDocumentEvents = (VbaDocumentEvents)(binaryReader.ReadInt32());
                    if (signatureLength > 0)
                        document.VbaSignature = ReadBlock(binaryReader, signatureLength);
                    int compressionInfo = binaryReader.ReadInt32();
                    // The macro length is derived from the header fields. For example,
                    // vbaStorageEnd 1000 and signatureLength 100 give 1000 - 100 - 20 = 880 bytes.
                    int macroDataLength = vbaStorageEnd - signatureLength - 20;
                    if (macroDataLength > 0)
                    {
                        byte[] bytesVBA = ReadBlock(binaryReader, macroDataLength);
                        //Decompress the section.
                        byte[] decompressBytes = ZipCompressionHelper.DecompressLength(bytesVBA, compressionInfo, CompressionMethod.Stored);
                        MemoryStream msDecompress = new MemoryStream(decompressBytes);
                        CompoundStorage vbaProject = new CompoundStorage(msDecompress);
                        document.VbaMacros = vbaProject.Root();
                    }
                    break;
                // Both of these record types carry two 4-byte values, which are read and discarded
                // to reach the next record id.
                case -268369920:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                // The certificate record is length-prefixed. ReadBlock clamps the length to what
                // is left in the stream.
                case -267583488:
                    int len = binaryReader.ReadInt32();
                    byte[] bytes = ReadBlock(binaryReader, len);
                    this.ReadSignatureCertificate(bytes);
                    break;
            }
        }
    }

    /// <summary>
    /// Clamps count to the bytes left in the stream and returns an empty array when count is not
    /// positive or the stream is exhausted. For example, count 50 with 30 bytes left reads 30. The
    /// cast cannot overflow, since the minimum never exceeds count, which is an int.
    /// </summary>
    private static byte[] ReadBlock(BinaryReader reader, int count)
    {
        Stream stream = reader.BaseStream;
        long remaining = stream.Length - stream.Position;
        if (count <= 0 || remaining <= 0)
            return new byte[0];
        return reader.ReadBytes((int)Math.Min((long)count, remaining));
    }

    private void ReadSignatureCertificate(byte[] bytes)
    {
        MemoryStream stream = new MemoryStream(bytes);
        stream.Position = 16;
    }
    /// <summary>
    /// Read global binary data.
    /// </summary>
    void ReadBinaryData()
    {
        // The name current after xmlStorage.ᜨ becomes the end name for the loop. Finish is called
        // for each child whose name equals one fixed name.
        xmlStorage.ᜨ();
        string endName = xmlStorage.ᜭ();
        while (xmlStorage.ᜃ(endName))
        {
            string name = xmlStorage.ᜭ();
            if (name != null && name == BookmarkStart.b("", 1))
                Finish();
        }
    }
    /// <summary>
    /// Content xml storage.
    /// </summary>
    public override spr᳦ Source()
    {
        return xmlStorage;
    }

    /// <summary>
    /// Transform OLE to picture.
    /// </summary>
    public override DocOleObject RegisterOleObject(string name, DocOleObject oleShape)
    {
        // With no extracted content under this name, the shape is left untouched and null is
        // returned.
        if (!buildInEventItems.ContainsKey(name))
            return null;
        byte[] buffer = buildInEventItems[name];
        Stream stream = new MemoryStream(buffer);
        try
        {
            // nbi gets its own MemoryStream over the buffer, separate from the local stream
            // disposed in the finally block.
            oleShape.nbi = new MemoryStream(buffer);
            OleObjectType oleType = oleShape.OleObjectType;
            switch (oleType)
            {
                // These Office and Visio types keep the raw extracted buffer. Any other type is
                // parsed as compound storage and re-encoded by OleDataEncoder, and a Package also
                // gets two extra values from the encoder.
                case OleObjectType.ExcelMacroWorksheet:
                case OleObjectType.ExcelBinaryWorksheet:
                case OleObjectType.ExcelWorksheet:
                case OleObjectType.Excel_97_2003_Worksheet:
                case OleObjectType.ExcelChart:
                case OleObjectType.PowerPointMacroPresentation:
                case OleObjectType.PowerPointSlide:
                case OleObjectType.PowerPoint_97_2003_Presentation:
                case OleObjectType.VisioDrawing:
                case OleObjectType.WordMacroDocument:
                case OleObjectType.WordDocument:
                case OleObjectType.Word_97_2003_Document:
                case OleObjectType.PowerPointPresentation:
                case OleObjectType.PowerPointMacroSlide:
                case OleObjectType.PowerPoint_97_2003_Slide:
                case OleObjectType.VisioDrawing_2013:
                    break;
                default:
                    stream.Position = 0;
                    CompoundStorage readWriter = new CompoundStorage(stream);
                    OleDataEncoder scope = new OleDataEncoder();
                    scope.ᜂ(readWriter.Root());
                    buffer = scope.ᜃ();
                    if (oleShape.OleObjectType == OleObjectType.Package)
                        oleShape.ᜀ(scope.ᜀ(), scope.ᜁ());
                    break;
            }
        }
        finally
        {
            // The local stream is disposed even when parsing throws; the exception then
            // propagates, and the shape's native data is not set.
            if (stream != null)
                stream.Dispose();
        }
        // buffer holds either the original bytes or the re-encoded bytes, depending on the type
        // branch above.
        oleShape.SetNativeData(buffer);
        oleShape.ᜁ(buffer, string.Empty);
        return oleShape;
    }

    public override byte[] LoadBinary(string name)
    {
        // Names not in the cache give null rather than an empty array.
        if (items.ContainsKey(name))
            return items[name];
        return null;
    }
    public override string LoadText(string id)
    {
        // The id is returned unchanged, as its own text.
        return id;
    }
    public override bool IsNonSpecialName(string shapeId)
    {
        // False for ids that start with one fixed prefix; a null id throws NullReferenceException.
        return !shapeId.StartsWith(BookmarkStart.b("", 9));
    }
    public override void ReadEmbeddedParts()
    {
        // A null or empty name ends the call without caching anything.
        string name = xmlStorage.ᜀ(BookmarkStart.b("", 13), "");
        string value;
        string extension;
        byte[] oleBytes;
        //If contains embeded file.
        if (string.IsNullOrEmpty(name))
            return;
        //Get value.
        value = xmlStorage.ᜢ();
        //String to byte[].
        oleBytes = System.Convert.FromBase64String(value);
        //Get the oleObject extension.
        extension = System.IO.Path.GetExtension(name).ToLower();
        // The extension is lowercased, so these comparisons ignore case. Two extensions are
        // gzip-decompressed, a third has its gzip header stripped, and the rest are cached as
        // decoded from Base64.
        if (extension == BookmarkStart.b("", 13) || extension == BookmarkStart.b("", 13))
            oleBytes = PropertyFormatter.DecompressGzip(oleBytes);
        else if (extension == BookmarkStart.b("", 13))
            oleBytes = PropertyFormatter.StripGzipHeader(oleBytes);
        // The entry is stored under the full name and overwrites an earlier entry with the same
        // name.
        items[name] = CacheBinary(oleBytes);
    }

    /// <summary>
    /// Convert to textbox.
    /// </summary>
    public override void ProcessTextbox(ShapeBase shape)
    {
        // The textbox flag is set before the shape is passed on to sprᝓ.ᜀ.
        shape.IsTextbox = true;
        sprᝓ.ᜀ(this, shape);
    }

    internal override bool IsRevisionTracking()
    {
        // The key joins two values of the current element in the same id-then-uri order that
        // ReadItemProperties used when recording keys.
        return groupBookmark.ContainsKey(xmlStorage.ᜡ() + xmlStorage.ᜭ());
    }
    /// <summary>
    /// This reader creates no footnotes, comments or comment lookups; each of these three calls
    /// throws InvalidOperationException.
    /// </summary>
    internal override Footnote CreateFootnote(FootnoteType footnoteType, int index)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 3));
    }

    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 15));
    }

    internal override Comment GetComment(int commentId)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 14));
    }

    /// <summary>
    /// Content read here is never treated as a header story.
    /// </summary>
    internal override bool IsHeaderStory()
    {
        return false;
    }

    /// <summary>
    /// Returns the dictionary instance held by this reader, so a caller's changes affect later
    /// lookups; GetListLevelNames does the same.
    /// </summary>
    internal Dictionary<ListStyle, string> GetListStyleNames()
    {
        return styles;
    }

    internal Dictionary<ListLevel, string> GetListLevelNames()
    {
        return listLevelStyles;
    }

    /// <summary>
    /// Reports the flag given to the four-argument constructor; the other constructors leave it
    /// false.
    /// </summary>
    internal bool IsPreserved()
    {
        return _hasXmlNameSpace;
    }
}
