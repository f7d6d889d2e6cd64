/*
 * Keeps the bytes of a PDF stream object in a memory buffer next to its dictionary entries, and
 * converts them in both directions. Content is appended through AppendChar, WriteString and
 * WriteBytes, and the first two end in WriteBytes, which writes to the buffer and calls
 * MarkModified. On save, SaveTo raises the begin-save event, Flate-compresses the bytes when the
 * document's compression level asks for it, encrypts them with the document's security, records
 * their length and writes dictionary, markers and data to the writer. ResolveReferences goes the
 * other way: it decodes the bytes through the filters named in the dictionary, and ApplyPredictor
 * undoes PNG prediction. The m_isDirty flag connects the two directions by deciding whether the
 * bytes still need compressing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Security;

/// <summary>
/// The inherited dictionary holds the entries that describe the data, and m_dataStream holds the
/// data itself.
/// </summary>
internal class ContentStream : PdfDictionary, IPdfStreamState, IDisposable
{
    private const string StreamKeyword = "stream";
    private const string EndStreamKeyword = "endstream";

    /// <summary>
    /// This object owns the buffer. Replacing it through DataStream or WriteCompressedData disposes
    /// the old buffer, and Dispose releases it and sets the field to null.
    /// </summary>
    private MemoryStream m_dataStream;
    /// <summary>
    /// Set by SkipEncryption. It makes EncryptData return the bytes unchanged even when document
    /// security is enabled.
    /// </summary>
    private bool m_skipEncryption;
    /// <summary>
    /// Makes WriteObject apply an encryptor at most once per instance. WriteObject sets it and
    /// nothing in this class clears it.
    /// </summary>
    private bool m_securityWritten;
    /// <summary>
    /// True while the buffer holds bytes this object has not compressed. New and reset streams
    /// start dirty, streams built from parsed data start clean, and WriteCompressedData clears the
    /// flag. CompressData and CompressContent add a Flate pass only while it is set.
    /// </summary>
    private bool m_isDirty;
    private PdfImageFormat m_imageFormat;

    internal MemoryStream DataStream
    {
        get
        {
            return m_dataStream;
        }
        set
        {
            // The previous buffer is disposed before the new one is stored. A caller must
            // therefore not keep using a stream it has replaced, and assigning the same instance
            // again would dispose it.
            if (m_dataStream != null)
            {
                m_dataStream.Dispose();
            }
            m_dataStream = value;
        }
    }

    internal byte[] DataBytes
    {
        get
        {
            // Copies the whole buffer whatever its Position is.
            return m_dataStream.ToArray();
        }
        set
        {
            // Truncates before rewriting, which leaves Position at the end so later writes append
            // after the new data.
            m_dataStream.SetLength(0L);
            m_dataStream.Write(value, 0, value.Length);
            MarkModified();
        }
    }

    internal bool IsDirty
    {
        get
        {
            return m_isDirty;
        }
        set
        {
            m_isDirty = value;
            // Unlike the direct field writes elsewhere in this class, this setter also calls
            // MarkModified.
            MarkModified();
        }
    }

    internal PdfImageFormat ImageFormat
    {
        get
        {
            return m_imageFormat;
        }
        set
        {
            m_imageFormat = value;
        }
    }

    public bool IsFinalized
    {
        get
        {
            throw new Exception(PdfNamedAction.b("", 5));
        }
    }

    bool IPdfStreamState.IsFinalized
    {
        get
        {
            return IsFinalized;
        }
    }

    public bool HasSecurityWritten
    {
        get
        {
            return m_securityWritten;
        }
    }

    bool IPdfStreamState.HasSecurityWritten
    {
        get
        {
            return HasSecurityWritten;
        }
    }

    internal ContentStream()
    {
        m_dataStream = new MemoryStream();
        m_isDirty = true;
    }

    /// <summary>
    /// Takes the caller's stream as is. Dispose and the DataStream setter will later dispose it.
    /// </summary>
    internal ContentStream(MemoryStream dataStream)
    {
        m_dataStream = dataStream;
        m_isDirty = true;
    }

    /// <summary>
    /// Sizes the buffer to the parsed data and fills it through DataBytes. m_isDirty is assigned
    /// after that call so the stream ends up clean and an unmodified stream is not compressed again
    /// on save.
    /// </summary>
    internal ContentStream(PdfDictionary dictionary, byte[] data)
        : base(dictionary)
    {
        m_dataStream = new MemoryStream(data.Length);
        DataBytes = data;
        m_isDirty = false;
    }

    public void Dispose()
    {
        if (m_dataStream != null)
        {
            m_dataStream.Dispose();
            m_dataStream = null;
        }
    }

    /// <summary>
    /// Returns the bytes from the start of the stream up to its current position, or the whole
    /// length when the position is zero.
    /// </summary>
    public static byte[] ReadStreamBytes(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        return ReadStreamBytes(stream, false);
    }

    /// <summary>
    /// Example: a 100-byte stream at position 40 yields 40 bytes when readAll is false and 100 when
    /// it is true, and at position 0 both yield 100. Because the position is set and then restored,
    /// the stream must be seekable.
    /// </summary>
    public static byte[] ReadStreamBytes(Stream stream, bool readAll)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        long position = stream.Position;
        long length = (stream.Position != 0L) ? stream.Position : stream.Length;
        if (readAll)
        {
            length = stream.Length;
        }
        byte[] buffer = new byte[length];
        stream.Position = 0L;
        stream.Read(buffer, 0, (int)length);
        stream.Position = position;
        return buffer;
    }

    /// <summary>
    /// Reads the bytes that ReadStreamBytes selects as little-endian UTF-16 and returns the same
    /// text as big-endian UTF-16, which in effect swaps each byte pair.
    /// </summary>
    public static byte[] ConvertToBigEndianUnicode(Stream stream)
    {
        byte[] data = ReadStreamBytes(stream);
        return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, data);
    }

    internal void AppendChar(char ch)
    {
        // Once capacity has reached 4194304 bytes (4 MB), a write that would pass it grows the
        // capacity by a fixed 51200 bytes (50 KB). Below that size MemoryStream grows the buffer
        // itself.
        if (m_dataStream.Capacity >= 4194304 && m_dataStream.Capacity < m_dataStream.Position + 1L)
        {
            m_dataStream.Capacity = m_dataStream.Capacity + 51200;
        }
        WriteString(ch.ToString());
    }

    /// <summary>
    /// Encodes as UTF-8, so one non-ASCII character can add several bytes. The capacity check here
    /// counts characters, and WriteBytes repeats the check on the real byte count. An empty string
    /// is rejected with ArgumentException.
    /// </summary>
    internal void WriteString(string text)
    {
        if (m_dataStream.Capacity >= 4194304 && m_dataStream.Capacity < m_dataStream.Position + text.Length)
        {
            m_dataStream.Capacity = m_dataStream.Capacity + 51200;
        }
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        if (text.Length <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
        }
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        WriteBytes(bytes);
        bytes = null;
    }

    /// <summary>
    /// Appends at the buffer's current Position and calls MarkModified after each write. An empty
    /// array is rejected with ArgumentException.
    /// </summary>
    internal void WriteBytes(byte[] data)
    {
        if (m_dataStream.Capacity >= 4194304 && m_dataStream.Capacity < m_dataStream.Position + data.Length)
        {
            m_dataStream.Capacity = m_dataStream.Capacity + 51200;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        if (data.Length <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
        }
        m_dataStream.Write(data, 0, data.Length);
        MarkModified();
    }

    internal void SkipEncryption()
    {
        m_skipEncryption = true;
    }

    /// <summary>
    /// Decodes the buffer in place through the filters named by the entry at index 1, following an
    /// indirect reference first. A single name is applied once. An array applies its names in
    /// order, and each pass feeds the next through DataBytes. Any other value throws
    /// PdfDocumentException. After decoding, the entry is removed and the stream is marked dirty,
    /// because the bytes are now plain and need compressing again on save.
    /// </summary>
    internal void ResolveReferences()
    {
        IStatusHolder filter = GetValue(PdfNamedAction.b("", 1));
        if (filter is PdfReference)
        {
            filter = ((PdfReference)filter).Object;
        }
        if (filter != null)
        {
            if (filter is PdfName)
            {
                PdfName name = filter as PdfName;
                DataBytes = ApplyFilter(DataBytes, name.Value);
            }
            else if (filter is PdfArray)
            {
                PdfArray filters = filter as PdfArray;
                foreach (IStatusHolder item in filters)
                {
                    string filterName = (item as PdfName).Value;
                    if (filterName == null)
                    {
                        throw new PdfDocumentException(PdfNamedAction.b("", 1));
                    }
                    DataBytes = ApplyFilter(DataBytes, filterName);
                }
            }
            else
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 1));
            }
        }
        Remove(PdfNamedAction.b("", 1));
        m_isDirty = true;
    }

    /// <summary>
    /// Empties and rewinds the buffer, drops the entry at index 11 and marks the stream dirty, so
    /// that new content is compressed on save.
    /// </summary>
    internal void Reset()
    {
        DataStream.SetLength(0L);
        DataStream.Position = 0L;
        Remove(PdfNamedAction.b("", 11));
        m_isDirty = true;
        MarkModified();
    }

    internal void WriteCompressedData(IPdfStream writer)
    {
        // CompressContent reads DataBytes before the old buffer is disposed below. Swapping these
        // steps would make it read a disposed stream.
        byte[] data = CompressContent(writer);
        if (m_dataStream != null)
        {
            m_dataStream.Dispose();
        }
        m_dataStream = new MemoryStream();
        m_dataStream.Position = 0L;
        m_dataStream.Write(data, 0, data.Length);
        // Clearing the flag stops a later CompressData from compressing these bytes a second time.
        m_isDirty = false;
    }

    /// <summary>
    /// The data is compressed before it is encrypted, and the length entry is set from the final
    /// byte count so it matches what is written. The dictionary is written first through
    /// base.SaveTo, then the marker strings. The data and the marker after it are written only when
    /// the data is non-empty, then the closing markers follow, and the end-save event fires last.
    /// </summary>
    public override void SaveTo(IPdfStream writer)
    {
        DocumentEventArgs beginArgs = new DocumentEventArgs(writer);
        OnBeginSave(beginArgs);
        byte[] data = CompressData(writer);
        data = EncryptData(data, writer);
        base.SetValue(PdfNamedAction.b("", 18), (IStatusHolder)new NumericPrimitive(data.Length));
        base.SaveTo(writer, false);
        writer.WriteString(PdfNamedAction.b("", 18));
        writer.WriteString(PdfNamedAction.b("", 18));
        if (data.Length > 0)
        {
            writer.WriteBytes(data);
            writer.WriteString(PdfNamedAction.b("", 18));
        }
        writer.WriteString(PdfNamedAction.b("", 18));
        writer.WriteString(PdfNamedAction.b("", 18));
        data = null;
        DocumentEventArgs endArgs = new DocumentEventArgs(writer);
        OnEndSave(endArgs);
        // The length entry does not stay in the dictionary of a stream whose content is still
        // dirty.
        if (m_isDirty)
        {
            Remove(PdfNamedAction.b("", 18));
        }
    }

    /// <summary>
    /// Encrypts the buffer in place with the given encryptor, keyed by the object number, on the
    /// first call that has a non-null encryptor. Later calls do nothing. When the encryptor reports
    /// that metadata is not encrypted, a stream whose entry at index 7 is a name equal to the
    /// string at index 7 is left as is.
    /// </summary>
    public void WriteObject(IPdfEncryptor encryptor, long objectNumber)
    {
        if (encryptor == null || m_securityWritten)
        {
            return;
        }
        // The flag is set before the type check, so a stream that is left unencrypted also counts
        // as handled.
        m_securityWritten = true;
        bool encrypt = true;
        if (!encryptor.EncryptMetadata() && ContainsKey(PdfNamedAction.b("", 7)))
        {
            PdfName type = GetValue(PdfNamedAction.b("", 7)) as PdfName;
            if (type != null && type.Value == PdfNamedAction.b("", 7))
            {
                encrypt = false;
            }
        }
        if (encrypt)
        {
            DataBytes = encryptor.Encrypt(objectNumber, DataBytes, false);
        }
    }

    internal byte[] ApplyFilter(byte[] data, string filterName)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        // Empty data is returned before the filter lookup, so an unknown filter name goes
        // unnoticed on an empty stream. Other data is decoded and then passed through
        // ApplyPredictor.
        if (data.Length == 0)
        {
            return data;
        }
        IPdfFilter filter = GetFilter(filterName);
        return ApplyPredictor(filter.Decode(data), filterName);
    }

    /// <summary>
    /// Maps a filter name to a decoder through a table that is built on first use and cached in
    /// KeywordTable.FilterIndexes. Each decoder is selected by two indexes. Indexes 8 and 9, and
    /// names missing from the table, fall through to a PdfDocumentException that includes the name.
    /// </summary>
    private IPdfFilter GetFilter(string filterName)
    {
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        if (KeywordTable.FilterIndexes == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(10);
            table.Add(PdfNamedAction.b("", 0), 0);
            table.Add(PdfNamedAction.b("", 0), 1);
            table.Add(PdfNamedAction.b("", 0), 2);
            table.Add(PdfNamedAction.b("", 0), 3);
            table.Add(PdfNamedAction.b("", 0), 4);
            table.Add(PdfNamedAction.b("", 0), 5);
            table.Add(PdfNamedAction.b("", 0), 6);
            table.Add(PdfNamedAction.b("", 0), 7);
            table.Add(PdfNamedAction.b("", 0), 8);
            table.Add(PdfNamedAction.b("", 0), 9);
            KeywordTable.FilterIndexes = table;
        }
        int index;
        if (KeywordTable.FilterIndexes.TryGetValue(filterName, out index))
        {
            switch (index)
            {
                case 0:
                case 1:
                    return new FlateFilter();
                case 2:
                case 3:
                    return new AsciiHexFilter2();
                case 4:
                case 5:
                    return new Ascii85Filter();
                case 6:
                case 7:
                    return new AsciiHexFilter();
            }
        }
        throw new PdfDocumentException(string.Concat(PdfNamedAction.b("", 0), filterName, PdfNamedAction.b("", 0)));
    }

    /// <summary>
    /// Runs only when the filter name matches the string at index 18 and a parameters entry exists.
    /// The parameters may be a dictionary or an array whose first element is the dictionary. A
    /// missing predictor or a null first element leaves the predictor at 1, which returns the data
    /// unchanged. Predictors 3 to 15 go to PngPredictor.DecodeImage, and any other value throws.
    /// </summary>
    private byte[] ApplyPredictor(byte[] data, string filterName)
    {
        if (!(filterName == PdfNamedAction.b("", 18)))
        {
            return data;
        }
        IStatusHolder value = GetValue(PdfNamedAction.b("", 18));
        if (value == null)
        {
            return data;
        }
        PdfDictionary parameters = value as PdfDictionary;
        PdfArray parameterArray = value as PdfArray;
        if (parameters == null && parameterArray == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18));
        }
        int predictor = 1;
        if (parameters != null && parameters.ContainsKey(PdfNamedAction.b("", 18)))
        {
            predictor = ((NumericPrimitive)parameters.GetValue(PdfNamedAction.b("", 18))).IntValue;
        }
        else if (parameterArray != null && !(parameterArray.GetElement(0) is PdfNullValue))
        {
            parameters = (PdfDictionary)parameterArray.GetElement(0);
            predictor = parameters.GetInt(PdfNamedAction.b("", 18));
        }
        if (predictor == 1)
        {
            return data;
        }
        if (predictor == 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18));
        }
        if (predictor >= 16 || predictor <= 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18) + predictor.ToString());
        }
        // Defaults apply when an entry is absent. For example, predictor 12 with only a column
        // count of 5 calls DecodeImage(data, 1, 5, 8).
        int colors = 1;
        int columns = 1;
        int bitsPerComponent = 8;
        value = parameters.GetValue(PdfNamedAction.b("", 18));
        if (value != null)
        {
            colors = ((NumericPrimitive)value).IntValue;
        }
        value = parameters.GetValue(PdfNamedAction.b("", 18));
        if (value != null)
        {
            columns = ((NumericPrimitive)value).IntValue;
        }
        value = parameters.GetValue(PdfNamedAction.b("", 18));
        if (value != null)
        {
            bitsPerComponent = ((NumericPrimitive)value).IntValue;
        }
        return PngPredictor.DecodeImage(data, colors, columns, bitsPerComponent);
    }

    /// <summary>
    /// Returns true when the name equals the string at index 11.
    /// </summary>
    private bool IsRestrictedFilter(string filterName)
    {
        bool result = false;
        if (filterName == PdfNamedAction.b("", 11) || filterName == PdfNamedAction.b("", 11))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// CompressData calls this for PDF/A-1b and PDF/X-1a:2001 documents. If the filter entry is a
    /// restricted name, or an array that contains one (the scan stops at the first match),
    /// ResolveReferences decodes the data and marks it dirty, and then the entry at index 0 is
    /// removed.
    /// </summary>
    private void DecodeRestrictedFilters()
    {
        IStatusHolder filter = GetValue(PdfNamedAction.b("", 0));
        if (filter is PdfReference)
        {
            filter = ((PdfReference)filter).Object;
        }
        bool restricted = false;
        if (filter is PdfName)
        {
            PdfName name = filter as PdfName;
            restricted = IsRestrictedFilter(name.Value);
        }
        else if (filter is PdfArray)
        {
            PdfArray filters = filter as PdfArray;
            foreach (IStatusHolder item in filters)
            {
                string filterName = (item as PdfName).Value;
                if (filterName == null)
                {
                    throw new PdfDocumentException(PdfNamedAction.b("", 0));
                }
                restricted = IsRestrictedFilter(filterName);
                if (restricted)
                {
                    break;
                }
            }
        }
        if (restricted)
        {
            ResolveReferences();
            Remove(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Chooses the bytes to write. The compression level comes from the writer's document and is
    /// None when there is no document. For PDF/A-1b and PDF/X-1a:2001 documents, restricted filters
    /// are decoded first.
    /// </summary>
    private byte[] CompressData(IPdfStream writer)
    {
        PdfCompressionLevel level = PdfCompressionLevel.None;
        if (writer.Document != null)
        {
            level = writer.Document.CompressionLevel;
            if (writer.Document is PdfNewDocument)
            {
                PdfNewDocument document = (PdfNewDocument)writer.Document;
                if (document.Conformance == PdfConformanceLevel.Pdf_A1B || document.Conformance == PdfConformanceLevel.Pdf_X1A2001)
                {
                    DecodeRestrictedFilters();
                }
            }
        }
        bool compress = !(level == PdfCompressionLevel.None);
        byte[] data = DataBytes;
        // Dirty, non-empty data is Flate-compressed at the document's level and the filter name is
        // recorded. Clean data falls through unchanged, so bytes that are already encoded are not
        // compressed twice.
        if (compress && m_isDirty && DataBytes.Length > 0)
        {
            FlateFilter filter = new FlateFilter(level);
            data = filter.Compress(data);
            AddFilter(PdfNamedAction.b("", 3));
            return data;
        }
        if (compress)
        {
            return data;
        }
        if (!(writer.Document is PdfNewDocument))
        {
            return data;
        }
        PdfNewDocument newDocument = (PdfNewDocument)writer.Document;
        if (newDocument.Conformance == PdfConformanceLevel.Pdf_A1B || newDocument.Conformance == PdfConformanceLevel.Pdf_X1A2001)
        {
            return data;
        }
        if (ContainsKey(PdfNamedAction.b("", 3)) || !ContainsKey(PdfNamedAction.b("", 3)))
        {
            return data;
        }
        PdfName type = GetValue(PdfNamedAction.b("", 3)) as PdfName;
        if (type == null || !(type.Value == PdfNamedAction.b("", 3)))
        {
            return data;
        }
        FlateFilter normalFilter = new FlateFilter(PdfCompressionLevel.Normal);
        data = normalFilter.Compress(data);
        AddFilter(PdfNamedAction.b("", 3));
        return data;
    }

    /// <summary>
    /// Unlike CompressData, this ignores the document's compression level and always uses Normal,
    /// and it compresses only dirty data. A clean stream's bytes come back untouched.
    /// </summary>
    private byte[] CompressContent(IPdfStream writer)
    {
        byte[] data = DataBytes;
        if (m_isDirty)
        {
            FlateFilter filter = new FlateFilter(PdfCompressionLevel.Normal);
            data = filter.Compress(data);
            AddFilter(PdfNamedAction.b("", 12));
        }
        return data;
    }

    /// <summary>
    /// Puts the new filter name at the front of the filter list, so a decoder that walks the array
    /// in order undoes the newest encoding first. No entry becomes a single name, a single name
    /// becomes an array with the new name in front, and an existing array gets the name inserted at
    /// position 0. A referenced array is changed in place.
    /// </summary>
    private void AddFilter(string filterName)
    {
        IStatusHolder filter = GetValue(PdfNamedAction.b("", 18));
        if (filter is PdfReference)
        {
            filter = ((PdfReference)filter).Object;
        }
        PdfArray filters = filter as PdfArray;
        PdfName name = filter as PdfName;
        if (name != null)
        {
            filters = new PdfArray();
            filters.Insert(0, (IStatusHolder)name);
            base.SetValue(PdfNamedAction.b("", 18), (IStatusHolder)filters);
        }
        name = new PdfName(filterName);
        if (filters == null)
        {
            base.SetValue(PdfNamedAction.b("", 18), (IStatusHolder)name);
            return;
        }
        filters.Insert(0, (IStatusHolder)name);
    }

    /// <summary>
    /// Encrypts with the document's security, keyed by the number of the object being saved, unless
    /// security is off or SkipEncryption was called. writer.Document is dereferenced directly, so
    /// it must not be null here.
    /// </summary>
    private byte[] EncryptData(byte[] data, IPdfStream writer)
    {
        PdfDocumentBase document = writer.Document;
        PdfSecurity security = document.Security;
        if (security.Enabled && !m_skipEncryption)
        {
            data = security.Encrypt(document.CurrentSavingObj.ObjectNumber, data, true);
        }
        return data;
    }
}
