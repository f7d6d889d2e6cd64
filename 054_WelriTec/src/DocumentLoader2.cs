/*
 * Reads a document from a stream of named elements into a Document. Load walks the root's
 * children, maps each local name to an index through a table built on first use, and sends each
 * index to a reader for properties, macros, list tables, styles, OLE data, background, body or
 * lists; unmapped names are skipped. Binary elements are base64-decoded into binaryParts, and OLE
 * storage streams are decoded into compressedParts; LoadOleObject and GetBinaryPart later serve
 * both by name. After the loop, IsLoadComplete is set and FinishReading then FinalizeDocument run.
 * Footnote and comment requests throw InvalidOperationException.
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

internal partial class DocumentLoader2 : DocumentContext4
{
    /// <summary>
    /// Creates the five lookup maps and wraps the stream in a ByteStreamReader; nothing is read
    /// until Load is called.
    /// </summary>
    internal DocumentLoader2(Stream stream, Document document, LoadOptions options)
		: base(document, options)
    {
        this.binaryParts = new Dictionary<string, byte[]>();
        this.compressedParts = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.knownKeys = new Dictionary<string, string>();
        this.streamReader = new ByteStreamReader(stream);
    }
    
    /// <summary>
    /// Runs the three-argument constructor first, then stores the flag that IsExtendedMode returns.
    /// </summary>
    internal DocumentLoader2(Stream stream, Document document, LoadOptions options, bool extended)
		: this(stream, document, options)
    {
        this.extendedMode = extended;
    }
    
    /// <summary>
    /// Does not chain to the other constructors, so it repeats the same map and reader setup
    /// itself.
    /// </summary>
    internal DocumentLoader2(Stream stream, Document document)
		: base(document)
    {
        this.binaryParts = new Dictionary<string, byte[]>();
        this.compressedParts = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.knownKeys = new Dictionary<string, string>();
        this.streamReader = new ByteStreamReader(stream);
    }
    
    internal void Load()
    {
        // The flag stays false while dispatch runs and becomes true only when the loop ends; an
        // exception thrown by a reader leaves it false.
        this.Document.IsLoadComplete = false;
        this.SetDocumentFlag(this.streamReader.GetAttribute(BookmarkStart.b("", 18), "") == BookmarkStart.b("", 18));
        // Each pass moves to the next child of the named root; the handler picked below must
        // consume that child, or skip it, so the reader advances.
        while (this.streamReader.MoveToNextChild(BookmarkStart.b("", 18)))
        {
            string text = this.streamReader.GetLocalName();
            // A child without a local name is skipped whole so the loop cannot stall on it.
            if (text == null)
            {
                this.streamReader.Skip();
                continue;
            }
            // The table is stored in a shared static and built only when it is still null, so
            // later loads reuse it.
            if (LookupTables.RootElementIndices == null)
            {
                LookupTables.RootElementIndices = new Dictionary<string, int>(13)
                {
                    {
                        BookmarkStart.b("", 18),
                        0
                    },
                    {
                        BookmarkStart.b("", 18),
                        1
                    },
                    {
                        BookmarkStart.b("", 18),
                        2
                    },
                    {
                        BookmarkStart.b("", 18),
                        3
                    },
                    {
                        BookmarkStart.b("", 18),
                        4
                    },
                    {
                        BookmarkStart.b("", 18),
                        5
                    },
                    {
                        BookmarkStart.b("", 18),
                        6
                    },
                    {
                        BookmarkStart.b("", 18),
                        7
                    },
                    {
                        BookmarkStart.b("", 18),
                        8
                    },
                    {
                        BookmarkStart.b("", 18),
                        9
                    },
                    {
                        BookmarkStart.b("", 18),
                        10
                    },
                    {
                        BookmarkStart.b("", 18),
                        11
                    },
                    {
                        BookmarkStart.b("", 18),
                        12
                    }
                };
            }
            int num;
            // Names missing from the table are skipped with their whole subtree.
            if (!LookupTables.RootElementIndices.TryGetValue(text, out num))
            {
                this.streamReader.Skip();
                continue;
            }
            // Index 4 takes no action in this method, while index 9 and any unlisted value fall
            // through to Skip.
            switch (num)
            {
                case 0:
                    this.RegisterElementKey();
                    break;
                case 1:
                    DocumentPropertyReader.ReadBuiltinProperties(this);
                    break;
                case 2:
                    DocumentPropertyReader.ReadCustomProperties(this);
                    break;
                case 3:
                    MacroProcessor.ReadMacros(this);
                    break;
                case 4:
                    break;
                case 5:
                    ListStyleImporter.ReadListTable(this);
                    break;
                case 6:
                    // Deferred style properties are applied right after the styles step, so they
                    // run once styles have been handled.
                    StylesPartWriter.WriteStyles(this);
                    ListStyleImporter.ApplyDeferredStyleProperties(this);
                    break;
                case 7:
                    this.ReadOleData();
                    break;
                case 8:
                    this.ReadMacroData();
                    break;
                case 10:
                    ShapeImporter.ImportBackground(this);
                    break;
                case 11:
                    DocumentLoader.LoadDocument(this);
                    break;
                case 12:
                    ListProcessor.ReadLists(this);
                    break;
                case 9:
                default:
                    this.streamReader.Skip();
                    break;
            }
        }
        // Reached only after every root child has been handled; FinishReading runs before
        // FinalizeDocument.
        this.Document.IsLoadComplete = true;
        this.FinishReading();
        this.FinalizeDocument();
    }

    /// <summary>
    /// Returns false once the load is aborted or the reader has reached the end of the stream.
    /// </summary>
    internal override bool CanRead
    {
        get
        {
            if (!this.IsAborted())
            {
                return !this.streamReader.IsEndOfFile;
            }
            return false;
        }
    }
    
    /// <summary>
    /// Collects two attribute values from the current element and stores their concatenation as
    /// both key and value in knownKeys. IsKnownElement later matches namespace URI plus local name
    /// against these keys. For example, values "a" and "b" give the key "ab"; an absent attribute
    /// adds an empty string.
    /// </summary>
    private void RegisterElementKey()
    {
        string text = "";
        string text2 = "";
        while (this.streamReader.MoveToNextAttribute())
        {
            string name = this.streamReader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 13))
            {
                text = this.streamReader.GetValue();
            }
            else if (name == BookmarkStart.b("", 13))
            {
                text2 = this.streamReader.GetValue();
            }
        }
        string key = text + text2;
        // Indexer assignment, so a repeated key overwrites the old entry instead of throwing.
        this.knownKeys[key] = key;
    }
    
    /// <summary>
    /// Gathers the element's binary children, then opens the named part as compound storage. Each
    /// storage stream is decoded and kept in compressedParts under its stream name, where
    /// LoadOleObject looks it up; an empty part leaves the map unchanged.
    /// </summary>
    private void ReadOleData()
    {
        this.ReadBinaryChildren();
        byte[] array = this.GetBinaryData(BookmarkStart.b("", 11));
        if (array.Length <= 0)
        {
            return;
        }
        MemoryStream memoryStream = new MemoryStream(array);
        CompoundStorage compoundStorage = new CompoundStorage(memoryStream);
        foreach (DictionaryEntry dictionaryEntry in compoundStorage.GetStreams())
        {
            byte[] value = Decompress((MemoryStream)dictionaryEntry.Value);
            this.compressedParts[(string)dictionaryEntry.Key] = value;
        }
    }
    
    /// <summary>
    /// Skips a 4-byte prefix and decodes the bytes from position 4 onward.
    /// </summary>
    private static byte[] Decompress(Stream stream)
    {
        stream.Position = 4L;
        byte[] array = ZipEntryDecoder.Decompress(stream, 0, CompressionMethod.Stored);
        return array;
    }
    
    /// <summary>
    /// Parses the named binary part as a run of records after a 10-byte header. Each record starts
    /// with a 4-byte type; a type not listed below consumes only those 4 bytes, and the next read
    /// starts at the following byte.
    /// </summary>
    private void ReadMacroData()
    {
        Document document = this.Document;
        this.ReadBinaryChildren();
        MemoryStream memoryStream = new MemoryStream(this.GetBinaryData(BookmarkStart.b("", 2)));
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(10);
        // BinaryReader throws EndOfStreamException if a record is cut short before the stream
        // ends.
        while (memoryStream.Position < memoryStream.Length)
        {
            int recordType = binaryReader.ReadInt32();
            switch (recordType)
            {
                // These two record types carry two 4-byte values that are read and discarded.
                case -268369920:
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                // Layout: total size, 8 skipped bytes, signature size, event flags, optional
                // signature, uncompressed size, then the compressed body.
                case -267976704:
                {
                    int totalSize = binaryReader.ReadInt32();
                    binaryReader.ReadBytes(8);
                    int signatureSize = binaryReader.ReadInt32();
                    document.VbaDocumentEvents = (VbaEventFlags)binaryReader.ReadInt32();
                    if (signatureSize > 0)
                    {
                        document.VbaSignature = binaryReader.ReadBytes(CheckRecordSize(signatureSize, memoryStream));
                    }
                    int uncompressedSize = binaryReader.ReadInt32();
                    // A negative uncompressed size is rejected before it can reach the decoder.
                    if (uncompressedSize < 0)
                    {
                        throw new InvalidDataException();
                    }
                    // The 20 counts the fixed fields after the total size: 8 skipped bytes plus
                    // three 4-byte integers. Example: total 120 and signature 40 give 120 - 40 -
                    // 20 = 60 compressed bytes.
                    long compressedSize = (long)totalSize - signatureSize - 20;
                    if (compressedSize > 0)
                    {
                        // Stops a declared size from running past the bytes left in the stream.
                        if (compressedSize > memoryStream.Length - memoryStream.Position)
                        {
                            throw new InvalidDataException();
                        }
                        byte[] compressed = binaryReader.ReadBytes((int)compressedSize);
                        byte[] data = ZipEntryDecoder.Decompress(compressed, uncompressedSize, CompressionMethod.Stored);
                        MemoryStream macroStream = new MemoryStream(data);
                        // The decoded bytes are opened as compound storage, and its streams become
                        // the document's macro collection.
                        CompoundStorage storage = new CompoundStorage(macroStream);
                        document.VbaMacros = storage.GetStreams();
                    }
                    break;
                }
                // A length-prefixed block, bounds-checked before it is read.
                case -267583488:
                {
                    int length = binaryReader.ReadInt32();
                    byte[] block = binaryReader.ReadBytes(CheckRecordSize(length, memoryStream));
                    this.ReadExtendedBlock(block);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Returns size unchanged when it is non-negative and fits in the remaining bytes, otherwise
    /// throws InvalidDataException. Example: length 100 at position 90 allows at most 10.
    /// </summary>
    private static int CheckRecordSize(int size, Stream stream)
    {
        if (size < 0 || size > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }
        return size;
    }

    private void ReadExtendedBlock(byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        memoryStream.Position = 16L;
    }
    
    /// <summary>
    /// Moves the reader back to the element itself so that its name can bound the child walk, then
    /// passes each child with the matching name to ReadBinaryElement.
    /// </summary>
    private void ReadBinaryChildren()
    {
        this.streamReader.MoveToElement();
        string a = this.streamReader.GetLocalName();
        while (this.streamReader.MoveToNextChild(a))
        {
            string text = this.streamReader.GetLocalName();
            if (text == null)
            {
                continue;
            }
            if (text == BookmarkStart.b("", 6))
            {
                this.ReadBinaryElement();
            }
        }
    }

    public override DocumentReader Reader
    {
        get
        {
            return this.streamReader;
        }
    }
    
    /// <summary>
    /// Returns null when no decoded part has this name. For the listed object types the stored
    /// bytes are kept as they are. Any other type is parsed as an OLE compound file, and its native
    /// data replaces the bytes; package objects also receive the package data and name.
    /// </summary>
    public override DocOleObject LoadOleObject(string name, DocOleObject oleObject)
    {
        if (!this.compressedParts.ContainsKey(name))
        {
            return null;
        }
        byte[] array = this.compressedParts[name];
        using (MemoryStream memoryStream = new MemoryStream(array))
        {
            // OleStream gets its own stream over the bytes, so disposing the local stream at the
            // end of the using block does not affect it.
            oleObject.OleStream = new MemoryStream(array);
            OleObjectType type = oleObject.OleObjectType;
            switch (type)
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
                    break;
                default:
                {
                    memoryStream.Position = 0L;
                    OleCompoundFile compoundFile = new OleCompoundFile(memoryStream);
                    OleObjectBuilder oleObjectBuilder = new OleObjectBuilder();
                    oleObjectBuilder.Load(compoundFile.RootStorage);
                    array = oleObjectBuilder.GetNativeData();
                    if (oleObject.OleObjectType == OleObjectType.Package)
                    {
                        oleObject.SetOleData(oleObjectBuilder.GetPackageData(), oleObjectBuilder.GetPackageName());
                    }
                    break;
                }
            }
        }
        // For package objects this SetOleData call runs after the one above, this time with an
        // empty name.
        oleObject.NativeData = array;
        oleObject.SetOleData(array, string.Empty);
        return oleObject;
    }

    /// <summary>
    /// Returns the stored bytes, or null when no part has this name.
    /// </summary>
    public override byte[] GetBinaryPart(string name)
    {
        if (!this.binaryParts.ContainsKey(name))
        {
            return null;
        }
        return this.binaryParts[name];
    }

    public override string ResolveLinkPath(string path)
    {
        return path;
    }

    /// <summary>
    /// Any path that does not begin with the fixed prefix counts as external.
    /// </summary>
    public override bool IsExternalLink(string path)
    {
        return !path.StartsWith(BookmarkStart.b("", 17));
    }

    /// <summary>
    /// Returns without reading the element text when the name attribute is missing or empty.
    /// Otherwise the text is base64-decoded, the lower-cased file extension selects an extra decode
    /// step, and the result is stored under the full name, replacing any earlier entry with that
    /// name.
    /// </summary>
    public override void ReadBinaryData()
    {
        string name = this.streamReader.GetAttribute(BookmarkStart.b("", 10), "");
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        string base64 = this.streamReader.ReadElementText();
        // Text that is not valid base64 makes this throw FormatException.
        byte[] data = Convert.FromBase64String(base64);
        string extension = Path.GetExtension(name).ToLower();
        if (extension == BookmarkStart.b("", 10) || extension == BookmarkStart.b("", 10))
        {
            data = StringEncoder.DecodeCompressed(data);
        }
        else if (extension == BookmarkStart.b("", 10))
        {
            data = StringEncoder.Decode(data);
        }
        this.binaryParts[name] = this.PrepareBinaryData(data);
    }

    /// <summary>
    /// The shape is marked as a textbox before it is handed to the inserter.
    /// </summary>
    public override void InsertTextBox(ShapeBase shape)
    {
        shape.IsTextbox = true;
        DocumentObjectInserter.ProcessWithinContainer(this, shape);
    }

    internal override bool IsKnownElement
    {
        get
        {
            // The key is built in the same order as in RegisterElementKey: namespace URI first,
            // then local name.
            return this.knownKeys.ContainsKey(this.streamReader.GetNamespaceUri() + this.streamReader.GetLocalName());
        }
    }

    /// <summary>
    /// This loader has no footnote or comment support, so each of these three members throws
    /// InvalidOperationException.
    /// </summary>
    internal override Footnote AddFootnote(FootnoteType type, int index)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 9));
    }

    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 1));
    }

    internal override Comment GetComment(int index)
    {
        throw new InvalidOperationException(BookmarkStart.b("", 13));
    }

    internal override bool IsPackageFormat
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The map itself is returned, so callers share and can change the loader's instance.
    /// </summary>
    internal Dictionary<ListStyle, string> ListStyleNames
    {
        get
        {
            return this.listStyleNames;
        }
    }

    internal Dictionary<ListLevel, string> ListLevelNames
    {
        get
        {
            return this.listLevelNames;
        }
    }

    internal bool IsExtendedMode
    {
        get
        {
            return this.extendedMode;
        }
    }
}
