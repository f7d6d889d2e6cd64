/*
 * Holds a PDF stream object's body in a memory stream, lets callers replace it or append text and
 * bytes, and writes it out together with its dictionary. WriteObject raises a begin event,
 * prepares the body, encrypts it when allowed, stores the final byte count, writes the parts, then
 * raises an end event. The m_isNew flag links the steps: in CompressContent, content built in
 * memory is flate-compressed, while content loaded with a dictionary is left as is. Static helpers
 * copy bytes out of seekable streams.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal partial class PdfStreamContent : PdfDictionary, IPdfSerializable, IDisposable, IFlagHolder
{
    private const string StreamKeyword = "stream";
    private const string EndStreamKeyword = "endstream";
    /// <summary>
    /// 4,194,304 bytes is 4 MiB and 51,200 bytes is 50 KiB. The Append methods set the capacity
    /// themselves only once the buffer has reached 4 MiB, and then add one 50 KiB step when a write
    /// would pass it.
    /// </summary>
    private const int LargeCapacity = 4194304;
    private const int CapacityStep = 51200;

    /// <summary>
    /// Owned by this object: replacing it disposes the old stream, and Dispose sets it to null, so
    /// no content method may be used after disposal.
    /// </summary>
    private MemoryStream m_content;
    private bool m_skipEncryption;
    private bool m_flag;
    /// <summary>
    /// False for content loaded with a dictionary and after SetEncryptedContent. It decides whether
    /// CompressContent compresses and whether WriteObject calls jad.
    /// </summary>
    private bool m_isNew;

    internal MemoryStream GetContentStream()
    {
        return m_content;
    }

    internal void SetContentStream(MemoryStream value)
    {
        if (m_content != null)
        {
            m_content.Dispose();
        }
        m_content = value;
    }

    internal byte[] GetContentBytes()
    {
        return m_content.ToArray();
    }

    /// <summary>
    /// Truncates before writing, so no bytes of longer earlier content survive, and Position ends
    /// after the new data, ready for appends.
    /// </summary>
    internal void SetContentBytes(byte[] value)
    {
        m_content.SetLength(0L);
        m_content.Write(value, 0, value.Length);
        jai();
    }

    internal bool GetIsNewContent()
    {
        return m_isNew;
    }

    internal void SetIsNewContent(bool value)
    {
        m_isNew = value;
        jai();
    }

    internal PdfStreamContent()
    {
        m_content = new MemoryStream();
        m_isNew = true;
    }

    internal PdfStreamContent(MemoryStream content)
    {
        m_content = content;
        m_isNew = true;
    }

    internal PdfStreamContent(PdfDictionary dictionary, byte[] data) : base(dictionary)
    {
        m_content = new MemoryStream(data.Length);
        SetContentBytes(data);
        // Loaded bytes are marked not new, so CompressContent returns them unchanged.
        m_isNew = false;
    }

    public void Dispose()
    {
        if (m_content != null)
        {
            m_content.Dispose();
            m_content = null;
        }
    }

    public static byte[] ReadStreamBytes(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        return ReadStreamContent(stream, false);
    }

    /// <summary>
    /// Returns the bytes before the current position, or the whole stream when the position is 0 or
    /// readWholeStream is true. For example, a 100-byte stream at position 40 yields its first 40
    /// bytes, and at position 0 all 100. The stream must be seekable, because it is rewound for the
    /// read and its position is then restored.
    /// </summary>
    public static byte[] ReadStreamContent(Stream stream, bool readWholeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        long position = stream.Position;
        long length = (position != 0L) ? position : stream.Length;
        if (readWholeStream)
        {
            length = stream.Length;
        }

        byte[] buffer = new byte[length];
        stream.Position = 0L;
        stream.Read(buffer, 0, (int)length);
        stream.Position = position;
        return buffer;
    }

    public static byte[] ReadStreamAsBigEndianUnicode(Stream stream)
    {
        byte[] bytes = ReadStreamBytes(stream);
        // "A" stored as 41 00 comes back as 00 41.
        return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
    }

    internal void AppendChar(char value)
    {
        if (m_content.Capacity >= LargeCapacity && m_content.Capacity < m_content.Position + 1L)
        {
            m_content.Capacity = m_content.Capacity + CapacityStep;
        }
        // The char goes through UTF-8, so a char such as é appends two bytes.
        AppendString(value.ToString());
    }

    internal void AppendString(string value)
    {
        // Example: capacity 4,194,304, position 4,194,300 and a 10-char string give capacity
        // 4,245,504. The check counts chars, and below 4 MiB MemoryStream.Write grows the buffer
        // itself.
        if (m_content.Capacity >= LargeCapacity && m_content.Capacity < m_content.Position + value.Length)
        {
            m_content.Capacity = m_content.Capacity + CapacityStep;
        }
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        if (value.Length <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }

        byte[] bytes = Encoding.UTF8.GetBytes(value);
        AppendBytes(bytes);
    }

    internal void AppendBytes(byte[] data)
    {
        if (m_content.Capacity >= LargeCapacity && m_content.Capacity < m_content.Position + data.Length)
        {
            m_content.Capacity = m_content.Capacity + CapacityStep;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (data.Length <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        }

        // Writes at the current Position, which is the end after SetContentBytes or ResetContent
        // but may overwrite bytes if Position was moved.
        m_content.Write(data, 0, data.Length);
        jai();
    }

    internal void SkipEncryption()
    {
        m_skipEncryption = true;
    }

    internal void ResetContent()
    {
        GetContentStream().SetLength(0L);
        GetContentStream().Position = 0L;
        jad(PdfNamedAction.b("", 17));
        // Marking the cleared content new makes CompressContent compress whatever is appended
        // next.
        m_isNew = true;
        jai();
    }

    /// <summary>
    /// Replaces the body with CompressContent's output. Clearing m_isNew afterwards keeps a second
    /// call from compressing the result twice.
    /// </summary>
    internal void SetEncryptedContent(PdfWriter2 writer)
    {
        byte[] data = CompressContent(writer);
        if (m_content != null)
        {
            m_content.Dispose();
        }
        m_content = new MemoryStream();
        m_content.Position = 0L;
        m_content.Write(data, 0, data.Length);
        m_isNew = false;
    }

    public override void WriteObject(PdfWriter2 writer)
    {
        ItemEventArgs2 beginArgs = new ItemEventArgs2(writer);
        izq(beginArgs);

        byte[] data = PrepareContent(writer);
        data = EncryptContent(data, writer);
        // Set from the data after encryption, so the count matches the bytes written, and set
        // before izq(writer, false) and the writes that follow.
        base[PdfNamedAction.b("", 18)] = new PdfNumber(data.Length);
        izq(writer, false);
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 18));
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 18));

        // Empty data writes no body and skips the marker that follows it.
        if (data.Length > 0)
        {
            writer.__n4e07408562bedb8b60ce05c1(data);
            writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 18));
        }

        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 18));
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 18));

        ItemEventArgs2 endArgs = new ItemEventArgs2(writer);
        izz(endArgs);

        if (m_isNew)
        {
            jad(PdfNamedAction.b("", 18));
        }
    }

    public bool ValidateState()
    {
        throw new Exception(PdfNamedAction.b("", 2));
    }

    public bool GetFlag()
    {
        return m_flag;
    }

    /// <summary>
    /// Empty data returns before the compressor lookup, so an unknown filter name throws only for
    /// non-empty data.
    /// </summary>
    internal byte[] EncryptBytes(byte[] data, string filterName)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (data.Length == 0)
        {
            return data;
        }

        ICompressor compressor = GetCompressor(filterName);
        return FinishEncoding(compressor.CompressBytes(data), filterName);
    }

    /// <summary>
    /// Each branch maps two names to one compressor. Any other name throws PdfDocumentException
    /// with the name embedded.
    /// </summary>
    private ICompressor GetCompressor(string filterName)
    {
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }

        if (filterName == PdfNamedAction.b("", 10) || filterName == PdfNamedAction.b("", 10))
        {
            return new FlateCompressor();
        }
        if (filterName == PdfNamedAction.b("", 10) || filterName == PdfNamedAction.b("", 10))
        {
            return new Ascii85Filter();
        }
        if (filterName == PdfNamedAction.b("", 10) || filterName == PdfNamedAction.b("", 10))
        {
            return new Ascii85Encoder();
        }
        if (filterName == PdfNamedAction.b("", 10) || filterName == PdfNamedAction.b("", 10))
        {
            return new LzwFilter();
        }

        throw new PdfDocumentException(string.Concat(PdfNamedAction.b("", 10), filterName, PdfNamedAction.b("", 10)));
    }

    private bool IsKnownFilter(string filterName)
    {
        return filterName == PdfNamedAction.b("", 13) || filterName == PdfNamedAction.b("", 13);
    }

    private byte[] CompressContent(PdfWriter2 writer)
    {
        byte[] data = GetContentBytes();
        if (m_isNew)
        {
            // Only new content is compressed, at normal level, and a filter is added. Other
            // content is returned unchanged.
            FlateCompressor compressor = new FlateCompressor(PdfCompressionLevel.Normal);
            data = compressor.CompressBytes(data);
            AddFilter(PdfNamedAction.b("", 12));
        }
        return data;
    }

    private byte[] EncryptContent(byte[] data, PdfWriter2 writer)
    {
        PdfDocumentBase document = writer.__nef2d127de37b942baad06145();
        EncryptionHandler encryptor = document.Security.Encryptor;
        // Runs only when encryptor.amct() is true and SkipEncryption has not been called. The
        // current saving object's ahrg value is passed along with the data.
        if (encryptor.amct() && !m_skipEncryption)
        {
            data = encryptor.amce(document.CurrentSavingObj.ahrg, data, true);
        }
        return data;
    }
}
