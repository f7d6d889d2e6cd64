/// <summary>
/// Reads a source stream tagged WordML as its warning source into a Document. A content reader is
/// built over the stream, and ᜊ walks the children of the root element. Each child's name is mapped
/// through a name-to-kind table that is built once, and the kind picks a handler; unnamed or
/// unknown elements are skipped. The handlers fill state held here: registered names, binary parts
/// keyed by name (returned again by ᜂ), VBA stream data, and the list style and level dictionaries
/// that ᜉ and ᜋ expose. The document's agc flag is cleared during the walk and set again before hbn
/// and ᜐ run, so both of those run only after every top-level element has been read.
/// </summary>
internal class WordMlDocumentReader : DocumentReaderBase {
    /// <summary>
    /// Every element read in this class goes through this reader, and ᜌ hands the same instance to
    /// other code.
    /// </summary>
    WordMlContentReader contentReader;
    /// <summary>
    /// Filled by ᜍ and keyed by part name; a repeated name replaces the earlier bytes.
    /// </summary>
    System.Collections.Generic.Dictionary<string, byte[]> embeddedParts;
    /// <summary>
    /// Filled by ReadVbaStreams, keyed by storage entry name; a repeated key overwrites the earlier
    /// data.
    /// </summary>
    System.Collections.Generic.Dictionary<string, byte[]> vbaStreams;
    System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> listStyleNames;
    System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> listLevelNames;
    /// <summary>
    /// Keys are two text values joined by ReadRegisteredName, and ᜀ() tests membership by joining
    /// ᜡ() with the element name. Both sides must join their parts in the same order: values "x"
    /// and "y" give key "xy", which matches only when ᜡ() returns "x" and the name is "y".
    /// </summary>
    System.Collections.Generic.Dictionary<string, string> registeredNames;
    /// <summary>
    /// Set only by the four-argument constructor and read back through ᜎ; it stays false otherwise.
    /// </summary>
    bool keepSource;
    /// <summary>
    /// All five dictionaries are created before any reading starts, because the handlers called
    /// from ᜊ write into them.
    /// </summary>
    internal WordMlDocumentReader(System.IO.Stream A_0, WelriTec.Document A_1, ReaderOptions A_2)
        : base(A_1, A_2, WelriTec.Documents.Converters.Warning.WarningSource.WordML)
    {
        this.embeddedParts = new System.Collections.Generic.Dictionary<string, byte[]>();
        this.vbaStreams = new System.Collections.Generic.Dictionary<string, byte[]>();
        this.listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
        this.listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
        this.registeredNames = new System.Collections.Generic.Dictionary<string, string>();
        this.contentReader = new WordMlContentReader(A_0, A_2.ᜆ(), WelriTec.Documents.Converters.Warning.WarningSource.WordML);
    }
    internal WordMlDocumentReader(System.IO.Stream A_0, WelriTec.Document A_1, ReaderOptions A_2, bool A_3)
        : this(A_0, A_1, A_2)
    {
        this.keepSource = A_3;
    }
    /// <summary>
    /// In this variant the base gets only the document and the content reader gets only the stream,
    /// so neither receives options or a warning source here.
    /// </summary>
    internal WordMlDocumentReader(System.IO.Stream A_0, WelriTec.Document A_1)
        : base(A_1)
    {
        this.embeddedParts = new System.Collections.Generic.Dictionary<string, byte[]>();
        this.vbaStreams = new System.Collections.Generic.Dictionary<string, byte[]>();
        this.listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
        this.listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
        this.registeredNames = new System.Collections.Generic.Dictionary<string, string>();
        this.contentReader = new WordMlContentReader(A_0);
    }
    internal void ᜊ()
    {
        int stringId = 14;
        // Stays false while the elements are read and is set back to true only after the loop
        // ends.
        this.__ne22aa5195d3e052c35b9387e().agc = false;
        // Compares the content reader's result for a fixed key (with "" as the default) to a fixed
        // string and passes the outcome to ᜁ.
        ᜁ(contentReader.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringId), "") == WelriTec.Collections.ColumnCollection.b("", stringId));
        // Each pass handles one child: a child with no name, or with a name missing from the
        // table, is skipped through ᜂ.
        while (contentReader.ᜃ(WelriTec.Collections.ColumnCollection.b("", stringId)))
        {
            string name = contentReader.ᜭ();
            if (name == null)
            {
                contentReader.ᜂ();
                continue;
            }
            // The table is built on first use and stored in sprᩤ.khg, so later calls reuse it;
            // thirteen names map to kinds 0 to 12, and a duplicate name would make Add throw
            // ArgumentException.
            if (sprᩤ.khg == null)
            {
                System.Collections.Generic.Dictionary<string, int> elementKinds = new System.Collections.Generic.Dictionary<string, int>(13);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 0);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 1);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 2);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 3);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 4);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 5);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 6);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 7);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 8);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 9);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 10);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 11);
                elementKinds.Add(WelriTec.Collections.ColumnCollection.b("", stringId), 12);
                sprᩤ.khg = elementKinds;
            }
            int kind;
            if (!sprᩤ.khg.TryGetValue(name, out kind))
            {
                contentReader.ᜂ();
                continue;
            }
            // Kind 9 is skipped just like an unknown name, kind 4 does nothing in this switch, and
            // kind 6 runs its two handlers in that order.
            switch (kind)
            {
                case 0:
                    ReadRegisteredName();
                    break;
                case 1:
                    lb.ᜁ(this);
                    break;
                case 2:
                    lb.ᜀ(this);
                    break;
                case 3:
                    sprᢴ.ᜀ(this);
                    break;
                case 4:
                    break;
                case 5:
                    lw.ᜄ(this);
                    break;
                case 6:
                    sprឤ.ᜃ(this);
                    lw.ᜀ(this);
                    break;
                case 7:
                    ReadVbaStreams();
                    break;
                case 8:
                    ReadVbaProject();
                    break;
                case 9:
                    contentReader.ᜂ();
                    break;
                case 10:
                    sprᤩ.ᜃ(this);
                    break;
                case 11:
                    sprᩀ.ᜀ(this);
                    break;
                case 12:
                    sprᦕ.ᜁ(this);
                    break;
                default:
                    contentReader.ᜂ();
                    break;
            }
        }
        this.__ne22aa5195d3e052c35b9387e().agc = true;
        // These two passes run only after every top-level element has been read and the flag has
        // been restored.
        hbn();
        ᜐ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ᜃ()
    {
        if (this.ᜀ())
        {
            return false;
        }
        return !this.contentReader.ᜁ();
    }
    private void ReadRegisteredName()
    {
        int stringId = 5;
        string a = "";
        string b = "";
        while (contentReader.ᜧ())
        {
            string name = contentReader.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.Collections.ColumnCollection.b("", stringId))
            {
                a = contentReader.ᜪ();
            }
            else if (name == WelriTec.Collections.ColumnCollection.b("", stringId))
            {
                b = contentReader.ᜪ();
            }
        }
        string key = string.Concat(a, b);
        registeredNames[key] = key;
    }
    private void ReadVbaStreams()
    {
        int stringId = 9;
        ReadBinaryData();
        byte[] data = ᜃ(WelriTec.Collections.ColumnCollection.b("", stringId));
        if (data.Length <= 0)
        {
            return;
        }
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        le storage = new le(stream);
        System.Collections.IDictionaryEnumerator enumerator = storage.ᜃ().GetEnumerator();
        // Disposes the enumerator when it implements IDisposable, in the same way that foreach
        // does.
        try
        {
            while (enumerator.MoveNext())
            {
                System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
                // Each entry value must be a MemoryStream, or the cast throws
                // InvalidCastException.
                byte[] streamData = ExtractStreamData((System.IO.MemoryStream)entry.Value);
                vbaStreams[(string)entry.Key] = streamData;
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
    private static byte[] ExtractStreamData(System.IO.Stream A_0)
    {
        A_0.Position = 4L;
        byte[] data = ik.ᜀ(A_0, 0, Spire.Compression.Zip.CompressionMethod.Stored);
        return data;
    }
    private void ReadVbaProject()
    {
        int stringId = 11;
        WelriTec.Document document = this.__ne22aa5195d3e052c35b9387e();
        ReadBinaryData();
        System.IO.MemoryStream stream = new System.IO.MemoryStream(ᜃ(WelriTec.Collections.ColumnCollection.b("", stringId)));
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
        binaryReader.ReadBytes(10);
        while (stream.Position < stream.Length)
        {
            int recordType = binaryReader.ReadInt32();
            switch (recordType)
            {
                // This code and the third one each carry two 32-bit values, which are read and
                // discarded.
                case -268369920:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267976704:
                {
                    // The layout is total size, 8 bytes passed over, signature size, event flags,
                    // the signature, unpacked size, then the packed bytes. The packed count is the
                    // total minus the signature minus 20, the 20 being the 8 bytes plus three
                    // 4-byte fields; for example, total 1000 with signature 100 gives 880 packed
                    // bytes.
                    int totalSize = binaryReader.ReadInt32();
                    binaryReader.ReadBytes(8);
                    int signatureSize = binaryReader.ReadInt32();
                    document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents)binaryReader.ReadInt32();
                    if (signatureSize > 0)
                    {
                        // The count is capped at what remains in the stream, so an oversized
                        // signature length reads only the bytes that are left.
                        document.VbaSignature = binaryReader.ReadBytes(LimitToRemaining(stream, signatureSize));
                    }
                    int unpackedSize = binaryReader.ReadInt32();
                    int packedSize = totalSize - signatureSize - 20;
                    if (packedSize > 0)
                    {
                        byte[] packed = binaryReader.ReadBytes(LimitToRemaining(stream, packedSize));
                        // An unpacked size that is negative or larger than the packed bytes
                        // actually read is rejected before decoding.
                        if (unpackedSize < 0 || unpackedSize > packed.Length)
                        {
                            throw new System.IO.InvalidDataException();
                        }
                        byte[] projectData = ik.ᜀ(packed, unpackedSize, Spire.Compression.Zip.CompressionMethod.Stored);
                        System.IO.MemoryStream projectStream = new System.IO.MemoryStream(projectData);
                        le storage = new le(projectStream);
                        // Replaces any earlier value, so a later record of this type overwrites
                        // both the macros and the event flags.
                        document.VbaMacros = storage.ᜃ();
                    }
                    break;
                }
                case -267714560:
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    break;
                case -267583488:
                {
                    // A length-prefixed record; the length is capped at the bytes that remain
                    // before the record is handed on.
                    int length = binaryReader.ReadInt32();
                    byte[] record = binaryReader.ReadBytes(LimitToRemaining(stream, length));
                    this.ReadEmbeddedRecord(record);
                    break;
                }
            }
        }
    }
    private static int LimitToRemaining(System.IO.Stream A_0, int A_1)
    {
        long remaining = A_0.Length - A_0.Position;
        return A_1 > remaining ? (int)remaining : A_1;
    }
    private void ReadEmbeddedRecord(byte[] A_0)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream(A_0);
        stream.Position = 16L;
    }
    private void ReadBinaryData()
    {
        int stringId = 2;
        contentReader.ᜨ();
        string endName = contentReader.ᜭ();
        while (contentReader.ᜃ(endName))
        {
            string name = contentReader.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.Collections.ColumnCollection.b("", stringId))
            {
                ᜆ();
            }
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override spr᪔ ᜌ()
    {
        return this.contentReader;
    }
    public override byte[] ᜂ(string A_0)
    {
        if (this.embeddedParts.ContainsKey(A_0))
        {
            return this.embeddedParts[A_0];
        }
        return null;
    }
    public override string ᜀ(string A_0)
    {
        return A_0;
    }
    public override bool ᜁ(string A_0)
    {
        int stringId = 16;
        return !A_0.StartsWith(WelriTec.Collections.ColumnCollection.b("", stringId));
    }
    public override void ᜍ()
    {
        int stringId = 1;
        string name = contentReader.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringId), "");
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        string encoded = contentReader.ᜢ();
        byte[] data = System.Convert.FromBase64String(encoded);
        string extension = System.IO.Path.GetExtension(name).ToLower();
        if (extension != null)
        {
            if (extension == WelriTec.Collections.ColumnCollection.b("", stringId) || extension == WelriTec.Collections.ColumnCollection.b("", stringId))
            {
                data = sprᣇ.ᜁ(data);
            }
            else if (extension == WelriTec.Collections.ColumnCollection.b("", stringId))
            {
                data = sprᣇ.ᜃ(data);
            }
        }
        embeddedParts[name] = ᜁ(data);
    }
    public override void ᜇ(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        // IsTextbox is set before sprᩏ.ᜀ runs, so that call already sees the shape as a textbox.
        A_0.IsTextbox = true;
        sprᩏ.ᜀ(this, A_0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ᜀ()
    {
        return this.registeredNames.ContainsKey(string.Concat(this.contentReader.ᜡ(), this.contentReader.ᜭ()));
    }
    internal override WelriTec.Fields.Footnote ᜀ(WelriTec.FootnoteType A_0, int A_1)
    {
        int stringId = 11;
        throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", stringId));
    }
    internal override void ᜀ(WelriTec.Fields.Comment A_0)
    {
        int stringId = 19;
        throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", stringId));
    }
    internal override WelriTec.Fields.Comment ᜀ(int A_0)
    {
        int stringId = 11;
        throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", stringId));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ᜁ()
    {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> ᜉ()
    {
        return this.listStyleNames;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> ᜋ()
    {
        return this.listLevelNames;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ᜎ()
    {
        return this.keepSource;
    }
}
