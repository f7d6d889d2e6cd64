/*
 * Keeps a 3D stream's dictionary entries and its content in a growable MemoryStream buffer, and
 * writes both out as a stream object. The buffer is filled through SetBuffer, WriteString or
 * WriteBytes, and each change calls jsd. LoadStructure decodes the filters named in the dictionary
 * into the buffer and marks the content as new. WriteTo then compresses new content, sets the
 * entries for animation, view index, views, label and length, and writes the dictionary followed
 * by the bytes. Encrypt works on the buffer itself, and the encrypted flag stops it from running
 * twice.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exceptions;

internal class Pdf3DStream : PdfDictionary, IPdfWritable, IVisibility
{
    const string StreamOperator = "stream";
    const string StreamEndOperator = "endstream";
    private byte[] data;
    private Pdf3DAnimation animation;
    private int viewIndex;
    private string label;
    private Pdf3DViewCollection views;
    private MemoryStream buffer;
    private bool skipEncryption;
    private bool encrypted;
    /// <summary>
    /// When true, WriteTo compresses the buffer and adds a filter name to the dictionary. The first
    /// constructor, LoadStructure and Reset set it to true.
    /// </summary>
    private bool isNew;

    public Pdf3DAnimation GetAnimation()
    {
        return animation;
    }

    public void SetAnimation(Pdf3DAnimation value)
    {
        animation = value;
    }

    public byte[] GetData()
    {
        return data;
    }

    public void SetData(byte[] value)
    {
        data = value;
    }

    public int GetViewIndex()
    {
        return viewIndex;
    }

    public void SetViewIndex(int value)
    {
        viewIndex = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public Pdf3DViewCollection GetViews()
    {
        return views;
    }

    internal MemoryStream GetBuffer()
    {
        return buffer;
    }

    internal byte[] GetBufferBytes()
    {
        return buffer.ToArray();
    }

    internal void SetBuffer(byte[] dataSource)
    {
        // Truncating first replaces the old content instead of overlaying it. The write leaves
        // Position at the end, so a later WriteBytes appends after this data.
        buffer.SetLength(0L);
        buffer.Write(dataSource, 0, dataSource.Length);
        jsd();
    }

    internal bool GetIsNew()
    {
        return isNew;
    }

    internal void SetIsNew(bool value)
    {
        isNew = value;
        jsd();
    }

    internal Pdf3DStream()
        : base()
    {
        // Only this constructor creates the views collection. Objects built from a dictionary keep
        // views null, so GetViews returns null for them.
        buffer = new MemoryStream(100);
        isNew = true;
        views = new Pdf3DViewCollection();
    }

    internal Pdf3DStream(PdfDictionary dictionary, byte[] data)
        : base(dictionary)
    {
        // The capacity matches the incoming data. SetBuffer copies the bytes into the buffer, and
        // isNew stays false so WriteTo writes them without compressing again.
        buffer = new MemoryStream(data.Length);
        SetBuffer(data);
        isNew = false;
    }

    public static byte[] ReadAll(Stream source)
    {
        if (source == null) { throw new ArgumentNullException(PdfNamedAction.b("", 16)); }
        return ReadBytes(source, false);
    }

    public static byte[] ReadBytes(Stream source, bool readToEnd)
    {
        if (source == null) { throw new ArgumentNullException(PdfNamedAction.b("", 18)); }
        // The caller's position is saved and put back after the read, so the read leaves the
        // stream where it was found.
        long originalPosition = source.Position;
        long length;
        // A non-zero position sets how many leading bytes are copied. For a 10-byte stream at
        // position 4, the first 4 bytes are returned, unless readToEnd asks for all 10. At
        // position 0 the whole stream is read.
        if (source.Position != 0L) { length = source.Position; }
        else { length = source.Length; }
        if (readToEnd) { length = source.Length; }
        byte[] bytes = new byte[length];
        source.Position = 0L;
        source.Read(bytes, 0, (int)length);
        source.Position = originalPosition;
        return bytes;
    }

    public static byte[] ReadAllBigEndianUnicode(Stream source)
    {
        byte[] bytes = ReadAll(source);
        // The bytes are read as little-endian UTF-16 and re-encoded big-endian, so each
        // character's two bytes swap, for example 41 00 becomes 00 41.
        return System.Text.Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
    }

    #region Methods
    internal void WriteChar(char value) { WriteString(value.ToString()); }

    internal void WriteString(string text)
    {
        byte[] value;
        // Null and empty text both throw. Because of this, WriteChar always passes a one-character
        // string.
        if (text == null) { throw new ArgumentNullException(PdfNamedAction.b("", 12)); }
        else if (text.Length <= 0) { throw new ArgumentException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12)); }
        else
        {
            value = Encoding.UTF8.GetBytes(text);
            this.WriteBytes(value);
        }
    }

    internal void WriteBytes(byte[] bytes)
    {
        if (bytes == null) { throw new ArgumentNullException(PdfNamedAction.b("", 10)); }
        else if (bytes.Length <= 0) { throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10)); }
        // The bytes are appended at the buffer's current position, which is the end after
        // SetBuffer or a previous write.
        buffer.Write(bytes, 0, bytes.Length); jsd();
    }

    /// <summary>
    /// The flag is read only by EncryptData, which then returns the bytes unchanged.
    /// </summary>
    internal void MarkSkipEncryption() { skipEncryption = true; }

    internal void LoadStructure()
    {
        IVisibility filter = jrm(PdfNamedAction.b("", 0));
        if (filter is PdfReference)
        {
            PdfReference reference = filter as PdfReference;
            // An indirect filter entry is resolved to its target before its type is checked.
            filter = reference.alie();
        }
        if (filter != null)
        {
            if (filter is PdfName)
            {
                PdfName name = filter as PdfName;
                SetBuffer(this.DecodeData(GetBufferBytes(), name.GetEncodedValue()));
            }
            else if (filter is PdfArray)
            {
                PdfArray filters = filter as PdfArray;
                // Filters are decoded in array order. Each step replaces the whole buffer, so the
                // next filter works on the output of the one before it.
                foreach (IVisibility item in filters)
                {
                    string filterName = (item as PdfName).GetEncodedValue();
                    if (filterName == null)
                    {
                        throw new PdfDocumentException(PdfNamedAction.b("", 0));
                    }
                    SetBuffer(this.DecodeData(GetBufferBytes(), filterName));
                }
            }
            else
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 0));
            }
        }
        // After decoding, the buffer holds the plain data and the entry under this key is removed.
        // isNew is then set so that WriteTo compresses the content again and adds its own filter
        // name.
        jry(PdfNamedAction.b("", 0));
        isNew = true;
    }

    internal void Reset()
    {
        GetBuffer().SetLength(0L);
        GetBuffer().Position = 0L;
        // The buffer is emptied and rewound before the entry is removed. Content written after
        // this counts as new.
        jry(PdfNamedAction.b("", 10));
        isNew = true;
        jsd();
    }

    private byte[] DecodeData(byte[] bytes, string filterName)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // Empty input is returned as is, with no filter lookup, so a stream with no content
        // decodes to nothing.
        if (bytes.Length != 0)
        {
            PdfFilter filter = this.GetFilter(filterName);
            // The filter output goes through ApplyPredictor, which changes it only for the filter
            // name it checks and only when decode parameters ask for a predictor.
            return this.ApplyPredictor(filter.__n4e07408562bedb8b60ce05c1(bytes), filterName);
        }
        return bytes;
    }

    private PdfFilter GetFilter(string filterName)
    {
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        if (filterName == PdfNamedAction.b("", 19))
        {
            return new FlateFilter();
        }
        if (filterName == PdfNamedAction.b("", 19))
        {
            return new FlateDecoder();
        }
        throw new PdfDocumentException(PdfNamedAction.b("", 19) + filterName + PdfNamedAction.b("", 19));
    }

    private byte[] ApplyPredictor(byte[] bytes, string filterName)
    {
        if (!(filterName == PdfNamedAction.b("", 18)))
        {
            return bytes;
        }
        // If no parameters entry exists, the filtered bytes are returned unchanged.
        IVisibility entry = jrm(PdfNamedAction.b("", 18));
        if (entry == null)
        {
            return bytes;
        }
        PdfDictionary parameters = entry as PdfDictionary;
        if (parameters == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18));
        }
        int predictor = (parameters.jrm(PdfNamedAction.b("", 18)) as PdfNumber).admf();
        // Predictor 1 returns the bytes unchanged, and values from 3 to 15 go on to the decoder.
        if (predictor == 1)
        {
            return bytes;
        }
        if (predictor == 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18));
        }
        if (predictor >= 16 || predictor <= 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18) + predictor.ToString());
        }
        // These defaults are used when the parameters leave the entries out. For example,
        // predictor 12 with only Columns 5 calls the decoder with 1, 1 and 5.
        int colors = 1;
        int bitsPerComponent = 1;
        int columns = 8;
        entry = parameters.jrm(PdfNamedAction.b("", 18));
        if (entry != null)
        {
            colors = (entry as PdfNumber).admf();
        }
        entry = parameters.jrm(PdfNamedAction.b("", 18));
        if (entry != null)
        {
            bitsPerComponent = (entry as PdfNumber).admf();
        }
        entry = parameters.jrm(PdfNamedAction.b("", 18));
        if (entry != null)
        {
            columns = (entry as PdfNumber).admf();
        }
        return PredictorDecoder.jtf(bytes, colors, bitsPerComponent, columns);
    }

    private void SimplifyFilterArray()
    {
        PdfArray filters = jrm(PdfNamedAction.b("", 2)) as PdfArray;
        // A filter array holding one item is replaced by that item alone.
        if (filters != null && filters.aowo() == 1)
        {
            this.jrl(PdfNamedAction.b("", 2), filters.aown(0));
        }
    }

    private byte[] GetCompressedData(IPdfWriter writer)
    {
        writer.__nef2d127de37b942baad06145().CompressionLevel = PdfCompressionLevel.AboveNormal;
        PdfCompressionLevel level = writer.__nef2d127de37b942baad06145().CompressionLevel;
        bool compress = !(level == PdfCompressionLevel.BestSpeed);
        byte[] result = GetBufferBytes();
        // Only new content is compressed. Data loaded by the second constructor and not yet
        // decoded is written with its existing bytes and filters.
        if (compress && isNew)
        {
            FlateFilter filter = new FlateFilter(level);
            result = filter.CompressBytes(result);
            // The filter name is added after compression, so the dictionary names Flate for
            // exactly the bytes returned.
            this.AddFilter(PdfNamedAction.b("", 2));
        }
        return result;
    }

    private void AddFilter(string filterName)
    {
        IVisibility filter = jrm(PdfNamedAction.b("", 16));
        if (filter is PdfReference)
        {
            PdfReference reference = filter as PdfReference;
            filter = reference.alie();
        }
        PdfArray filters = filter as PdfArray;
        PdfName name = filter as PdfName;
        // A single existing filter name is first wrapped in a new array that replaces the entry.
        // The new name is then inserted at index 0, so a filter X becomes [new, X].
        if (name != null)
        {
            filters = new PdfArray();
            filters.aowp(0, name);
            this.jrl(PdfNamedAction.b("", 16), filters);
        }
        name = new PdfName(filterName);
        // With no existing filter, the new name is stored directly rather than in an array.
        if (filters == null)
        {
            this.jrl(PdfNamedAction.b("", 16), name);
            return;
        }
        filters.aowp(0, name);
    }

    private byte[] EncryptData(byte[] bytes, IPdfWriter writer)
    {
        PdfDocumentBase document = writer.__nef2d127de37b942baad06145();
        PdfSecurityHandler encryptor = document.Security.Encryptor;
        // Bytes are encrypted only when the document is password protected and MarkSkipEncryption
        // has not been called. The current saving object's number is passed to the encryptor.
        if (encryptor.IsPasswordProtected() && !skipEncryption)
        {
            bytes = encryptor.EncryptObjectData(document.CurrentSavingObj.alhs, bytes, true);
        }
        return bytes;
    }

    #endregion

    #region Overrides

    public override void WriteTo(IPdfWriter writer)
    {
        ChangeEventArgs beginArgs = new ChangeEventArgs(writer);
        this.jrl(beginArgs);
        // This call must come before the dictionary is written. It can add a filter name to the
        // dictionary, and its result length becomes the length entry.
        byte[] streamData = this.GetCompressedData(writer);
        this.jrl(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
        this.jrl(PdfNamedAction.b("", 8), new PdfName(PdfNamedAction.b("", 8)));
        if (animation != null)
        {
            this.jrl(PdfNamedAction.b("", 8), new PdfReference((IActionCollection)animation));
        }
        this.jrl(PdfNamedAction.b("", 8), new PdfNumber(viewIndex));
        if (views != null && views.Count > 0)
        {
            PdfArray viewArray = new PdfArray();
            for (int i = 0; i < views.Count; i++)
            {
                // Each view is stored by reference, in the same order as the collection.
                viewArray.aowp(i, new PdfReference((IActionCollection)views[i]));
            }
            this.jrl(PdfNamedAction.b("", 8), new PdfArray(viewArray));
        }
        if (label != null)
        {
            this.jrl(PdfNamedAction.b("", 8), new PdfReference((IVisibility)new PdfStringObject(label)));
        }
        // The length is the byte count after any compression, which is exactly what goes between
        // the stream markers.
        this.jrl(PdfNamedAction.b("", 8), new PdfNumber(streamData.Length));
        this.jrl(writer, false);
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 8));
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 8));
        // Empty data skips both the bytes and the separator written after them.
        if (streamData.Length > 0)
        {
            writer.__n4e07408562bedb8b60ce05c1(streamData);
            writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 8));
        }
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 8));
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 8));
        ChangeEventArgs endArgs = new ChangeEventArgs(writer);
        jru(endArgs);
        // After writing, new content has a key removed from the dictionary, which LoadStructure
        // and Reset also do.
        if (isNew)
        {
            jry(PdfNamedAction.b("", 8));
        }
    }
    #endregion

    #region Not supported

    public bool IsUnsupported()
    {
        throw new Exception(PdfNamedAction.b("", 15));
    }

    public bool GetIsEncrypted()
    {
        return encrypted;
    }

    #endregion

    #region Encrypt/Decrypt
    public void Encrypt(PdfSecurityHandler encryptor, long objectNumber)
    {
        // The encrypted flag makes a second call a no-op, which keeps the buffer from being
        // encrypted twice. A null encryptor also changes nothing.
        if ((encryptor != null) && (!encrypted))
        {
            encrypted = true;
            SetBuffer(encryptor.EncryptObjectData(objectNumber, GetBufferBytes(), false));
        }
    }
    #endregion
}
