using System;
using System.Linq;
using System.Text;
using System.IO;

/// <summary>
/// A <see cref="BinaryReader"/> wrapper that is able to read OpenType file format datatypes.
/// </summary>
internal class BinaryReaderWrapper
{
    #region Constants

    /// <summary>
    /// Size of a LONG field in bytes.
    /// </summary>
    internal const int LongSize = 4;

    /// <summary>
    /// Size of a SHORT field in bytes.
    /// </summary>
    internal const int ShortSize = 2;

    /// <summary>
    /// Size of a LONGLONG field in bytes.
    /// </summary>
    internal const int LongLongSize = 8;

    /// <summary>
    /// Factor that turns the fractional part of a FIXED field into a float.
    /// </summary>
    private const float Int16ToFractFactor = 16384f;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryReaderWrapper"/> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <exception cref="ArgumentNullException">reader</exception>
    public BinaryReaderWrapper(BinaryReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        this.Reader = reader;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Encoding used for string fields
    /// </summary>
    private readonly Encoding encoding = Encoding.GetEncoding(1252);// Encoding for string fields

    /// <summary>
    /// Gets or sets the <see cref="BinaryReader"/>.
    /// </summary>
    /// <value>Binary reader to use.</value>
    public BinaryReader Reader { get; set; }

    /// <summary>
    /// Gets the <see cref="Reader"/>'s base stream.
    /// </summary>
    /// <value>Base stream of the reader</value>
    public Stream BaseStream
    {
        get { return this.Reader.BaseStream; }
    }

    #endregion

    #region public methods

    public void Close()
    {
        if (this.Reader != null)
        {
            if (this.Reader.BaseStream != null)
            {
                this.Reader.BaseStream.Close();
            }
            this.Reader.Close();
            this.Reader = null;
        }
    }

    /// <summary>
    /// Changes the position of the underlying stream, works only if the underlying stream is seekable
    /// </summary>
    /// <param name="offset">Position to set the stream in bytes</param>
    public void SeekTo(long offset)
    {
        if (Reader.BaseStream.CanSeek)
        {
            Reader.BaseStream.Position = offset;
        }
    }

    /// <summary>
    /// Performs a relative seek towards a new position.
    /// </summary>
    /// <param name="length">The desired position to seek from.</param>
    public void Seek(long length)
    {
        SeekTo(Reader.BaseStream.Position + length);
    }
    #endregion

    #region Byte order

    /// <summary>
    /// Reverses a byte array.
    /// Data in OpenType fonts is generally in big-endian format.
    /// </summary>
    /// <param name="rgb">Array to reverse</param>
    /// <returns>The reversed array.</returns>
    public byte[] ReverseBytes(byte[] rgb)
    {
        if (rgb == null)
            throw new ArgumentNullException();

        System.Array.Reverse(rgb);
        return rgb;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Reads a long from the underlying stream
    /// </summary>
    public long ReadFWORD()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(8);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        long l = BitConverter.ToInt64(aryData, 0);
        return l;
    }


    /// <summary>
    /// Reads a ulong from the underlying stream
    /// </summary>
    public ulong ReadULONGLONG()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(8);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        ulong l = BitConverter.ToUInt64(aryData, 0);
        return l;
    }

    /// <summary>
    /// Reads an int from the underlying stream
    /// </summary>
    public int ReadLONG()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(4);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        int l = BitConverter.ToInt32(aryData, 0);
        return l;
    }
    /// <summary>
    /// Reads a uint from the underlying stream
    /// </summary>
    public uint ReadULONG()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(4);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        uint l = BitConverter.ToUInt32(aryData, 0);
        return l;
    }

    /// <summary>
    /// Reads a short from the underlying stream
    /// </summary>
    public short ReadSHORT()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(2);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        short Val = BitConverter.ToInt16(aryData, 0);
        return Val;
    }
    /// <summary>
    /// Reads a ushort from the underlying stream
    /// </summary>
    public ushort ReadUSHORT()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(2);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        ushort Val = BitConverter.ToUInt16(aryData, 0);
        return Val;
    }

    /// <summary>
    /// Reads a byte from the underlying stream
    /// </summary>
    public byte ReadBYTE()
    {
        // read the byte from the file and return it
        byte Val = this.Reader.ReadByte();
        return Val;
    }

    public float ReadFIXED()
    {
        // read in the appropriate number of bytes from the file
        byte[] aryData = this.Reader.ReadBytes(2);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        short whole = BitConverter.ToInt16(aryData, 0);

        // read in the appropriate number of bytes from the file
        aryData = this.Reader.ReadBytes(2);
        // reverse them from big-endian order
        aryData = ReverseBytes(aryData);
        // and convert them to the appropriate datatype
        short Fract = BitConverter.ToInt16(aryData, 0);

        const float INT16_TO_FRACT_FACTOR = 16384f;
        float Fract_f = (Fract / INT16_TO_FRACT_FACTOR);
        float line = whole + Fract_f;
        return line;
    }

    /// <summary>
    /// Reads a structure of the specified length from the underlying stream
    /// </summary>
    public byte[] ReadData(int cb)
    {
        return this.Reader.ReadBytes(cb);
    }

    /// <summary>
    /// Reads a zero-padded, 0-terminated ANSI string from the underlying stream.
    /// </summary>
    public string ReadFixedSizeString(int cbLength)
    {
        return ReadFixedSizeString(cbLength, false);
    }

    /// <summary>
    /// Reads a zero-padded, 0-terminated String from the underlying stream.
    /// </summary>
    /// <param name="cbLength">Maximum size of string data in bytes</param>
    /// <param name="bUnicode">If true read as a unicode string, if false read as if an 8-bit string.</param>
    /// <returns></returns>
    public string ReadFixedSizeString(int cbLength, bool bUnicode)
    {
        string result = null;

        if (bUnicode == true)
        {
            byte[] aryData = ReadData(cbLength);
            // convert to string and return it.
            result = System.Text.Encoding.BigEndianUnicode.GetString(aryData, 0, aryData.Length);
        }
        else
        {// Ascii

            byte[] aryData = ReadData(cbLength);
            result = this.encoding.GetString(aryData, 0, aryData.Length);
        }

        return result;
    }

    /// <summary>
    /// Reads the specified count.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="count">The count.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">reading buffer</exception>
    public int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException("reading buffer");

        int r = 0;
        int n;
        do
        {
            n = this.Reader.Read(buffer, offset + r, count - r);
            if (n <= 0)
                break;
            r += n;
        } while (r < count);

        return r;
    }
    #endregion
}
