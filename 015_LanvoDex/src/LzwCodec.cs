/*
 * Decodes LZW data whose codes are packed most-significant-bit first and widen from 9 to 12 bits
 * as the string table grows, and writes the decoded bytes to a stream. Decode runs the loop:
 * GetCode takes the next code from the input buffer and bit accumulator, FillTable resets the
 * table, and PushChunk and AddChunk write strings out and store new entries. Decompress,
 * DecompressText and DecompressStream wrap Decode for byte arrays, UTF-8 text or a whole stream.
 * All decoding state lives in instance fields.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex;

class LzwCodec : ICompressor
{
    public CompressionType Level
    {
        get { return CompressionType.LZW; }
    }

    /// <summary>
    /// Code 256 resets the table, 257 ends the data, and new entries start at 258.
    /// </summary>
    private const int LZW_CLEAR = 256;
    private const int LZW_EOD = 257;
    private const int FIRST = 258;
    /// <summary>
    /// When Free reaches 511, 1023 or 2047, codes widen to 10, 11 or 12 bits; the same values are
    /// the 9-, 10- and 11-bit masks used in GetCode.
    /// </summary>
    private const int MAX_CODE1 = ((1 << 9) - 1);
    private const int MAX_CODE2 = ((1 << 10) - 1);
    private const int MAX_CODE3 = ((1 << 11) - 1);
    /// <summary>
    /// String table indexed by code; entries 0 to 255 hold single bytes and new entries fill upward
    /// from Free.
    /// </summary>
    private byte[][] Data;

    private int Free;
    private int BitsPerCode;

    // Decompress...
    private byte[] InBuffer;
    private Stream OutBuffer;
    private int InPos;
    private int Bits;
    /// <summary>
    /// Bits that are not yet used sit in the low Bits bits of BitBuf.
    /// </summary>
    private int BitBuf;
    private int[] masks;

    //The following methods are public
    #region NonStaticMethods
    public LzwCodec()
    {
        // Indexed by BitsPerCode minus 9, so a code keeps only its low 9 to 12 bits.
        masks = new int[] { MAX_CODE1, MAX_CODE2, MAX_CODE3, 0xFFF };
    }

    public string Name
    {
        get { return null; }
    }

    /// <summary>
    /// Starts the lzw decompress
    /// </summary>
    /// <param name="CompressedBytes"></param>
    /// <param name="OutBuffer"></param>
    public void Decode(byte[] CompressedBytes, Stream OutBuffer)
    {
        int Code;
        int LastCode;
        byte[] data;

        if (CompressedBytes == null)
            throw new ArgumentNullException();
        if (OutBuffer == null)
            throw new ArgumentNullException();

        this.InBuffer = CompressedBytes;
        this.OutBuffer = OutBuffer;

        //Initialize member variables:
        InPos = 0;
        BitBuf = 0;
        Bits = 0;

        FillTable();
        Code = 0;
        LastCode = 0;

        // GetCode returns the end code once input runs out, so truncated data also ends the loop.
        while ((Code = GetCode()) != LZW_EOD)
        {
            if (Code == LZW_CLEAR)
            {
                // After a reset the first code must be a single-byte entry already in the table;
                // it is written without adding an entry.
                FillTable();
                Code = GetCode();
                if (Code == LZW_EOD)
                    break;
                if (Code >= Free || Data[Code] == null)
                    break;
                PushChunk(Data[Code]);
                LastCode = Code;
                continue;
            }

            // Only Free itself may name the entry not yet built; any higher code stops decoding.
            if (Code > Free || Data[LastCode] == null)
                break;

            if (Code < Free)
            {
                data = Data[Code];
                if (data == null)
                    break;
                PushChunk(data);
                // The new entry is the previous string plus the first byte of the current one.
                AddPrefixedChunk(Data[LastCode], data[0]);
            }
            else
            {
                // Code equals Free: the string is the previous one plus its own first byte, so
                // previous "ab" gives "aba".
                data = Data[LastCode];
                data = addPrefix(data, data[0]);
                PushChunk(data);
                AddChunk(data);
            }
            LastCode = Code;
        }
    }

    public byte[] Compress(byte[] originalBytes)
    {
        return null;
    }

    public byte[] CompressText(string text)
    {
        return null;
    }

    public Stream CompressStream(Stream stream)
    {
        return null;
    }

    /// <summary>
    /// Decompresses the UTF-8 bytes of a string
    /// </summary>
    /// <param name="originalString"></param>
    /// <returns></returns>
    public byte[] DecompressText(string originalString)
    {
        if (originalString == null)
            throw new ArgumentNullException();

        byte[] ret;
        // The string's UTF-8 bytes are decoded as the compressed data.
        byte[] bytes = Encoding.UTF8.GetBytes(originalString);
        using (MemoryStream ostream = new MemoryStream())
        {
            Decode(bytes, ostream);
            ret = new byte[ostream.Length];
            ostream.Position = 0;
            ostream.Read(ret, 0, (int)ostream.Length);
        }
        bytes = null;
        return ret;
    }

    public byte[] Decompress(byte[] originalBytes)
    {
        byte[] ret = null;
        using (MemoryStream outStream = new MemoryStream())
        {
            Decode(originalBytes, outStream);
            ret = new byte[outStream.Length];
            outStream.Position = 0;
            // When nothing was decoded, the read is skipped and an empty array is returned.
            if (outStream.Length > 0)
            {
                outStream.Read(ret, 0, (int)outStream.Length);
            }
        }
        return ret;
    }

    public Stream DecompressStream(Stream oStream)
    {
        MemoryStream o = new MemoryStream();
        // Reads the whole input from its start; the returned stream is left positioned at its end.
        byte[] Compressbytes = new byte[oStream.Length];
        oStream.Position = 0;
        oStream.Read(Compressbytes, 0, (int)oStream.Length);
        this.Decode(Compressbytes, o);
        Compressbytes = null;
        return o;
    }
    #endregion

    #region PrivateMethods
    private void FillTable()
    {
        Free = FIRST;
        BitsPerCode = 9;

        int i = 0;

        // AddChunk stops storing entries once Free reaches 8192.
        Data = new byte[8192][];
        for (i = 0; i < 256; i++)
            Data[i] = new byte[1] { (byte)(i) };

    }

    private void PushChunk(byte[] chunk)
    {
        OutBuffer.Write(chunk, 0, chunk.Length);
    }

    private void AddPrefixedChunk(byte[] chunk, byte chr)
    {
        AddChunk(addPrefix(chunk, chr));
    }

    private byte[] addPrefix(byte[] chunk, byte chr)
    {
        int length = chunk.Length;
        byte[] ret = new byte[length + 1];

        Array.Copy(chunk, 0, ret, 0, length);
        ret[length] = chr;
        return ret;
    }

    private void AddChunk(byte[] chunk)
    {
        if (Free >= Data.Length)
            return;
        Data[Free++] = chunk;
        // Width grows one entry early: after 253 additions starting from 258, Free is 511 and
        // codes become 10 bits.
        if (Free == MAX_CODE1)
        {
            BitsPerCode = 10;
        }
        else if (Free == MAX_CODE2)
        {
            BitsPerCode = 11;
        }
        else if (Free == MAX_CODE3)
        {
            BitsPerCode = 12;
        }
    }


    private int GetCode()
    {
        int Ret;
        int x, y;

        if (InPos >= InBuffer.Length)
            return LZW_EOD;

        // Reads one byte, and a second only if the bits held are still fewer than the code width.
        x = InBuffer[InPos++];
        BitBuf = (BitBuf << 8) | x;
        Bits += 8;

        if (Bits < BitsPerCode)
        {
            if (InPos >= InBuffer.Length)
                return LZW_EOD;
            y = InBuffer[InPos++];
            BitBuf = (BitBuf << 8) | y;
            Bits += 8;
        }


        // At 9 bits from empty, bytes 0x80 0x40 give BitBuf 0x8040 and Bits 16; shifting by 7
        // yields 256, the clear code, and leaves 7 bits.
        Ret = (BitBuf >> (Bits - BitsPerCode)) & masks[BitsPerCode - 9];
        Bits -= BitsPerCode;

        return Ret;
    }
    #endregion
}
