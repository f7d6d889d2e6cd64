/*
 * Reads a WordML document body into a Document by walking the elements inside w:body through the
 * package reader held in vyo, and dispatching each recognized element name to a reader or helper
 * through a name-to-index table built on first use. While reading, it fills per-reader caches:
 * image bytes in vyp, OLE storage streams in vyq and combined string keys in vyt. The overrides
 * GetImageBytes, LoadOleObject and HasCachedKey later read those caches. The document's aqg flag
 * is cleared for the whole loop and set again before deferred items are sorted and shape links are
 * resolved, so those two steps see everything that was read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.Warning;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class WordMlReader : DocumentImporterBase
{
    /// <summary>
    /// Creates the five empty caches and a package reader over the stream, passing it context.klo()
    /// and WarningSource.WordML.
    /// </summary>
    internal WordMlReader(Stream stream, Document document, ConversionContext2 context)
        : base(document, context, WarningSource.WordML)
    {
        this.vyp = new Dictionary<string, byte[]>();
        this.vyq = new Dictionary<string, byte[]>();
        this.vyr = new Dictionary<ListStyle, string>();
        this.vys = new Dictionary<ListLevel, string>();
        this.vyt = new Dictionary<string, string>();
        this.vyo = new WordMlPackageReader(stream, context.klo(), WarningSource.WordML);
    }

    /// <summary>
    /// Runs the context constructor first, then stores the flag that IsSourcePreserved returns.
    /// </summary>
    internal WordMlReader(Stream stream, Document document, ConversionContext2 context, bool preserveSource)
        : this(stream, document, context)
    {
        this.vyu = preserveSource;
    }

    /// <summary>
    /// Builds the package reader from the stream alone, so it receives neither a context nor a
    /// warning source.
    /// </summary>
    internal WordMlReader(Stream stream, Document document)
        : base(document)
    {
        this.vyp = new Dictionary<string, byte[]>();
        this.vyq = new Dictionary<string, byte[]>();
        this.vyr = new Dictionary<ListStyle, string>();
        this.vys = new Dictionary<ListLevel, string>();
        this.vyt = new Dictionary<string, string>();
        this.vyo = new WordMlPackageReader(stream);
    }

    internal void ReadDocument()
    {
        string name;
        int index;

        this.__n5feceb66ffc86f38d952786c().aqg = false;
        // The "type" attribute defaults to "", so a missing attribute leaves suppression off; only
        // the exact value "paragraph" turns it on.
        this.SetSuppressed(this.vyo.ece("type", "") == "paragraph");

        // A null name and a name missing from the table both get the same reader call and go
        // straight to the next iteration.
        while (this.vyo.__n4e07408562bedb8b60ce05c1("w:body"))
        {
            if ((name = this.vyo.ecd()) == null)
            {
                this.vyo.__nd4735e3a265e16eee03f5971();
                continue;
            }

            // The table is static, so it is built once and shared by every reader instance.
            if (LookupTables.agbq == null)
            {
                LookupTables.agbq = new Dictionary<string, int>(13)
                {
                    { "w:view", 0 },
                    { "w:zoom", 1 },
                    { "w:embedSystemFonts", 2 },
                    { "w:hideSpellingErrors", 3 },
                    { "w:removePersonalInformation", 4 },
                    { "w:removeDateAndTime", 5 },
                    { "w:hideGrammaticalErrors", 6 },
                    { "w:activeWritingStyle", 7 },
                    { "w:uiCompat2000", 8 },
                    { "w:optimizeForBrowser", 9 },
                    { "w:allowPNG", 10 },
                    { "w:doNotEmbedSystemFonts", 11 },
                    { "w:saveFormsData", 12 }
                };
            }

            if (!LookupTables.agbq.TryGetValue(name, out index))
            {
                this.vyo.__nd4735e3a265e16eee03f5971();
                continue;
            }

            // Dispatch follows the table index, not the meaning of the element name; for example
            // "w:view" (0) reaches ReadFormulas and "w:embedSystemFonts" (2) reaches
            // ReadCustomProperties.
            switch (index)
            {
                case 0:
                    this.ReadFormulas();
                    break;

                case 1:
                    DocumentPropertyReader.ReadBuiltinProperties(this);
                    break;

                case 2:
                    DocumentPropertyReader.ReadCustomProperties(this);
                    break;

                case 3:
                    ReaderHelper.isn(this);
                    break;

                // "w:removePersonalInformation" runs no handler, and unlike case 9 and unknown
                // names it makes no reader call before the loop tests its condition again.
                case 4:
                    break;

                case 5:
                    DocumentStateHelper.adih(this);
                    break;

                case 6:
                    // For "w:hideGrammaticalErrors" the styles part is written before adil runs,
                    // and this order is kept.
                    StylesXmlWriter.WriteStylesPart(this);
                    DocumentStateHelper.adil(this);
                    break;

                case 7:
                    this.ReadBinaryData();
                    break;

                case 8:
                    this.ReadVbaData();
                    break;

                case 9:
                    this.vyo.__nd4735e3a265e16eee03f5971();
                    break;

                case 10:
                    ShapeAttributeApplier.BuildBackgroundShape((ConversionContext)this);
                    break;

                case 11:
                    OleHelper.htv(this);
                    break;

                case 12:
                    ShapeHelper2.ohi(this);
                    break;

                default:
                    this.vyo.__nd4735e3a265e16eee03f5971();
                    break;
            }
        }

        // The flag is restored only after the whole body has been consumed, so sorting and link
        // resolution run with it set.
        this.__n5feceb66ffc86f38d952786c().aqg = true;
        this.SortDeferredItems();
        this.ResolveShapeLinks();
    }

    /// <summary>
    /// The result is floating only when the content is not inline and the reader's sqp returns
    /// false.
    /// </summary>
    internal override bool IsFloating()
    {
        return this.IsInlineContent() ? false : !this.vyo.sqp();
    }

    /// <summary>
    /// Collects the text of "v:f" children while ecn holds, then stores the concatenation as a key
    /// that maps to itself. If no such child appears, the empty string is stored. For example, text
    /// "ab" and key "" store "ab", which HasCachedKey can later match.
    /// </summary>
    private void ReadFormulas()
    {
        string name;
        string text = string.Empty;
        string key = string.Empty;

        while (this.vyo.ecn())
        {
            if ((name = this.vyo.ecd()) == null)
            {
                continue;
            }

            if (name == "v:f")
            {
                text = this.vyo.ecf();
            }
            else if (name == "v:f")
            {
                key = this.vyo.ecf();
            }
        }

        string combined = text + key;
        this.vyt[combined] = combined;
    }

    /// <summary>
    /// Reads the embedded element, then takes the "w:data" bytes. An empty array adds nothing, and
    /// otherwise each storage entry is stored in vyq under its name, so a repeated name overwrites
    /// the earlier bytes.
    /// </summary>
    private void ReadBinaryData()
    {
        this.ReadEmbeddedElement();
        byte[] array = this.GetEmbeddedBytes("w:data");

        if (array.Length > 0)
        {
            MemoryStream stream = new MemoryStream(array);
            IDictionaryEnumerator enumerator = new OleStorage(stream).acim().GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                    this.vyq[(string)dictionaryEntry.Key] = ReadStoredData((MemoryStream)dictionaryEntry.Value);
                }
            }
            finally
            {
                // Disposing the enumerator in finally matches what foreach would do, even if
                // reading an entry throws.
                IDisposable disposable;

                if ((disposable = enumerator as IDisposable) != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Moves past the first four bytes of the entry stream before passing it to viq with the Stored
    /// method.
    /// </summary>
    private static byte[] ReadStoredData(Stream stream)
    {
        stream.Position = 4L;
        return ZipDeflater.viq(stream, 0, CompressionMethod.Stored);
    }

    /// <summary>
    /// Skips a 10-byte header, then reads 4-byte tags until the stream ends. Each length read from
    /// the data goes through LimitToRemaining, but a ReadInt32 with fewer than four bytes left
    /// throws EndOfStreamException.
    /// </summary>
    private void ReadVbaData()
    {
        int length = 0;
        int signatureLength = 0;
        Document document = this.__n5feceb66ffc86f38d952786c();
        this.ReadEmbeddedElement();
        MemoryStream memoryStream = new MemoryStream(this.GetEmbeddedBytes("w:vbaData"));
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        binaryReader.ReadBytes(10);

        while (memoryStream.Position < memoryStream.Length)
        {
            int tag = binaryReader.ReadInt32();

            if (tag == -267976704)
            {
                length = binaryReader.ReadInt32();
                binaryReader.ReadBytes(8);
                signatureLength = binaryReader.ReadInt32();
                // The events value is cast straight from the stored integer without a range check.
                document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();

                if (signatureLength > 0)
                {
                    document.VbaSignature = binaryReader.ReadBytes(LimitToRemaining(memoryStream, signatureLength));
                }
            }
            else if (tag == -268369920)
            {
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
            }
            else if (tag == -267714560)
            {
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                continue;
            }
            else if (tag == -267583488)
            {
                int count = binaryReader.ReadInt32();
                byte[] projectData = binaryReader.ReadBytes(LimitToRemaining(memoryStream, count));
                this.ReadVbaProject(projectData);
                continue;
            }
            else
            {
                continue;
            }

            int dataLength = binaryReader.ReadInt32();
            // The remaining payload size is derived from the header. For example, length 120 with
            // signatureLength 30 gives 70 bytes, and length 20 or less gives no read.
            int compressedLength = length - signatureLength - 20;

            if (compressedLength > 0)
            {
                byte[] compressed = binaryReader.ReadBytes(LimitToRemaining(memoryStream, compressedLength));
                byte[] macroData = ZipDeflater.viq(compressed, dataLength, CompressionMethod.Stored);
                MemoryStream stream = new MemoryStream(macroData);
                // Each qualifying block replaces VbaMacros, so the last one read wins.
                document.VbaMacros = new OleStorage(stream).acim();
            }
        }
    }

    /// <summary>
    /// Caps count at the bytes left after the current position. For example, length 50, position 40
    /// and count 20 gives 10, while a negative count or an exhausted stream gives 0.
    /// </summary>
    private static int LimitToRemaining(Stream stream, int count)
    {
        long remaining = stream.Length - stream.Position;

        if (count < 0 || remaining <= 0)
        {
            return 0;
        }

        return count > remaining ? (int)remaining : count;
    }

    private void ReadVbaProject(byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        memoryStream.Position = 16L;
    }

    /// <summary>
    /// Calls ecm, then takes the current element name and loops while the reader stays inside that
    /// element. Each "w:embed" child calls CommitPending, which is why both readers call this
    /// before GetEmbeddedBytes.
    /// </summary>
    private void ReadEmbeddedElement()
    {
        string text;

        this.vyo.ecm();
        string elementName = this.vyo.ecd();

        while (this.vyo.__n4e07408562bedb8b60ce05c1(elementName))
        {
            if ((text = this.vyo.ecd()) == null)
            {
                continue;
            }

            if (text == "w:embed")
            {
                this.CommitPending();
            }
        }
    }

    public override ShapeAttributeReader GetPackageSource()
    {
        return this.vyo;
    }

    /// <summary>
    /// Returns null for an unknown key. Otherwise ajh gets its own stream over the raw bytes, so
    /// disposing the local stream later leaves it intact.
    /// </summary>
    public override DocOleObject LoadOleObject(string key, DocOleObject oleObject)
    {
        if (!this.vyq.ContainsKey(key))
        {
            return null;
        }

        byte[] array = this.vyq[key];
        MemoryStream memoryStream = new MemoryStream(array);

        try
        {
            oleObject.ajh = new MemoryStream(array);

            switch (oleObject.OleObjectType)
            {
                // Office and Visio document types keep their stored bytes unchanged.
                case OleObjectType.Word_97_2003_Document:
                case OleObjectType.WordDocument:
                case OleObjectType.WordMacroDocument:
                case OleObjectType.ExcelBinaryWorksheet:
                case OleObjectType.ExcelWorksheet:
                case OleObjectType.ExcelChart:
                case OleObjectType.ExcelMacroWorksheet:
                case OleObjectType.PowerPoint_97_2003_Presentation:
                case OleObjectType.PowerPointPresentation:
                case OleObjectType.PowerPointMacroPresentation:
                case OleObjectType.PowerPoint_97_2003_Slide:
                case OleObjectType.PowerPointSlide:
                case OleObjectType.PowerPointMacroSlide:
                case OleObjectType.VisioDrawing:
                case OleObjectType.VisioDrawing_2013:
                case OleObjectType.Excel_97_2003_Worksheet:
                    break;

                default:
                    // Any other type is parsed as compound storage and rebuilt into new bytes, and
                    // only Package also receives the two builder values through ajp.
                    memoryStream.Position = 0L;
                    CompoundStorage2 storage = new CompoundStorage2(memoryStream);
                    OlePackageBuilder builder = new OlePackageBuilder();
                    builder.tms(storage.__n5feceb66ffc86f38d952786c());
                    array = builder.tmr();

                    if (oleObject.OleObjectType == OleObjectType.Package)
                    {
                        oleObject.ajp(builder.tmt(), builder.tmu());
                    }

                    break;
            }
        }
        finally
        {
            memoryStream.Dispose();
        }

        // The final bytes, either raw or rebuilt, are passed to both setters.
        oleObject.__n5feceb66ffc86f38d952786c(array);
        oleObject.ajm(array, string.Empty);
        return oleObject;
    }

    public override byte[] GetImageBytes(string key)
    {
        // A missing key gives null rather than an exception.
        return this.vyp.ContainsKey(key) ? this.vyp[key] : null;
    }

    public override string ResolvePath(string path)
    {
        return path;
    }

    public override bool IsExternalTarget(string target)
    {
        // Any target not starting with "Native" counts as external, and a null target throws.
        return !target.StartsWith("Native");
    }

    /// <summary>
    /// The "type" attribute is the cache key, and an empty value returns before any content is
    /// read.
    /// </summary>
    public override void CacheImage()
    {
        string text = this.vyo.ece("type", "");
        byte[] array;

        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        string text2 = this.vyo.eco();
        // Content that is not valid base64 makes FromBase64String throw FormatException.
        array = Convert.FromBase64String(text2);
        // The lowercased extension selects the conversion: ".dibx" and ".png" go through advj,
        // ".unknown" through advk, and anything else is stored as decoded.
        string extension = System.IO.Path.GetExtension(text).ToLower();

        if (extension == ".dibx" || extension == ".png")
        {
            array = TextConverter.advj(array);
        }
        else if (extension == ".unknown")
        {
            array = TextConverter.advk(array);
        }

        // The key is the full type string, so a repeated type overwrites the earlier image.
        this.vyp[text] = this.InternEmbeddedData(array);
    }

    public override void MarkAsTextbox(ShapeBase shape)
    {
        // The shape is marked as a textbox before it is passed to acfj.
        shape.IsTextbox = true;
        TableCloser.acfj(this, shape);
    }

    internal override bool HasCachedKey()
    {
        // Builds the key by concatenation, the same way ReadFormulas builds the keys it stores.
        return this.vyt.ContainsKey(this.vyo.ecj() + this.vyo.ecd());
    }

    internal override Footnote AddFootnote2(FootnoteType type, int index)
    {
        // This method, AddComment2 and GetComment2 throw InvalidOperationException on every call.
        throw new InvalidOperationException();
    }

    internal override void AddComment2(Comment comment)
    {
        throw new InvalidOperationException();
    }

    internal override Comment GetComment2(int index)
    {
        throw new InvalidOperationException();
    }

    internal override bool HasOleObjects()
    {
        return false;
    }

    internal Dictionary<ListStyle, string> GetListStyleNames()
    {
        // Returns the live dictionary rather than a copy, so a caller's changes are seen by this
        // reader, and the same holds for GetListLevelNames.
        return this.vyr;
    }

    internal Dictionary<ListLevel, string> GetListLevelNames()
    {
        return this.vys;
    }

    internal bool IsSourcePreserved()
    {
        return this.vyu;
    }
}
