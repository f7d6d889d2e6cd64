/*
 * Fills a Document from a WordML package. Each constructor sets up the name and byte caches and a
 * PackageFileReader over the stream. Load then walks the current element's children, turns each
 * child name into a number through a shared lookup table and hands the reader to the matching
 * processor. LoadCompleted stays false during that walk and is set to true before
 * ApplyPendingItems and CompleteLoad run. Binary payloads are located with SeekBinaryData and
 * fetched with GetBinaryData: embedded files are unpacked from a zip archive, and VBA data is
 * parsed as tagged records. Images arrive base64-encoded in LoadMediaParts and are cached for
 * GetImageBytes, while footnote and comment requests throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.Warning;
using WelriTec.Collections;

internal partial class WordMlReader : ReaderBase
{        
    /// <summary>
    /// The options and the WordML warning source go to the base class, and the options' warning
    /// callback is also handed to the package reader.
    /// </summary>
    internal WordMlReader(Stream stream, Document document, ConversionOptions options)
        : base(document, options, WarningSource.WordML)
    {
        this.imageBytes = new Dictionary<string, byte[]>();
        this.embeddedFiles = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.styleMap = new Dictionary<string, string>();
        this.reader = new PackageFileReader(stream, options.GetWarningCallback(), WarningSource.WordML);
    }
    /// <summary>
    /// keepMacros is set only through this overload, after the chained constructor has run; the
    /// other overloads leave it at its default of false, which HasMacros reports.
    /// </summary>
    internal WordMlReader(Stream stream, Document document, ConversionOptions options, bool keepMacros)
        : this(stream, document, options)
    {
        this.keepMacros = keepMacros;
    }
    /// <summary>
    /// Unlike the other overloads, no options reach the base class or the package reader, so no
    /// warning callback is attached.
    /// </summary>
    internal WordMlReader(Stream stream, Document document)
        : base(document)
    {
        this.imageBytes = new Dictionary<string, byte[]>();
        this.embeddedFiles = new Dictionary<string, byte[]>();
        this.listStyleNames = new Dictionary<ListStyle, string>();
        this.listLevelNames = new Dictionary<ListLevel, string>();
        this.styleMap = new Dictionary<string, string>();
        this.reader = new PackageFileReader(stream);    
    }        
    

    internal void Load()
    {
        // Cleared first so that code run by the processors during the walk sees the load as
        // unfinished.
        this.GetDocument().LoadCompleted = false;
        this.SetRootFlag(this.reader.GetAttribute("numPr", "") == "numPr");
        while (this.reader.ReadToNextChild("w:val"))
        {
            string text = this.reader.GetName();
            // A child without a name is skipped so the walk still advances.
            if (text == null)
            {
                this.reader.Skip();
                continue;
            }
            // The table is built once, on the first Load, and is then reused by later readers; its
            // capacity of 13 matches its entries.
            if (SharedState.WordMlElements == null)
            {
                SharedState.WordMlElements = new Dictionary<string, int>(13)
                {
                    {
                        "lvl",
                        0
                    },
                    {
                        "ilvl",
                        1
                    },
                    {
                        "start",
                        2
                    },
                    {
                        "abstractNum",
                        3
                    },
                    {
                        "numFmt",
                        4
                    },
                    {
                        "lvlRestart",
                        5
                    },
                    {
                        "lvlText",
                        6
                    },
                    {
                        "lvlJc",
                        7
                    },
                    {
                        "suff",
                        8
                    },
                    {
                        "pStyle",
                        9
                    },
                    {
                        "rPr",
                        10
                    },
                    {
                        "ind",
                        11
                    },
                    {
                        "tabs",
                        12
                    }
                };
            }
            int num;
            // Names missing from the table are skipped rather than failing the load.
            if (!SharedState.WordMlElements.TryGetValue(text, out num))
            {
                this.reader.Skip();
                continue;
            }
            // Example: a child named lvlText maps to 6 and runs PropertiesReader.Read and then
            // VbaProcessor.ReadModules, in that order.
            switch (num)
            {
                case 0:
                    this.ReadStyleMappingEntry();
                    break;
                case 1:
                    ContentProcessor.ProcessStyles(this);
                    break;
                case 2:
                    ContentProcessor.ProcessLists(this);
                    break;
                case 3:
                    FieldProcessor.ReadFields(this);
                    break;
                case 4:
                    break;
                case 5:
                    VbaProcessor.ReadProject(this);
                    break;
                case 6:
                    PropertiesReader.Read(this);
                    VbaProcessor.ReadModules(this);
                    break;
                case 7:
                    this.LoadEmbeddedFiles();
                    break;
                case 8:
                    this.LoadVbaProject();
                    break;
                case 9:
                    this.reader.Skip();
                    break;
                case 10:
                    SectionReader.Read((SectionBase)this);
                    break;
                case 11:
                    DocumentFinalizer.Apply(this);
                    break;
                case 12:
                    TableProcessor.Process(this);
                    break;
                default:
                    this.reader.Skip();
                    break;
            }
        }
        // Set only after every child has been handled, so ApplyPendingItems and CompleteLoad see a
        // finished document.
        this.GetDocument().LoadCompleted = true;
        this.ApplyPendingItems();
        this.CompleteLoad();
    }

    #region MyRegion
    /// <summary>
    /// True only when the current element has no entry in the style map and is not an empty
    /// element.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsComplete()
    {
        return !this.HasStyleMapping() && !this.reader.IsEmptyElement();
    }
    
    /// <summary>
    /// Collects the w:name and w:val attributes of the current element, ignoring any others, and
    /// stores their concatenation as both key and value; a repeated entry overwrites the earlier
    /// one. Example: name Heading and val 1 give the key Heading1, and if one attribute is absent
    /// the key is the other value alone.
    /// </summary>
    private void ReadStyleMappingEntry()
    {
        string name = "";
        string value = "";
        while (this.reader.MoveToNextAttribute())
        {
            string text = this.reader.GetName();
            if (text == null)
            {
                continue;
            }
            if (text == "w:name")
            {
                name = this.reader.GetValue();
            }
            else if (text == "w:val")
            {
                value = this.reader.GetValue();
            }
        }
        string key = name + value;
        this.styleMap[key] = key;
    }
    #endregion

    private void LoadEmbeddedFiles()
    {
        this.SeekBinaryData();
        byte[] data = this.GetBinaryData("");
        // An empty payload returns early and leaves embeddedFiles as it was.
        if (data.Length <= 0)
            return;
        MemoryStream stream = new MemoryStream(data);
        ZipArchiveReader archive = new ZipArchiveReader(stream);
        // Each archive entry's value must be a MemoryStream; entries that share a key replace
        // earlier ones.
        foreach (DictionaryEntry entry in archive.GetEntries())
        {
            byte[] bytes = ReadEmbeddedData((MemoryStream)entry.Value);
            this.embeddedFiles[(string)entry.Key] = bytes;
        }
    }

    /// <summary>
    /// Moves past the first four bytes of the entry stream, then decompresses the rest with the
    /// Stored method.
    /// </summary>
    private static byte[] ReadEmbeddedData(Stream stream)
    {
        stream.Position = 4L;
        return ZipHelper.Decompress(stream, 0, CompressionMethod.Stored);
    }

    private void LoadVbaProject()
    {
        Document document = this.GetDocument();
        this.SeekBinaryData();
        MemoryStream stream = new MemoryStream(this.GetBinaryData(""));
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first ten bytes are passed over before the tagged records start.
        binaryReader.ReadBytes(10);
        while (stream.Position < stream.Length)
        {
            // Each record begins with a four-byte tag; a tag not handled below consumes only those
            // four bytes, and the next read starts right after them.
            int tag = binaryReader.ReadInt32();
            switch (tag)
            {
                // These two tags carry two 32-bit values that are read and discarded, 8 bytes in
                // all.
                case -268369920:
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267976704:
                    {
                        int totalSize = binaryReader.ReadInt32();
                        binaryReader.ReadBytes(8);
                        int signatureSize = binaryReader.ReadInt32();
                        document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
                        // The read is capped at the bytes left in the stream, so a signature size
                        // larger than the data cannot ask for bytes past the end.
                        if (signatureSize > 0)
                            document.VbaSignature = binaryReader.ReadBytes(Math.Min(signatureSize, RemainingBytes(stream)));
                        int size = binaryReader.ReadInt32();
                        // The compressed length is totalSize minus the signature and 20 bytes of
                        // fixed fields. Example: totalSize 120 and signatureSize 40 give 60
                        // compressed bytes; a result of zero or less leaves VbaMacros unset.
                        int compressedSize = totalSize - signatureSize - 20;
                        if (compressedSize > 0)
                        {
                            byte[] compressed = binaryReader.ReadBytes(Math.Min(compressedSize, RemainingBytes(stream)));
                            byte[] project = ZipHelper.Decompress(compressed, size, CompressionMethod.Stored);
                            MemoryStream projectStream = new MemoryStream(project);
                            ZipArchiveReader archive = new ZipArchiveReader(projectStream);
                            // The decompressed project is itself a zip archive, and its entries
                            // become the document's macros.
                            document.VbaMacros = archive.GetEntries();
                        }
                        break;
                    }
                // The record's length prefix is honoured, capped by the remaining bytes, so the
                // stream moves on to the next tag.
                case -267583488:
                    {
                        int length = binaryReader.ReadInt32();
                        byte[] section = binaryReader.ReadBytes(Math.Min(length, RemainingBytes(stream)));
                        this.SkipVbaHeader(section);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Clamps the bytes left to the range 0 to int.MaxValue. Example: length 100 and position 90
    /// give 10, and a position past the end gives 0.
    /// </summary>
    private static int RemainingBytes(Stream stream)
    {
        return (int)Math.Min((long)int.MaxValue, Math.Max(0L, stream.Length - stream.Position));
    }

    private void SkipVbaHeader(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        stream.Position = 16L;
    }

    private void SeekBinaryData()
    {
        // MoveToElement brings the reader back from any attribute to its element, whose name then
        // limits the walk to that element's children.
        this.reader.MoveToElement();
        string parentName = this.reader.GetName();
        while (this.reader.ReadToNextChild(parentName))
        {
            string name = this.reader.GetName();
            if (name == null)
                continue;
            if (name == "")
                this.ReadBinaryData();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DocxPackage Package()
    {
        return this.reader;
    }
    
    /// <summary>
    /// Returns null for an unknown name instead of throwing.
    /// </summary>
    public override byte[] GetImageBytes(string name)
    {
        if (!this.imageBytes.ContainsKey(name))
            return null;
        return this.imageBytes[name];
    }
    
    public override string ResolveTarget(string target)
    {
        return target;
    }
    
    /// <summary>
    /// Any part outside word/customXml counts as external. Example: word/customXml/item1.xml gives
    /// false, while word/document.xml gives true.
    /// </summary>
    public override bool IsExternalPart(string partName)
    {
        return !partName.StartsWith("word/customXml");
    }

    public override void LoadMediaParts()
    {
        // Without a w:bin name there is nothing to cache, so the element is left unread.
        string name = this.reader.GetAttribute("w:bin", "");
        if (string.IsNullOrEmpty(name))
            return;
        string text = this.reader.ReadElementString();
        // Convert.FromBase64String throws FormatException when the element text is not valid
        // base64.
        byte[] array = Convert.FromBase64String(text);
        // The extension is lowercased so that .WMF and .wmf take the same branch; other types are
        // stored as decoded.
        string str = Path.GetExtension(name).ToLower();
        if (str == ".wmf")
            array = DeflateHelper.InflateWmf(array);
        else if (str == ".emf")
            array = DeflateHelper.InflateEmf(array);
        // The prepared bytes replace any image already cached under the same name.
        this.imageBytes[name] = this.PrepareImage(array);
    }

    public override void MarkAsTextbox(ShapeBase shape)
    {
        // The flag is set first, so the shape is already marked when TextboxHelper reads its
        // content.
        shape.IsTextbox = true;
        TextboxHelper.ReadContent((ReaderBase)this, (DocumentObject)shape);
    }
    
    /// <summary>
    /// Looks up the current element's prefix followed by its name, the same concatenated form that
    /// ReadStyleMappingEntry stores.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasStyleMapping()
    {
        return this.styleMap.ContainsKey(this.reader.GetPrefix() + this.reader.GetName());
    }
    /// <summary>
    /// This member and the comment members below all throw, so callers must not route footnote or
    /// comment requests to this reader.
    /// </summary>
    internal override Footnote GetFootnote(FootnoteType type, int id)
    {
        throw new InvalidOperationException("WordMLParser.AddFootnote is not supported.");
    }
    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException("WordMLParser.AddComment is not supported.");
    }
    internal override Comment GetComment(int id)
    {
        throw new InvalidOperationException("WordMLParser.GetComment is not supported.");
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHeaderFooterEnabled()
    {
        return false;
    }

    /// <summary>
    /// Returns the reader's own dictionary rather than a copy, so entries that callers add are kept
    /// by this reader.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<ListStyle, string> ListStyleNames()
    {
        return this.listStyleNames;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<ListLevel, string> ListLevelNames()
    {
        return this.listLevelNames;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasMacros()
    {
        return this.keepMacros;
    }
}
