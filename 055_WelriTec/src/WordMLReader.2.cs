/*
 * Reads a WordML XML stream into a Document. ReadDocument walks the child elements of the root and
 * hands each recognised element to a handler. Binary parts embedded as base64 text are collected
 * into the images dictionary, and VBA storage streams are collected into vbaStreams.
 * ReadBinaryParts must run before GetImageData can find a part, and vbaStreams must be filled
 * before LoadOleObject asks for an entry. Elements of one kind are recorded in visitedKeys, and
 * HasProcessedEntry then reports them so that HasMoreContent stops. Creating footnotes and
 * comments is refused with an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Convertors.Warning;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class WordMLReader : DocumentWriter
{
    private XmlDocumentReader reader;
    private Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
    private Dictionary<string, byte[]> vbaStreams = new Dictionary<string, byte[]>();
    private Dictionary<ListStyle, string> listStyleNames = new Dictionary<ListStyle, string>();
    private Dictionary<ListLevel, string> listLevelNames = new Dictionary<ListLevel, string>();
    /// <summary>
    /// Keys are the prefix and name concatenated, and each key is stored as its own value, so the
    /// dictionary works as a set.
    /// </summary>
    private Dictionary<string, string> visitedKeys = new Dictionary<string, string>();
    private bool legacyMode;

    internal WordMLReader(Stream stream, Document document, sprᰛ options)
        : base(document, options, WarningSource.WordML)
    {
        reader = new XmlDocumentReader(stream, options.ᜆ(), WarningSource.WordML);
    }

    internal WordMLReader(Stream stream, Document document, sprᰛ options, bool legacyMode)
        : this(stream, document, options)
    {
        this.legacyMode = legacyMode;
    }

    /// <summary>
    /// This overload sets up the reader without options, and legacyMode keeps its default of false.
    /// </summary>
    internal WordMLReader(Stream stream, Document document)
        : base(document)
    {
        reader = new XmlDocumentReader(stream);
    }

    internal void ReadDocument()
    {
        // The document's anc flag is cleared for the whole element loop and set back before hzz
        // and ᜏ run.
        __ne22aa5195d3e052c35b9387e().anc = false;
        ᜁ(reader.ᜀ(ColumnCollection.b("", 4), "") == ColumnCollection.b("", 4));

        while (reader.ᜃ(ColumnCollection.b("", 4)))
        {
            string name = reader.ᜩ();
            if (name == ColumnCollection.b("", 4))
            {
                RegisterVisitedKey();
            }
            else if (name == ColumnCollection.b("", 4))
            {
                pf.ᜁ(this);
            }
            else if (name == ColumnCollection.b("", 4))
            {
                pf.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 4))
            {
                eg.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 4))
            {
                ListStyleExporter.ExportDocument(this);
            }
            else if (name == ColumnCollection.b("", 4))
            {
                sprᣘ.ᜃ(this);
                ListStyleExporter.AssignStyleIds(this);
            }
            else if (name == ColumnCollection.b("", 4))
            {
                ReadVbaStreams();
            }
            else if (name == ColumnCollection.b("", 4))
            {
                ReadVbaData();
            }
            else if (name == ColumnCollection.b("", 4))
            {
                dn.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 4))
            {
                spr᳷.ᜁ(this);
            }
            else if (name != ColumnCollection.b("", 4) && name != ColumnCollection.b("", 4))
            {
                reader.ᜂ();
            }
        }

        __ne22aa5195d3e052c35b9387e().anc = true;
        hzz();
        ᜏ();
    }

    internal override bool HasMoreContent
    {
        get
        {
            // Content counts as finished as soon as the reader stands on an element whose prefix
            // plus name was registered, whatever reader.ᜁ() reports.
            if (HasProcessedEntry)
            {
                return false;
            }
            return !reader.ᜁ();
        }
    }

    private void RegisterVisitedKey()
    {
        string prefix = "";
        string name = "";
        // The attribute loop keeps only two attributes. If one is absent, its part of the key
        // stays empty, and a repeated pair overwrites the same entry.
        while (reader.ᜦ())
        {
            string attributeName = reader.ᜩ();
            if (attributeName == ColumnCollection.b("", 5))
            {
                prefix = reader.ᜡ();
            }
            else if (attributeName == ColumnCollection.b("", 5))
            {
                name = reader.ᜡ();
            }
        }
        string key = prefix + name;
        visitedKeys[key] = key;
    }

    private void ReadVbaStreams()
    {
        ReadBinaryParts();
        byte[] data = GetImageData(ColumnCollection.b("", 8));
        // Only an empty array is caught here. A name missing from images already throws
        // KeyNotFoundException inside GetImageData.
        if (data.Length <= 0)
        {
            return;
        }

        MemoryStream stream = new MemoryStream(data);
        sprṵ storage = new sprṵ(stream);
        foreach (DictionaryEntry entry in storage.ᜃ())
        {
            // Each storage entry is expected to be a MemoryStream, since the cast throws
            // otherwise. The decompressed bytes replace any earlier stream with the same key.
            byte[] content = DecompressStream((MemoryStream)entry.Value);
            vbaStreams[(string)entry.Key] = content;
        }
    }

    private static byte[] DecompressStream(Stream stream)
    {
        // The first four bytes of each stream are skipped before the bytes are passed to
        // ZipDecompressor.
        stream.Position = 4L;
        return ZipDecompressor.ᜀ(stream, 0, CompressionMethod.Stored);
    }

    private void ReadVbaData()
    {
        Document document = __ne22aa5195d3e052c35b9387e();
        ReadBinaryParts();
        MemoryStream stream = new MemoryStream(GetImageData(ColumnCollection.b("", 18)));
        BinaryReader binaryReader = new BinaryReader(stream);
        // Ten leading bytes are skipped. The loop then reads one 32-bit record id after another.
        // An id that matches no case consumes only its own four bytes, so the next four bytes are
        // read as the following id.
        binaryReader.ReadBytes(10);

        while (stream.Position < stream.Length)
        {
            int recordId = binaryReader.ReadInt32();
            switch (recordId)
            {
                case -268369920:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267976704:
                    int recordLength = binaryReader.ReadInt32();
                    binaryReader.ReadBytes(8);
                    int signatureLength = binaryReader.ReadInt32();
                    document.VbaDocumentEvents = (WelriTec.Documents.Convertors.WordXml.Input.VbaDocumentEvents)binaryReader.ReadInt32();
                    if (signatureLength > 0)
                    {
                        document.VbaSignature = binaryReader.ReadBytes(LimitToRemaining(stream, signatureLength));
                    }
                    int uncompressedLength = binaryReader.ReadInt32();
                    // Twenty bytes of the record length are taken by fields other than the
                    // signature and the compressed data: 8 skipped bytes plus the
                    // signature-length, events and uncompressed-length integers at 4 bytes each.
                    // For example, a record length of 120 with a 40-byte signature leaves 60
                    // compressed bytes.
                    int compressedLength = recordLength - signatureLength - 20;
                    if (compressedLength > 0)
                    {
                        byte[] compressed = binaryReader.ReadBytes(LimitToRemaining(stream, compressedLength));
                        byte[] decompressed = ZipDecompressor.ᜀ(compressed, uncompressedLength, CompressionMethod.Stored);
                        MemoryStream macroStream = new MemoryStream(decompressed);
                        sprṵ macroStorage = new sprṵ(macroStream);
                        // The decompressed bytes are parsed as a storage, and its entries become
                        // the document's macros.
                        document.VbaMacros = macroStorage.ᜃ();
                    }
                    break;
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267583488:
                    int length = binaryReader.ReadInt32();
                    byte[] recordData = binaryReader.ReadBytes(LimitToRemaining(stream, length));
                    ReadRecord(recordData);
                    break;
            }
        }
    }

    private static int LimitToRemaining(Stream stream, int count)
    {
        // Clamps a read count to the bytes left in the stream. For example, with length 100,
        // position 90 and count 50, it returns 10.
        long remaining = stream.Length - stream.Position;
        return count > remaining ? (int)remaining : count;
    }

    private void ReadRecord(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        stream.Position = 16L;
    }

    private void ReadBinaryParts()
    {
        // The loop scans the children of the current element and passes every element with the
        // matching name to ReadEmbeddedImages, which fills images.
        reader.ᜤ();
        string elementName = reader.ᜩ();
        while (reader.ᜃ(elementName))
        {
            if (reader.ᜩ() == ColumnCollection.b("", 6))
            {
                ReadEmbeddedImages();
            }
        }
    }

    public override ContentCursor Reader
    {
        get { return reader; }
    }

    public override DocOleObject LoadOleObject(string name, DocOleObject oleObject)
    {
        // The storage name is the requested name with one substring removed. The lookup in
        // vbaStreams throws KeyNotFoundException if ReadVbaStreams did not record that name.
        oleObject.OleStorageName = name.Replace(ColumnCollection.b("", 0), string.Empty);
        MemoryStream stream = new MemoryStream(vbaStreams[name]);
        SectorAddressing storage = new SectorAddressing(stream);
        lb package = new lb();
        package.ᜂ(storage.ᜇ());
        byte[] nativeData = package.ᜃ();
        if (oleObject.OleObjectType == OleObjectType.Package)
        {
            // Only Package objects receive the two extra values taken from the parsed package.
            oleObject.ᜀ(package.ᜀ(), package.ᜁ());
        }
        stream.Position = 0L;
        oleObject.SetNativeData(nativeData);
        oleObject.ᜀ(nativeData, string.Empty);
        return oleObject;
    }

    public override byte[] GetImageData(string name)
    {
        // Plain dictionary lookup, so an unknown name throws KeyNotFoundException instead of
        // returning null.
        return images[name];
    }

    public override string NormalizeName(string name)
    {
        return name;
    }

    public override bool ShouldSkipPart(string name)
    {
        // A part is skipped unless its name starts with the prefix tested here.
        return !name.StartsWith(ColumnCollection.b("", 0));
    }

    public override void ReadEmbeddedImages()
    {
        string name = reader.ᜀ(ColumnCollection.b("", 5), "");
        if (string.IsNullOrEmpty(name))
        {
            // An element without a name attribute returns before its text is read, so no data is
            // decoded for it.
            return;
        }

        // Convert.FromBase64String throws FormatException when the element text is not valid
        // base64.
        byte[] data = Convert.FromBase64String(reader.cao());
        string extension = Path.GetExtension(name).ToLower();
        if (extension == ColumnCollection.b("", 5) || extension == ColumnCollection.b("", 5))
        {
            // Two extensions go through pz.ᜁ and a third through pz.ᜃ. Any other extension is
            // stored without that conversion.
            data = pz.ᜁ(data);
        }
        else if (extension == ColumnCollection.b("", 5))
        {
            data = pz.ᜃ(data);
        }
        // The result of ᜁ is stored under the full name, and a later part with the same name
        // replaces it.
        images[name] = ᜁ(data);
    }

    public override void MarkAsTextbox(ShapeBase shape)
    {
        shape.IsTextbox = true;
        // The textbox flag is set before the shape is handed to DocumentStartHelper.
        DocumentStartHelper.ᜀ(this, shape);
    }

    internal override bool HasProcessedEntry
    {
        // Builds the key the same way RegisterVisitedKey does, from the current element's prefix
        // followed by its name.
        get { return visitedKeys.ContainsKey(reader.can() + reader.ᜩ()); }
    }

    internal override Footnote CreateFootnote(FootnoteType type, int index)
    {
        // This reader does not create footnotes and always throws. AddComment and GetComment below
        // behave the same way for comments.
        throw new InvalidOperationException(ColumnCollection.b("", 17));
    }

    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException(ColumnCollection.b("", 3));
    }

    internal override Comment GetComment(int index)
    {
        throw new InvalidOperationException(ColumnCollection.b("", 16));
    }

    internal override bool HasOpenPart
    {
        // This reader never reports an open part.
        get { return false; }
    }

    internal Dictionary<ListStyle, string> GetListStyleNames
    {
        // Returns the live dictionary field itself, so changes made by a caller show up in this
        // reader.
        get { return listStyleNames; }
    }

    internal Dictionary<ListLevel, string> GetListLevelNames
    {
        get { return listLevelNames; }
    }

    internal bool IsLegacyMode
    {
        get { return legacyMode; }
    }
}
