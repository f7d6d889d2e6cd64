/*
 * Rewrites a font program read from the first entry of aeiw's stream list into aeix, keeping only
 * selected entries of its private section. Bytes are copied through until the sp marker, and then
 * the private bytes from agpe are filtered. An entry survives only when its header text contains a
 * string from aprh(). The filtered bytes are stored back with agpf and passed one by one through a
 * Type1Cipher in Eexec mode. They are written as a binary segment with a 0x80 0x02 header and four
 * length bytes, followed by the remaining source bytes.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontEmbedder : FontWriterBase
{
	#region Methods (2)

	// Public Methods (1) 

	public override void __n5feceb66ffc86f38d952786c()
	{
        // Any other dictionary type is left untouched and nothing is written.
        if (!(aeiw is FontDictionary))
            return;
        FontDictionary fontCompact = (FontDictionary)aeiw;

        // The agsa check keeps FontKeys.tvn from being added twice.
        if (!fontCompact.__n6b51d431df5d7f141cbececc().agsa(FontKeys.tvn))
            fontCompact.__n6b51d431df5d7f141cbececc().Add(FontKeys.tvn);

        Stream data = aeiw.__n5f9c4ab08cac7457e9111a30().vyp()[0].aeip().__nd4735e3a265e16eee03f5971();

        byte[] buf;
        // The whole stream is read in one call, so data must report a Length that fits in an int.
        using (BinaryReader reader = new BinaryReader(data))
            buf = reader.ReadBytes((int)data.Length);

        MemoryStream ms = new MemoryStream();
        using (BinaryWriter bw = new BinaryWriter(aeix))
        {
            int i, ip;

            byte[] sp = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] ln = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] fd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] be = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] rd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] nd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] np = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] pd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] rp = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] sb = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] tb = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] ub = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] vp = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            byte[] wr = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 4));
            // These are the two header bytes of an ASCII segment; the tail search below uses them
            // to find where such a segment begins.
            byte[] xd = new byte[] { 0x80, 0x01};
            // Starting capacity for one private entry; AppendByte grows it when an entry is
            // longer.
            byte[] buffer = new byte[65535];
            byte[] priv = ((FontStreamSource)fontCompact.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().agpe();

            for (i = 0; i < buf.Length; i++)
            {
                // Each byte is written before the marker test, so the first byte of sp is already
                // in the output on a match.
                bw.Write(buf[i]);

                if (i == buf.Length - 1 || !ByteSequence.amml(buf, i, sp))
                    continue;

                // This writes the other sp bytes and moves i past the whole marker; with a 4-byte
                // sp at i=10, bytes 11 to 13 go out and i becomes 14.
                bw.Write(buf, i + 1, sp.Length - 1);
                i += sp.Length;

                // Up to two following bytes that match fd or be are carried over with the marker.
                for (ip = 0; ip < 2; ip++)
                {
                    if (ByteSequence.amml(buf, i, fd) || ByteSequence.amml(buf, i, be))
                    {
                        bw.Write(buf[i]);
                        i++;
                    }
                }

                using (BinaryWriter w = new BinaryWriter(ms))
                {
                    for (int j = 0; j < priv.Length; j++)
                    {
                        // Everything before the ln marker is kept verbatim.
                        if (!ByteSequence.amml(priv, j, ln))
                        {
                            w.Write(priv[j]);
                            continue;
                        }

                        while (j < priv.Length && !ByteSequence.amml(priv, j, fd) && !ByteSequence.amml(priv, j, be))
                        {
                            w.Write(priv[j]);
                            j++;
                        }

                        for (int len = 0; len < 2; len++)
                        {
                            if (ByteSequence.amml(priv, j, fd) || ByteSequence.amml(priv, j, be))
                            {
                                w.Write(priv[j]);
                                j++;
                            }
                        }

                        // Bytes before each np are dropped, because the skip branch below advances
                        // j without writing.
                        while (j < priv.Length)
                        {
                            StringBuilder sb1 = new StringBuilder();

                            // Once rd or nd is reached, the rest of the private bytes are copied
                            // unchanged and filtering ends.
                            if (ByteSequence.amml(priv, j, rd) || ByteSequence.amml(priv, j, nd))
                            {
                                w.Write(priv, j, priv.Length - j);
                                j += priv.Length - j;
                                break;
                            }

                            if (!ByteSequence.amml(priv, j, np))
                            {
                                j++;
                                continue;
                            }

                            // count restarts at zero for each entry, so buffer is reused and holds
                            // one entry at a time.
                            int count = 0;
                            while (j < priv.Length && !ByteSequence.amml(priv, j, pd) && !ByteSequence.amml(priv, j, rp))
                            {
                                AppendByte(ref buffer, ref count, priv[j]);
                                sb1.Append((char)priv[j]);
                                j++;
                            }

                            // The entry is kept only if its header text, read up to pd or rp,
                            // contains a string from aprh().
                            bool used = ContainsAny(sb1.ToString(), fontCompact.aprh());

                            // The body runs until one of sb, tb, ub or vp and is buffered only for
                            // a kept entry.
                            while (j < priv.Length && !ByteSequence.amml(priv, j, sb) && !ByteSequence.amml(priv, j, tb) && !ByteSequence.amml(priv, j, ub) && !ByteSequence.amml(priv, j, vp))
                            {
                                if (used)
                                {
                                    AppendByte(ref buffer, ref count, priv[j]);
                                }
                                j++;
                            }

                            if (used)
                            {
                                for (int k = 0; k < 3 && j + k < priv.Length; k++)
                                {
                                    AppendByte(ref buffer, ref count, priv[j + k]);
                                }
                            }
                            // j always moves three bytes past the body, whether or not they were
                            // kept, so the terminator is treated as three bytes long.
                            j += 3;

                            for (int le = 0; le < 2; le++)
                            {
                                if (ByteSequence.amml(priv, j, fd) || ByteSequence.amml(priv, j, be))
                                {
                                    if (used)
                                    {
                                        AppendByte(ref buffer, ref count, priv[j]);
                                    }
                                    j++;
                                }
                            }

                            if (used)
                            {
                                // A dropped entry leaves no bytes in ms.
                                w.Write(buffer, 0, count);
                            }
                        }
                    }
                }

                fontCompact.__n98a3ab7c340e8a033e7b37b6().agpf(ms.ToArray());
                Type1Cipher decrypter = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] newEexec = new byte[fontCompact.__n98a3ab7c340e8a033e7b37b6().agpe().Length];
                // Each byte of the stored private data goes through the cipher in order, because
                // the cipher instance carries state from one byte to the next.
                for(int j = 0; j < fontCompact.__n98a3ab7c340e8a033e7b37b6().agpe().Length; j ++)
                {
                    newEexec[j] = decrypter.amhx(fontCompact.__n98a3ab7c340e8a033e7b37b6().agpe()[j]);
                }

                bw.Write(unchecked((byte)0x80));
                bw.Write(unchecked((byte)0x02));
                // The length is written low byte first; a length of 0x012345 gives 45 23 01 00.
                bw.Write((byte)newEexec.Length);
                bw.Write((byte)(newEexec.Length >> 8));
                bw.Write((byte)(newEexec.Length >> 16));
                bw.Write((byte)(newEexec.Length >> 24));
                bw.Write(newEexec);

                // This skips the source's own private bytes up to the wr marker, or to the last
                // byte if wr never appears.
                while (i != buf.Length - 1 && !ByteSequence.amml(buf, i, wr))
                {
                    i++;
                }

                // If an ASCII segment header sits six bytes earlier, i steps back so that the
                // header is copied again.
                if (ByteSequence.amml(buf, i - 6, xd))
                {
                    i -= 6;
                }

                bw.Write(buf, i, buf.Length - i);
                // Only the first sp match is rewritten; the final write has already copied the
                // rest of buf.
                break;
            }
        }
    }

    #endregion Methods 

    #region Non-Public Methods (2) 

    /// <summary>
    /// buffer is passed by ref so the caller sees the larger array after a resize; doubling takes
    /// 65535 to 131070.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int count, byte value)
    {
        if (count == buffer.Length)
            Array.Resize(ref buffer, buffer.Length * 2);
        buffer[count++] = value;
    }

    /// <summary>
    /// This returns true on the first string in subrs that occurs in str, and false when subrs is
    /// empty; an empty entry always matches, because IndexOf with an empty string returns 0.
    /// </summary>
    private bool ContainsAny(string str, StringSet subrs)
    {
        foreach (string rs in subrs)
        {
            if (str.IndexOf(rs) != -1)
            {
                return true;
            }
        }

        return false;
    }

    #endregion Non-Public Methods 
}
