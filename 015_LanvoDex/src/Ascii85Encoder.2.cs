/*
 * Decodes ASCII85 text into bytes, although its core method is named EncodeToStream.
 * EncodeToStream turns each run of five significant characters into four bytes. Decode(string),
 * Decode(byte[]) and Decode(Stream) each wrap it with a MemoryStream. Digits are accumulated into
 * the tuple field using the weights in powers, and UnpackTuple splits tuple into decodedBlock,
 * most significant byte first. tuple and decodedBlock are instance fields that are reused across
 * calls.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class Ascii85Encoder : ICompressor
{
    #region 常量
    /// <summary>
    /// Subtracted from each character so that '!' is digit 0; a digit value d then contributes d
    /// times its positional power of 85.
    /// </summary>
    private const int AsciiOffset = 33;
    #endregion
    #region 变量
    private uint tuple;

    /// <summary>
    /// Positional weights from 85^4 down to 85^0, indexed by how many digits of the current group
    /// have been read; for example "!!!!#" gives 2 * 1 = 2 in tuple.
    /// </summary>
    private uint[] powers;

    /// <summary>
    /// Only its length is used, as the five-character group size.
    /// </summary>
    private byte[] encodedBlock = new byte[5];

    private byte[] decodedBlock = new byte[4];
    #endregion
    #region 构造函数
    public Ascii85Encoder()
    {
        this.powers = new uint[]
    {
        52200625u,
        614125u,
        7225u,
        85u,
        1u
    };
    }
    #endregion
    #region 属性
    public CompressionType Type
    {
        get
        {
            return CompressionType.ASCII85;
        }
    }

    public string Name
    {
        get
        {
            return null;
        }
    }
    #endregion
    #region 方法
    /// <summary>
    /// 解压
    /// </summary>
    /// <param name="data"></param>
    /// <param name="output"></param>
    public void EncodeToStream(byte[] data, Stream output)
    {
        // num counts the digits read in the current group (0 to 4); flag marks whether the current
        // byte is a digit to accumulate.
        int num = 0;
        bool flag = false;
        byte[] array = data;
        for (int i = 0; i < array.Length; i++)
        {
            byte b = array[i];
            char c = Convert.ToChar(b);
            // Characters above carriage return are a space (skipped), 'z' or a digit; those at or
            // below it are skipped if they are whitespace or NUL, and are otherwise counted as
            // digits.
            if (c > '\r')
            {
                if (c == ' ')
                {
                    flag = false;
                }
                else if (c == 'z')
                {
                    // 'z' stands for four zero bytes and is accepted only between groups; inside a
                    // partial group it throws a PdfException.
                    if (num != 0)
                    {
                        throw new PdfException(PdfNamedAction.b("~{y~~p1znnndrdsxhaaljx[Z}Nwmvnriqdkgdvd\\gqlgJogd_]iVsz{Qsvww}z=z{aB@~N|N}w", 10));
                    }
                    this.decodedBlock[0] = 0;
                    this.decodedBlock[1] = 0;
                    this.decodedBlock[2] = 0;
                    this.decodedBlock[3] = 0;
                    output.Write(this.decodedBlock, 0, this.decodedBlock.Length);
                    flag = false;
                }
                else
                {
                    flag = true;
                }
            }
            else
            {
                switch (c)
                {
                    case '\0':
                    case '\t':
                    case '\n':
                    case '\f':
                    case '\r':
                        flag = false;
                        break;
                    default:
                        flag = true;
                        break;
                }
            }
            if (!flag)
            {
                continue;
            }
            // Weights the digit by its position, so a full group of five digits adds up to a value
            // below 85^5.
            this.tuple += (c - (uint)AsciiOffset) * this.powers[num];
            num++;
            // After five digits the four bytes are written, and the accumulator and counter are
            // reset for the next group.
            if (num == this.encodedBlock.Length)
            {
                this.UnpackTuple();
                output.Write(this.decodedBlock, 0, this.decodedBlock.Length);
                this.tuple = 0u;
                num = 0;
            }
        }
        // A trailing group of n digits yields n - 1 bytes: num drops to n - 1, the weight of the
        // last digit read is added to round the missing digits up, and only the leading bytes are
        // written; for example three leftover digits give two bytes, and a lone digit writes
        // nothing.
        if (num != 0)
        {
            num--;
            this.tuple += this.powers[num];
            this.UnpackTuple(num);
            for (int j = 0; j < num; j++)
            {
                output.WriteByte(this.decodedBlock[j]);
            }
        }
    }

    public byte[] Encode(byte[] data)
    {
        return null;
    }

    public byte[] Encode(string data)
    {
        return null;
    }

    public Stream Encode(Stream data)
    {
        return null;
    }

    public byte[] Decode(string data)
    {
        byte[] buffer;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // The string is converted to UTF-8 bytes before decoding.
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            this.EncodeToStream(bytes, memoryStream);
            buffer = new byte[memoryStream.Length];
            // Writing left the position at the end, so the stream is rewound before copying into
            // the buffer sized to its length.
            memoryStream.Position = 0L;
            memoryStream.Read(buffer, 0, (int)memoryStream.Length - 1);
        }
        return buffer;
    }

    public byte[] Decode(byte[] data)
    {
        byte[] buffer;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            this.EncodeToStream(data, memoryStream);
            buffer = new byte[memoryStream.Length];
            memoryStream.Position = 0L;
            memoryStream.Read(buffer, 0, (int)memoryStream.Length - 1);
        }
        return buffer;
    }

    public Stream Decode(Stream data)
    {
        MemoryStream memoryStream = new MemoryStream();
        byte[] array = new byte[data.Length];
        // Reads data from its start regardless of its current position; the returned stream is not
        // rewound, so its position is at the end of the decoded bytes.
        data.Position = 0L;
        data.Read(array, 0, (int)data.Length - 1);
        EncodeToStream(array, memoryStream);
        return memoryStream;
    }

    private void UnpackTuple()
    {
        this.UnpackTuple(this.decodedBlock.Length);
    }

    private void UnpackTuple(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Byte i takes bits 31 - 8i down to 24 - 8i, so tuple 0x01020304 gives 1, 2, 3, 4; a
            // smaller count fills only the leading bytes.
            this.decodedBlock[i] = (byte)(this.tuple >> 24 - i * 8);
        }
    }

    #endregion
}
