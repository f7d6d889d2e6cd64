using System;
using System.IO;

/// <summary>
/// <p>Class CompoundFileHeader.</p>
/// <p>Represents the header of a compound file.</p>
/// </summary>
/// <remarks>
/// Details: http://sc.openoffice.org/compdocfileformat.pdf
/// </remarks>
internal class FileHeader
{
    #region Constants
    /// <summary>
    /// Header's size
    /// </summary>
    public const int HeaderSize = 512;

    /// <summary>
    /// Size of a short value
    /// </summary>
    internal const int ShortSize = 2;

    /// <summary>
    /// Size of an integer value
    /// </summary>
    internal const int IntSize = 4;

    /// <summary>
    /// File's signature/magic identifier
    /// </summary>
    private static readonly byte[] _sign =
        { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

    /// <summary>
    /// Size of the signature
    /// </summary>
    private const Int32 sign_size = 8;

    #endregion

    #region FieldsExField

    private readonly byte[] _signature = new byte[sign_size];
    private Guid _clsid;                      // 16 bytes
    private UInt16 _minorVersion = 0x3E;      // 2 bytes
    private UInt16 _majorVersion = 0x0003;    // 2 bytes
    private UInt16 _byteOrder = 0xFFFE;       // 2 bytes
    private UInt16 _sectorShift = 0x0009;     // 2 bytes
    private UInt16 _miniSectorShift = 0x06;   // 2 bytes
    // Mini-sector size = 2^6 = 64.
    private UInt16 _reserved;                // 2 bytes
    private UInt32 _reserved1;               // 4 bytes
    private UInt32 _reserved2;               // 4 bytes
    private Int32 _bbdStreams;               // 4 bytes, BBD's size in sectors
    private Int32 _propStreamStartSafe = -1;     // 4 bytes, start sector no
    // of the directory
    private Int32 _propStreams;              // 4 bytes
    private UInt32 _minSizeInStandardStream = 4096; // 4 bytes
    private Int32 _minStreamStartSafe = -2;      // 4 bytes, sector number
    private Int32 _dirStreams;               // 4 bytes
    private Int32 _masterSectorNo = -2;   // 4 bytes
    private Int32 _masterStreamCount;     // 4 bytes

    private readonly Int32[] _masterStreams = new Int32[109];	// 109 * 4 bytes
    // list of master sector id's.

    #endregion
    #region Constructors

    /// <summary>
    /// Create new, empty Compound File.
    /// </summary>
    public FileHeader()
    {
        System.Buffer.BlockCopy(_sign, 0, _signature, 0, 8);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompoundFileHeader"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public FileHeader(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (stream.Length < HeaderSize)
            throw new CompoundFileFormatException();
        //Read data from provided stream, make sure it is the right place
        Byte[] buf = new Byte[HeaderSize];
        stream.Read(buf, 0, HeaderSize);

        // File signature (8 bytes)
        System.Buffer.BlockCopy(buf, 0, _signature, 0, sign_size);
        ValidateSignature();

        Int32 offset = sign_size;

        // CLSID 16
        Byte[] clsi = new Byte[16];
        System.Buffer.BlockCopy(buf, offset, clsi, 0, 16);
        offset += 16;
        _clsid = new Guid(clsi);

        // Minor version 2
        _minorVersion = BitConverter.ToUInt16(buf, offset);
        offset += 2;

        // Major version 2
        _majorVersion = BitConverter.ToUInt16(buf, offset);
        offset += 2;

        // Byte order 2
        _byteOrder = BitConverter.ToUInt16(buf, offset);
        offset += 2;

        // Sector shift 2
        _sectorShift = BitConverter.ToUInt16(buf, offset);
        if (_sectorShift >= 31)
            throw new CompoundFileFormatException("Invalid compound file sector shift.");
        offset += 2;

        // Mini-sector shift 2
        _miniSectorShift = BitConverter.ToUInt16(buf, offset);
        offset += 2;

        // Reserved 2
        _reserved = BitConverter.ToUInt16(buf, offset);
        offset += 2;

        // Reserved 4
        _reserved1 = BitConverter.ToUInt32(buf, offset);
        offset += 4;

        // Reserved 4
        _reserved2 = BitConverter.ToUInt32(buf, offset);
        offset += 4;

        // BBD's size (number of sectors) 4
        _bbdStreams = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // Start sector no. Of directory 4
        _propStreamStartSafe = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // Property stream count 4
        _propStreams = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // usually 4096 bytes 4
        _minSizeInStandardStream = BitConverter.ToUInt32(buf, offset);
        offset += 4;

        // Start sector of small blocks 4
        _minStreamStartSafe = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // Directory stream count 4
        _dirStreams = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // First NBD sector (number) 4
        _masterSectorNo = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // Size of NBD in sectors 4
        _masterStreamCount = BitConverter.ToInt32(buf, offset);
        offset += 4;

        // NBD: array of up to 109 sector numbers (4 Bytes each, 
        // totalling 436 bytes)
        System.Buffer.BlockCopy(buf, offset, _masterStreams,
            0, _masterStreams.Length * 4);
    }

    #endregion
    #region Methods
    /// <summary>
    /// Write as stream
    /// </summary>
    /// <param name="stream">The stream.</param>
    public void Write(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        Byte[] buf = new Byte[HeaderSize];

        // File signature (8 bytes)
        System.Buffer.BlockCopy(_signature, 0, buf, 0, sign_size);
        Int32 offset = sign_size;

        // CLSID 16
        Byte[] clsi = _clsid.ToByteArray();
        System.Buffer.BlockCopy(clsi, 0, buf, offset, 16);
        offset += 16;

        // Minor version 2
        GetBytes(buf, offset, _minorVersion);
        offset += 2;

        // Major version 2
        GetBytes(buf, offset, _majorVersion);
        offset += 2;

        // Byte order 2
        GetBytes(buf, offset, _byteOrder);
        offset += 2;

        // Sector shift 2
        GetBytes(buf, offset, _sectorShift);
        offset += 2;

        // Mini-sector shift 2
        GetBytes(buf, offset, _miniSectorShift);
        offset += 2;

        // Reserved 2
        GetBytes(buf, offset, _reserved);
        offset += 2;

        // Reserved 4
        GetBytes(buf, offset, _reserved1);
        offset += 4;

        // Reserved 4
        GetBytes(buf, offset, _reserved2);
        offset += 4;

        // BBD's size (number of sectors) 4
        GetBytes(buf, offset, _bbdStreams);
        offset += 4;

        // Start sector no. Of directory 4
        GetBytes(buf, offset, _propStreamStartSafe);
        offset += 4;

        // Property stream count 4
        GetBytes(buf, offset, _propStreams);
        offset += 4;

        // usually 4096 bytes 4
        GetBytes(buf, offset, _minSizeInStandardStream);
        offset += 4;

        // Start sector of small blocks 4
        GetBytes(buf, offset, _minStreamStartSafe);
        offset += 4;

        // Directory stream count 4
        GetBytes(buf, offset, _dirStreams);
        offset += 4;

        // First NBD sector (number) 4
        GetBytes(buf, offset, _masterSectorNo);
        offset += 4;

        // Size of NBD in sectors 4
        GetBytes(buf, offset, _masterStreamCount);
        offset += 4;

        // NBD: array of up to 109 sector numbers (4 Bytes each, 
        // totalling 436 bytes)
        System.Buffer.BlockCopy(_masterStreams, 0, buf, offset,
            _masterStreams.Length * 4);

        stream.Write(buf, 0, HeaderSize);
    }

    /// <summary>
    /// Determines whether [is compound file] [the specified stream].
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>
    /// 	<c>true</c> if [is compound file] [the specified stream]; 
    /// otherwise, <c>false</c>.
    /// </returns>
    public static Boolean IsCompoundFile(Stream stream)
    {
        Boolean result = false;
        if (stream != null)
        {
            Byte[] sign = new Byte[sign_size];

            // Read signature
            Int64 oldPosition = stream.Position;
            if (stream.Read(sign, 0, sign_size) == sign_size)
                result = IsCompoundFile(sign);
            stream.Position = oldPosition;
        }

        return result;
    }

    /// <summary>
    /// Checks the signature of the header.
    /// </summary>
    private void ValidateSignature()
    {
        if (!IsCompoundFile(_signature))
            throw new CompoundFileFormatException("Invalid compound file signature.");
    }
    #endregion
    #region Helper methods
    /// <summary>
    /// Determines whether [the specified sign] is compound file.
    /// </summary>
    /// <param name="sign">The sign.</param>
    /// <returns>
    /// 	<c>true</c> if [is compound file] [the specified sign]; 
    /// otherwise, <c>false</c>.
    /// </returns>
    private static bool IsCompoundFile(byte[] sign)
    {
        bool test = false;
        if (sign != null && sign.Length == 8)
        {
            test = true;
            int i = 0;
            while (i < 8 && test)
            {
                if (sign[i] != _sign[i])
                    test = false;
                i++;
            }
        }
        return test;
    }

    /// <summary>
    /// Converts data to Bytes.
    /// </summary>
    /// <param name="buff">The buff.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    private void GetBytes(Byte[] buff, Int32 offset, UInt16 value)
    {
        if (buff == null)
            throw new ArgumentNullException("buff");
        buff[offset + 0] = unchecked((Byte)((value & 0x00FF)));
        buff[offset + 1] = unchecked((Byte)((value & 0xFF00) >> 8));
    }

    /// <summary>
    /// Converts data to Bytes.
    /// </summary>
    /// <param name="buff">The buff.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    private void GetBytes(byte[] buff, int offset, uint value)
    {
        if (buff == null)
        {
            throw new ArgumentNullException("buff");
        }
        buff[offset + 0] = unchecked((byte)(value & 0xFF));
        value >>= 8;
        buff[offset + 1] = unchecked((byte)(value & 0xFF));
        value >>= 8;
        buff[offset + 2] = unchecked((byte)(value & 0xFF));
        value >>= 8;
        buff[offset + 3] = unchecked((byte)(value & 0xFF));
        value >>= 8;
    }

    /// <summary>
    /// Converts data to Bytes.
    /// </summary>
    /// <param name="buff">The buff.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    private void GetBytes(byte[] buff, int offset, int value)
    {
        if (buff == null)
        {
            throw new ArgumentNullException("buff");
        }
        buff[offset + 0] = unchecked((byte)(value & 0xFF));
        value >>= 8;
        buff[offset + 1] = unchecked((byte)(value & 0xFF));
        value >>= 8;
        buff[offset + 2] = unchecked((byte)(value & 0xFF));
        value >>= 8;
        buff[offset + 3] = unchecked((byte)(value & 0xFF));
        value >>= 8;
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets the size of the sector.
    /// </summary>
    /// <value>The size of the sector.</value>
    public int SectorSize
    {
        get
        {
            return 1 << _sectorShift;
        }
    }

    /// <summary>
    /// Gets the minor version.
    /// </summary>
    /// <value>The minor version.</value>
    public UInt16 MinorVersion
    {
        get
        {
            return _minorVersion;
        }
    }

    /// <summary>
    /// Gets the major version.
    /// </summary>
    /// <value>The major version.</value>
    public UInt16 MajorVersion
    {
        get
        {
            return _majorVersion;
        }
    }

    /// <summary>
    /// Gets the byte order.
    /// </summary>
    /// <value>The byte order.</value>
    public UInt16 ByteOrder
    {
        get
        {
            return _byteOrder;
        }
    }

    /// <summary>
    /// Gets the sector shift.
    /// </summary>
    /// <value>The sector shift.</value>
    public UInt16 SectorShift
    {
        get
        {
            return _sectorShift;
        }
    }

    /// <summary>
    /// Gets the mini sector shift.
    /// </summary>
    /// <value>The mini sector shift.</value>
    public UInt16 MiniSectorShift
    {
        get
        {
            return _miniSectorShift;
        }
    }
    /// <summary>
    /// Gets the reserved.
    /// </summary>
    /// <value>The reserved.</value>
    public UInt16 Reserved
    {
        get
        {
            return _reserved;
        }
    }
    /// <summary>
    /// Gets the reserved1.
    /// </summary>
    /// <value>The reserved1.</value>
    public UInt32 Reserved1
    {
        get
        {
            return _reserved1;
        }
    }
    /// <summary>
    /// Gets the reserved2.
    /// </summary>
    /// <value>The reserved2.</value>
    public UInt32 Reserved2
    {
        get
        {
            return _reserved2;
        }
    }

    /// <summary>
    /// Gets or sets the BBD stream count.
    /// </summary>
    /// <value>The BBD stream count.</value>
    public int BBDStreamCount
    {
        get
        {
            return _bbdStreams;
        }
        set
        {
            _bbdStreams = value;
        }
    }

    /// <summary>
    /// Gets or sets the directory stream count.
    /// </summary>
    /// <value>The directory stream count.</value>
    public int DirectoryStreamCount
    {
        get
        {
            return _dirStreams;
        }
        set
        {
            _dirStreams = value;
        }
    }

    /// <summary>
    /// Gets or sets the start of property.
    /// </summary>
    /// <value>The start of property.</value>
    public int PropertyStreamStart
    {
        get
        {
            return _propStreamStartSafe;
        }
        set
        {
            _propStreamStartSafe = value;
        }
    }

    /// <summary>
    /// Gets the property stream count.
    /// </summary>
    /// <value>The property stream count.</value>
    public int PropertyStreamCount
    {
        get
        {
            return _propStreams;
        }
    }
    /// <summary>
    /// Gets the size of the MIN stream.
    /// </summary>
    /// <value>The size of the MIN stream.</value>
    public uint MinStreamSize
    {
        get
        {
            return _minSizeInStandardStream;
        }
    }
    /// <summary>
    /// Gets or sets the start of MIN stream.
    /// </summary>
    /// <value>The start of MIN stream.</value>
    public int MinStreamStart
    {
        get
        {
            return _minStreamStartSafe;
        }
        set
        {
            _minStreamStartSafe = value;
        }
    }

    /// <summary>
    /// Gets or sets the master sector no.
    /// </summary>
    /// <value>The master sector no.</value>
    public int MasterSectorNo
    {
        get
        {
            return _masterSectorNo;
        }
        set
        {
            _masterSectorNo = value;
        }
    }

    /// <summary>
    /// Gets or sets the master stream counts.
    /// </summary>
    /// <value>The master stream counts.</value>
    public int MasterStreamCounts
    {
        get
        {
            return _masterStreamCount;
        }
        set
        {
            _masterStreamCount = value;
        }
    }

    /// <summary>
    /// Gets the master streams.
    /// </summary>
    /// <value>The master streams.</value>
    public int[] MasterStreams
    {
        get
        {
            return _masterStreams;
        }
    }
    #endregion
    #region Seek Methods

    /// <summary>
    /// Writes the header.
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal void WriteHeader(Stream stream)
    {
        byte[] buf = new byte[HeaderSize];
        // File signature (8 bytes)
        Buffer.BlockCopy(_signature, 0, buf, 0, sign_size);
        int offset = sign_size;

        // CLSID 16
        byte[] clsi = _clsid.ToByteArray();
        Buffer.BlockCopy(clsi, 0, buf, offset, 16);
        offset += 16;

        // Minor version 2
        clsi = BitConverter.GetBytes(_minorVersion);
        Buffer.BlockCopy(clsi, 0, buf, offset, 2);
        offset += 2;

        // Major version 2
        clsi = BitConverter.GetBytes(_majorVersion);
        Buffer.BlockCopy(clsi, 0, buf, offset, 2);
        offset += 2;

        // Byte order 2
        clsi = BitConverter.GetBytes(_byteOrder);
        Buffer.BlockCopy(clsi, 0, buf, offset, 2);
        offset += 2;

        // Sector shift 2
        clsi = BitConverter.GetBytes(_sectorShift);
        Buffer.BlockCopy(clsi, 0, buf, offset, 2);
        offset += 2;

        // Mini-sector shift 2
        clsi = BitConverter.GetBytes(_miniSectorShift);
        Buffer.BlockCopy(clsi, 0, buf, offset, 2);
        offset += 2;

        // Reserved 2
        clsi = BitConverter.GetBytes(_reserved);
        Buffer.BlockCopy(clsi, 0, buf, offset, 2);
        offset += 2;

        // Reserved 4
        clsi = BitConverter.GetBytes(_reserved1);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // Reserved 4
        clsi = BitConverter.GetBytes(_reserved2);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // BBD's size (number of sectors) 4
        clsi = BitConverter.GetBytes(_bbdStreams);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // Start sector no. Of directory 4
        clsi = BitConverter.GetBytes(_propStreamStartSafe);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // Property stream count 4
        clsi = BitConverter.GetBytes(_propStreams);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // usually 4096 bytes 4
        clsi = BitConverter.GetBytes(_minSizeInStandardStream);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // Start sector of small blocks 4
        clsi = BitConverter.GetBytes(_minStreamStartSafe);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // Directory stream count 4
        clsi = BitConverter.GetBytes(_dirStreams);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // First NBD sector (number) 4
        clsi = BitConverter.GetBytes(_masterSectorNo);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // Size of NBD in sectors 4
        clsi = BitConverter.GetBytes(_masterStreamCount);
        Buffer.BlockCopy(clsi, 0, buf, offset, 4);
        offset += 4;

        // NBD: array of up to 109 sector numbers (4 Bytes each, 
        //totalling 436 bytes)
        Buffer.BlockCopy(_masterStreams, 0, buf, offset,
            _masterStreams.Length * 4);

        // Write to stream at the beginning
        stream.Position = 0;
        stream.Write(buf, 0, HeaderSize);
    }

    /// <summary>
    /// Gets the sector pos.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    /// <remarks>
    /// First sector is always Header.
    /// </remarks>
    internal long GetSectorPos(int value)
    {
        return ((long)value << _sectorShift) + HeaderSize;
    }

    /// <summary>
    /// Gets the sector pos.
    /// </summary>
    /// <param name="sectorId">The sector id.</param>
    /// <param name="offset">The offset.</param>
    /// <returns></returns>
    internal long GetSectorPos(int sectorId, int offset)
    {
        return ((long)sectorId << _sectorShift) + offset;
    }

    #endregion

}
