/*
 * Holds the raw bytes of a PDF 3D stream in a growable memory buffer along with the animation,
 * views, name and integer that go into its dictionary. Content arrives through the constructors,
 * the Append methods or ReplaceContent. BuildObjectTree undoes each listed filter in order and
 * marks the stream dirty. WriteTo then compresses dirty content, fills in the dictionary entries
 * and writes the dictionary and bytes between the save events. Write encrypts the buffer in place
 * at most once, and isDirty decides both whether compression happens and whether an entry is
 * dropped after saving.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exceptions;

internal class Pdf3DStreamObject : PdfDictionary, IBoolLong
{
    private const string StreamStart = "stream";

    private const string StreamEnd = "endstream";

    private byte[] data;

    private Pdf3DAnimation animation;

    private int integerValue;

    private string name;

    private Pdf3DViewCollection views;

    /// <summary>
    /// Every content change goes through this stream; ToByteArray copies its whole contents
    /// whatever its position.
    /// </summary>
    private MemoryStream buffer;

    private bool isSaved;

    private bool isWritten;

    private bool isDirty;

    public Pdf3DAnimation Animation
    {
        get
        {
            return animation;
        }
        set
        {
            animation = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    public int IntegerValue
    {
        get
        {
            return integerValue;
        }
        set
        {
            integerValue = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public Pdf3DViewCollection Views
    {
        get
        {
            return views;
        }
    }

    internal MemoryStream Buffer
    {
        get
        {
            return buffer;
        }
    }

    internal byte[] ToByteArray()
    {
        return buffer.ToArray();
    }

    /// <summary>
    /// SetLength(0) also moves a MemoryStream's position back to 0, so the new bytes overwrite from
    /// the start rather than appending.
    /// </summary>
    internal void ReplaceContent(byte[] content)
    {
        buffer.SetLength(0L);
        buffer.Write(content, 0, content.Length);
        MarkChanged();
    }

    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
            MarkChanged();
        }
    }

    public bool IsWritten
    {
        get
        {
            return isWritten;
        }
    }

    /// <summary>
    /// New streams start dirty so their content is compressed on write; only this constructor
    /// creates a view collection.
    /// </summary>
    internal Pdf3DStreamObject()
    {
        buffer = new MemoryStream(100);
        isDirty = true;
        views = new Pdf3DViewCollection();
    }

    /// <summary>
    /// Content loaded with an existing dictionary is treated as already encoded: isDirty is cleared
    /// after the copy, so WriteTo emits it unchanged unless it is later decoded or edited. Views
    /// stays null here, which is why WriteTo checks for null.
    /// </summary>
    internal Pdf3DStreamObject(PdfDictionary dictionary, byte[] content)
        : base(dictionary)
    {
        buffer = new MemoryStream(content.Length);
        ReplaceContent(content);
        isDirty = false;
    }

    public static byte[] ReadStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(17892, 9));
        }
        return ReadStreamContent(stream, false);
    }

    /// <summary>
    /// Reads from offset 0 and then restores the caller's position. With readAll false, a 100-byte
    /// stream at position 40 yields 40 bytes, and at position 0 yields all 100. With readAll true
    /// it always yields all 100.
    /// </summary>
    public static byte[] ReadStreamContent(Stream stream, bool readAll)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        long position = stream.Position;
        long length = 0L;
        length = (readAll ? stream.Length : ((stream.Position != 0) ? stream.Position : stream.Length));
        byte[] array = new byte[length];
        stream.Position = 0L;
        stream.Read(array, 0, (int)length);
        stream.Position = position;
        return array;
    }

    /// <summary>
    /// Reads up to the current position (or the whole stream at 0) and reinterprets the UTF-16
    /// little-endian bytes as big-endian, swapping each two-byte code unit.
    /// </summary>
    public static byte[] ConvertToBigEndianUnicode(Stream stream)
    {
        byte[] content = ReadStream(stream);
        return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, content);
    }

    internal void AppendChar(char value)
    {
        AppendText(value.ToString());
    }

    /// <summary>
    /// Null text throws ArgumentNullException and empty text throws ArgumentException; otherwise
    /// the text is appended as UTF-8, so a character such as é adds two bytes.
    /// </summary>
    internal void AppendText(string text)
    {
        if (text != null)
        {
            if (text.Length <= 0)
            {
                throw new ArgumentException(PdfNamedAction.b(17908, 16), PdfNamedAction.b(17908, 16));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            AppendBytes(bytes);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b(17944, 21));
        }
    }

    /// <summary>
    /// Null or empty arrays are rejected rather than ignored; otherwise bytes are added at the
    /// buffer's current position and the object is flagged as changed.
    /// </summary>
    internal void AppendBytes(byte[] content)
    {
        if (content != null)
        {
            if (content.Length <= 0)
            {
                throw new ArgumentException(PdfNamedAction.b(17966, 6), PdfNamedAction.b(17966, 6));
            }
            buffer.Write(content, 0, content.Length);
            MarkChanged();
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b(17972, 118));
        }
    }

    internal void MarkAsSaved()
    {
        isSaved = true;
    }

    /// <summary>
    /// Decodes the buffer in place, one filter at a time in the order the array lists them, each
    /// step feeding on the previous step's output. A single name is decoded once, and a value of
    /// any other type throws. Afterwards an entry is removed and the stream is marked dirty, so the
    /// plain content is compressed again on the next write.
    /// </summary>
    internal void BuildObjectTree()
    {
        IStatusHolder filter = GetValue(PdfNamedAction.b(18040, 12));
        if (filter is PdfReference)
        {
            filter = ((PdfReference)filter).GetObject();
        }
        if (filter != null)
        {
            if (filter is PdfArray)
            {
                PdfArray filters = (PdfArray)filter;
                IEnumerator enumerator = filters.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        IStatusHolder item = (IStatusHolder)enumerator.Current;
                        string filterName = (item as PdfName).GetName();
                        if (filterName != null)
                        {
                            ReplaceContent(DecodeFilter(ToByteArray(), filterName));
                            continue;
                        }
                        throw new PdfDocumentException(PdfNamedAction.b(18040, 12));
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            else
            {
                if (!(filter is PdfName))
                {
                    throw new PdfDocumentException(PdfNamedAction.b(18040, 12));
                }
                PdfName filterName = (PdfName)filter;
                ReplaceContent(DecodeFilter(ToByteArray(), filterName.GetName()));
            }
        }
        Remove(PdfNamedAction.b(18098, 7));
        isDirty = true;
    }

    /// <summary>
    /// Empties the buffer, drops a dictionary entry and marks the stream dirty so a later write
    /// starts from empty content.
    /// </summary>
    internal void ResetContent()
    {
        Buffer.SetLength(0L);
        Buffer.Position = 0L;
        Remove(PdfNamedAction.b(18142, 18));
        isDirty = true;
        MarkChanged();
    }

    public override void WriteTo(IPdfStream writer)
    {
        DocumentEventArgs beginArgs = new DocumentEventArgs(writer);
        OnBeginSave(beginArgs);
        // Compression has to run before the dictionary is written, because it may add a filter
        // entry and its output length is what the length entry records.
        byte[] array = GetCompressedData(writer);
        base.SetValue(PdfNamedAction.b(18214, 5), new PdfName(PdfNamedAction.b(18241, 5)));
        base.SetValue(PdfNamedAction.b(18249, 5), new PdfName(PdfNamedAction.b(18276, 5)));
        if (animation != null)
        {
            base.SetValue(PdfNamedAction.b(18284, 3), new PdfReference((IAutomaticFieldCollection)animation));
        }
        base.SetValue(PdfNamedAction.b(18331, 5), new NumericPrimitive(integerValue));
        // Each view is written as a reference, keeping its position in the collection.
        if (views != null && views.Count > 0)
        {
            PdfArray viewArray = new PdfArray();
            for (int i = 0; i < views.Count; i++)
            {
                viewArray.Insert(i, new PdfReference((IAutomaticFieldCollection)views[i]));
            }
            base.SetValue(PdfNamedAction.b(18385, 5), new PdfArray(viewArray));
        }
        if (name != null)
        {
            base.SetValue(PdfNamedAction.b(18358, 5), new PdfReference((IStatusHolder)new PdfString(name)));
        }
        base.SetValue(PdfNamedAction.b(18429, 17), new NumericPrimitive(array.Length));
        base.WriteTo(writer, false);
        writer.WriteString(PdfNamedAction.b(18470, 6));
        writer.WriteString(PdfNamedAction.b(18453, 12));
        // The bytes and the string after them are written only for non-empty content.
        if (array.Length > 0)
        {
            writer.WriteBytes(array);
            writer.WriteString(PdfNamedAction.b(18481, 13));
        }
        writer.WriteString(PdfNamedAction.b("", 5));
        writer.WriteString(PdfNamedAction.b("", 5));
        DocumentEventArgs endArgs = new DocumentEventArgs(writer);
        OnEndSave(endArgs);
        // For dirty streams an entry is removed after saving, so it does not stay in the
        // dictionary.
        if (isDirty)
        {
            Remove(PdfNamedAction.b(18413, 5));
        }
    }

    /// <summary>
    /// Always throws, so IBoolLong.GetStatus never returns.
    /// </summary>
    public bool ThrowUnsupported()
    {
        throw new Exception(PdfNamedAction.b(17401, 9));
    }

    bool IBoolLong.GetStatus()
    {
        return ThrowUnsupported();
    }

    bool IBoolLong.IsModified()
    {
        return IsWritten;
    }

    /// <summary>
    /// Encrypts the buffer in place with the object number. The isWritten flag ensures a second
    /// call never encrypts the content twice, and calls with a null encryptor leave the buffer and
    /// flag unchanged.
    /// </summary>
    public void Write(IPdfEncryptor encryptor, long objectNumber)
    {
        if (!isWritten && encryptor != null)
        {
            isWritten = true;
            ReplaceContent(encryptor.Encrypt(objectNumber, ToByteArray(), false));
        }
    }

    /// <summary>
    /// Empty content is returned before the filter is looked up, so an unrecognised filter name
    /// only throws when there are bytes to decode.
    /// </summary>
    private byte[] DecodeFilter(byte[] content, string filterName)
    {
        if (content == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(18502, 13));
        }
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(18502, 13));
        }
        if (content.Length == 0)
        {
            return content;
        }
        ICompressor filter = GetFilter(filterName);
        return ApplyPredictor(filter.Decompress(content), filterName);
    }

    /// <summary>
    /// Only two filter names are recognised; any other name throws a PdfDocumentException that
    /// includes the name.
    /// </summary>
    private ICompressor GetFilter(string filterName)
    {
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(9632, 1));
        }
        if (filterName == PdfNamedAction.b(5633, 1))
        {
            return new PdfIdentityEncryptor();
        }
        if (filterName == PdfNamedAction.b(8711, 1))
        {
            return new PdfStreamCompressor();
        }
        throw new PdfDocumentException(PdfNamedAction.b("", 1) + filterName + PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Content is returned unchanged when there is no parameter dictionary or the predictor is 1.
    /// Predictor 2, and values of 16 or more or below 1, throw. Values 3 through 15 are passed to
    /// the PNG predictor decoder, with colours 1, columns 1 and 8 bits per component as defaults.
    /// </summary>
    private byte[] ApplyPredictor(byte[] content, string filterName)
    {
        if (filterName != PdfNamedAction.b(18515, 0))
        {
            return content;
        }
        IStatusHolder value = GetValue(PdfNamedAction.b(18515, 0));
        if (value == null)
        {
            return content;
        }
        PdfDictionary parameters = value as PdfDictionary;
        if (parameters == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b(18515, 0));
        }
        int predictor = (parameters.GetValue(PdfNamedAction.b(18515, 0)) as NumericPrimitive).IntValue;
        if (predictor == 1)
        {
            return content;
        }
        if (predictor == 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b(18515, 0));
        }
        if (predictor >= 16 || predictor <= 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b(18515, 0) + predictor);
        }
        int colors = 1;
        int columns = 1;
        int bitsPerComponent = 8;
        value = parameters.GetValue(PdfNamedAction.b(18569, 0));
        if (value != null)
        {
            colors = (value as NumericPrimitive).IntValue;
        }
        value = parameters.GetValue(PdfNamedAction.b(18569, 0));
        if (value != null)
        {
            columns = (value as NumericPrimitive).IntValue;
        }
        value = parameters.GetValue(PdfNamedAction.b(18569, 0));
        if (value != null)
        {
            bitsPerComponent = (value as NumericPrimitive).IntValue;
        }
        return PngPredictor.DecodeImage(content, colors, columns, bitsPerComponent);
    }

    /// <summary>
    /// Content is compressed only when the level is not BestSpeed and the stream is dirty.
    /// Otherwise the bytes go out as they stand and no filter is added, which keeps already-encoded
    /// content from being compressed twice.
    /// </summary>
    private byte[] GetCompressedData(IPdfStream writer)
    {
        writer.Document.CompressionLevel = PdfCompressionLevel.AboveNormal;
        PdfCompressionLevel compressionLevel = writer.Document.CompressionLevel;
        bool flag = compressionLevel != PdfCompressionLevel.BestSpeed;
        byte[] array = ToByteArray();
        if (!flag || !isDirty)
        {
            return array;
        }
        PdfStreamCompressor flateFilter = new PdfStreamCompressor(compressionLevel);
        array = flateFilter.Compress(array);
        AddFilter(PdfNamedAction.b(18622, 9));
        return array;
    }

    /// <summary>
    /// Filters are listed in decode order, so the newest encoding goes first. An existing single
    /// name X becomes the array [new, X], an existing array gets the new name at index 0, and with
    /// no entry the single name is stored directly.
    /// </summary>
    private void AddFilter(string filterName)
    {
        IStatusHolder filter = GetValue(PdfNamedAction.b(18631, 13));
        if (filter is PdfReference)
        {
            filter = ((PdfReference)filter).GetObject();
        }
        PdfArray filters = filter as PdfArray;
        PdfName filterEntry = filter as PdfName;
        if (filterEntry != null)
        {
            filters = new PdfArray();
            filters.Insert(0, filterEntry);
            base.SetValue(PdfNamedAction.b(18631, 13), filters);
        }
        filterEntry = new PdfName(filterName);
        if (filters != null)
        {
            filters.Insert(0, filterEntry);
        }
        else
        {
            base.SetValue(PdfNamedAction.b(18631, 13), filterEntry);
        }
    }
}
