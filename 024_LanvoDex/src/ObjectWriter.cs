/*
 * Copies an object's bytes from a chunk reader to an output stream in buffer-sized pieces and
 * records where the object starts in the output; the constructors set up encodings, a 1970 epoch
 * and a regex.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal partial class ObjectWriter
{
    public ObjectWriter()
    {
        int key = 2;
        atls = true;
        atlu = true;
        atmq = Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b("", key));
        atmt = -1L;
    }

    static ObjectWriter()
    {
        int key = 16;
        atmp = Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b("", key));
        atnp = new DateTime(1970, 1, 1, 0, 0, 0);
        atnx = new Regex(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    private void CopyObject(Stream output, ChunkReader reader)
    {
        byte[] buffer = new byte[atoe()];
        atms.phz(ObjectOffset);
        if (atmw == 0L)
        {
            // The total length is computed only while atmw is still zero, so later calls reuse it.
            atmw = PrefixLength + atmf + atmy;
        }

        // The new ObjectOffset comes from ContentStream3 when the output is one, otherwise from
        // Position.
        ContentStream3 contentStream = (object)output as ContentStream3;
        if (contentStream != null)
        {
            ObjectOffset = contentStream.ajqw();
        }
        else
        {
            ObjectOffset = output.Position;
        }

        long remaining = atmw;
        while (remaining > 0L)
        {
            // With 10000 bytes left and a 4096-byte buffer, the chunks are 4096, 4096, then 1808.
            int count = remaining > buffer.Length ? buffer.Length : (int)remaining;
            int read = reader.Read(buffer, 0, count);
            output.Write(buffer, 0, read);
            remaining -= read;
            this.atod(reader.zix(), atmw);
            // Once atnj is set, the copy stops early.
            if (atnj)
            {
                return;
            }
        }
    }
}
