/*
 * Decodes Ascii85 text into bytes. WriteEncoded reads characters as base-85 digits offset by 33,
 * sums each group of five into tuple using the weights in powers, and writes four bytes per group
 * through DecodeBlock. EncodeText, EncodeBytes and EncodeStream run WriteEncoded into a
 * MemoryStream and return its bytes or the stream itself. The Encode overloads and FilterName
 * return null. The tuple field and both buffers belong to the instance, so every call on one
 * instance shares them.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class Ascii85Encoder : sprḉ
{
    private const int AsciiOffset = 33;

    private uint tuple;

    /// <summary>
    /// Weights of the five digit positions, most significant first: 85^4, 85^3, 85^2, 85 and 1.
    /// </summary>
    private uint[] powers;

    /// <summary>
    /// Only its length is read: 5 characters make a full group.
    /// </summary>
    private byte[] encodedBlock = new byte[5];

    private byte[] decodedBlock = new byte[4];

    /// <summary>
    /// Initializes a new instance of the <see cref="Ascii85Encoder"/> class.
    /// </summary>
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

    public CompressionType Method()
    {
        return CompressionType.ASCII85;
    }

    CompressionType sprḉ.ᜀ()
    {
        return Method();
    }

    public void WriteEncoded(byte[] data, Stream output)
    {
        int count = 0;
        bool isData = false;
        for (int i = 0; i < data.Length; i++)
        {
            char c = Convert.ToChar(data[i]);
            switch (c)
            {
                // NUL and whitespace are skipped without ending the current group.
                case '\0':
                case '\t':
                case '\n':
                case '\f':
                case '\r':
                case ' ':
                    isData = false;
                    break;
                // 'z' stands for four zero bytes and is accepted only between groups; inside a
                // group it throws.
                case 'z':
                    if (count != 0)
                    {
                        throw new PdfException(PdfNamedAction.b("", 6));
                    }
                    decodedBlock[0] = 0;
                    decodedBlock[1] = 0;
                    decodedBlock[2] = 0;
                    decodedBlock[3] = 0;
                    output.Write(decodedBlock, 0, decodedBlock.Length);
                    isData = false;
                    break;
                default:
                    isData = true;
                    break;
            }

            if (isData)
            {
                // Each digit adds (c - 33) times the weight of its position; for example '#' (35)
                // in first position adds 2 × 52200625 = 104400250.
                tuple += (c - 33u) * powers[count];
                count++;
                if (count == encodedBlock.Length)
                {
                    DecodeBlock();
                    output.Write(decodedBlock, 0, decodedBlock.Length);
                    tuple = 0u;
                    count = 0;
                }
            }
        }

        // A short final group of n characters gives n−1 bytes. With two characters left, count
        // drops to 1, powers[1] = 614125 is added to round the sum up, and one byte is written.
        if (count != 0)
        {
            count--;
            tuple += powers[count];
            DecodeBlock(count);
            for (int j = 0; j < count; j++)
            {
                output.WriteByte(decodedBlock[j]);
            }
        }
    }

    public string FilterName()
    {
        return null;
    }

    public byte[] Encode(byte[] data)
    {
        return null;
    }

    public byte[] Encode(string text)
    {
        return null;
    }

    public Stream Encode(Stream input)
    {
        return null;
    }

    public byte[] EncodeText(string text)
    {
        byte[] result;
        byte[] data = Encoding.UTF8.GetBytes(text);
        using (MemoryStream stream = new MemoryStream())
        {
            WriteEncoded(data, stream);
            result = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(result, 0, (int)stream.Length);
        }
        return result;
    }

    public byte[] EncodeBytes(byte[] data)
    {
        byte[] result;
        using (MemoryStream stream = new MemoryStream())
        {
            WriteEncoded(data, stream);
            result = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(result, 0, (int)stream.Length);
        }
        return result;
    }

    public Stream EncodeStream(Stream input)
    {
        MemoryStream output = new MemoryStream();
        // The whole input is read from position 0 in one Read, which needs a seekable stream; the
        // returned stream is left at its end.
        byte[] data = new byte[input.Length];
        input.Position = 0L;
        input.Read(data, 0, (int)input.Length);
        WriteEncoded(data, output);
        return output;
    }

    private void DecodeBlock()
    {
        DecodeBlock(decodedBlock.Length);
    }

    private void DecodeBlock(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Byte 0 is the top eight bits of tuple and byte 3 the lowest.
            decodedBlock[i] = (byte)(tuple >> (24 - i * 8));
        }
    }
}
