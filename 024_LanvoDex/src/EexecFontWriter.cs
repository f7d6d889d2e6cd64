/*
 * Rewrites the font program of a FontFile into the output stream vem. It copies the source
 * stream's bytes until the first /Encoding token, then filters the FontFile's stored data, keeping
 * each /Type entry only when its collected name text contains a string from adpu(). The filtered
 * bytes replace the stored data and are read back for encryption with an eexec-mode Type1Cipher.
 * The encrypted block goes out behind a length header, followed by the rest of the source from a
 * trailer match onward.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class EexecFontWriter : FontWriterBase
{
    /// <summary>
    /// Writes nothing when vel is not a FontFile; otherwise emits the source only as far as the
    /// first /Encoding, with the rebuilt block after it.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        FontFile t1f = vel as FontFile;
        if (t1f == null)
        {
            return;
        }
        // Registers the resource key nkd only when wwp reports it absent, so repeated calls do not
        // add it twice.
        if (!t1f.__n4a44dc15364204a80fe80e90().wwp((ResourceKey)FontResources.nkd))
        {
            t1f.__n4a44dc15364204a80fe80e90().wwl(FontResources.nkd);
        }

        // The whole first stream is read into memory; the (int) cast limits its length to int
        // range.
        Stream fontStream = vel.__n8527a891e224136950ff32ca().ouk()[0].vee().__n5feceb66ffc86f38d952786c();
        byte[] data;
        BinaryReader reader = new BinaryReader(fontStream);
        using (reader)
        {
            data = reader.ReadBytes((int)fontStream.Length);
        }

        // eStream collects the filtered section and is separate from vem, which receives the final
        // output.
        MemoryStream eStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(vem);
        using (writer)
        {
            byte[] contstCarString = Encoding.ASCII.GetBytes("/Encoding");
            byte[] digitCarString = Encoding.ASCII.GetBytes("0123456789");
            byte[] aacar = Encoding.ASCII.GetBytes("/ND");
            byte[] abcar = Encoding.ASCII.GetBytes("/NP");
            byte[] cryptString = Encoding.ASCII.GetBytes("currentfile eexec");
            byte[] maxchars = Encoding.ASCII.GetBytes("/FontName");
            byte[] archar = Encoding.ASCII.GetBytes("/Type");
            byte[] space = Encoding.ASCII.GetBytes(" ");
            byte[] cdchar = Encoding.ASCII.GetBytes("/CharStrings");
            byte[] cbchar = Encoding.ASCII.GetBytes("begin");
            byte[] cfchar = Encoding.ASCII.GetBytes("def");
            byte[] notdefChar = Encoding.ASCII.GetBytes("/.notdef");
            byte[] spaceString = Encoding.ASCII.GetBytes("space");
            byte[] trailerString = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] xc = { 128, 1 };
            // Scratch buffer shared by all /Type entries; dummyCounter restarts at zero per entry,
            // so only the current entry's bytes are flushed.
            byte[] streamBytes = new byte[65535];

            // Snapshot of the stored data taken before filtering; the filtered result replaces it
            // through wtt.
            byte[] dataneu = ((FontDataSource)t1f.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().wts();

            // Each source byte is echoed as it is read; the last byte is never tested as the start
            // of /Encoding.
            for (int trans = 0; trans < data.Length; trans++)
            {
                writer.Write(data[trans]);
                if (trans == data.Length - 1 || !ByteMatcher.abmi(data, trans, contstCarString))
                {
                    continue;
                }

                // Finishes the 9-byte /Encoding token: 8 more bytes are written and trans moves 9
                // ahead, onto the byte after the token.
                writer.Write(data, trans + 1, contstCarString.Length - 1);
                trans += contstCarString.Length;
                // For each of two checks, an /ND or /NP match at trans copies just that one byte
                // and advances by one.
                for (int i = 0; i < 2; i++)
                {
                    if (ByteMatcher.abmi(data, trans, aacar) || ByteMatcher.abmi(data, trans, abcar))
                    {
                        writer.Write(data[trans]);
                        trans++;
                    }
                }

                BinaryWriter ew = new BinaryWriter(eStream);
                using (ew)
                {
                    int bytes = 0;
                    while (bytes < dataneu.Length)
                    {
                        // Bytes before the first digits match are copied unchanged.
                        if (!ByteMatcher.abmi(dataneu, bytes, digitCarString))
                        {
                            ew.Write(dataneu[bytes]);
                            bytes++;
                            continue;
                        }

                        while (bytes < dataneu.Length && !ByteMatcher.abmi(dataneu, bytes, aacar) && !ByteMatcher.abmi(dataneu, bytes, abcar))
                        {
                            ew.Write(dataneu[bytes]);
                            bytes++;
                        }
                        for (int i = 0; i < 2; i++)
                        {
                            if (ByteMatcher.abmi(dataneu, bytes, aacar) || ByteMatcher.abmi(dataneu, bytes, abcar))
                            {
                                ew.Write(dataneu[bytes]);
                                bytes++;
                            }
                        }

                        // Inside this region /Type entries are filtered; a "currentfile eexec" or
                        // "/FontName" match copies everything left and ends the scan.
                        while (bytes < dataneu.Length)
                        {
                            if (ByteMatcher.abmi(dataneu, bytes, cryptString) || ByteMatcher.abmi(dataneu, bytes, maxchars))
                            {
                                ew.Write(dataneu, bytes, dataneu.Length - bytes);
                                bytes += dataneu.Length - bytes;
                                break;
                            }

                            // Bytes outside a /Type entry are skipped here, not copied.
                            if (!ByteMatcher.abmi(dataneu, bytes, archar))
                            {
                                bytes++;
                                continue;
                            }

                            // The entry name runs up to a space or /CharStrings and goes both into
                            // the buffer and into the text used for the lookup.
                            StringBuilder dceamcc = new StringBuilder();
                            int dummyCounter = 0;
                            while (bytes < dataneu.Length && !ByteMatcher.abmi(dataneu, bytes, space) && !ByteMatcher.abmi(dataneu, bytes, cdchar))
                            {
                                AppendByte(ref streamBytes, ref dummyCounter, dataneu[bytes]);
                                dceamcc.Append((char)dataneu[bytes]);
                                bytes++;
                            }

                            bool existName = ZeichenBereicheEinlesen(dceamcc.ToString(), t1f.adpu());

                            // The rest of the entry, up to begin, def, /.notdef or space, is kept
                            // only when the name matched.
                            while (bytes < dataneu.Length
                                   && !ByteMatcher.abmi(dataneu, bytes, cbchar)
                                   && !ByteMatcher.abmi(dataneu, bytes, cfchar)
                                   && !ByteMatcher.abmi(dataneu, bytes, notdefChar)
                                   && !ByteMatcher.abmi(dataneu, bytes, spaceString))
                            {
                                if (existName)
                                {
                                    AppendByte(ref streamBytes, ref dummyCounter, dataneu[bytes]);
                                }
                                bytes++;
                            }

                            if (existName)
                            {
                                // Keeps three bytes at the stop point, for example d, e, f of
                                // "def"; bytes advances by 3 whether or not they were kept.
                                for (int k = 0; k < 3 && bytes + k < dataneu.Length; k++)
                                {
                                    AppendByte(ref streamBytes, ref dummyCounter, dataneu[bytes + k]);
                                }
                            }
                            bytes += 3;

                            for (int i = 0; i < 2; i++)
                            {
                                if (ByteMatcher.abmi(dataneu, bytes, aacar) || ByteMatcher.abmi(dataneu, bytes, abcar))
                                {
                                    if (existName)
                                    {
                                        AppendByte(ref streamBytes, ref dummyCounter, dataneu[bytes]);
                                    }
                                    bytes++;
                                }
                            }

                            if (existName)
                            {
                                // Entries whose name did not match are dropped from the output.
                                ew.Write(streamBytes, 0, dummyCounter);
                            }
                        }
                        // Skips one byte after the inner scan stops before the outer copy loop
                        // resumes.
                        bytes++;
                    }
                }

                // The filtered bytes must be stored before the loop below, which reads them back
                // through wts().
                t1f.__n19581e27de7ced00ff1ce50b().wtt(eStream.ToArray());
                Type1Cipher crypto = new Type1Cipher(Type1Cipher.Mode.Eexec);

                byte[] encodedData = new byte[t1f.__n19581e27de7ced00ff1ce50b().wts().Length];
                for (int count = 0; count < t1f.__n19581e27de7ced00ff1ce50b().wts().Length; count++)
                {
                    encodedData[count] = crypto.abhu(t1f.__n19581e27de7ced00ff1ce50b().wts()[count]);
                }

                // Header is 128, 2, then the length low byte first; a length of 70000 (0x11170)
                // gives 0x70, 0x11, 0x01, 0x00.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encodedData.Length);
                writer.Write((byte)(encodedData.Length >> 8));
                writer.Write((byte)(encodedData.Length >> 16));
                writer.Write((byte)(encodedData.Length >> 24));
                writer.Write(encodedData);

                // Looks for the trailer bytes from the current position, stopping at the last byte
                // if there is no match.
                while (trans != data.Length - 1 && !ByteMatcher.abmi(data, trans, trailerString))
                {
                    trans++;
                }
                // When bytes 128, 1 lie six before the match, copying starts there so they are
                // included.
                if (ByteMatcher.abmi(data, trans - 6, xc))
                {
                    trans -= 6;
                }
                // Copies the tail and returns, so only the first /Encoding in the source is
                // handled.
                writer.Write(data, trans, data.Length - trans);
                return;
            }
        }
    }

    /// <summary>
    /// Doubles capacity when full (65535 becomes 131070); ref lets the caller keep the resized
    /// array.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int count, byte value)
    {
        if (count >= buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[count++] = value;
    }

    /// <summary>
    /// True when any name in the set occurs as a substring of the collected text; an empty set
    /// gives false, and an empty entry matches at index 0.
    /// </summary>
    private bool ZeichenBereicheEinlesen(string cBuilder, NameSet loadedString)
    {
        foreach (string str in loadedString)
        {
            if ((cBuilder.IndexOf(str) != (-1)))
            {
                return true;
            }
        }

        return false;
    }
}
