using System;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using System.IO;

/// <summary>
/// Class for decoding ASCII85 data.
/// </summary>
internal class Ascii85Decoder : ICompressor
{
    private const int AsciiOffset = 33;

    private uint mTuple;
    private uint[] mPower;
    private byte[] mChunk = new byte[5];
    private byte[] asciiChunk = new byte[4];

    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public Ascii85Decoder()
    {
        this.mPower = new uint[] { 85 * 85 * 85 * 85, 85 * 85 * 85, 85 * 85, 85, 1 };
    }

    #endregion

    #region Properties
    /// <summary>
    /// Get the type of compression.
    /// </summary>
    public CompressionType Compression
    {
        get { return LanvoDex.CompressionType.ASCII85; }
    }
    #endregion

    // The stream filter interface of the compiled writer (ICompressor) under this class's names.
    CompressionType ICompressor.Level { get { return this.Compression; } }
    string ICompressor.Name { get { return this.Label; } }
    byte[] ICompressor.Compress(byte[] data) { return this.EncodeBytes(data); }
    byte[] ICompressor.CompressText(string text) { return this.EncodeString(text); }
    Stream ICompressor.CompressStream(Stream stream) { return this.EncodeStream(stream); }
    byte[] ICompressor.DecompressText(string text) { return this.DecodeString(text); }
    byte[] ICompressor.Decompress(byte[] data) { return this.DecodeBytes(data); }
    Stream ICompressor.DecompressStream(Stream stream) { return this.DecodeStream(stream); }

    /// <summary>
    /// Decodes ASCII85 data into a stream.
    /// </summary>
    /// <param name="data">Data to decode.</param>
    /// <param name="writeStream">Output stream with decoded data.</param>
    public void DecodeInto(byte[] data, Stream writeStream)
    {
        Char character;
        int index = 0;
        int count = 0;
        bool isData = false;
        while (index < data.Length)
        {
            byte intCharacter = data[index];
            character = System.Convert.ToChar(intCharacter);
            switch (character)
            {
                case '\u0000':
                case '\u0009':
                case '\u000A':
                case '\u000C':
                case '\u000D':
                case '\u0020':
                    isData = false;
                    break;
                case 'z':
                    if (count != 0)
                    {
                        int a = 19;
                        throw new PdfException(PdfNamedAction.b("\\m~qjjYl|`ts|[{|tyl{l`p\\[^", a));
                    }

                    this.asciiChunk[0] = 0;
                    this.asciiChunk[1] = 0;
                    this.asciiChunk[2] = 0;
                    this.asciiChunk[3] = 0;
                    writeStream.Write(this.asciiChunk, 0, this.asciiChunk.Length);
                    isData = false;
                    break;
                default:
                    isData = true;
                    break;
            }

            if (isData)
            {
                this.mTuple += (uint)(character - AsciiOffset) * this.mPower[count];
                count++;
                if (count == this.mChunk.Length)
                {
                    this.Convert();
                    writeStream.Write(this.asciiChunk, 0, this.asciiChunk.Length);
                    this.mTuple = 0;
                    count = 0;
                }
            }

            index++;
        }

        if (count != 0)
        {
            count--;
            this.mTuple += this.mPower[count];
            this.InitializeChunk(count);
            for (int i = 0; i < count; i++)
            {
                writeStream.WriteByte(this.asciiChunk[i]);
            }
        }
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <returns>Always null.</returns>
    public string Label
    {
        get { return null; }
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="encodedData">Data.</param>
    /// <returns>Always null.</returns>
    public byte[] EncodeBytes(byte[] encodedData)
    {
        return null;
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="value">Data.</param>
    /// <returns>Always null.</returns>
    public byte[] EncodeString(string value)
    {
        return null;
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="encodedData">Data.</param>
    /// <returns>Always null.</returns>
    public Stream EncodeStream(Stream encodedData)
    {
        return null;
    }

    /// <summary>
    /// Decodes the UTF-8 bytes of a string.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public byte[] DecodeString(string data)
    {
        byte[] decodedBytes = Encoding.UTF8.GetBytes(data);
        MemoryStream decodedStream = new MemoryStream();
        try
        {
            this.DecodeInto(decodedBytes, decodedStream);
            byte[] encodedBytes = new byte[decodedStream.Length];
            decodedStream.Position = 0;
            decodedStream.Read(encodedBytes, 0, (int)decodedStream.Length);

            return encodedBytes;
        }
        finally
        {
            if (decodedStream != null)
            {
                decodedStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Decodes data.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public byte[] DecodeBytes(byte[] value)
    {
        MemoryStream encodedStream = new MemoryStream();
        try
        {
            this.DecodeInto(value, encodedStream);
            byte[] decodedBytes = new byte[encodedStream.Length];
            encodedStream.Position = 0;
            encodedStream.Read(decodedBytes, 0, (int)encodedStream.Length);
            return decodedBytes;
        }
        finally
        {
            if (encodedStream != null)
            {
                encodedStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Decodes the content of a stream.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public Stream DecodeStream(Stream data)
    {
        MemoryStream decodedStream = new MemoryStream();

        byte[] buffer = new byte[data.Length];
        data.Position = 0;
        data.Read(buffer, 0, (int)data.Length);

        this.DecodeInto(buffer, decodedStream);

        return decodedStream;
    }

    #region Implementation

    /// <summary>
    /// Converts a full chunk.
    /// </summary>
    private void Convert()
    {
        this.InitializeChunk(this.asciiChunk.Length);
    }

    /// <summary>
    /// Writes the given number of bytes of the tuple to the output chunk.
    /// </summary>
    /// <param name="count"></param>
    private void InitializeChunk(int count)
    {
        int index = 0;
        while (index < count)
        {
            this.asciiChunk[index] = (byte)(this.mTuple >> 24 - index * 8);
            index++;
        }
    }
    #endregion
}
