/*
 * Rewrites an embedded Type 1 font so that its glyph program keeps only the /CharStrings entries
 * whose names contain one of the resource's requested items, then re-encrypts that program. The
 * resource's first stream is read whole and copied to abuu byte by byte until the
 * "%!PS-AdobeFont-1.0" header appears. At that point the font program held by the resource is
 * filtered into a memory buffer, stored back on the resource, eexec-encrypted and written as one
 * length-prefixed segment. Copying then resumes at the "%%EndResource" marker, so the source bytes
 * between the header and that marker are replaced. Only the first header match is handled.
 */
using System.IO;
using System.Text;

internal class EmbeddedFontWriter : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Inputs that are not a FontResource produce no output at all.
        if (!(abut is FontResource))
            return;
        FontResource resource = (FontResource)abut;
        // The token is added only when the aduy check fails, so repeated runs do not add it twice.
        if (!resource.__n6b51d431df5d7f141cbececc().aduy(FontTokens.son))
            resource.__n6b51d431df5d7f141cbececc().Add(FontTokens.son);

        Stream rstream = abut.__n5f9c4ab08cac7457e9111a30().uhj()[0].abum().__nd4735e3a265e16eee03f5971();
        byte[] content;
        // Disposing the reader also closes rstream; the whole stream length is read in one call.
        using (BinaryReader br = new BinaryReader(rstream))
        {
            content = br.ReadBytes((int)rstream.Length);
        }
        MemoryStream outputStream = new MemoryStream();
        // Disposing this writer also closes abuu, so nothing can be written to it after this
        // method.
        using (BinaryWriter bw = new BinaryWriter(abuu))
        {
            byte[] bContent = Encoding.ASCII.GetBytes("%!PS-AdobeFont-1.0");
            byte[] ebContent = Encoding.ASCII.GetBytes(" PD F1.4");
            byte[] econtent = Encoding.ASCII.GetBytes("/FontName /");
            byte[] fontType = Encoding.ASCII.GetBytes("/PaintType");
            byte[] render = Encoding.ASCII.GetBytes("/RenderType");
            byte[] fm = Encoding.ASCII.GetBytes("/FontMatrix");
            byte[] cT = Encoding.ASCII.GetBytes("/CharStrings");
            byte[] rD = Encoding.ASCII.GetBytes("/RD");
            byte[] nP = Encoding.ASCII.GetBytes("/ND");
            byte[] bND = Encoding.ASCII.GetBytes("/|-");
            byte[] ndND = Encoding.ASCII.GetBytes("/NP");
            byte[] bCE = Encoding.ASCII.GetBytes("/BlueValues [ ]");
            byte[] dict = Encoding.ASCII.GetBytes("18 dict");
            byte[] endResource = Encoding.ASCII.GetBytes("%%EndResource");
            byte[]  buf = { 0x80, 0x01 };
            byte[] fontProgram = ((FontProgramHolder)resource.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adsc();
            // Scratch buffer for one glyph entry at a time, at least 65535 bytes; count restarts
            // at zero for each entry.
            byte[] data = new byte[fontProgram.Length > 65535 ? fontProgram.Length : 65535];
            int i = 0;
            for (i = 0; i < content.Length; i++)
            {
                bw.Write(content[i]);
                // The last byte is never tested, so a header match cannot start at the final
                // position.
                if (i == content.Length - 1)
                    continue;
                if (!ByteSequenceMatcher.aixl(content, i, bContent))
                    continue;

                // The marker's first byte was already written above, so only the remaining Length
                // - 1 bytes are copied before i moves past the marker.
                bw.Write(content, i + 1, bContent.Length - 1);
                i = i + bContent.Length;
                // Copies at most two single bytes, each only when a "/FontName /" or "/PaintType"
                // marker begins at the current position.
                for (int ay = 0; ay < 2; ay++)
                {
                    if (i < content.Length && (ByteSequenceMatcher.aixl(content, i, econtent) || ByteSequenceMatcher.aixl(content, i, fontType)))
                    {
                        bw.Write(content[i]);
                        i = i + 1;
                    }
                }

                // Disposing bi closes outputStream, but MemoryStream.ToArray still returns its
                // contents afterwards.
                using (BinaryWriter bi = new BinaryWriter(outputStream))
                {
                    int bs = 0;
                    while (bs < fontProgram.Length)
                    {
                        // Bytes before the ebContent marker pass through unchanged.
                        if (!ByteSequenceMatcher.aixl(fontProgram, bs, ebContent))
                        {
                            bi.Write(fontProgram[bs]);
                            bs++;
                            continue;
                        }

                        while (bs < fontProgram.Length && !ByteSequenceMatcher.aixl(fontProgram, bs, econtent) && !ByteSequenceMatcher.aixl(fontProgram, bs, fontType))
                        {
                            bi.Write(fontProgram[bs]);
                            bs++;
                        }
                        for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                        {
                            if (bs < fontProgram.Length && (ByteSequenceMatcher.aixl(fontProgram, bs, econtent) || ByteSequenceMatcher.aixl(fontProgram, bs, fontType)))
                            {
                                bi.Write(fontProgram[bs]);
                                bs++;
                            }
                        }

                        while (bs < fontProgram.Length)
                        {
                            StringBuilder sb = new StringBuilder();
                            // Once "/RenderType" or "/FontMatrix" is reached, the rest of the
                            // program is copied as is and the scan ends.
                            if (ByteSequenceMatcher.aixl(fontProgram, bs, render) || ByteSequenceMatcher.aixl(fontProgram, bs, fm))
                            {
                                bi.Write(fontProgram, bs, fontProgram.Length - bs);
                                bs += (fontProgram.Length - bs);
                                break;
                            }
                            // Bytes that do not start a "/CharStrings" match are dropped, not
                            // copied.
                            if (!ByteSequenceMatcher.aixl(fontProgram, bs, cT))
                            {
                                bs++;
                                continue;
                            }

                            int count = 0;
                            while (bs < fontProgram.Length && !ByteSequenceMatcher.aixl(fontProgram, bs, rD) && !ByteSequenceMatcher.aixl(fontProgram, bs, nP))
                            {
                                data[count++] = fontProgram[bs];
                                sb.Append((char)fontProgram[bs]);
                                bs++;
                            }
                            // Whether an entry is kept depends only on its name part, the bytes
                            // before "/RD" or "/ND", read as chars.
                            bool keep = ContainsAny(sb.ToString(), resource.aloc());

                            // The entry body is buffered only when kept, and stops at whichever of
                            // the four terminators comes first.
                            while (bs < fontProgram.Length && !ByteSequenceMatcher.aixl(fontProgram, bs, bND) && !ByteSequenceMatcher.aixl(fontProgram, bs, ndND)
                                && !ByteSequenceMatcher.aixl(fontProgram, bs, bCE) && !ByteSequenceMatcher.aixl(fontProgram, bs, dict))
                            {
                                if (keep)
                                    data[count++] = fontProgram[bs];
                                bs++;
                            }
                            // If fewer than three bytes follow the terminator, the scan stops and
                            // the entry is not written.
                            if (bs + 2 >= fontProgram.Length)
                                break;
                            if (keep)
                            {
                                data[count++] = fontProgram[bs];
                                data[count++] = fontProgram[bs + 1];
                                data[count++] = fontProgram[bs + 2];
                            }
                            // Always steps over exactly three bytes, the length of "/|-" or "/NP".
                            bs += 3;
                            for (int ce = 0; ce < 2; ce++)
                            {
                                if (bs < fontProgram.Length && (ByteSequenceMatcher.aixl(fontProgram, bs, econtent) || ByteSequenceMatcher.aixl(fontProgram, bs, fontType)))
                                {
                                    if (keep)
                                        data[count++] = fontProgram[bs];
                                    bs++;
                                }
                            }
                            if (keep)
                                bi.Write(data, 0, count);
                        }
                        // Steps one byte past the point where the entry loop stopped before
                        // looking for the next marker.
                        bs++;
                    }
                }

                // The filtered program replaces the resource's program, and adsc is then read back
                // from it.
                resource.__n98a3ab7c340e8a033e7b37b6().adsd(outputStream.ToArray());
                Type1Encryptor encryption = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] edData = new byte[resource.__n98a3ab7c340e8a033e7b37b6().adsc().Length];
                // A single encryptor is applied to the bytes in order, so its running state
                // carries from one byte to the next.
                for (int cs = 0; cs < resource.__n98a3ab7c340e8a033e7b37b6().adsc().Length; cs++)
                {
                    edData[cs] = encryption.aisx(resource.__n98a3ab7c340e8a033e7b37b6().adsc()[cs]);
                }
                // The segment header is the bytes 128 and 2, then the length in little-endian
                // order; for example, 300 bytes is written as 0x2C, 0x01, 0x00, 0x00.
                bw.Write((byte)128);
                bw.Write((byte)2);
                bw.Write((byte)edData.Length);
                bw.Write((byte)(edData.Length >> 8));
                bw.Write((byte)(edData.Length >> 16));
                bw.Write((byte)(edData.Length >> 24));
                bw.Write(edData);

                // The original bytes up to "%%EndResource" are skipped, because the new segment
                // replaces them.
                while (i < content.Length - 1 && !ByteSequenceMatcher.aixl(content, i, endResource))
                {
                    i = i + 1;
                }
                // Six bytes back are the two marker bytes plus the four length bytes of a segment
                // header; if 0x80 0x01 starts there, that header is kept in the output.
                if (ByteSequenceMatcher.aixl(content, i - 6, buf))
                    i = i - 6;
                bw.Write(content, i, content.Length - i);
                // The break ends the outer loop, so later header matches are not processed.
                break;
            }
        }
    }

    /// <summary>
    /// Returns true at the first item found anywhere in text, using culture-sensitive IndexOf; an
    /// empty list gives false.
    /// </summary>
    private bool ContainsAny(string text, TokenList items)
    {
        foreach (string item in items)
        {
            if (text.IndexOf(item) != -1)
                return true;
        }
        return false;
    }
}
