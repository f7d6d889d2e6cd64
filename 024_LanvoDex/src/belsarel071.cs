/*
 * Copies a byte block from a spr11751 source to an output stream and sets up per-instance and
 * shared encoding, time and pattern values. CopyContent sizes its buffer from atot() and fills in
 * atnl when it is 0. It records the output's start position in atnk, then copies chunks until atnl
 * bytes are done or atny is set, calling atos after each chunk.
 */
using System;
using System.IO;
using System.Text;

internal partial class belsarel071 {
    private void CopyContent(Stream output, spr11751 source) {
        byte[] buffer = new byte[this.atot()];
        // Passes the atnk left by the previous call or by initialization, because atnk is
        // overwritten with the output position only below.
        this.Channel.pjf(this.atnk);
        if (this.atnl == 0L)
        {
            // A value of 0 means not yet computed. For example, HeaderLength 16, atmu 100 and atnn
            // 4 give 120 bytes, and later calls reuse that stored value.
            this.atnl = (long)(this.HeaderLength + this.atmu + this.atnn);
        }
        spr8398 positioned = (object)output as spr8398;
        long position;
        if (positioned == null)
        {
            // A plain Stream must support Position here; a non-seekable one throws
            // NotSupportedException.
            position = output.Position;
        }
        else
        {
            position = positioned.ajry();
        }
        this.atnk = position;
        long remaining = this.atnl;
        while (remaining > 0L)
        {
            int length;
            // With a 64-byte buffer and 120 bytes remaining, the reads ask for 64 bytes and then
            // 56.
            if (remaining > buffer.Length)
            {
                length = buffer.Length;
            }
            else
            {
                length = (int)remaining;
            }
            int read = source.Read(buffer, 0, length);
            // Writes only the count actually read, since Read may return fewer bytes than
            // requested.
            output.Write(buffer, 0, read);
            remaining -= read;
            this.atos(source.zjv(), this.atnl);
            // Checked after every chunk, so setting atny stops the copy and leaves the remaining
            // bytes uncopied.
            if (this.atny)
            {
                return;
            }
        }
    }

    public belsarel071()
    {
        this.atmh = true;
        this.atmj = true;
        // On .NET Core and later, code page 1252 needs a registered code pages provider or
        // GetEncoding throws; .NET Framework has it built in.
        this.atnf = Encoding.GetEncoding(1252);
        this.atni = -1L;
    }

    static belsarel071()
    {
        belsarel071.atne = Encoding.GetEncoding(1252);
        // A DateTime built this way has Kind Unspecified.
        belsarel071.atoe = new DateTime(1970, 1, 1, 0, 0, 0);
        // Matches any single space, square bracket, parenthesis, brace, angle bracket, slash or
        // percent sign.
        belsarel071.atom = new System.Text.RegularExpressions.Regex("[ \\[\\](){}<>/%]");
    }
}
