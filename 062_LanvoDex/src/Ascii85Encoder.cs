/*
 * Decodes ASCII85 text bytes into binary by taking five-character groups and adding each
 * character's value times a power of 85, then writing the group's 32-bit total as four big-endian
 * bytes. Encode does the work, keeping its running group total in the `digit` field and the output
 * bytes in `line` until each group is written. The Decompress, DecompressText and DecompressStream
 * methods feed their input through Encode into a MemoryStream and copy the result out. Whitespace
 * and null bytes are skipped, and `z` stands for four zero bytes.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;

internal class Ascii85Encoder : sprἦ
{
    #region Fields

    /// <summary>
    /// Offset subtracted from each character; 33 is the code of '!', so '!' counts as digit 0.
    /// </summary>
    private const int num = 33;
    /// <summary>
    /// Running total of the current group, reset after each full group and after the final partial
    /// group.
    /// </summary>
    private uint digit = 0;
    /// <summary>
    /// Place values 85^4 down to 85^0, indexed by a character's position in its group.
    /// </summary>
    private uint[] digits;
    /// <summary>
    /// Only its length of 5 is read, as the number of characters in a group.
    /// </summary>
    private byte[] buf = new byte[5];
    private byte[] line = new byte[4];

    #endregion

    #region Constructors
    public Ascii85Encoder()
    {
        this.digits = new uint[] { 52200625, 614125, 7225, 85, 1 };
    }

    #endregion

    #region Properties
    public CompressionType GetCompression
    {
        get { return CompressionType.ASCII85; }
    }

    CompressionType sprἦ.Level
    {
        get { return this.GetCompression; }
    }

    public string Name
    {
        get { return null; }
    }

    #endregion

    #region Methods

    public void Encode(byte[] input, Stream output)
    {
        int index = 0;
        bool isData = false;
        for (int i = 0; i < input.Length; i++)
        {
            byte tmp = input[i];
            char c = Convert.ToChar(tmp);
            // Null, tab, LF, FF, CR and space are skipped, while any other character, including
            // other control codes, counts as a digit.
            if (c <= '\r')
            {
                if (c == 0)//null
                {
                    isData = false;
                }
                else if (c == '\t' || c == '\n' || c == '\f' || c == '\r')//white spaces
                {
                    isData = false;
                }
                else
                {
                    isData = true;
                }
            }
            else if (c == ' ')
            {
                isData = false;
            }
            else if (c != 'z')
            {
                isData = true;
            }
            else//z
            {
                // A `z` is accepted only at the start of a group, because it stands for a whole
                // group of zeros.
                if (index != 0)
                {
                    throw new LanvoDex.Exceptions.PdfException("error occured whilecompress data");
                }
                line[0] = 0;
                line[1] = 0;
                line[2] = 0;
                line[3] = 0;
                output.Write(line, 0, line.Length);
                isData = false;
            }

            if (!isData)
            {
                continue;
            }

            // For example, "!!!!\"" adds (34-33)*1 = 1 at the last position, so the group writes
            // bytes 0,0,0,1.
            digit += (uint)(c - num) * digits[index];
            index++;
            if (index == buf.Length)
            {
                FillLine();
                output.Write(line, 0, line.Length);
                digit = 0;
                index = 0;
            }
        }//for

        // A partial group of n characters adds one unit at its last used place value and writes
        // n-1 bytes.
        if (index != 0)
        {
            index--;
            digit += digits[index];
            FillLine(index);
            for (int i = 0; i < index; i++)
            {
                output.WriteByte(line[i]);
            }
            digit = 0;
        }
    }

    public byte[] Compress(byte[] input)
    {
        return null;
    }

    public byte[] CompressText(string input)
    {
        return null;
    }

    public Stream CompressStream(Stream input)
    {
        return null;
    }

    public byte[] DecompressText(string input)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(input);
        MemoryStream stream = new MemoryStream();
        byte[] buffer;
        try
        {
            Encode(bytes, stream);
            buffer = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(buffer, 0, (int)stream.Length - 1);
        }
        finally
        {
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
        return buffer;
    }

    public byte[] Decompress(byte[] input)
    {
        MemoryStream stream = new MemoryStream();
        byte[] buffer;
        try
        {
            Encode(input, stream);
            buffer = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(buffer, 0, (int)stream.Length - 1);
            return buffer;
        }
        finally
        {
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
    }

    public Stream DecompressStream(Stream input)
    {
        MemoryStream stream1 = new MemoryStream();
        byte[] buffer = new byte[input.Length];
        input.Position = 0;
        input.Read(buffer, 0, (int)input.Length - 1);
        Encode(buffer, stream1);
        return stream1;
    }

    private void FillLine()
    {
        FillLine(line.Length);
    }

    private void FillLine(int neededLength)
    {
        int index;
        for (index = 0; index < neededLength; index++)
        {
            // The shift amount is parsed as 24 - index*8, so index 0 takes the top byte and index
            // 3 the lowest.
            line[index] = (byte)(digit >> 24 - index * 8);
        }
    }

    #endregion
}
