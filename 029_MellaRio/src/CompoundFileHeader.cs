/*
 * Reads, holds and writes the fixed 512-byte header of a compound file, whose first eight bytes
 * must match a fixed signature. The stream constructor reads one 512-byte block and walks a
 * running offset through it field by field. WriteTo and WriteHeader lay out the same fields in the
 * same order, so all three must stay in step or a header will not read back as it was written. A
 * new instance starts from default field values and a copy of the static signature.
 * IsCompoundFileStream lets a caller test a stream before constructing, and GetSectorOffset turns
 * sector numbers into byte positions using the sector shift held here.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class CompoundFileHeader
{
    /// <summary>
    /// Size of the whole header block, and the same 512 that the one-argument GetSectorOffset adds,
    /// so sector 0 begins right after the header.
    /// </summary>
    public const int HeaderSize = 512;

    private const int SignatureSize = 8;

    /// <summary>
    /// Width of each of the six ushort fields, equal to the step the parse and write code adds to
    /// its offset after each one.
    /// </summary>
    internal const int ShortFieldSize = 2;

    internal const int IntFieldSize = 4;

    /// <summary>
    /// Shared template filled once by the static constructor; instance code only compares against
    /// it or copies from it.
    /// </summary>
    private readonly static byte[] Signature;

    private ushort m_reserved;

    private uint m_numberOfDirectorySectors;

    private uint m_numberOfFatSectors;

    private int m_firstDirectorySectorId;

    private int m_reservedSectorId;

    private int m_miniFatSectorCount;

    private int m_difatSectorCount;

    private byte[] m_signature = new byte[8];

    private Guid m_classId = default;

    private ushort m_minorVersion = 62;

    private ushort m_majorVersion = 3;

    private ushort m_byteOrder = 65534;

    /// <summary>
    /// Default 9 makes SectorSize 1 &lt;&lt; 9 = 512, and the mini sector shift of 6 likewise gives
    /// 1 &lt;&lt; 6 = 64.
    /// </summary>
    private ushort m_sectorShift = 9;

    private ushort m_miniSectorShift = 6;

    private int m_transactionSignature = -1;

    private uint m_miniStreamCutoffSize = 4096u;

    private int m_firstMiniFatSectorId = -2;

    private int m_firstDifatSectorId = -2;

    /// <summary>
    /// 109 entries of 4 bytes take 436 bytes, and with the 76 bytes of scalar fields before them
    /// they fill the 512-byte header exactly.
    /// </summary>
    private int[] m_difatEntries = new int[109];

    public CompoundFileHeader()
    {
        // Copies into this instance's own buffer so the static template is never shared through an
        // instance.
        Buffer.BlockCopy(Signature, 0, m_signature, 0, 8);
    }

    public CompoundFileHeader(Stream stream)
    {
        byte[] array = new byte[512];
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        // Length is checked before reading, so a stream shorter than one header is rejected as a
        // format error rather than parsed.
        if (stream.Length < 512)
        {
            throw new CompoundFileFormatException();
        }

        stream.Read(array, 0, 512);
        Buffer.BlockCopy(array, 0, m_signature, 0, 8);
        // The signature is checked before any other field is parsed, so a foreign file fails with
        // CompoundFileFormatException instead of producing meaningless values.
        CheckSignature();
        // Running byte offset; each field advances it by its width, putting the minor version at
        // 24, the sector shift at 30, the directory sector count at 36 and the DIFAT sector count
        // at 72.
        int num = 8;
        byte[] b = new byte[16];
        Buffer.BlockCopy(array, num, b, 0, 16);
        num += 16;
        m_classId = new Guid(b);
        // BitConverter reads in the platform's byte order.
        m_minorVersion = BitConverter.ToUInt16(array, num);
        num += 2;
        m_majorVersion = BitConverter.ToUInt16(array, num);
        num += 2;
        m_byteOrder = BitConverter.ToUInt16(array, num);
        num += 2;
        m_sectorShift = BitConverter.ToUInt16(array, num);
        num += 2;
        m_miniSectorShift = BitConverter.ToUInt16(array, num);
        num += 2;
        m_reserved = BitConverter.ToUInt16(array, num);
        num += 2;
        m_numberOfDirectorySectors = BitConverter.ToUInt32(array, num);
        num += 4;
        m_numberOfFatSectors = BitConverter.ToUInt32(array, num);
        num += 4;
        m_firstDirectorySectorId = BitConverter.ToInt32(array, num);
        num += 4;
        m_transactionSignature = BitConverter.ToInt32(array, num);
        num += 4;
        m_reservedSectorId = BitConverter.ToInt32(array, num);
        num += 4;
        m_miniStreamCutoffSize = BitConverter.ToUInt32(array, num);
        num += 4;
        m_firstMiniFatSectorId = BitConverter.ToInt32(array, num);
        num += 4;
        m_miniFatSectorCount = BitConverter.ToInt32(array, num);
        num += 4;
        m_firstDifatSectorId = BitConverter.ToInt32(array, num);
        num += 4;
        m_difatSectorCount = BitConverter.ToInt32(array, num);
        num += 4;
        // Copies the remaining 436 bytes, starting at offset 76, directly into the int array at
        // four bytes per entry.
        Buffer.BlockCopy(array, num, m_difatEntries, 0, m_difatEntries.Length * 4);
    }

    /// <summary>
    /// Writes at the stream's current position, unlike WriteHeader, which seeks to 0 first; scalar
    /// fields go through WriteValue, which always emits the low byte first.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        byte[] array = new byte[512];
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        Buffer.BlockCopy(m_signature, 0, array, 0, 8);
        int num = 8;
        byte[] array2 = m_classId.ToByteArray();
        Buffer.BlockCopy(array2, 0, array, num, 16);
        num += 16;
        WriteValue(array, num, m_minorVersion);
        num += 2;
        WriteValue(array, num, m_majorVersion);
        num += 2;
        WriteValue(array, num, m_byteOrder);
        num += 2;
        WriteValue(array, num, m_sectorShift);
        num += 2;
        WriteValue(array, num, m_miniSectorShift);
        num += 2;
        WriteValue(array, num, m_reserved);
        num += 2;
        WriteValue(array, num, m_numberOfDirectorySectors);
        num += 4;
        WriteValue(array, num, m_numberOfFatSectors);
        num += 4;
        WriteValue(array, num, m_firstDirectorySectorId);
        num += 4;
        WriteValue(array, num, m_transactionSignature);
        num += 4;
        WriteValue(array, num, m_reservedSectorId);
        num += 4;
        WriteValue(array, num, m_miniStreamCutoffSize);
        num += 4;
        WriteValue(array, num, m_firstMiniFatSectorId);
        num += 4;
        WriteValue(array, num, m_miniFatSectorCount);
        num += 4;
        WriteValue(array, num, m_firstDifatSectorId);
        num += 4;
        WriteValue(array, num, m_difatSectorCount);
        num += 4;
        // The DIFAT array is copied as raw memory, in the platform's layout for int.
        Buffer.BlockCopy(m_difatEntries, 0, array, num, m_difatEntries.Length * 4);
        stream.Write(array, 0, 512);
    }

    /// <summary>
    /// Peeks at eight bytes from the current position and then restores Position, so the same
    /// stream can next be handed to the constructor; it returns false for a null stream or a short
    /// read, and getting or setting Position throws NotSupportedException on a stream that cannot
    /// seek.
    /// </summary>
    public static bool IsCompoundFileStream(Stream stream)
    {
        byte[] array = new byte[8];
        bool result = false;
        if (stream != null)
        {
            long position = stream.Position;
            if (stream.Read(array, 0, 8) == 8)
            {
                result = IsValidSignature(array);
            }

            stream.Position = position;
        }

        return result;
    }

    private void CheckSignature()
    {
        if (!IsValidSignature(m_signature))
        {
            throw new CompoundFileFormatException(RecordTableEnumerator.b("", 9));
        }
    }

    /// <summary>
    /// True only for a non-null array of exactly eight bytes in which every byte matches the
    /// template; the loop stops at the first mismatch.
    /// </summary>
    private static bool IsValidSignature(byte[] signature)
    {
        bool result = false;
        if (signature != null && signature.Length == 8)
        {
            result = true;
            int num = 0;
            while (num < 8)
            {
                if (signature[num] != Signature[num])
                {
                    result = false;
                    break;
                }

                num++;
            }
        }

        return result;
    }

    /// <summary>
    /// Little-endian output: the default byte-order value 65534 (0xFFFE) becomes 0xFE followed by
    /// 0xFF.
    /// </summary>
    private void WriteValue(byte[] buffer, int offset, ushort value)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }

        buffer[offset] = (byte)(value & 0xFFu);
        buffer[offset + 1] = (byte)((value & 0xFF00) >> 8);
    }

    private void WriteValue(byte[] buffer, int offset, uint value)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        buffer[offset] = (byte)(value & 0xFFu);
        value >>= 8;
        buffer[offset + 1] = (byte)(value & 0xFFu);
        value >>= 8;
        buffer[offset + 2] = (byte)(value & 0xFFu);
        value >>= 8;
        buffer[offset + 3] = (byte)(value & 0xFFu);
    }

    /// <summary>
    /// Right-shifting a negative int keeps the sign bits, but only the low byte is taken at each
    /// step, so -1 writes four 0xFF bytes and -2 writes 0xFE, 0xFF, 0xFF, 0xFF.
    /// </summary>
    private void WriteValue(byte[] buffer, int offset, int value)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }

        buffer[offset] = (byte)(value & 0xFF);
        value >>= 8;
        buffer[offset + 1] = (byte)(value & 0xFF);
        value >>= 8;
        buffer[offset + 2] = (byte)(value & 0xFF);
        value >>= 8;
        buffer[offset + 3] = (byte)(value & 0xFF);
    }

    public int SectorSize
    {
        // Derived from the shift rather than stored: shift 9 gives 512 and shift 12 gives 4096.
        get { return 1 << m_sectorShift; }
    }

    public ushort MinorVersion
    {
        get { return m_minorVersion; }
    }

    public ushort MajorVersion
    {
        get { return m_majorVersion; }
    }

    public ushort ByteOrder
    {
        get { return m_byteOrder; }
    }

    public ushort SectorShift
    {
        get { return m_sectorShift; }
    }

    public ushort MiniSectorShift
    {
        get { return m_miniSectorShift; }
    }

    public ushort Reserved
    {
        get { return m_reserved; }
    }

    public uint NumberOfDirectorySectors
    {
        get { return m_numberOfDirectorySectors; }
    }

    public uint NumberOfFatSectors
    {
        get { return m_numberOfFatSectors; }
    }

    /// <summary>
    /// Only the members with setters, plus the contents of DifatEntries, can change after
    /// construction; the versions, shifts and sector counts keep the values read from the stream or
    /// the defaults.
    /// </summary>
    public int FirstDirectorySectorId
    {
        get { return m_firstDirectorySectorId; }
        set { m_firstDirectorySectorId = value; }
    }

    public int TransactionSignature
    {
        get { return m_transactionSignature; }
        set { m_transactionSignature = value; }
    }

    public int ReservedSectorId
    {
        get { return m_reservedSectorId; }
    }

    public uint MiniStreamCutoffSize
    {
        get { return m_miniStreamCutoffSize; }
    }

    public int FirstMiniFatSectorId
    {
        get { return m_firstMiniFatSectorId; }
        set { m_firstMiniFatSectorId = value; }
    }

    public int MiniFatSectorCount
    {
        get { return m_miniFatSectorCount; }
        set { m_miniFatSectorCount = value; }
    }

    public int FirstDifatSectorId
    {
        get { return m_firstDifatSectorId; }
        set { m_firstDifatSectorId = value; }
    }

    public int DifatSectorCount
    {
        get { return m_difatSectorCount; }
        set { m_difatSectorCount = value; }
    }

    /// <summary>
    /// Returns the live array, not a copy, so changes made through it alter what WriteTo and
    /// WriteHeader emit.
    /// </summary>
    public int[] DifatEntries
    {
        get { return m_difatEntries; }
    }

    /// <summary>
    /// Emits the same layout as WriteTo but through BitConverter, in platform byte order, and
    /// always seeks to 0 first so it overwrites the header at the start of the stream; this needs a
    /// stream that is both writable and seekable.
    /// </summary>
    internal void WriteHeader(Stream stream)
    {
        byte[] array = new byte[512];
        Buffer.BlockCopy(m_signature, 0, array, 0, 8);
        int num = 8;
        byte[] array2 = m_classId.ToByteArray();
        Buffer.BlockCopy(array2, 0, array, num, 16);
        num += 16;
        array2 = BitConverter.GetBytes(m_minorVersion);
        Buffer.BlockCopy(array2, 0, array, num, 2);
        num += 2;
        array2 = BitConverter.GetBytes(m_majorVersion);
        Buffer.BlockCopy(array2, 0, array, num, 2);
        num += 2;
        array2 = BitConverter.GetBytes(m_byteOrder);
        Buffer.BlockCopy(array2, 0, array, num, 2);
        num += 2;
        array2 = BitConverter.GetBytes(m_sectorShift);
        Buffer.BlockCopy(array2, 0, array, num, 2);
        num += 2;
        array2 = BitConverter.GetBytes(m_miniSectorShift);
        Buffer.BlockCopy(array2, 0, array, num, 2);
        num += 2;
        array2 = BitConverter.GetBytes(m_reserved);
        Buffer.BlockCopy(array2, 0, array, num, 2);
        num += 2;
        array2 = BitConverter.GetBytes(m_numberOfDirectorySectors);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_numberOfFatSectors);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_firstDirectorySectorId);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_transactionSignature);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_reservedSectorId);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_miniStreamCutoffSize);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_firstMiniFatSectorId);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_miniFatSectorCount);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_firstDifatSectorId);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        array2 = BitConverter.GetBytes(m_difatSectorCount);
        Buffer.BlockCopy(array2, 0, array, num, 4);
        num += 4;
        Buffer.BlockCopy(m_difatEntries, 0, array, num, m_difatEntries.Length * 4);
        stream.Position = 0L;
        stream.Write(array, 0, 512);
    }

    /// <summary>
    /// Sector ids count from the end of the header: with shift 9, id 0 maps to 512 and id 3 maps to
    /// 1536 + 512 = 2048.
    /// </summary>
    internal long GetSectorOffset(int sectorId)
    {
        return (sectorId << m_sectorShift) + 512;
    }

    /// <summary>
    /// The given offset takes the place of the 512 base, so passing 512 matches the other overload
    /// and passing 0 counts sectors from the start of the stream.
    /// </summary>
    internal long GetSectorOffset(int sectorId, int offset)
    {
        return (sectorId << m_sectorShift) + offset;
    }

    /// <summary>
    /// Runs once before the type is first used, so Signature is filled before any constructor or
    /// IsValidSignature reads it.
    /// </summary>
    static CompoundFileHeader()
    {
        Signature = new byte[8] { 208, 207, 17, 224, 161, 177, 26, 225 };
    }
}
