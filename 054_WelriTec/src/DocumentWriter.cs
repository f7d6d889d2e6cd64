/*
 * Imports a package read from a stream into a WelriTec.Document. WriteDocumentParts walks the
 * top-level child elements, maps each local name to a fixed index from 0 to 12, and hands the
 * reader to the matching helper, skipping names it does not know. StoreImage keeps base64 payloads
 * in imageData by name, and GetImageData serves them to the embedded-object and macro readers.
 * Decompressed embedded objects wait in embeddedObjects until LoadOleObject fills a DocOleObject
 * from them. Names collected in documentProperties let HasPendingContent and HasDocumentProperty
 * recognise property elements later in the stream.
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

internal partial class DocumentWriter : DocumentWriterBase
{
    /// <summary>
    /// Builds empty lookup tables and wraps the stream in an XmlPackageReader that every later read
    /// goes through, passing the write context to the base class; keepVbaProject stays false unless
    /// the four-argument constructor sets it.
    /// </summary>
    internal DocumentWriter(Stream A_0, WelriTec.Document A_1, DocumentWriteContext A_2) : base(A_1, A_2)
    {
        this.imageData = new Dictionary<string, byte[]>();
        this.embeddedObjects = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.documentProperties = new Dictionary<string, string>();
        this.packageStream = new XmlPackageReader(A_0);
    }

    /// <summary>
    /// Chains to the context constructor first, so the tables and reader exist before the
    /// macro-project flag returned by IsVbaEnabled is set.
    /// </summary>
    internal DocumentWriter(Stream A_0, WelriTec.Document A_1, DocumentWriteContext A_2, bool A_3) : this(A_0, A_1, A_2)
    {
        this.keepVbaProject = A_3;
    }

    /// <summary>
    /// Same setup as the context constructor, but the base class receives only the document.
    /// </summary>
    internal DocumentWriter(Stream A_0, WelriTec.Document A_1) : base(A_1)
    {
        this.imageData = new Dictionary<string, byte[]>();
        this.embeddedObjects = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.documentProperties = new Dictionary<string, string>();
        this.packageStream = new XmlPackageReader(A_0);
    }

    internal void WriteDocumentParts()
    {
        // The document is marked as loading for the whole loop and only marked complete after
        // every element has been dispatched.
        this.GetDocument().IsLoadCompleted = false;
        // The XML format flag is true only when the root's attribute value equals the expected
        // string exactly.
        this.SetXmlFormat(this.packageStream.GetAttribute(WelriTec.BookmarkStart.DecodeString("", 9), "") == WelriTec.BookmarkStart.DecodeString("", 9));
        while (this.packageStream.ReadToNextChild(WelriTec.BookmarkStart.DecodeString("", 9)))
        {
            string elementName = this.packageStream.GetLocalName();
            int index;
            if (elementName == null)
            {
                this.packageStream.Skip();
                continue;
            }
            // The name-to-index table is static, so it is built on the first call and shared by
            // every later writer; Add would throw if two names were equal.
            if (AttributeLookup.ElementIndices == null)
            {
                System.Collections.Generic.Dictionary<string, int> t = new System.Collections.Generic.Dictionary<string, int>(13);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 0);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 1);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 2);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 3);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 4);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 5);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 6);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 7);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 8);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 9);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 10);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 11);
                t.Add(WelriTec.BookmarkStart.DecodeString("", 9), 12);
                AttributeLookup.ElementIndices = t;
            }
            // Elements whose name is not in the table are skipped whole, so unknown content never
            // reaches a helper.
            if (!AttributeLookup.ElementIndices.TryGetValue(elementName, out index))
            {
                this.packageStream.Skip();
                continue;
            }
            switch (index)
            {
                case 0:
                    this.ReadDocumentProperty();
                    break;
                case 1:
                    ImageWriter.WriteBinData(this);
                    break;
                case 2:
                    ImageWriter.WritePicture(this);
                    break;
                case 3:
                    DocumentInfoWriter.Write(this);
                    break;
                case 4:
                    break;
                case 5:
                    ContentWriter.WriteBody(this);
                    break;
                case 6:
                    // Styles are imported into the document before ContentWriter writes them.
                    StyleImporter.ImportStyles(this);
                    ContentWriter.WriteStyles(this);
                    break;
                case 7:
                    this.ReadEmbeddedObjects();
                    break;
                case 8:
                    this.ReadVbaProject();
                    break;
                case 9:
                    this.packageStream.Skip();
                    break;
                case 10:
                    ShapeFactory.CreateShapes((IShapeSource)this);
                    break;
                case 11:
                    BookmarkWriter3.Write(this);
                    break;
                case 12:
                    ListLevelWriter.WriteLists(this);
                    break;
                default:
                    this.packageStream.Skip();
                    break;
            }
        }
        // IsLoadCompleted is set back to true before FinishImport and ApplyPendingChanges run, so
        // those steps see a completed load.
        this.GetDocument().IsLoadCompleted = true;
        this.FinishImport();
        this.ApplyPendingChanges();
    }

    internal override bool HasPendingContent()
    {
        // True only while the reader is not at the end of the stream and the current element's
        // prefix plus local name is not a key recorded by ReadDocumentProperty.
        return !this.HasDocumentProperty() && !this.packageStream.IsEndOfStream();
    }

    /// <summary>
    /// Reads the text of matching child elements and joins them into one key; if neither child
    /// appears the key is the empty string, and repeated keys just overwrite the same entry.
    /// </summary>
    private void ReadDocumentProperty()
    {
        string first = "";
        string second = "";
        while (this.packageStream.ReadNextChild())
        {
            string name = this.packageStream.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.DecodeString("", 14))
            {
                first = this.packageStream.ReadElementString();
            }
            else if (name == WelriTec.BookmarkStart.DecodeString("", 14))
            {
                second = this.packageStream.ReadElementString();
            }
        }
        // For example, child texts "a" and "b" give the key "ab", which HasDocumentProperty later
        // compares against prefix plus local name.
        string key = string.Concat(first, second);
        this.documentProperties[key] = key;
    }

    /// <summary>
    /// Looks up one named binary payload, opens it as a DocumentPart, and stores each inner stream,
    /// decompressed, in embeddedObjects under its stream name for LoadOleObject.
    /// </summary>
    private void ReadEmbeddedObjects()
    {
        this.LoadBinaryData();
        byte[] data = this.GetImageData(WelriTec.BookmarkStart.DecodeString("", 5));
        // A missing or zero-length payload leaves embeddedObjects unchanged.
        if (data == null || data.Length <= 0)
        {
            return;
        }
        IDictionaryEnumerator enumerator = new DocumentPart(new MemoryStream(data)).GetStreams().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                byte[] objectData = DocumentWriter.ReadCompressedStream((MemoryStream)entry.Value);
                this.embeddedObjects[(string)entry.Key] = objectData;
            }
        }
        finally
        {
            // The enumerator is disposed only when it implements IDisposable.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Moves past the first four bytes of each stream, then passes the rest to DeflateCompressor
    /// with the Stored method from offset 0.
    /// </summary>
    private static byte[] ReadCompressedStream(Stream A_0)
    {
        A_0.Position = 4;
        return DeflateCompressor.Decompress(A_0, 0, CompressionMethod.Stored);
    }

    /// <summary>
    /// Parses the named binary payload as a sequence of records, each starting with a 4-byte type,
    /// and copies event flags, signature and macro streams onto the document.
    /// </summary>
    private void ReadVbaProject()
    {
        Document document = this.GetDocument();
        this.LoadBinaryData();
        MemoryStream stream = new MemoryStream(this.GetImageData(WelriTec.BookmarkStart.DecodeString("", 5)));
        BinaryReader reader = new BinaryReader(stream);
        // The first 10 bytes are skipped before the first record type is read.
        reader.ReadBytes(10);
        // A type value with no case consumes only its own four bytes, and the loop reads the next
        // four bytes as a new type.
        while (stream.Position < stream.Length)
        {
            int recordType = reader.ReadInt32();
            switch (recordType)
            {
                case -267976704:
                    {
                        int totalLength = reader.ReadInt32();
                        reader.ReadBytes(8);
                        int signatureLength = reader.ReadInt32();
                        document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
                        if (signatureLength > 0)
                        {
                            document.VbaSignature = DocumentWriter.ReadAvailableBytes(reader, stream, signatureLength);
                        }
                        int offset = reader.ReadInt32();
                        // The macro byte count is the record's total length less the signature and
                        // 20 bytes; for example a total of 120 with a 40-byte signature leaves 60
                        // bytes.
                        int macroLength = totalLength - signatureLength - 20;
                        if (macroLength > 0)
                        {
                            byte[] compressed = DocumentWriter.ReadAvailableBytes(reader, stream, macroLength);
                            // The offset read just before the macro bytes is handed to Decompress
                            // together with them.
                            byte[] macros = DeflateCompressor.Decompress(compressed, offset, CompressionMethod.Stored);
                            document.VbaMacros = new DocumentPart(new MemoryStream(macros)).GetStreams();
                        }
                        break;
                    }
                // These two record types carry two 32-bit values that are read and discarded.
                case -268369920:
                case -267714560:
                    reader.ReadInt32();
                    reader.ReadInt32();
                    break;
                case -267583488:
                    {
                        int length = reader.ReadInt32();
                        byte[] record = DocumentWriter.ReadAvailableBytes(reader, stream, length);
                        this.ReadVbaRecord(record);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Clamps the requested count to the bytes left in the stream, so a record whose length runs
    /// past the end yields a shorter array instead of over-reading; for example length 100,
    /// position 90 and count 25 returns 10 bytes.
    /// </summary>
    private static byte[] ReadAvailableBytes(BinaryReader reader, Stream stream, int count)
    {
        long remaining = stream.Length - stream.Position;
        if (remaining < 0)
        {
            remaining = 0;
        }
        if (count > remaining)
        {
            count = (int)remaining;
        }
        return reader.ReadBytes(count);
    }

    private void ReadVbaRecord(byte[] A_0)
    {
        MemoryStream stream = new MemoryStream(A_0);
        stream.Position = 16;
    }

    /// <summary>
    /// Remembers the current element's name and walks its children, handing each child with the
    /// matching name to ReadBinaryData.
    /// </summary>
    private void LoadBinaryData()
    {
        this.packageStream.MoveToContent();
        string parentName = this.packageStream.GetLocalName();
        while (this.packageStream.ReadToNextChild(parentName))
        {
            string name = this.packageStream.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.DecodeString("", 16))
            {
                this.ReadBinaryData();
            }
        }
    }

    public override DocumentStore GetDocumentStore()
    {
        return this.packageStream;
    }

    /// <summary>
    /// Returns null when no embedded object of that name was collected; otherwise fills
    /// docOleObject from the stored bytes.
    /// </summary>
    public override WelriTec.Fields.DocOleObject LoadOleObject(string oleName, WelriTec.Fields.DocOleObject docOleObject)
    {
        if (!this.embeddedObjects.ContainsKey(oleName))
        {
            return null;
        }
        byte[] resultData = this.embeddedObjects[oleName];
        using (MemoryStream stream = new MemoryStream(resultData))
        {
            // NativeStream always wraps the bytes as stored, even when resultData is replaced
            // below.
            docOleObject.NativeStream = new MemoryStream(resultData);
            switch (docOleObject.OleObjectType)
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
                    // Office and Visio object types listed here keep their stored bytes unchanged.
                    break;
                default:
                    {
                        // Any other type is parsed from the start of the stored bytes so the
                        // native payload can be extracted and used instead.
                        stream.Position = 0;
                        OffsetCalculator file = new OffsetCalculator(stream);
                        OleObjectWriter ole10Native = new OleObjectWriter();
                        ole10Native.Load(file.GetNativeStream());
                        resultData = ole10Native.GetNativeData();
                        // Only Package objects also receive the file name and source path read
                        // from the native data.
                        if (docOleObject.OleObjectType == OleObjectType.Package)
                        {
                            docOleObject.SetPackageInfo(ole10Native.GetFileName(), ole10Native.GetSourcePath());
                        }
                        break;
                    }
            }
        }
        docOleObject.SetNativeData(resultData);
        docOleObject.SetOleData(resultData, string.Empty);
        return docOleObject;
    }

    public override byte[] GetImageData(string A_0)
    {
        // Returns null rather than throwing when no payload was stored under the name.
        return this.imageData.ContainsKey(A_0) ? this.imageData[A_0] : null;
    }

    /// <summary>
    /// Links are returned unchanged.
    /// </summary>
    public override string ResolveLink(string A_0)
    {
        return A_0;
    }

    /// <summary>
    /// A name counts as internal unless it starts with the given prefix.
    /// </summary>
    public override bool IsInternalName(string A_0)
    {
        return !A_0.StartsWith(WelriTec.BookmarkStart.DecodeString("", 6));
    }

    /// <summary>
    /// Reads a named base64 payload from the current element; elements without a name attribute are
    /// left untouched.
    /// </summary>
    public override void StoreImage()
    {
        string name = this.packageStream.GetAttribute(WelriTec.BookmarkStart.DecodeString("", 14), "");
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        string s = this.packageStream.ReadString();
        // Malformed base64 makes Convert.FromBase64String throw FormatException.
        byte[] stream = System.Convert.FromBase64String(s);
        string extension;
        // The extension is lower-cased, so matching ignores case; two extensions select Inflate, a
        // third selects Decode, and any other leaves the bytes as decoded from base64.
        if ((extension = System.IO.Path.GetExtension(name).ToLower()) != null)
        {
            if (extension == WelriTec.BookmarkStart.DecodeString("", 14) || extension == WelriTec.BookmarkStart.DecodeString("", 14))
            {
                stream = Base64Codec.Inflate(stream);
            }
            else if (extension == WelriTec.BookmarkStart.DecodeString("", 14))
            {
                stream = Base64Codec.Decode(stream);
            }
        }
        // A second payload with the same name replaces the first.
        this.imageData[name] = this.NormalizeImageData(stream);
    }

    public override void ConvertToTextbox(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        // IsTextbox is set before TextboxConverter runs, so the converter already sees the shape
        // as a textbox.
        A_0.IsTextbox = true;
        TextboxConverter.Convert(this, A_0);
    }

    internal override bool HasDocumentProperty()
    {
        return this.documentProperties.ContainsKey(string.Concat(this.packageStream.GetPrefix(), this.packageStream.GetLocalName()));
    }

    /// <summary>
    /// Always throws InvalidOperationException.
    /// </summary>
    internal override Footnote AddFootnote(FootnoteType A_0, int A_1)
    {
        throw new System.InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", 6));
    }

    /// <summary>
    /// Always throws InvalidOperationException.
    /// </summary>
    internal override void AddComment(WelriTec.Fields.Comment A_0)
    {
        throw new System.InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", 11));
    }

    /// <summary>
    /// Always throws InvalidOperationException.
    /// </summary>
    internal override WelriTec.Fields.Comment GetComment(int A_0)
    {
        throw new System.InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", 17));
    }

    internal override bool HasLegacyContent()
    {
        return false;
    }

    /// <summary>
    /// Returns the dictionary itself, so entries that callers add or remove show up in this writer.
    /// </summary>
    internal Dictionary<ListStyle, string> GetListStyleNames()
    {
        return this.listStyleNames;
    }

    /// <summary>
    /// Returns the dictionary itself, so entries that callers add or remove show up in this writer.
    /// </summary>
    internal Dictionary<ListLevel, string> GetListLevelNames()
    {
        return this.listLevelNames;
    }

    /// <summary>
    /// Only the four-argument constructor can make this true.
    /// </summary>
    internal bool IsVbaEnabled()
    {
        return this.keepVbaProject;
    }
}
