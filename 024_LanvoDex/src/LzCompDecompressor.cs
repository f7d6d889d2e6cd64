/*
 * Decompresses a byte array: for version 0 a leading flag bit, then a 24-bit output length, then
 * symbols decoded from the BitReader through the sprᭃ model until that many bytes are written.
 * Symbols below 256 are literal bytes, three symbols given by the model copy one byte from 2, 4 or
 * 6 back, and every other symbol is a length-and-distance back-copy. Back-copies read bytes
 * already written to the output MemoryStream, or the model's ᜈ() array when the source starts
 * before offset 0. When the flag bit is set, the decoded bytes pass through ArrayCodec.ᜀ before
 * being returned.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

internal class LzCompDecompressor
{
    /// <summary>
    /// The public entry always uses version 0, so the flag bit is always read.
    /// </summary>
    public static byte[] Decompress(byte[] data)
    {
        return Decompress(data, LzCompVersion.Version0);
    }

    private static byte[] Decompress(byte[] data, LzCompVersion version)
    {
        int num = 16;
        // Null and empty input both throw ArgumentNullException.
        if (data == null || data.Length == 0)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }

        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            BitReader reader = new BitReader(memoryStream, true);
            bool encoded = false;
            if (version == LzCompVersion.Version0)
            {
                encoded = reader.ᜂ();
            }

            // A 24-bit length caps the decoded size at 16,777,215 bytes.
            int length = (int)reader.ᜀ(24);
            byte[] decoded = DecodeBlock(reader, length);
            if (encoded)
            {
                return ArrayCodec.ᜀ(decoded);
            }

            return decoded;
        }
    }

    private static byte[] DecodeBlock(BitReader reader, int length)
    {
        if (length == 0)
        {
            return ArraySearchHelper.ryj;
        }

        using (MemoryStream memoryStream = new MemoryStream(length))
        {
            sprᭃ model = new sprᭃ(length);
            while (memoryStream.Position < length)
            {
                int symbol = model.ᜅ().ᜀ(reader);
                if (symbol < 256)
                {
                    memoryStream.WriteByte((byte)symbol);
                }
                else if (symbol == model.ᜆ())
                {
                    byte b = ReadByteBack(model, memoryStream, 2);
                    memoryStream.WriteByte(b);
                }
                else if (symbol == model.ᜇ())
                {
                    byte b2 = ReadByteBack(model, memoryStream, 4);
                    memoryStream.WriteByte(b2);
                }
                else if (symbol == model.ᜋ())
                {
                    byte b3 = ReadByteBack(model, memoryStream, 6);
                    memoryStream.WriteByte(b3);
                }
                else
                {
                    // Example: symbol 267 gives (267-256)%8 = 3, a length of 3+2 = 5, and (11/8)+1
                    // = 2 distance groups.
                    int count = ReadLength(model, reader, symbol);
                    int distance = ReadDistance(model, reader, symbol);
                    // Copies reaching 512 or more bytes back are one byte longer, so their
                    // shortest length is 3 rather than 2.
                    if (distance >= 512)
                    {
                        count++;
                    }

                    // The distance is measured back from the copy's last byte, so distance 1 and
                    // count 2 read the two bytes just before the current position.
                    byte[] buffer = ReadBack(model, memoryStream, distance + count - 1, count);
                    memoryStream.Write(buffer, 0, buffer.Length);
                }
            }

            return memoryStream.ToArray();
        }
    }

    private static byte ReadByteBack(sprᭃ model, Stream output, int distance)
    {
        return ReadBack(model, output, distance, 1)[0];
    }

    private static byte[] ReadBack(sprᭃ model, Stream output, int distance, int count)
    {
        int i = 19;
        int dictionaryLength = model.ᜈ().Length;
        if (output.Position - distance < -dictionaryLength)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", i));
        }

        // The source range must end at or before the current position, so overlapping copies
        // throw.
        if (count > distance)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", i));
        }

        byte[] result = new byte[count];
        long start = output.Position - distance;
        // Example: with a 100-byte ᜈ() array, start -3 and count 5, result[0..2] come from
        // ᜈ()[97..99] and result[3..4] from stream bytes 0..1.
        if (start < 0L)
        {
            long dictionaryStart = dictionaryLength + start;
            long dictionaryCount = Math.Min(dictionaryLength - dictionaryStart, count);
            Array.Copy(model.ᜈ(), dictionaryStart, result, 0L, dictionaryCount);
        }

        if (start + count > 0L)
        {
            long streamStart = Math.Max(0L, start);
            int streamCount = (int)(start + count - streamStart);
            byte[] bytes = ReadAt(output, streamStart, streamCount);
            Array.Copy(bytes, 0, result, count - streamCount, streamCount);
        }

        return result;
    }

    private static byte[] ReadAt(Stream stream, long offset, int count)
    {
        // The position is restored so the next write still appends at the end.
        long position = stream.Position;
        byte[] array = new byte[count];
        stream.Position = offset;
        stream.Read(array, 0, count);
        stream.Position = position;
        return array;
    }

    private static int ReadLength(sprᭃ model, BitReader reader, int symbol)
    {
        // The low two bits of each group are value bits and bit 4 means another group follows; the
        // first group is 3 bits 6 and the next is 1, so the length is ((2<<2)+1)+2 = 11.
        int num3 = (symbol - 256) % 8;
        int num = 0;
        while (true)
        {
            num <<= 2;
            num += (num3 & 3);
            if ((num3 & 4) == 0)
            {
                break;
            }

            num3 = model.ᜉ().ᜀ(reader);
        }

        num += 2;
        return num;
    }

    private static int ReadDistance(sprᭃ model, BitReader reader, int symbol)
    {
        int num = (symbol - 256) / 8 + 1;
        int num2 = 0;
        // Each read value is appended as a base-8 digit, and one is added to the total.
        for (int num3 = 0; num3 < num; num3++)
        {
            int part = model.ᜊ().ᜀ(reader);
            num2 <<= 3;
            num2 += part;
        }

        num2++;
        return num2;
    }
}
