/*
 * Writes a Type 1 font to the output stream: it copies the font's source bytes and replaces the
 * part that follows the first "/Subrs" with a filtered, re-encrypted section. The filter walks the
 * FontSource bytes and copies the text before the first "dup" unchanged. It keeps an entry only
 * when its text contains one of the names from a.albq(). The kept bytes are stored back through
 * addx, encrypted with the eexec cipher and written as a binary segment with a length header. The
 * source bytes from a later marker onward then follow.
 */
using System;
using System.IO;
using System.Text;

internal class Type1FontWriter : ExportTask
{
    /// <summary>
    /// Returns without writing anything unless abhw is a FontFile.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        if (!(this.abhw is FontFile))
        {
            return;
        }
        FontFile a = (FontFile)this.abhw;
        // The sdf table kind is added only when the query reports it absent, so it is never added
        // twice.
        if (!a.__n4a44dc15364204a80fe80e90().adgt((FontQuery)FontTableKind.sdf))
        {
            a.__n4a44dc15364204a80fe80e90().adgp(FontTableKind.sdf);
        }
        // The whole first stream is read in one call, and the int cast limits how much of it can
        // be read.
        Stream stream = this.abhw.__n8527a891e224136950ff32ca().twc()[0].abhp().__n5feceb66ffc86f38d952786c();
        byte[] array;
        using (BinaryReader binaryReader = new BinaryReader(stream))
        {
            array = binaryReader.ReadBytes((int)stream.Length);
        }
        MemoryStream memoryStream = new MemoryStream();
        // Disposing this BinaryWriter at the end of the block also closes abhx, because
        // BinaryWriter disposes the stream it wraps by default.
        using (BinaryWriter binaryWriter = new BinaryWriter(this.abhx))
        {
            byte[] bytes = Encoding.ASCII.GetBytes("/Subrs");
            byte[] bytes2 = Encoding.ASCII.GetBytes("dup");
            byte[] bytes3 = Encoding.ASCII.GetBytes("/CharStrings");
            byte[] bytes4 = Encoding.ASCII.GetBytes("/Private");
            byte[] bytes5 = Encoding.ASCII.GetBytes("ND");
            byte[] bytes6 = Encoding.ASCII.GetBytes("|-");
            byte[] bytes7 = Encoding.ASCII.GetBytes("|");
            byte[] bytes8 = Encoding.ASCII.GetBytes("return");
            byte[] bytes9 = Encoding.ASCII.GetBytes("-|");
            byte[] bytes10 = Encoding.ASCII.GetBytes("/UniqueID");
            byte[] bytes11 = Encoding.ASCII.GetBytes("/FontName");
            byte[] bytes12 = Encoding.ASCII.GetBytes("/lenIV");
            byte[] bytes13 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 15));
            byte[] bytes14 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 15));
            // This is the 6-byte PFB-style segment start with marker 128 and type 1, used at the
            // end to find where the trailing segment begins.
            byte[] segmentHeader = new byte[]
			{
				128,
				1
			};
            // Scratch buffer for one entry, reused for each entry and grown by AppendByte when an
            // entry is longer.
            byte[] array2 = new byte[65535];
            int num = 0;
            byte[] array3 = ((FontSource)a.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().addw();
            // Source bytes are copied one by one until "/Subrs" appears at a position other than
            // the last byte.
            for (int i = 0; i < array.Length; i++)
            {
                binaryWriter.Write(array[i]);
                if (i == array.Length - 1 || !ByteSequenceMatcher.ails(array, i, bytes))
                {
                    continue;
                }
                // The first byte of the token was already written, so only the rest is written
                // here, and i then moves past the token.
                binaryWriter.Write(array, i + 1, bytes.Length - 1);
                i += bytes.Length;
                for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                {
                    if (ByteSequenceMatcher.ails(array, i, bytes3) || ByteSequenceMatcher.ails(array, i, bytes4))
                    {
                        binaryWriter.Write(array[i]);
                        i++;
                    }
                }
                // The filtered section is built in memoryStream from array3, not from the source
                // bytes.
                using (BinaryWriter binaryWriter2 = new BinaryWriter(memoryStream))
                {
                    for (int j = 0; j < array3.Length; j++)
                    {
                        // Every byte before the first "dup" is copied unchanged.
                        if (!ByteSequenceMatcher.ails(array3, j, bytes2))
                        {
                            binaryWriter2.Write(array3[j]);
                            continue;
                        }
                        while (j < array3.Length && !ByteSequenceMatcher.ails(array3, j, bytes3) && !ByteSequenceMatcher.ails(array3, j, bytes4))
                        {
                            binaryWriter2.Write(array3[j]);
                            j++;
                        }
                        for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                        {
                            if (ByteSequenceMatcher.ails(array3, j, bytes3) || ByteSequenceMatcher.ails(array3, j, bytes4))
                            {
                                binaryWriter2.Write(array3[j]);
                                j++;
                            }
                        }
                        while (j < array3.Length)
                        {
                            StringBuilder sb = new StringBuilder();
                            // "ND" or "|-" ends filtering, and everything from here to the end of
                            // array3 is copied unchanged.
                            if (ByteSequenceMatcher.ails(array3, j, bytes5) || ByteSequenceMatcher.ails(array3, j, bytes6))
                            {
                                binaryWriter2.Write(array3, j, array3.Length - j);
                                j += array3.Length - j;
                                break;
                            }
                            // Bytes between entries that are not a "|" are dropped from the
                            // output.
                            if (!ByteSequenceMatcher.ails(array3, j, bytes7))
                            {
                                j++;
                                continue;
                            }
                            // Buffering starts again for each entry, so an entry that is dropped
                            // leaves nothing behind.
                            num = 0;
                            while (j < array3.Length && !ByteSequenceMatcher.ails(array3, j, bytes8) && !ByteSequenceMatcher.ails(array3, j, bytes9))
                            {
                                AppendByte(ref array2, ref num, array3[j]);
                                sb.Append((char)array3[j]);
                                j++;
                            }
                            // The kept or dropped decision uses only the text up to "return" or
                            // "-|". Later bytes are buffered or skipped according to this flag.
                            bool flag = this.ContainsAnyName(sb.ToString(), a.albq());
                            // The entry runs on to the next "/UniqueID", "/FontName" or "/lenIV",
                            // or to the bytes13 marker.
                            while (j < array3.Length
                                && !ByteSequenceMatcher.ails(array3, j, bytes10)
                                && !ByteSequenceMatcher.ails(array3, j, bytes11)
                                && !ByteSequenceMatcher.ails(array3, j, bytes12)
                                && !ByteSequenceMatcher.ails(array3, j, bytes13))
                            {
                                if (flag)
                                {
                                    AppendByte(ref array2, ref num, array3[j]);
                                }
                                j++;
                            }
                            if (flag)
                            {
                                for (int m = 0; m < 3 && j + m < array3.Length; m++)
                                {
                                    AppendByte(ref array2, ref num, array3[j + m]);
                                }
                            }
                            // Three bytes after the stop marker are skipped whether or not the
                            // entry is kept. They were buffered above only when the flag was set.
                            j += 3;
                            for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                            {
                                if (ByteSequenceMatcher.ails(array3, j, bytes3) || ByteSequenceMatcher.ails(array3, j, bytes4))
                                {
                                    if (flag)
                                    {
                                        AppendByte(ref array2, ref num, array3[j]);
                                    }
                                    j++;
                                }
                            }
                            if (flag)
                            {
                                binaryWriter2.Write(array2, 0, num);
                            }
                        }
                    }
                }
                // The filtered bytes replace the stored data, and the encryption below reads that
                // new data back through addw().
                a.__n19581e27de7ced00ff1ce50b().addx(memoryStream.ToArray());
                // Each byte goes through one cipher instance in order, so the cipher state carries
                // over from byte to byte.
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] encrypted = new byte[a.__n19581e27de7ced00ff1ce50b().addw().Length];
                for (int k = 0; k < a.__n19581e27de7ced00ff1ce50b().addw().Length; k++)
                {
                    encrypted[k] = cipher.aihe(a.__n19581e27de7ced00ff1ce50b().addw()[k]);
                }
                // Writes the binary segment header: 128 and 2, then the length in four
                // little-endian bytes. For example, a length of 1000 is written as 0xE8, 0x03, 0,
                // 0.
                binaryWriter.Write((byte)128);
                binaryWriter.Write((byte)2);
                binaryWriter.Write((byte)encrypted.Length);
                binaryWriter.Write((byte)(encrypted.Length >> 8));
                binaryWriter.Write((byte)(encrypted.Length >> 16));
                binaryWriter.Write((byte)(encrypted.Length >> 24));
                binaryWriter.Write(encrypted);
                // Skips the rest of the source section until the bytes14 marker is found or only
                // one byte is left.
                while (i < array.Length - 1 && !ByteSequenceMatcher.ails(array, i, bytes14))
                {
                    i++;
                }
                // Steps back over a 6-byte segment header directly before the marker so it is
                // copied too. The i >= 6 check keeps the index from going negative.
                if (i >= 6 && ByteSequenceMatcher.ails(array, i - 6, segmentHeader))
                {
                    i -= 6;
                }
                // Only the first "/Subrs" is handled. If there is none, the outer loop copies the
                // input unchanged.
                binaryWriter.Write(array, i, array.Length - i);
                return;
            }
        }
    }

    /// <summary>
    /// When the buffer is full, its size is doubled before the byte is stored, so 65535 becomes
    /// 131070. Callers see the resized array through the ref parameter.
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
    /// Returns true at the first name found as a substring of text, and false when the collection
    /// is empty or no name matches.
    /// </summary>
    private bool ContainsAnyName(string text, NameCollection names)
    {
        foreach (string name in names)
        {
            if (text.IndexOf(name) != -1)
            {
                return true;
            }
        }
        return false;
    }
}
