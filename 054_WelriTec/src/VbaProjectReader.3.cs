/*
 * Reads a record stream through jvc and hands each named child record to a handler, keeping raw
 * streams, OLE object bytes and macro key pairs in dictionaries that later lookups read.
 * ReadVbaProject clears the document's atm flag, loops while jvc.ᜃ("defWarp") is true and maps
 * each name through a fixed name-to-index table, then sets atm back and calls fpf and ᜎ.
 * DecodeModules is the only member here that writes jvd, which GetRawStream reads. The Hst and MCr
 * branches read from jvd: LoadOleStreams fills jve for LoadOleObject, and ReadProjectStream copies
 * the signature, event flags and macro storage onto the document. ReadMacroRecordKeys stores
 * joined name pairs in jvh, which ContainsKnownName and IsStreamExhausted check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class VbaProjectReader : sprῧ
{
    /// <summary>
    /// Creates the five lookup tables empty and wraps the stream in a sprᤸ kept in jvc, which the
    /// record-reading methods use.
    /// </summary>
    internal VbaProjectReader(Stream stream, WelriTec.Document document, ReaderContext context) : base(document, context)
    {
        this.jvd = new Dictionary<string, byte[]>();
        this.jve = new Dictionary<string, byte[]>();
        this.jvf = new Dictionary<WelriTec.Documents.ListStyle, string>();
        this.jvg = new Dictionary<WelriTec.Documents.ListLevel, string>();
        this.jvh = new Dictionary<string, string>();
        this.jvc = new sprᤸ(stream);
    }

    /// <summary>
    /// Runs the context constructor first, then stores the flag in jvi, which GetAlternateLayout
    /// returns.
    /// </summary>
    internal VbaProjectReader(Stream stream, WelriTec.Document document, ReaderContext context, bool alternateLayout) : this(stream, document, context)
    {
        this.jvi = alternateLayout;
    }

    /// <summary>
    /// Builds the same tables as the context constructor but passes only the document to the base;
    /// jvi is not set here.
    /// </summary>
    internal VbaProjectReader(Stream stream, WelriTec.Document document) : base(document)
    {
        this.jvd = new Dictionary<string, byte[]>();
        this.jve = new Dictionary<string, byte[]>();
        this.jvf = new Dictionary<WelriTec.Documents.ListStyle, string>();
        this.jvg = new Dictionary<WelriTec.Documents.ListLevel, string>();
        this.jvh = new Dictionary<string, string>();
        this.jvc = new sprᤸ(stream);
    }

    internal void ReadVbaProject()
    {
        // atm stays false for the whole loop and is set back only after the loop ends normally, so
        // an exception from a handler leaves it false.
        this.__n72e339a6c48df2d7f70e5ceb().atm = false;
        // ᜁ receives true only when jvc.ᜀ returns exactly the string passed as its first argument.
        this.ᜁ(this.jvc.ᜀ("v071237Zkw", string.Empty) == "v071237Zkw");
        while (this.jvc.ᜃ("defWarp"))
        {
            string name = this.jvc.ᜭ();
            // A null name gets jvc.ᜂ and the loop moves on, as unknown names do below.
            if (name == null)
            {
                this.jvc.ᜂ();
                continue;
            }
            // The name table is built on first use and cached in the static sprᷮ.ᡕ; its capacity
            // of 13 matches its entries.
            if (sprᷮ.ᡕ == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13) {
                    { "Bin", 0 }, { "Cat", 1 }, { "Dir", 2 }, { "Doc", 3 }, { "Drw", 4 }, { "Gly", 5 }, { "GlS", 6 }, { "Hst", 7 },
                    { "MCr", 8 }, { "Pic", 9 }, { "Shapes", 10 }, { "Slo", 11 }, { "Txo", 12 }
                };
                sprᷮ.ᡕ = dictionary;
            }
            int index;
            // TryGetValue matches names case-sensitively, so "Bin" maps to 0 but "bin" falls here
            // and gets jvc.ᜂ.
            if (!sprᷮ.ᡕ.TryGetValue(name, out index))
            {
                this.jvc.ᜂ();
                continue;
            }
            switch (index)
            {
                case 0:
                    this.ReadMacroRecordKeys();
                    break;

                case 1:
                    ObjectProcessor.ᜁ(this);
                    break;

                case 2:
                    ObjectProcessor.ᜀ(this);
                    break;

                case 3:
                    sprἱ.ᜀ(this);
                    break;

                // Drw records get no handling at all, not even the jvc.ᜂ call that Pic and unknown
                // names get.
                case 4:
                    break;

                case 5:
                    ParserHelper.ᜄ(this);
                    break;

                // GlS runs two handlers in a fixed order: sprḔ.ᜃ first, then ParserHelper.ᜀ.
                case 6:
                    sprḔ.ᜃ(this);
                    ParserHelper.ᜀ(this);
                    break;

                case 7:
                    this.LoadOleStreams();
                    break;

                case 8:
                    this.ReadProjectStream();
                    break;

                case 9:
                    this.jvc.ᜂ();
                    break;

                case 10:
                    FieldProcessor.ᜃ(this);
                    break;

                case 11:
                    spr᪳.ᜀ(this);
                    break;

                case 12:
                    ContentProcessor.ᜁ(this);
                    break;

                default:
                    this.jvc.ᜂ();
                    break;
            }
        }
        // atm is restored before fpf and ᜎ run, so both calls see it set to true.
        this.__n72e339a6c48df2d7f70e5ceb().atm = true;
        this.fpf();
        this.ᜎ();
    }

    /// <summary>
    /// Returns false whenever the current name pair is in jvh; otherwise returns the negation of
    /// jvc.ᜁ().
    /// </summary>
    internal override bool IsStreamExhausted()
    {
        if (!this.ContainsKnownName())
        {
            return !this.jvc.ᜁ();
        }
        return false;
    }

    /// <summary>
    /// Collects the MCr and PMC values while jvc.ᜧ() is true, and a later occurrence of either name
    /// overwrites the earlier one. A missing name leaves its part empty. The parts are joined with
    /// no separator and stored as both key and value, so "ab" plus "c" and "a" plus "bc" give the
    /// same key.
    /// </summary>
    private void ReadMacroRecordKeys()
    {
        string first = string.Empty;
        string second = string.Empty;
        while (this.jvc.ᜧ())
        {
            string name = this.jvc.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == "MCr")
            {
                first = this.jvc.ᜪ();
            }
            else if (name == "PMC")
            {
                second = this.jvc.ᜪ();
            }
        }
        string key = first + second;
        this.jvh[key] = key;
    }

    /// <summary>
    /// Reads the project header, then opens the PROJECT raw stream as OLE storage and stores each
    /// entry, decompressed, in jve under its entry name, replacing any earlier value.
    /// </summary>
    private void LoadOleStreams()
    {
        this.ReadProjectHeader();
        byte[] data = this.GetRawStream("PROJECT");
        // An empty PROJECT stream adds nothing to jve.
        if (data.Length <= 0)
        {
            return;
        }
        MemoryStream stream = new MemoryStream(data);
        OleStorageReader storage = new OleStorageReader(stream);
        foreach (DictionaryEntry entry in storage.ᜃ())
        {
            byte[] buffer = DecompressStream((MemoryStream) entry.Value);
            this.jve[(string) entry.Key] = buffer;
        }
    }

    /// <summary>
    /// Decompression starts after the first four bytes; the position is set on the stream passed
    /// in, so the caller's stream is moved.
    /// </summary>
    private static byte[] DecompressStream(Stream stream)
    {
        stream.Position = 4L;
        return StreamDecompressor.ᜀ(stream, 0, Spire.Compression.Zip.CompressionMethod.Stored);
    }

    private void ReadProjectStream()
    {
        WelriTec.Document document = this.__n72e339a6c48df2d7f70e5ceb();
        this.ReadProjectHeader();
        MemoryStream stream = new MemoryStream(this.GetRawStream("VBA/_VBA_PROJECT"));
        BinaryReader reader = new BinaryReader(stream);
        // The stream is read as tagged records after a 10-byte prefix; each pass reads a
        // little-endian 32-bit tag and handles three kinds.
        reader.ReadBytes(10);
        int compressedLength = 0;
        int signatureLength = 0;
        int uncompressedLength = 0;
        while (stream.Position < stream.Length)
        {
            // A tag that matches no branch consumes only its own four bytes, so the next pass
            // reads the following four bytes as a tag.
            int tag = reader.ReadInt32();
            // Macro record layout: compressed length, 8 skipped bytes, signature length, event
            // flags, signature bytes, uncompressed length, then the compressed body.
            if (tag == -267976704)
            {
                compressedLength = reader.ReadInt32();
                reader.ReadBytes(8);
                signatureLength = reader.ReadInt32();
                document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents) reader.ReadInt32();
                if (signatureLength > 0)
                {
                    document.VbaSignature = reader.ReadBytes(ClampToRemaining(stream, signatureLength));
                }
                uncompressedLength = reader.ReadInt32();
                // The body length is compressedLength minus the signature and 20 bytes of fixed
                // fields; for example, 120 with a 30-byte signature gives 70, which is then
                // clamped to the bytes that remain.
                int count = ClampToRemaining(stream, (compressedLength - signatureLength) - 20);
                // An empty body or a negative uncompressed length skips decompression, and
                // VbaMacros keeps its earlier value.
                if ((count > 0) && (uncompressedLength >= 0))
                {
                    byte[] buffer = reader.ReadBytes(count);
                    byte[] buffer2 = StreamDecompressor.ᜀ(buffer, uncompressedLength, Spire.Compression.Zip.CompressionMethod.Stored);
                    MemoryStream input = new MemoryStream(buffer2);
                    OleStorageReader storage = new OleStorageReader(input);
                    document.VbaMacros = storage.ᜃ();
                }
            }
            else if ((tag == -268369920) || (tag == -267714560))
            {
                reader.ReadInt32();
                reader.ReadInt32();
            }
            else if (tag == -267583488)
            {
                // Length-prefixed record; the clamp keeps ReadBytes inside the stream.
                int length = ClampToRemaining(stream, reader.ReadInt32());
                byte[] rgb = reader.ReadBytes(length);
                this.ReadDesignerRecord(rgb);
            }
        }
    }

    /// <summary>
    /// Returns 0 for zero or negative lengths, otherwise the smaller of length and the bytes left
    /// after the position; for example, 50 with 20 bytes left gives 20.
    /// </summary>
    private static int ClampToRemaining(Stream stream, int length)
    {
        if (length <= 0)
        {
            return 0;
        }
        long remaining = Math.Max(0L, stream.Length - stream.Position);
        return (int) Math.Min((long) length, remaining);
    }

    private void ReadDesignerRecord(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data) {
            Position = 0x10L
        };
    }

    /// <summary>
    /// Calls jvc.ᜨ, takes the current name as the parent, then reads child names while
    /// jvc.ᜃ(parent) is true; each PROJECTWM child triggers the call below. LoadOleStreams and
    /// ReadProjectStream both call this first.
    /// </summary>
    private void ReadProjectHeader()
    {
        this.jvc.ᜨ();
        string parent = this.jvc.ᜭ();
        while (this.jvc.ᜃ(parent))
        {
            string name = this.jvc.ᜭ();
            if (name == "PROJECTWM")
            {
                this.__n9ba8e90e2376b82eff7294a5();
            }
        }
    }

    /// <summary>
    /// Exposes jvc as the base class's record source.
    /// </summary>
    public override spr᳨ GetRecordSource()
    {
        return this.jvc;
    }

    public override WelriTec.Fields.DocOleObject LoadOleObject(string name, WelriTec.Fields.DocOleObject oleObject)
    {
        // An unknown name returns null and leaves oleObject unchanged.
        if (!this.jve.ContainsKey(name))
        {
            return null;
        }
        byte[] buffer = this.jve[name];
        using (MemoryStream stream = new MemoryStream(buffer))
        {
            // ncq gets its own MemoryStream over the stored bytes, so disposing the using stream
            // does not affect it.
            oleObject.ncq = new MemoryStream(buffer);
            WelriTec.Documents.OleObjectType oleObjectType = oleObject.OleObjectType;
            // The listed Office and Visio types keep the stored bytes as they are; any other type
            // is parsed and rebuilt through MacroCodeBuilder, and only Package also receives the
            // builder's two extra values.
            switch (oleObjectType)
            {
                case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
                case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
                case WelriTec.Documents.OleObjectType.ExcelChart:
                case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
                case WelriTec.Documents.OleObjectType.ExcelWorksheet:
                case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
                case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
                case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
                case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
                case WelriTec.Documents.OleObjectType.PowerPointPresentation:
                case WelriTec.Documents.OleObjectType.PowerPointSlide:
                case WelriTec.Documents.OleObjectType.VisioDrawing:
                case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
                case WelriTec.Documents.OleObjectType.WordDocument:
                case WelriTec.Documents.OleObjectType.WordMacroDocument:
                case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
                    break;

                default:
                    // Parsing starts at the first byte of the stored data.
                    stream.Position = 0L;
                    VbaProjectParser parser = new VbaProjectParser(stream);
                    MacroCodeBuilder builder = new MacroCodeBuilder();
                    builder.ᜂ(parser.ᜇ());
                    buffer = builder.ᜃ();
                    if (oleObject.OleObjectType == WelriTec.Documents.OleObjectType.Package)
                    {
                        oleObject.ᜀ(builder.ᜀ(), builder.ᜁ());
                    }
                    break;
            }
        }
        // Both calls receive the rebuilt bytes for converted types and the stored bytes for the
        // listed types.
        oleObject.SetNativeData(buffer);
        oleObject.ᜁ(buffer, string.Empty);
        return oleObject;
    }

    /// <summary>
    /// Unknown names give null rather than an empty array.
    /// </summary>
    public override byte[] GetRawStream(string name)
    {
        if (this.jvd.ContainsKey(name))
        {
            return this.jvd[name];
        }
        return null;
    }

    public override string ResolveName(string name)
    {
        return name;
    }

    /// <summary>
    /// Hides any stream whose name begins with PROJECTWM, longer names included; StartsWith here is
    /// case-sensitive and culture-sensitive.
    /// </summary>
    public override bool IsNotHiddenStream(string name)
    {
        return !name.StartsWith("PROJECTWM");
    }

    /// <summary>
    /// Reads a name through jvc.ᜀ and returns at once when it is null or empty; otherwise it
    /// decodes the base64 text from jvc.ᜢ, transforms it by extension and stores the result of ᜁ in
    /// jvd, replacing any earlier value for that name.
    /// </summary>
    public override void DecodeModules()
    {
        string name = this.jvc.ᜀ("q7Vn2xKe0T", string.Empty);
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        string s = this.jvc.ᜢ();
        // Malformed base64 throws FormatException here, before jvd is touched.
        byte[] buffer = Convert.FromBase64String(s);
        string extension = Path.GetExtension(name).ToLower();
        if (extension != null)
        {
            if ((extension == "BIN") || (extension == "PROJECT"))
            {
                buffer = ByteTransformer.ᜁ(buffer);
            }
            else if (extension == "m3Rz8WdL5c")
            {
                buffer = ByteTransformer.ᜃ(buffer);
            }
        }
        this.jvd[name] = this.ᜁ(buffer);
    }

    /// <summary>
    /// Marks the shape as a textbox before passing it, with this reader, to sprᝓ.ᜀ.
    /// </summary>
    public override void ProcessTextboxShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        shape.IsTextbox = true;
        sprᝓ.ᜀ((sprῧ) this, shape);
    }

    internal override bool ContainsKnownName()
    {
        // Joins jvc.ᜡ() and jvc.ᜭ() with no separator, the same joining that ReadMacroRecordKeys
        // uses for its keys.
        return this.jvh.ContainsKey(this.jvc.ᜡ() + this.jvc.ᜭ());
    }

    /// <summary>
    /// Footnotes and comments are not available through this reader; each of these three calls
    /// throws.
    /// </summary>
    internal override WelriTec.Fields.Footnote GetFootnote(WelriTec.FootnoteType footnoteType, int index)
    {
        throw new InvalidOperationException("br0t5f0kxC");
    }

    internal override void AddComment(WelriTec.Fields.Comment comment)
    {
        throw new InvalidOperationException("l5q6REA8AG");
    }

    internal override WelriTec.Fields.Comment GetComment(int index)
    {
        throw new InvalidOperationException("LwbCqxyvzS");
    }

    /// <summary>
    /// Always reports that no records are left unread.
    /// </summary>
    internal override bool HasUnreadRecords()
    {
        return false;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by callers show up in this reader.
    /// </summary>
    internal Dictionary<WelriTec.Documents.ListStyle, string> GetListStyleNames()
    {
        return this.jvf;
    }

    internal Dictionary<WelriTec.Documents.ListLevel, string> GetListLevelNames()
    {
        return this.jvg;
    }

    /// <summary>
    /// Returns jvi, which the four-argument constructor sets.
    /// </summary>
    internal bool GetAlternateLayout()
    {
        return this.jvi;
    }
}
