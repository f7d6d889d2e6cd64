/*
 * Reads an XML document stream into a Document by walking child elements, mapping each element
 * name through KeywordTable.ElementIndex to a handler, and passing this loader as context to the
 * footnote, style, numbering, body and background readers. Binary content is kept in per-instance
 * dictionaries: LoadStreams fills imageData from base64 element text, and LoadEmbeddedObjects
 * fills oleData with module bytes, which LoadImageData and OleObjectFor later serve.
 * LoadDocumentVba is the entry point; it clears LoadFinished before the loop and sets it
 * afterwards, and shape sorting and linking run only after every element has been read. A binary
 * record stream is parsed into the document's VBA events, signature and macro modules.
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

internal class VbaLoader : DocumentReaderBase
{
    /// <summary>
    /// Single reader over the input stream; every handler advances it, so they all share its
    /// position.
    /// </summary>
    private XmlDocReader reader;

    /// <summary>
    /// Decoded bytes keyed by the name attribute read in LoadStreams; a later entry with the same
    /// name replaces the earlier one.
    /// </summary>
    private Dictionary<string, byte[]> imageData;

    /// <summary>
    /// Module bytes keyed by module name, filled by LoadEmbeddedObjects and looked up by
    /// OleObjectFor.
    /// </summary>
    private Dictionary<string, byte[]> oleData;

    /// <summary>
    /// Handed out by reference through GetListStyleNames, so callers share and mutate this
    /// instance.
    /// </summary>
    private Dictionary<ListStyle, string> listStyleNames;

    private Dictionary<ListLevel, string> listLevelNames;

    /// <summary>
    /// Used as a set: each key equals its value, built by RegisterElementKey and tested by
    /// IsTrackingChanges.
    /// </summary>
    private Dictionary<string, string> ignoredKeys;

    /// <summary>
    /// Set only by the four-argument constructor; the other constructors leave it false.
    /// </summary>
    private bool keepVbaProject;

    internal VbaLoader(Stream stream, Document document, DocumentSettings settings)
        : base(document, settings)
    {
        this.oleData = new Dictionary<string, byte[]>();
        this.imageData = new Dictionary<string, byte[]>();
        this.reader = new XmlDocReader(stream);
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.ignoredKeys = new Dictionary<string, string>();
    }

    /// <summary>
    /// Chains to the three-argument constructor so every dictionary and the reader exist before the
    /// flag is stored.
    /// </summary>
    internal VbaLoader(Stream stream, Document document, DocumentSettings settings, bool keepVbaProject)
        : this(stream, document, settings)
    {
        this.keepVbaProject = keepVbaProject;
    }

    /// <summary>
    /// Uses the base constructor without settings, so it repeats the field setup itself.
    /// </summary>
    internal VbaLoader(Stream stream, Document document)
        : base(document)
    {
        this.oleData = new Dictionary<string, byte[]>();
        this.imageData = new Dictionary<string, byte[]>();
        this.reader = new XmlDocReader(stream);
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.ignoredKeys = new Dictionary<string, string>();
    }

    internal void LoadDocumentVba()
    {
        this.GetDocument().LoadFinished = false;
        // Field suppression is turned on only when the conformance attribute equals "strict"; any
        // other value turns it off.
        this.SetSuppressFields(this.reader.GetAttribute("w:conformance", "") == "strict");
        while (this.reader.ReadNextChild())
        {
            string a = this.reader.GetElementName();
            int num;
            // Null or unknown names are skipped whole, which keeps the reader on the next sibling
            // rather than inside an unhandled subtree.
            if (a == null || !KeywordTable.ElementIndex.TryGetValue(a, out num))
            {
                this.reader.Skip();
                continue;
            }
            switch (num)
            {
                case 0:
                    this.RegisterElementKey();
                    break;
                case 1:
                    FootnoteHelper.ReadFootnotes(this);
                    break;
                case 2:
                    FootnoteHelper.ReadEndnotes(this);
                    break;
                case 3:
                    StyleReader.ReadStyles(this);
                    break;
                case 4:
                    break;
                case 5:
                    ProjectHelper.ReadProperties(this);
                    break;
                case 6:
                    SettingsReader.Read(this);
                    ProjectHelper.ApplySettings(this);
                    break;
                case 7:
                    this.LoadEmbeddedObjects();
                    break;
                case 8:
                    this.LoadVbaProject();
                    break;
                case 9:
                    this.reader.Skip();
                    break;
                case 10:
                    NumberingHelper.ReadNumbering((IDocumentContext)this);
                    break;
                case 11:
                    ParagraphReader.ReadBody(this);
                    break;
                case 12:
                    ShapeHelper.ReadBackground(this);
                    break;
                default:
                    this.reader.Skip();
                    break;
            }
        }
        // Sorting and link resolution wait until the loop ends, because shapes and their targets
        // can appear in any element order.
        this.GetDocument().LoadFinished = true;
        this.SortShapeLists();
        this.ApplyShapeLinks();
    }

    /// <summary>
    /// True only when the current element's key was not registered by RegisterElementKey and the
    /// element has content.
    /// </summary>
    internal override bool IsNoteWriting()
    {
        if (!this.IsTrackingChanges())
        {
            return !this.reader.IsEmptyElement();
        }
        return false;
    }

    /// <summary>
    /// Of several headerReference or footerReference children, the last one read wins; a missing
    /// one contributes an empty string. Example: header "rId1" and footer "rId2" give the key
    /// "rId1rId2", and repeating that pair just rewrites the same entry.
    /// </summary>
    private void RegisterElementKey()
    {
        string a = "";
        string b = "";
        while (this.reader.ReadNextChild())
        {
            string text = this.reader.GetElementName();
            if (text == "w:headerReference")
            {
                a = this.reader.GetValue();
            }
            else if (text == "w:footerReference")
            {
                b = this.reader.GetValue();
            }
        }
        string key = a + b;
        this.ignoredKeys[key] = key;
    }

    private void LoadEmbeddedObjects()
    {
        this.ReadBinaryParts();
        // Looks for bytes stored under the "w:framePr" name; when there are none, or they are
        // empty, no modules are loaded.
        byte[] data = this.LoadImageData("w:framePr");
        if (data == null || data.Length <= 0)
        {
            return;
        }
        MemoryStream memoryStream = new MemoryStream(data);
        MacroProject project = new MacroProject(memoryStream);
        // Each module value is cast to MemoryStream, so GetModules must yield streams of that
        // type.
        foreach (DictionaryEntry entry in project.GetModules())
        {
            byte[] bytes = ExtractOleData((MemoryStream)entry.Value);
            this.oleData[(string)entry.Key] = bytes;
        }
    }

    private static byte[] ExtractOleData(Stream stream)
    {
        // Decompression starts past the first four bytes of each module stream.
        stream.Position = 4L;
        return ZipCompressor.Decompress(stream, 0, CompressionMethod.Stored);
    }

    private void LoadVbaProject()
    {
        Document document = this.GetDocument();
        this.ReadBinaryParts();
        MemoryStream memoryStream = new MemoryStream(this.LoadImageData("wordml://02_xBinaryData"));
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        // The first ten bytes are skipped before the record loop begins.
        binaryReader.ReadBytes(10);
        while (memoryStream.Position < memoryStream.Length)
        {
            // Each record starts with a four-byte tag; tags not matched below consume only those
            // four bytes before the next tag is read.
            int num = binaryReader.ReadInt32();
            if (num > -267976704)
            {
                if (num == -267714560)
                {
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                }
                else if (num == -267583488)
                {
                    int num2 = binaryReader.ReadInt32();
                    byte[] bytes = ReadRecordBytes(binaryReader, num2);
                    this.SkipRecordHeader(bytes);
                }
            }
            else if (num == -268369920)
            {
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
            }
            else if (num == -267976704)
            {
                // Record layout after the length: eight skipped bytes, signature length, event
                // flags, signature bytes, then a size value and the compressed payload. The
                // payload length excludes those 20 fixed bytes: length 120 with a 40-byte
                // signature leaves 120 - 40 - 20 = 60 bytes.
                int num3 = binaryReader.ReadInt32();
                binaryReader.ReadBytes(8);
                int num4 = binaryReader.ReadInt32();
                document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
                if (num4 > 0)
                {
                    // With a signature length of zero or less, VbaSignature is left as it was.
                    document.VbaSignature = ReadRecordBytes(binaryReader, num4);
                }
                int num5 = binaryReader.ReadInt32();
                int num6 = num3 - num4 - 20;
                if (num6 > 0)
                {
                    byte[] array = ReadRecordBytes(binaryReader, num6);
                    // The size is checked only after the payload has been read; a negative value
                    // aborts loading with InvalidDataException.
                    if (num5 < 0)
                    {
                        throw new InvalidDataException("Invalid record size.");
                    }
                    byte[] array2 = ZipCompressor.Decompress(array, num5, CompressionMethod.Stored);
                    MemoryStream stream = new MemoryStream(array2);
                    MacroProject project = new MacroProject(stream);
                    // A later record of this kind replaces the macros set by an earlier one.
                    document.VbaMacros = project.GetModules();
                }
            }
        }
    }

    /// <summary>
    /// Rejects negative lengths and lengths beyond the remaining bytes with InvalidDataException,
    /// so a bad length never yields a silently short array.
    /// </summary>
    private static byte[] ReadRecordBytes(BinaryReader binaryReader, int count)
    {
        Stream stream = binaryReader.BaseStream;
        if (count < 0 || count > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Invalid record size.");
        }
        return binaryReader.ReadBytes(count);
    }

    private void SkipRecordHeader(byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        memoryStream.Position = 16L;
    }

    /// <summary>
    /// Walks the children of the element the reader sits on, and every "Macros" child triggers
    /// FlushPendingContent.
    /// </summary>
    private void ReadBinaryParts()
    {
        this.reader.MoveToElement();
        string a = this.reader.GetElementName();
        while (this.reader.ReadNextChild(a))
        {
            string text = this.reader.GetElementName();
            if (text != null && text == "Macros")
            {
                this.FlushPendingContent();
            }
        }
    }

    public override DocReaderBase ContentRoot()
    {
        return this.reader;
    }

    /// <summary>
    /// Returns null for unknown names. Listed Office and Visio types keep their stored bytes
    /// unchanged; every other type is parsed and rebuilt through OleDataBuilder, and Package
    /// objects also receive package name and type. NativeDataStream always gets the raw stored
    /// bytes, even when the type needs conversion.
    /// </summary>
    public override DocOleObject OleObjectFor(string name, DocOleObject oleObject)
    {
        if (!this.oleData.ContainsKey(name))
        {
            return null;
        }
        byte[] array = this.oleData[name];
        MemoryStream memoryStream = new MemoryStream(array);
        try
        {
            oleObject.NativeDataStream = new MemoryStream(array);
            switch (oleObject.OleObjectType)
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
                case OleObjectType.VisioDrawing_2013:
                case OleObjectType.Word_97_2003_Document:
                case OleObjectType.WordDocument:
                case OleObjectType.WordMacroDocument:
                    break;
                default:
                {
                    OleStreamParser parser = null;
                    // The parser reads from position zero of its own stream, which is separate
                    // from the one given to NativeDataStream.
                    memoryStream.Position = 0L;
                    parser = new OleStreamParser(memoryStream);
                    OleDataBuilder builder = new OleDataBuilder();
                    builder.Load(parser.GetNativeData());
                    array = builder.GetData();
                    if (oleObject.OleObjectType == OleObjectType.Package)
                    {
                        oleObject.SetPackageInfo(builder.GetPackageName(), builder.GetPackageType());
                    }
                    break;
                }
            }
        }
        finally
        {
            // Disposes the parsing stream even when parsing or building throws.
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        // Native and OLE data receive the same array, converted or raw depending on the type.
        oleObject.SetNativeData(array);
        oleObject.SetOleData(array, string.Empty);
        return oleObject;
    }

    /// <summary>
    /// Returns null rather than throwing when the name has no stored bytes.
    /// </summary>
    public override byte[] LoadImageData(string name)
    {
        if (this.imageData.ContainsKey(name))
        {
            return this.imageData[name];
        }
        return null;
    }

    public override string GetKeyName(string name)
    {
        return name;
    }

    public override bool IsVisibleName(string name)
    {
        // Hides namespace declarations; a null name throws NullReferenceException.
        return !name.StartsWith("xmlns");
    }

    /// <summary>
    /// Elements without the name attribute are left unread. The element text must be valid base64,
    /// otherwise Convert throws FormatException.
    /// </summary>
    public override void LoadStreams()
    {
        string text = this.reader.GetAttribute("wordml://02_xBinaryData", "");
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        string text2 = this.reader.ReadElementText();
        byte[] array = Convert.FromBase64String(text2);
        // The extension is lowered, so "image1.PNG" gives ".png"; PNG and TIFF bytes are decoded,
        // and any other extension is stored as read.
        string extension = Path.GetExtension(text).ToLower();
        if (extension == ".png")
        {
            array = CryptoHelper.DecodePng(array);
        }
        else if (extension == ".tiff" || extension == ".tif")
        {
            array = CryptoHelper.DecodeImage(array);
        }
        // The bytes are stored as returned by CacheImageBytes rather than as decoded.
        this.imageData[text] = base.CacheImageBytes(array);
    }

    public override void MarkAsTextbox(ShapeBase shape)
    {
        // The flag is set before the shape joins the current container, so it is already marked
        // when added.
        shape.IsTextbox = true;
        ObjectHelper.AddToCurrent(this, shape);
    }

    internal override bool IsTrackingChanges()
    {
        // Builds its key as namespace plus element name, matching the concatenation in
        // RegisterElementKey.
        return this.ignoredKeys.ContainsKey(this.reader.GetNamespace() + this.reader.GetElementName());
    }

    /// <summary>
    /// Footnote and comment lookups and additions throw InvalidOperationException on every call,
    /// and IsCommentWriting always reports false.
    /// </summary>
    internal override Footnote GetFootnote(FootnoteType type, int id)
    {
        throw new InvalidOperationException("The operation isn't supported in this version");
    }

    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException("The operation isn't supported in this version");
    }

    internal override Comment GetComment(int id)
    {
        throw new InvalidOperationException("The operation isn't supported in this version");
    }

    internal override bool IsCommentWriting()
    {
        return false;
    }

    /// <summary>
    /// Both list getters return the live dictionaries, so entries added by callers persist for the
    /// whole load.
    /// </summary>
    internal Dictionary<ListStyle, string> GetListStyleNames()
    {
        return this.listStyleNames;
    }

    internal Dictionary<ListLevel, string> GetListLevelNames()
    {
        return this.listLevelNames;
    }

    internal bool KeepVbaProject()
    {
        return this.keepVbaProject;
    }
}
