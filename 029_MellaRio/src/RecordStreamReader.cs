/*
 * Wraps a stream in a BinaryReader and builds BIFF records from it through RecordFactory2.ltt.
 * Every record read shares one 8228-byte buffer and a ByteArrayDataProvider over it. The peek
 * methods save the stream position before reading and restore it afterwards. The scan methods step
 * two bytes at a time looking for a record code. A public constructor must supply the stream, and
 * after Dispose every read method throws ArgumentNullException because the stream reference has
 * been cleared.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal class RecordStreamReader : IDisposable
{
    private const int MaxBlockSize = 0x40000;
    private const int DefaultRecordLimit = 0x600;
    private Stream stream;
    private BinaryReader reader;
    private bool disposed;
    /// <summary>
    /// When true, Dispose also disposes the reader and the underlying stream; only the two-argument
    /// constructor can set it.
    /// </summary>
    private bool ownsStream;
    /// <summary>
    /// Lower bound that ReadNextRecord checks against the 16-bit value four bytes after a BOF code;
    /// starts at 0x600.
    /// </summary>
    private int recordLimit;
    private byte[] buffer;
    private DataProvider dataProvider;
    public Stream Stream
    {
        get { return stream; }
    }
    public BinaryReader Reader
    {
        get { return reader; }
    }
    public int RecordLimit
    {
        get { return recordLimit; }
        set { recordLimit = value; }
    }
    public byte[] Buffer
    {
        get { return buffer; }
    }
    public DataProvider DataProvider
    {
        get { return dataProvider; }
    }
    private RecordStreamReader()
    {
        recordLimit = 0x600;
        // Every record read passes this same array, and the provider wrapping it, to
        // RecordFactory2.ltt.
        buffer = new byte[8228];
        dataProvider = new ByteArrayDataProvider(buffer);
    }
    public RecordStreamReader(Stream A_0) : this()
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }
        stream = A_0;
        reader = new BinaryReader(stream);
    }
    public RecordStreamReader(Stream A_0, bool A_1) : this(A_0)
    {
        ownsStream = A_1;
    }
    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        // Set before any cleanup so that a second call returns at once.
        disposed = true;
        if (ownsStream)
        {
            ((IDisposable)reader).Dispose();
            ((IDisposable)stream).Dispose();
        }
        // References are cleared whether or not the stream is owned, so later read calls fail
        // their null check.
        stream = null;
        reader = null;
        buffer = null;
        if (dataProvider != null)
        {
            dataProvider.Dispose();
            dataProvider = null;
        }
    }
    public bool IsEndOfStream()
    {
        bool result;
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        try
        {
            // Reaching the stream length counts as the end; otherwise a zero 16-bit code at the
            // current position also counts.
            if (stream.Position == stream.Length)
            {
                result = true;
            }
            else
            {
                int code = reader.ReadInt16();
                // Rewind the two bytes so the code is still there for the next read.
                reader.BaseStream.Position -= 2L;
                result = (code == 0);
            }
        }
        catch (Exception)
        {
            // Any failure while peeking is reported as end of stream, for example a single byte
            // left, which makes ReadInt16 throw.
            result = true;
        }
        return result;
    }
    public BiffRecordRaw ReadRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        return RecordFactory2.ltt(reader, dataProvider, buffer);
    }
    public BiffRecordRaw ReadEncryptedRecord(IDecryptor A_0)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        return RecordFactory2.ltt(reader, dataProvider, A_0, buffer);
    }
    public BiffRecordRaw PeekRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        // Save the position so the record is read again by the next ReadRecord call.
        long position = stream.Position;
        BiffRecordRaw record = ReadRecord();
        stream.Position = position;
        return record;
    }
    public TBIFFRecord PeekTypedRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        long position = stream.Position;
        // This overload reads only the record code, and restoring the position leaves the whole
        // record in place.
        TBIFFRecord recordType = (TBIFFRecord)RecordFactory2.ltt(reader);
        stream.Position = position;
        return recordType;
    }
    public BiffRecordRaw ReadNextRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        BiffRecordRaw record = null;
        byte[] bytes = new byte[2];
        while (true)
        {
            if (record != null)
            {
                return record;
            }
            // Two bytes combine little-endian, so bytes 0x09 and 0x08 give 0x0809; each pass moves
            // two bytes forward, so only codes at even distances from the start are tested.
            stream.Read(bytes, 0, 2);
            int code = bytes[0] + (bytes[1] << 8);
            TBIFFRecord recordType = (TBIFFRecord)code;
            if (recordType == TBIFFRecord.BOF || recordType == TBIFFRecord.BOF2)
            {
                // Skip the two-byte length after the code, then read the next 16-bit value, named
                // version, to compare with RecordLimit.
                stream.Position += 2L;
                stream.Read(bytes, 0, 2);
                int version = bytes[0] + (bytes[1] << 8);
                if (version < RecordLimit)
                {
                    // A value below the limit, such as 0x500 against the default 0x600, throws
                    // instead of returning a record.
                    throw new FormatException("Down stream data not match, sum length:" + RecordLimit + "minus length:" + version);
                }
                // Step back six bytes to the code so the factory reads the record from its start.
                stream.Position -= 6L;
                record = RecordFactory2.ltt(reader, dataProvider, buffer);
            }
            // The loop returns null once the position reaches the stream length after a step.
            if (stream.Position >= stream.Length)
            {
                return null;
            }
        }
    }
    public BiffRecordRaw ReadRecordOfType(TBIFFRecord A_0)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        BiffRecordRaw record = null;
        while (true)
        {
            if (record != null)
            {
                return record;
            }
            // At end of stream ReadByte returns -1, which the mask turns into 0xFF.
            int code = (stream.ReadByte() & 0xFF) + ((stream.ReadByte() & 0xFF) << 8);
            if (code == (int)A_0)
            {
                // The factory starts reading just after the two code bytes that were consumed
                // here.
                record = RecordFactory2.ltt(reader, dataProvider, buffer);
            }
            if (stream.Position >= stream.Length)
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Peeks at the next 16-bit value without consuming it. A positive value yields a default
    /// RawRecord; zero or a negative value, such as any code of 0x8000 or above, yields null. The
    /// position is restored either way.
    /// </summary>
    protected BiffRecordRaw SkipRecordPadding()
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        Stream baseStream = reader.BaseStream;
        long position = baseStream.Position;
        BiffRecordRaw record = null;
        int code = reader.ReadInt16();
        if (code > 0)
        {
            record = RawRecord.DefaultRecord();
        }
        baseStream.Position = position;
        return record;
    }
}
