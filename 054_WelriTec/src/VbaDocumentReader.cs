/*
 * Reads a package through an XmlPartReader and fills the owning Document from it. ReadVbaProject
 * walks the root's children and maps each element name through a shared lookup table to a handler,
 * either a method here or a helper reader that receives this instance. Embedded files are decoded
 * from Base64 into m_embeddedData. LoadOleObjects and InitVbaDataOfDocument then pull named
 * entries from that map and parse them as compound storage or as a binary record stream.
 * GetOleObject returns data only after LoadOleObjects has filled m_oleBytes, and HasOleCache and
 * HasUnreadVba test keys that ResolveDocumentVariable stores in m_formFields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Adapts a single XML part stream to the PackageRecord callbacks, so helper readers can pull
/// embedded files, OLE data and options back out of it while they parse.
/// </summary>
internal class VbaDocumentReader : PackageRecord
{
    private XmlPartReader m_reader;
    /// <summary>
    /// Decoded embedded files keyed by the name attribute read in LoadEmbeddedFiles; a later entry
    /// with the same name replaces the earlier one.
    /// </summary>
    private Dictionary<string, byte[]> m_embeddedData;
    /// <summary>
    /// Bytes of each stream in the OLE compound storage, keyed by stream name; empty until
    /// LoadOleObjects runs.
    /// </summary>
    private Dictionary<string, byte[]> m_oleBytes;
    private Dictionary<ListStyle, string> m_listStyle;
    private Dictionary<ListLevel, string> m_pListLevel;
    /// <summary>
    /// Set of keys formed by joining two strings; each key is stored as its own value.
    /// </summary>
    private Dictionary<string, string> m_formFields;
    /// <summary>
    /// Only exposed through IsMacroEnabled; it stays false unless the four-argument constructor
    /// sets it.
    /// </summary>
    private bool m_needInitBreakChar;

    /// <summary>
    ///  internal  constructor
    /// </summary>
    internal VbaDocumentReader(Stream stream, Document doc, DocumentContext context)
        : base(doc, context)
    {
        m_embeddedData = new Dictionary<string, byte[]>();
        m_oleBytes = new Dictionary<string, byte[]>();
        m_listStyle = new Dictionary<ListStyle, string>();
        m_pListLevel = new Dictionary<ListLevel, string>();
        m_formFields = new Dictionary<string, string>();
        m_reader = new XmlPartReader(stream);
    }

    /// <summary>
    /// internal constructor
    /// </summary>
    internal VbaDocumentReader(Stream stream, Document doc, DocumentContext context, bool initBreakChar)
        : this(stream, doc, context)
    {
        // The chained constructor has already created every collection and the reader, so only the
        // flag remains to set.
        this.m_needInitBreakChar = initBreakChar;
    }

    /// <summary>
    /// internal  constructor
    /// </summary>
    internal VbaDocumentReader(Stream stream, Document doc) : base(doc)
    {
        m_embeddedData = new Dictionary<string, byte[]>();
        m_oleBytes = new Dictionary<string, byte[]>();
        m_listStyle = new Dictionary<ListStyle, string>();
        m_pListLevel = new Dictionary<ListLevel, string>();
        m_formFields = new Dictionary<string, string>();
        m_reader = new XmlPartReader(stream);
    }

    /// <summary>
    /// The while loop ends when the root has no more children, and each handler must consume its
    /// element so the next MoveToChild moves forward.
    /// </summary>
    internal void ReadVbaProject()
    {
        // The document stays marked as not loaded while handlers run and is marked loaded before
        // FinishReading and ResolvePendingReferences.
        GetDocument().IsLoaded = false;
        // HasMacros is true only when the root attribute equals the expected text exactly; a
        // missing attribute gives false.
        SetHasMacros(m_reader.GetAttribute(BookmarkStart.b("", 11), "") == BookmarkStart.b("", 11));
        while (m_reader.MoveToChild(BookmarkStart.b("", 11)))
        {
            string tagName = m_reader.GetLocalName();
            if (tagName == null)
            {
                m_reader.Skip();
                continue;
            }
            // The table is built on first use and then reused by later calls, because it is only
            // created while it is still null.
            if (LookupTables.VbaElementIndexes == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add(BookmarkStart.b("", 11), 0);
                dictionary.Add(BookmarkStart.b("", 11), 1);
                dictionary.Add(BookmarkStart.b("", 11), 2);
                dictionary.Add(BookmarkStart.b("", 11), 3);
                dictionary.Add(BookmarkStart.b("", 11), 4);
                dictionary.Add(BookmarkStart.b("", 11), 5);
                dictionary.Add(BookmarkStart.b("", 11), 6);
                dictionary.Add(BookmarkStart.b("", 11), 7);
                dictionary.Add(BookmarkStart.b("", 11), 8);
                dictionary.Add(BookmarkStart.b("", 11), 9);
                dictionary.Add(BookmarkStart.b("", 11), 10);
                dictionary.Add(BookmarkStart.b("", 11), 11);
                dictionary.Add(BookmarkStart.b("", 11), 12);
                LookupTables.VbaElementIndexes = dictionary;
            }
            int index;
            // A name the table does not know is skipped, so the reader still moves past that
            // element.
            if (!LookupTables.VbaElementIndexes.TryGetValue(tagName, out index))
            {
                m_reader.Skip();
                continue;
            }
            switch (index)
            {
                case 0:
                    this.ResolveDocumentVariable();
                    break;
                case 1:
                    DocumentPropertyWriter.ApplyBuiltinProperties(this);
                    break;
                case 2:
                    DocumentPropertyWriter.ApplyCustomProperties(this);
                    break;
                case 3:
                    DocumentPartReader.Read(this);
                    break;
                case 4:
                    break;
                case 5:
                    ModuleReader.ReadProject(this);
                    break;
                case 6:
                    // The project part is read before the modules so that ModuleReader.ReadModules
                    // sees what ProjectPartReader stored.
                    ProjectPartReader.Read(this);
                    ModuleReader.ReadModules(this);
                    break;
                case 7:
                    this.LoadOleObjects();
                    break;
                case 8:
                    this.InitVbaDataOfDocument();
                    break;
                case 9:
                    m_reader.Skip();
                    break;
                case 10:
                    DocumentWriter.Process((IDocumentHandler)this);
                    break;
                case 11:
                    SupplementalPartReader.Read(this);
                    break;
                case 12:
                    StreamPartParser.Parse(this);
                    break;
                default:
                    m_reader.Skip();
                    break;
            }
        }
        GetDocument().IsLoaded = true;
        FinishReading();
        ResolvePendingReferences();
    }

    /// <summary>
    /// True only when the current element has no matching m_formFields key and the reader still
    /// holds content.
    /// </summary>
    internal override bool HasUnreadVba
    {
        get
        {
            if (!this.HasOleCache)
            {
                return !m_reader.IsEmpty();
            }
            return false;
        }
    }

    /// <summary>
    /// Reads every remaining element; a tag matching neither name is passed over, and the last
    /// match wins when a tag repeats.
    /// </summary>
    private void ResolveDocumentVariable()
    {
        string tagName;
        string variableName = "";
        string variableValue = "";
        while (m_reader.ReadNextElement())
        {
            if ((tagName = m_reader.GetLocalName()) == null)
            {
                continue;
            }
            if (tagName == BookmarkStart.b("", 16))
            {
                variableName = m_reader.ReadElementValue();
            }
            else if (tagName == BookmarkStart.b("", 16))
            {
                variableValue = m_reader.ReadElementValue();
            }
        }
        // For example, name "A" and value "B" give the key "AB". HasOleCache later builds its
        // lookup key in the same way from namespace and local name.
        string key = variableName + variableValue;
        m_formFields[key] = key;
    }

    /// <summary>
    /// The embedded file list must be read first, because the OLE entry is looked up in
    /// m_embeddedData.
    /// </summary>
    private void LoadOleObjects()
    {
        ReadEmbeddedFileList();
        byte[] data = GetEmbeddedFile(BookmarkStart.b("", 14));
        // A missing or empty entry leaves m_oleBytes untouched, and GetOleObject then returns null
        // for every path.
        if (data == null || data.Length <= 0)
        {
            return;
        }
        MemoryStream ms = new MemoryStream(data);
        CompoundFile2 storage = new CompoundFile2(ms);
        foreach (DictionaryEntry entry in storage.GetStreams())
        {
            byte[] bytes = ReadOleStream((MemoryStream)entry.Value);
            // Each stream is stored under its storage name, and a repeated name overwrites the
            // earlier bytes.
            m_oleBytes[(string)entry.Key] = bytes;
        }
    }

    private static byte[] ReadOleStream(Stream stream)
    {
        // Skips a four-byte prefix and passes the rest of each stream to the helper.
        stream.Position = 4L;
        byte[] bytes = ZipCompressionHelper.DecompressStream(stream, 0, CompressionMethod.Stored);
        return bytes;
    }

    private void InitVbaDataOfDocument()
    {
        Document document = GetDocument();
        ReadEmbeddedFileList();
        // The entry must be present; a null result makes the MemoryStream constructor throw
        // ArgumentNullException.
        MemoryStream ms = new MemoryStream(GetEmbeddedFile(BookmarkStart.b("", 10)));
        BinaryReader reader = new BinaryReader(ms);
        // Skips a ten-byte header so that the loop starts at the first record type.
        reader.ReadBytes(10);
        while (ms.Position < ms.Length)
        {
            // Each record starts with a 32-bit type. Types not listed below have nothing after the
            // type read, so the next iteration reads the following four bytes as a new type.
            int recordType = reader.ReadInt32();
            if (recordType == -267976704)
            {
                int recordLength = reader.ReadInt32();
                reader.ReadBytes(8);
                int signatureLength = reader.ReadInt32();
                document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
                if (signatureLength > 0)
                {
                    document.VbaSignature = reader.ReadBytes(signatureLength);
                }
                int uncompressedLength = reader.ReadInt32();
                // The 20 bytes are the eight skipped bytes plus the signature-length, events and
                // uncompressed-length fields. For example, a record length of 120 with a 40-byte
                // signature leaves 60 bytes of packed data.
                int compressedLength = recordLength - signatureLength - 20;
                if (compressedLength > 0)
                {
                    byte[] bytes = reader.ReadBytes(compressedLength);
                    bytes = ZipCompressionHelper.DecompressBytes(bytes, uncompressedLength, CompressionMethod.Stored);
                    MemoryStream macroStream = new MemoryStream(bytes);
                    CompoundFile2 storage = new CompoundFile2(macroStream);
                    // The decompressed bytes are opened as a compound file, and its streams become
                    // the document's macro collection.
                    document.VbaMacros = storage.GetStreams();
                }
            }
            else if (recordType == -268369920 || recordType == -267714560)
            {
                // These record types carry two 32-bit values, which are read and discarded so that
                // the record types stay aligned.
                reader.ReadInt32();
                reader.ReadInt32();
            }
            else if (recordType == -267583488)
            {
                // A length-prefixed payload is read in full so that the stream position lands on
                // the next record.
                int size = reader.ReadInt32();
                byte[] data = reader.ReadBytes(size);
                this.AnalyseDataFromThemeInfo(data);
            }
        }
    }

    private void AnalyseDataFromThemeInfo(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        ms.Position = 16L;
    }

    /// <summary>
    /// The current element's name is used as the parent, so MoveToChild visits only its children,
    /// and only children with the entry tag are handed to ReadEmbeddedEntry.
    /// </summary>
    private void ReadEmbeddedFileList()
    {
        m_reader.MoveToContent();
        string parentName = m_reader.GetLocalName();
        string tagName;
        while (m_reader.MoveToChild(parentName))
        {
            if ((tagName = m_reader.GetLocalName()) == null)
            {
                continue;
            }
            if (tagName == BookmarkStart.b("", 18))
            {
                ReadEmbeddedEntry();
            }
        }
    }

    public override PartReaderBase Storage
    {
        get
        {
            return m_reader;
        }
    }

    /// <summary>
    /// Returns null when LoadOleObjects stored no bytes for the path. Otherwise the caller's object
    /// is filled in and returned.
    /// </summary>
    public override DocOleObject GetOleObject(string path, DocOleObject ole)
    {
        byte[] buffer = null;
        MemoryStream stream = null;
        if (!this.m_oleBytes.ContainsKey(path))
        {
            return null;
        }
        buffer = this.m_oleBytes[path];
        stream = new MemoryStream(buffer);
        try
        {
            // The persistor gets its own stream over the buffer, so disposing the parsing stream
            // in finally does not affect it.
            ole.m_objectPersistor = new MemoryStream(buffer);
            OleObjectType proType = ole.OleObjectType;
            switch (proType)
            {
                case OleObjectType.Excel_97_2003_Worksheet:
                case OleObjectType.ExcelBinaryWorksheet:
                case OleObjectType.ExcelChart:
                case OleObjectType.ExcelMacroWorksheet:
                case OleObjectType.ExcelWorksheet:
                case OleObjectType.PowerPoint_97_2003_Presentation:
                case OleObjectType.PowerPoint_97_2003_Slide:
                case OleObjectType.PowerPointMacroPresentation:
                case OleObjectType.PowerPointMacroSlide:
                case OleObjectType.PowerPointPresentation:
                case OleObjectType.PowerPointSlide:
                case OleObjectType.VisioDrawing:
                case OleObjectType.Word_97_2003_Document:
                case OleObjectType.WordDocument:
                case OleObjectType.WordMacroDocument:
                case OleObjectType.VisioDrawing_2013:
                    // These Office document types keep the raw stream bytes as their native data.
                    break;
                default:
                    stream.Position = 0L;
                    // Other types are read as compound storage, and the parsed native data
                    // replaces the buffer.
                    CompoundFileHeader header = new CompoundFileHeader(stream);
                    OleDataParser pro = new OleDataParser();
                    pro.Parse(header.ReadNativeData());
                    buffer = pro.GetNativeData();
                    if (ole.OleObjectType == OleObjectType.Package)
                    {
                        // Package objects also receive the package name and payload from the
                        // parser.
                        ole.SetPackage(pro.GetPackageName(), pro.GetPackageData());
                    }
                    break;
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        // The same buffer is used both as native data and as OLE data.
        ole.SetNativeData(buffer);
        ole.SetOleData(buffer, string.Empty);
        return ole;
    }

    /// <summary>
    /// Returns null rather than throwing when no embedded file was stored under the path.
    /// </summary>
    public override byte[] GetEmbeddedFile(string path)
    {
        if (this.m_embeddedData.ContainsKey(path))
        {
            return this.m_embeddedData[path];
        }
        return null;
    }

    /// <summary>
    /// Names need no translation in this format, so the path comes back unchanged.
    /// </summary>
    public override string ResolveName(string backPath)
    {
        return backPath;
    }

    public override bool IsNotPrefixed(string path)
    {
        return !path.StartsWith(BookmarkStart.b("", 12));
    }

    /// <summary>
    /// An entry without a name attribute returns before its content is read. The content is Base64
    /// text, and FromBase64String throws FormatException on invalid input.
    /// </summary>
    public override void LoadEmbeddedFiles()
    {
        byte[] data = null;
        string name = null;
        string extension = null;
        name = m_reader.GetAttribute(BookmarkStart.b("", 17), "");
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        string text = m_reader.ReadContentString();
        data = System.Convert.FromBase64String(text);
        // The extension is lowercased, so the comparisons below match it regardless of case.
        extension = Path.GetExtension(name).ToLower();
        if (extension == BookmarkStart.b("", 17) || extension == BookmarkStart.b("", 17))
        {
            // Two extensions mark gzip content, which is expanded before storage.
            data = ValueFormatter.DecompressGzip(data);
        }
        else if (extension == BookmarkStart.b("", 17))
        {
            data = ValueFormatter.StripHeaderBlock(data);
        }
        // Stored under the original name, not the lowercased one.
        this.m_embeddedData[name] = GetProcessedData(data);
    }

    public override void MarkAsTextbox(ShapeBase shape)
    {
        // The flag is set before client data is read, so ReadClientData sees the shape as a text
        // box.
        shape.IsTextbox = true;
        DocumentObjectHelper.ReadClientData(this, shape);
    }

    internal override bool HasOleCache
    {
        get
        {
            // The key is the current element's namespace joined with its local name, matching the
            // keys built in ResolveDocumentVariable.
            return m_formFields.ContainsKey(m_reader.GetNamespace() + m_reader.GetLocalName());
        }
    }

    internal override Footnote AddFootnote(FootnoteType footnoteType, int id)
    {
        // Footnotes are not supported by this reader, and any call fails at once.
        throw new InvalidOperationException(BookmarkStart.b("", 5));
    }

    internal override void AddComment(Comment comment)
    {
        // Comments cannot be added through this reader.
        throw new InvalidOperationException(BookmarkStart.b("", 9));
    }

    internal override Comment GetComment(int id)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 17));
    }

    internal override bool IsLegacyFormat
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Returned as the live dictionary, so callers add entries to the reader's own map.
    /// </summary>
    internal Dictionary<ListStyle, string> ListStyleNames
    {
        get
        {
            return m_listStyle;
        }
    }

    internal Dictionary<ListLevel, string> ListLevelNames
    {
        get
        {
            return m_pListLevel;
        }
    }

    /// <summary>
    /// Reports the flag passed to the four-argument constructor and is false for the other
    /// constructors.
    /// </summary>
    internal bool IsMacroEnabled
    {
        get
        {
            return m_needInitBreakChar;
        }
    }
}
