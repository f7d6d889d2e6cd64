/*
 * Reads a version-tagged header from the buffer and then cuts the rest into three back-to-back
 * blocks whose end offsets the header supplies. Each block goes through ArrayUtil.qfm, and
 * FontStreamCodec.ReencodeFontProgram combines the three. A version other than 3, or end offsets
 * that are out of order or not inside the buffer, raises InvalidOperationException.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ByteBlockDecoder
{
    public static byte[] DecodeBytes(byte[] data)
    {
        int firstEnd = 0;
        int secondEnd = 0;
        byte[] result = null;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            BinaryReaderSource reader = new BinaryReaderSource(memoryStream);
            short version = reader.qir();
            if (version == 3)
            {
                // The first value after the version is read and discarded, so the stream moves on
                // to the two end offsets.
                reader.qiq();
                firstEnd = reader.qiq();
                secondEnd = reader.qiq();
                if (firstEnd > secondEnd || secondEnd >= data.Length)
                {
                    throw new InvalidOperationException(PdfNamedAction.b("리봟入笄⼶㼸", 12));
                }
                // Each count is that block's end offset minus the current stream position. For
                // example, if the header ends at 14 and firstEnd is 20, the first count is 6, and
                // the third block runs to the end of data.
                byte[] first = ArrayUtil.qfm(reader.qil(firstEnd - (int)memoryStream.Position));
                byte[] second = ArrayUtil.qfm(reader.qil(secondEnd - (int)memoryStream.Position));
                byte[] third = ArrayUtil.qfm(reader.qil(data.Length - (int)memoryStream.Position));
                result = FontStreamCodec.ReencodeFontProgram(first, second, third);
            }
            else
            {
                throw new InvalidOperationException(PdfNamedAction.b("리봟入笄⼶㼸", 12));
            }
        }
        return result;
    }
}
