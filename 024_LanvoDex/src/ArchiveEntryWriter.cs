/*
 * Copies an entry's bytes from a ChunkReader to an output stream in buffer-sized pieces, after
 * recording the output's position; the constructors set instance and shared defaults.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal partial class ArchiveEntryWriter
{
    private void CopyEntryData(Stream output, ChunkReader reader)
    {
        byte[] buffer = new byte[vdd()];
        Target.its(Position);
        // A zero vbv is replaced by prefix plus header plus suffix length, so later calls reuse
        // that total.
        if (vbv == 0L)
        {
            vbv = PrefixLength + headerSize + SuffixLength;
        }

        PositionedStream positioned = output as PositionedStream;
        Position = positioned != null ? positioned.rog() : output.Position;

        long remaining = vbv;
        while (remaining > 0L)
        {
            // With a 4,096-byte buffer, 10,000 bytes are requested as 4,096, 4,096, then 1,808.
            int count = remaining > buffer.Length ? buffer.Length : (int)remaining;
            int read = reader.Read(buffer, 0, count);
            output.Write(buffer, 0, read);
            remaining -= read;
            vdc(reader.gio(), vbv);
            // When vci is set, the copy ends early and the remaining bytes stay unread.
            if (vci)
            {
                return;
            }
        }
    }

    public ArchiveEntryWriter()
    {
        vaq = true;
        vat = true;
        vbp = Encoding.GetEncoding(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
        StartPosition = -1L;
    }

    static ArchiveEntryWriter()
    {
        vbo = Encoding.GetEncoding(LanvoDex.Annotations.Pdf3DActivation.b("", 10));
        vco = new DateTime(1970, 1, 1, 0, 0, 0);
        vcw = new Regex(LanvoDex.Annotations.Pdf3DActivation.b("", 10));
    }
}
