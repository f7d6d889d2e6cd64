/*
 * Decodes big-endian binary data from a wrapped BinaryReader. Each multi-byte number read takes
 * its bytes, reverses them in place and hands them to BitConverter. Text reads decode a byte count
 * as either big-endian UTF-16 or code page 1252. Seek and Skip act directly on the underlying
 * stream, so they set where the next read starts. Close shuts that stream but keeps the reader,
 * unless the reader has no stream left.
 */
using System;
using System.IO;
using System.Text;

/// <summary> 
/// BinaryReader wrapper that reads big-endian values. 
/// </summary> 
internal class BigEndianReader
{
    #region consts

    internal const int FlagValueFour = 4;
    internal const int FlagValueTwo = 2;
    internal const int FlagValueEight = 8;
    /// <summary>
    /// This is 2^14. ReadFixed divides its second 16-bit value by it, so the fractional part moves
    /// in steps of 1/16384.
    /// </summary>
    private const float Fixed2Dot14IntegerDivider = 16384f;

    #endregion

    #region Accessors

    private BinaryReader reader;

    public System.IO.BinaryReader GetReader()
    {
        return reader;
    }

    public void SetReader(System.IO.BinaryReader value)
    {
        reader = value;
    }

    /// <summary>Underlying stream of the reader</summary>
    public Stream GetStream()
    {
        return reader.BaseStream;
    }

    #endregion

    #region variables

    /// <summary>
    /// Single-byte encoding that ReadText uses when isUnicode is false; each byte becomes one
    /// character.
    /// </summary>
    private readonly Encoding pdfDocEncoding = Encoding.GetEncoding(1252);

    #endregion

    //-------------------Constructor------------------
    #region Constructor

    public BigEndianReader(System.IO.BinaryReader reader)
    {
        // A null reader is rejected at construction so that reads start with a usable reader.
        if (reader == null)
            throw new ArgumentNullException("reader");

        this.reader = reader;
    }

    #endregion

    /// <summary> Finish work with reader and close its stream </summary>
    public void Close()
    {
        if (reader == null)
            return;

        // With no base stream, the reader itself is closed and the field cleared. Otherwise only
        // the stream is closed and the reader field stays set.
        if (reader.BaseStream == null)
        {
            reader.Close();
            reader = null;
        }
        else
        {
            reader.BaseStream.Close();
        }
    }

    /// <summary> Set Stream position </summary>
    public void Seek(long position)
    {
        // On a stream that cannot seek, the call does nothing and the position stays where it was.
        if (reader.BaseStream.CanSeek)
            reader.BaseStream.Position = position;
    }

    /// <summary> Increase Stream position by value </summary> 
    public void Skip(long value)
    {
        // Relative move built on Seek, so a non-seekable stream is not moved either; a negative
        // value moves backwards.
        Seek(reader.BaseStream.Position + value);
    }



    #region Helper methods

    public byte[] ReverseBytes(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("bytes");
        // The array is reversed in place and the same instance is returned, so the caller's array
        // changes too.
        Array.Reverse(bytes);
        return bytes;
    }

    #endregion


    #region public methods (to read specificate types)
    public long ReadInt64()
    {
        // The eight big-endian bytes are turned to low-byte-first order for BitConverter, e.g. 00
        // 00 00 00 00 00 01 02 gives 258. If fewer than eight bytes remain, the conversion throws.
        byte[] b = reader.ReadBytes(8);
        b = ReverseBytes(b);
        Int64 ret = BitConverter.ToInt64(b, 0);
        return ret;
    }

    public ulong ReadUInt64()
    {
        byte[] b = reader.ReadBytes(8);
        b = ReverseBytes(b);
        ulong ret = BitConverter.ToUInt64(b, 0);
        return ret;
    }

    public Int32 ReadInt32()
    {
        byte[] b = reader.ReadBytes(4);
        b = ReverseBytes(b);
        Int32 ret = BitConverter.ToInt32(b, 0);
        return ret;
    }

    public UInt32 ReadUInt32()
    {
        byte[] b = reader.ReadBytes(4);
        b = ReverseBytes(b);
        UInt32 ret = BitConverter.ToUInt32(b, 0);
        return ret;
    }

    public Int16 ReadInt16()
    {
        byte[] b = reader.ReadBytes(2);
        b = ReverseBytes(b);
        Int16 ret = BitConverter.ToInt16(b, 0);
        return ret;
    }

    public UInt16 ReadUInt16()
    {
        byte[] b = reader.ReadBytes(2);
        b = ReverseBytes(b);
        UInt16 ret = BitConverter.ToUInt16(b, 0);
        return ret;
    }

    public byte ReadByte()
    {
        byte ret = reader.ReadByte();
        return ret;
    }

    public float ReadFixed()
    {
        // A signed 16-bit integer part is read first, then a signed 16-bit fraction scaled by
        // 1/16384, and the two are added. For example, bytes 00 01 20 00 give 1 + 8192/16384 =
        // 1.5.
        byte[] b = reader.ReadBytes(2);
        b = ReverseBytes(b);
        Int16 Int1 = BitConverter.ToInt16(b, 0);

        b = reader.ReadBytes(2);
        b = ReverseBytes(b);
        Int16 Int2 = BitConverter.ToInt16(b, 0);

        float number2 = (float)Int2 / Fixed2Dot14IntegerDivider;

        float ret = Int1 + number2;

        return ret;
    }

    public byte[] ReadBytes(int count)
    {
        return reader.ReadBytes(count);
    }

    public string ReadString(int size)
    {
        return ReadText(size, false);
    }


    public string ReadText(int size, bool isUnicode)
    {
        string value;

        // size counts bytes, not characters: in the UTF-16 branch, six bytes give three
        // characters.
        if (isUnicode)
        {
            byte[] arrayUnicode = this.ReadBytes(size);

            value = Encoding.BigEndianUnicode.GetString(arrayUnicode, 0, arrayUnicode.Length);
        }
        else
        {
            byte[] array = this.ReadBytes(size);

            value = pdfDocEncoding.GetString(array, 0, array.Length);
        }

        return value;
    }




    /// <summary> 
    /// Read bytes from stream reader 
    /// </summary> 
    /// <param name="buffer">Target buffer for reading</param> 
    /// <param name="offset">Offset for copy</param> 
    /// <param name="count">Maximum bytes to read</param> 
    /// <returns>Actual bytes read</returns> 
    public int ReadInto(byte[] buffer, int offset, int count)
    {
        int bytesRead = 0;

        if (buffer == null)
            throw new System.ArgumentNullException("buffer");

        // Read may return fewer bytes than asked, so the loop keeps filling at offset + bytesRead
        // until count is reached or Read returns 0 at end of stream. The returned total can
        // therefore be below count.
        do
        {
            int read = reader.Read(buffer, offset + bytesRead, count - bytesRead);
            if (read == 0)
                break;
            bytesRead += read;
        }
        while (bytesRead < count);

        return bytesRead;
    }
    #endregion
}
