/*
 * Keeps a PDF stream's content bytes in a MemoryStream alongside its dictionary, plus an
 * animation, a number, a name and a view list that are added to the dictionary when it is written.
 * Content comes in through the constructors, ContentBytes or the Write helpers. ResolveElements
 * decodes it through the dictionary's Filter entry. Write(sprỘ) runs Encode, which compresses only
 * when m_isDirty is set and prepends a filter name, then records Length and writes the dictionary
 * followed by the bytes. Write(EncryptionHandler, long) transforms the content at most once per
 * instance, guarded by m_isWritten.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Annotations;

internal class Pdf3DStream : PdfDictionary, IBoolLong
{
    // 数据流定义
    private const string StreamKeyword = "stream";
    private const string EndStreamKeyword = "endstream";

    /// <summary>
    /// Exposed only through Data; Write and Encode take the written bytes from m_content, not from
    /// this array.
    /// </summary>
    private byte[] m_data;
    private Pdf3DAnimation m_animation;
    private int m_number;
    private string m_name;
    /// <summary>
    /// Only the parameterless constructor creates the collection, so Views is null for streams
    /// built from an existing dictionary, and Write checks for that.
    /// </summary>
    private Pdf3DViewCollection m_views = null;
    private MemoryStream m_content;
    private bool m_encryptionDisabled = false;
    private bool m_isWritten = false;
    /// <summary>
    /// When true, Encode compresses the content and adds a filter name; when false, the bytes are
    /// written as they stand.
    /// </summary>
    private bool m_isDirty;

    /// <summary>
    /// A new empty stream starts dirty, so its first Write compresses whatever was written into it.
    /// </summary>
    internal Pdf3DStream()
    {
        m_content     = new MemoryStream(100);
        m_isDirty     = true;
        m_views       = new Pdf3DViewCollection();
    }

    /// <summary>
    /// Copies data into the stream and starts clean, so loaded bytes are written unchanged until
    /// ResolveElements or IsDirty marks them dirty; a null data throws on data.Length.
    /// </summary>
    internal Pdf3DStream(PdfDictionary východiskový_objekt, byte[] data)
        : base(východiskový_objekt)
    {
        m_content     = new MemoryStream(data.Length);
        ContentBytes  = data;
        m_isDirty     = false;
    }

    public Pdf3DAnimation Animation
    {
        get
        {
            return m_animation;
        }

        set
        {
            m_animation = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return m_data;
        }

        set
        {
            m_data = value;
        }
    }

    public int Number
    {
        get
        {
            return m_number;
        }

        set
        {
            m_number = value;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }

        set
        {
            m_name = value;
        }
    }

    public Pdf3DViewCollection Views
    {
        get
        {
            return this.m_views;
        }
    }

    /// <summary>
    /// 获取保存内容数据的内存流。
    /// </summary>
    /// <value>内存流。</value>
    internal MemoryStream ContentStream
    {
        get
        {
            return this.m_content;
        }
    }

    internal byte[] ContentBytes
    {
        get
        {
            // ToArray returns a new array on each call, so editing the result does not change the
            // stored content.
            return this.m_content.ToArray();
        }

        set
        {
            // SetLength(0) also moves the position back to 0, so the following Write replaces the
            // content instead of appending after the old bytes.
            ContentStream.SetLength(0);
            ContentStream.Write(value, 0, value.Length);
            this.dmj();
        }
    }

    /// <summary>
    /// 获取或设置一个值，指示内容数据在写出时是否需要重新压缩。
    /// </summary>
    internal bool IsDirty
    {
        get
        {
            return m_isDirty;
        }

        set
        {
            this.m_isDirty = value;
            this.dmj();
        }
    }

    public static byte[] ReadAllBytes(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        return ReadStreamBytes(stream, false);
    }

    public static byte[] ReadStreamBytes(Stream stream, bool readAll)
    {
        // With readAll false, the byte count is the current Position when it is nonzero, otherwise
        // the whole Length; for a 10-byte stream at position 4 the result holds the first 4 bytes,
        // and at position 0 all 10.
        long position = 0L;
        long copyLength = 0L;

        if (stream != null)
        {
            position = stream.Position;

            if (stream.Position != 0)
            {
                copyLength = stream.Position;
            }
            else
            {
                copyLength = stream.Length;
            }
        }
        else
        {
            throw new ArgumentNullException("stream");
        }

        if (readAll)
        {
            copyLength = stream.Length;
        }

        byte[] newArray = new byte[copyLength];

        // Reads from the start in one Read call, then restores the caller's position.
        stream.Position = 0L;
        stream.Read(newArray, 0, (int)copyLength);
        stream.Position = position;

        return newArray;
    }

    public static byte[] ToBigEndianUnicodeBytes(Stream stream)
    {
        // Reorders the little-endian UTF-16 bytes returned by ReadAllBytes into big-endian UTF-16.
        return Encoding.Convert(
            Encoding.Unicode,
            Encoding.BigEndianUnicode,
            ReadAllBytes(stream));
    }

    internal void WriteChar(char value)
    {
        // The char goes through UTF-8, so a non-ASCII character becomes two or three bytes.
        WriteString(value.ToString());
    }

    /// <summary>
    /// 直接使用 UTF-8 编码，写入指定的原始数据。
    /// </summary>
    internal void WriteString(string strs)
    {
        // 直接使用 Encoding.UTF8 写入流的原始数据
        if (strs == null)
        {
            throw new ArgumentNullException("strs");
        }

        // Empty strings are rejected as well as null, which matches WriteBytes refusing
        // zero-length arrays.
        if (strs.Length <= 0)
        {
            throw new ArgumentException("strs", "strs");
        }

        byte[] utf8Data = Encoding.UTF8.GetBytes(strs);
        this.WriteBytes(utf8Data);
    }

    internal void WriteBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        if (data.Length <= 0)
        {
            throw new ArgumentException("data", "data");
        }

        // Writes at the stream's current position, which after the ContentBytes setter or an
        // earlier write is the end, so successive calls append.
        m_content.Write(data, 0, data.Length);
        this.dmj();
    }

    internal void DisableEncryption()
    {
        // Read only by Encrypt, where it prevents the content from being transformed.
        this.m_encryptionDisabled = true;
    }

    internal void ResolveElements()
    {
        // 依次使用字典中的滤波器解码内容数据，然后移除滤波器项。
        PdfObject filter = ᜈ("Filter");
        // An spr᳸ entry is replaced by what its ᜅ() returns before the type checks below.
        if (filter is spr᳸)
        {
            filter = ((spr᳸)filter).ᜅ();
        }

        if (filter != null)
        {
            if (filter is sprិ)
            {
                this.ContentBytes = this.Decode(this.ContentBytes, ((sprិ)filter).ᜅ());
            }
            else if (filter is PdfArray)
            {
                // Each filter's output becomes the next filter's input, so the array order is the
                // decoding order.
                foreach (PdfObject item in (PdfArray)filter)
                {
                    string filterName = (item as sprិ).ᜅ();
                    if (filterName == null)
                    {
                        throw new PdfDocumentException("Filter" + " Object" + "exception");
                    }

                    this.ContentBytes = this.Decode(this.ContentBytes, filterName);
                }
            }
            else
            {
                throw new PdfDocumentException("Filter" + " Object" + "exception");
            }
        }

        ᜇ(PdfNamedAction.DecryptString("", 11));
        // Marks the decoded content dirty so the next Write compresses it again.
        m_isDirty = true;
    }

    internal void ResetContent()
    {
        // Empties the content and rewinds it, and marks it dirty so the next Write goes through
        // compression.
        ContentStream.SetLength(0L);
        ContentStream.Position = 0L;
        ᜇ(PdfNamedAction.DecryptString("", 10));
        m_isDirty = true;
        this.dmj();
    }

    public override void Write(sprỘ writer)
    {
        ResourceEventArgs beginArgs = new ResourceEventArgs(writer);
        this.ᜀ(beginArgs);

        // Encode runs before the dictionary is written because it may add a filter name that has
        // to appear in that dictionary.
        byte[] data = this.Encode(writer);

        base.ᜀ(PdfNamedAction.DecryptString("", 7), new sprិ(PdfNamedAction.DecryptString("", 7)));
        base.ᜀ(PdfNamedAction.DecryptString("", 7), new sprិ(PdfNamedAction.DecryptString("", 7)));

        if (m_animation != null)
        {
            base.ᜀ("A", new spr᳸(m_animation));
        }

        base.ᜀ(PdfNamedAction.DecryptString("", 7), new PdfNumber(m_number));

        if (this.Views != null && this.Views.Count > 0)
        {
            PdfArray _3dViewArray = new PdfArray();

            for (int i = 0; i < m_views.Count; i++)
            {
                // Inserting at index i keeps the views in collection order, each wrapped in spr᳸.
                _3dViewArray.Insert(i, new spr᳸(m_views[i]));
            }

            base.ᜀ("VA", new PdfArray(_3dViewArray));
        }

        if (m_name != null)
        {
            base.ᜀ(PdfNamedAction.DecryptString("", 7), new spr᳸(new PdfString(m_name)));
        }

        // Length counts the encoded bytes, not the stored content; 100 content bytes compressed to
        // 40 give Length 40.
        base.ᜀ("Length", new PdfNumber(data.Length));
        base.ᜀ(writer, false);
        writer.WriteName(PdfNamedAction.DecryptString("", 7));
        writer.WriteName(PdfNamedAction.DecryptString("", 7));

        // When the encoded data is empty, neither the bytes nor the name that follows them are
        // written.
        if (data.Length > 0)
        {
            writer.WriteBytes(data);
            writer.WriteName(PdfNamedAction.DecryptString("", 7));
        }

        writer.WriteName(PdfNamedAction.DecryptString("", 7));
        writer.WriteName(PdfNamedAction.DecryptString("", 7));

        ResourceEventArgs endArgs = new ResourceEventArgs(writer);
        this.ᜁ(endArgs);

        if (m_isDirty)
        {
            ᜇ(PdfNamedAction.DecryptString("", 7));
        }
    }

    /// <summary>
    /// 该属性不受支持，访问时总是引发异常。
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    /// <summary>
    /// Forwards to IsEmpty, so this call throws as well.
    /// </summary>
    bool IBoolLong.GetStatus()
    {
        return this.IsEmpty;
    }

    /// <summary>
    /// 获取一个值，指示内容数据是否已经过加密处理。
    /// </summary>
    public bool IsWritten
    {
        get
        {
            return this.m_isWritten;
        }
    }

    bool IBoolLong.IsModified()
    {
        return this.IsWritten;
    }

    public void Write(EncryptionHandler encryptor, long objectNumber)
    {
        // A null encryptor leaves both the content and m_isWritten as they are, so a later call
        // with an encryptor still transforms the content.
        if (encryptor != null && this.m_isWritten == false)
        {
            this.m_isWritten = true;
            this.ContentBytes = encryptor.ComputeObjectKey(objectNumber, this.ContentBytes, false);
        }
    }

    private byte[] Decode(byte[] data, string type)
    {
        if (data != null)
        {
            if (type != null)
            {
                // Empty data is returned without looking up the filter, so even an unrecognized
                // type name does not throw here.
                if (data.Length != 0)
                {
                    sprἦ filter = GetFilter(type);
                    // The data is decompressed first, and the predictor then works on the
                    // decompressed bytes.
                    return ApplyPredictor(filter.Decompress(data), type);
                }
                else
                {
                    return data;
                }
            }
            else
            {
                throw new ArgumentNullException("type");
            }
        }
        else
        {
            throw new ArgumentNullException("data");
        }
    }

    private sprἦ GetFilter(string type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
        }

        // Only these two names are recognized; any other throws PdfDocumentException naming the
        // type.
        switch (type)
        {
            case "V2":
                return new PdfStreamCompressor();

            case "AESV2":
                return new Ascii85Decoder();
        }
        throw new PdfDocumentException("The encrypt type " + type + " is not supported.");
    }

    private byte[] ApplyPredictor(byte[] data, string type)
    {
        // Predictor handling applies only to "V2"; every other type returns the data unchanged.
        if (type == "V2")
        {
            PdfObject value = ᜈ("Parms");
            if (value == null)
            {
                return data;
            }

            PdfDictionary parms = value as PdfDictionary;
            if (parms == null)
            {
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 5));
            }

            // A missing predictor entry defaults to 1, which means no predictor, and the data is
            // returned unchanged.
            int predictor = 1;
            PdfObject predictorValue = parms.ᜈ(PdfNamedAction.DecryptString("", 5));
            if (predictorValue != null)
            {
                predictor = (predictorValue as PdfNumber).GetStatus();
            }

            if (predictor == 1)
            {
                return data;
            }

            if (predictor == 2)
            {
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 5));
            }

            // Once 1 and 2 are handled, only values 3 to 15 pass; 12 goes on to PngPredictor,
            // while 0 or 16 throws with the value appended to the message.
            if (predictor <= 2 || predictor >= 16)
            {
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 5) + predictor.ToString());
            }

            // Colors, columns and bits per component default to 1, 1 and 8 when their entries are
            // absent.
            int colors = 1;
            int columns = 1;
            int bitsPerComponent = 8;

            value = parms.ᜈ(PdfNamedAction.DecryptString("", 5));
            if (value != null)
            {
                colors = (value as PdfNumber).GetStatus();
            }

            value = parms.ᜈ(PdfNamedAction.DecryptString("", 5));
            if (value != null)
            {
                columns = (value as PdfNumber).GetStatus();
            }

            value = parms.ᜈ(PdfNamedAction.DecryptString("", 5));
            if (value != null)
            {
                bitsPerComponent = (value as PdfNumber).GetStatus();
            }

            return PngPredictor.FilterImage(data, colors, columns, bitsPerComponent);
        }

        return data;
    }

    private void UpdateDictionaryEntry()
    {
        PdfArray filters = ᜈ("Filter") as PdfArray;

        // A Filter array with exactly one entry is replaced by that single entry.
        if (filters != null && filters.Count == 1)
        {
            base.ᜀ("Filter", filters.ᜂ(0));
        }
    }

    private byte[] Encode(sprỘ writer)
    {
        PdfCompressionLevel level;

        // The level read back is the one assigned just before, so recodePair is true and m_isDirty
        // alone decides whether the content is compressed.
        writer.Document.CompressionLevel = PdfCompressionLevel.AboveNormal;
        level = writer.Document.CompressionLevel;
        bool recodePair = !(level == PdfCompressionLevel.BestSpeed);

        byte[] remoteData = ContentBytes;

        if (recodePair && m_isDirty)
        {
            PdfStreamCompressor filter = new PdfStreamCompressor(level);
            remoteData = filter.Compress(remoteData);
            // AddFilter puts the new name first, and ResolveElements decodes in array order, so
            // this compression is the first step undone when the stream is read back.
            this.AddFilter(PdfNamedAction.DecryptString("", 13));
        }

        return remoteData;
    }

    private void AddFilter(string fullName)
    {
        PdfObject filter = ᜈ("Filter");
        if (filter is spr᳸)
        {
            filter = ((spr᳸)filter).ᜅ();
        }

        // If the entry is a single name, it is moved into a new array and the new name goes in
        // front; an existing array gets the name at index 0; with no entry at all, the name is
        // stored on its own. Adding B to A gives [B, A].
        PdfArray filters = filter as PdfArray;
        sprិ name = filter as sprិ;

        if (name != null)
        {
            filters = new PdfArray();
            filters.Insert(0, name);
            base.ᜀ("Filter", filters);
        }

        name = new sprិ(fullName);

        if (filters != null)
        {
            filters.Insert(0, name);
        }
        else
        {
            base.ᜀ("Filter", name);
        }
    }

    private byte[] Encrypt(byte[] remoteDara, sprỘ writer)
    {
        PdfDocumentBase document = writer.Document;
        EncryptionHandler encryptor = document.Security.Encryptor;
        if (encryptor.EncryptionEnabled && m_encryptionDisabled == false)
        {
            remoteDara = encryptor.ComputeObjectKey(document.CurrentSavingObj.ObjectNumber, remoteDara, true);
        }
        return remoteDara;
    }
}
