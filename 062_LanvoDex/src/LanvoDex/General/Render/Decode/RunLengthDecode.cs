// The RunLengthDecode stream filter (ISO 32000-1, 7.4.5) the image decoders call (062 ImageDecoder.DecodedStream, 024 ImageDecoder.7.4:
// RunLengthDecode.Decode(encoded bytes, decode parameters) -> decoded bytes; 015 PdfImageDecoder beside ASCIIHexDecode).
// Held by no folder (the Rle* classes there are the font (EOT) escape-byte RLE, another coding); written from its callers.
using System;
using System.IO;

namespace LanvoDex.General.Render.Decode
{
    public class RunLengthDecode
    {
        internal static byte[] Decode(byte[] data, PdfObject decodeParameters)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            using (MemoryStream stream = new MemoryStream())
            {
                int i = 0;
                while (i < data.Length)
                {
                    int length = data[i++];
                    if (length == 128)
                    {
                        // end of data
                        break;
                    }
                    if (length < 128)
                    {
                        // copy the next length + 1 bytes literally
                        int count = Math.Min(length + 1, data.Length - i);
                        stream.Write(data, i, count);
                        i += count;
                    }
                    else if (i < data.Length)
                    {
                        // repeat the next byte 257 - length times
                        byte value = data[i++];
                        for (int j = 0; j < 257 - length; j++)
                        {
                            stream.WriteByte(value);
                        }
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
