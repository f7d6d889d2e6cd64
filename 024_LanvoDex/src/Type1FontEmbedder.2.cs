/*
 * Copies the bytes of the first stream entry of a FontFile2 to the output until the des pattern
 * appears, then replaces the section after it with a rebuilt one. The rebuilt section comes from
 * fnd. Bytes before merr are copied as they are. After merr, only base1 blocks whose leading text
 * contains a keyword from apjh are kept, until mn1 or top, where the rest is copied. The result is
 * stored through aghe and passed byte by byte through a Type1Encryptor. It is then written behind
 * a six-byte header, followed by the source tail from endMark.
 */
using System;
using System.Text;
using System.IO;

class Type1FontEmbedder : FontWriterBase
    {
        /// <summary>
        /// Returns without writing unless aebe is a FontFile2. Disposing the BinaryWriter at the
        /// end also closes aebf, so callers cannot write to it afterwards.
        /// </summary>
        public override void __n5feceb66ffc86f38d952786c(System.Object aebe, System.IO.Stream aebf)
        {
            if (!(aebe is FontFile2))
                return;
            FontFile2 fontProgram = (FontFile2)aebe;
            // FontTokens.tpj is added only when agjz reports it absent, so repeated calls do not
            // add it twice.
            if (!fontProgram.__n6b51d431df5d7f141cbececc().agjz(FontTokens.tpj))
                fontProgram.__n6b51d431df5d7f141cbececc().Add(FontTokens.tpj);
            Stream Comm_FileStr = fontProgram.__n5f9c4ab08cac7457e9111a30().vso()[0].aeax().__nd4735e3a265e16eee03f5971();
            byte[] Comm_Bufa;
            // The source is read whole into Comm_Bufa, and disposing the reader also closes
            // Comm_FileStr.
            using (BinaryReader Comm_BRor = new BinaryReader(Comm_FileStr))
            {
                Comm_Bufa = Comm_BRor.ReadBytes((int)Comm_FileStr.Length);
            }
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter bw = new BinaryWriter(aebf))
            {
                byte[] des = {100, 101, 102, 46};
                byte[] merr = {77, 101, 114, 114};
                byte[] cnt = {99, 110, 101, 116, 32};
                byte[] slc1 = {115, 108, 99, 49, 32};
                byte[] mn1 = {109, 110, 49, 32};
                byte[] top = { 116, 111, 112 };
                byte[] base1 = {98, 97, 115, 101, 32};
                byte[] hst = { 104, 115, 116, 109, 32 };
                byte[] vst = { 118, 115, 116, 109, 32 };
                byte[] cr1 = { 99, 114, 101, 51, 32 };
                byte[] pt = { 112, 116, 32 };
                byte[] mark12 = Encoding.ASCII.GetBytes("TOKEN_12");
                byte[] mark13 = Encoding.ASCII.GetBytes("TOKEN_13");
                byte[] endMark = Encoding.ASCII.GetBytes("TOKEN_14");

                byte[] one28 = { 128, 1 };
                // chd is one scratch buffer shared by every base1 block; len restarts at zero for
                // each block, so earlier contents are simply overwritten.
                byte[] chd = new byte[ushort.MaxValue];
                int osj = 0;

                byte[] fnd = ((FontDocument)fontProgram.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().aghd();
                osj = 0;
                // Each source byte is written as it is scanned. The first des match short of the
                // last byte triggers the rebuild and ends the loop, so a source without that match
                // is copied unchanged.
                while (osj < Comm_Bufa.Length)
                {
                    bw.Write(Comm_Bufa[osj]);
                    if (osj != Comm_Bufa.Length - 1 && ByteSequenceMatcher.amef(Comm_Bufa, osj, des))
                    {
                        bw.Write(Comm_Bufa, osj + 1, des.Length - 1);
                        osj += des.Length;
                        // This copies zero, one or two bytes. If the first check fails, osj has
                        // not moved, so the second check fails too.
                        for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                        {
                            if (ByteSequenceMatcher.amef(Comm_Bufa, osj, cnt) || ByteSequenceMatcher.amef(Comm_Bufa, osj, slc1))
                            {
                                bw.Write(Comm_Bufa[osj]);
                                ++osj;
                            }
                        }

                        // Disposing sw closes ms, but ms.ToArray still returns its contents after
                        // closing.
                        using (BinaryWriter sw = new BinaryWriter(ms))
                        {
                            int pos = 0;
                            // Bytes of fnd are copied as they are until merr matches; that branch
                            // then consumes all of fnd.
                            while (pos < fnd.Length)
                            {
                                if (ByteSequenceMatcher.amef(fnd, pos, merr))
                                {
                                    // Copies everything from merr up to the first position where
                                    // cnt or slc1 matches.
                                    while (!ByteSequenceMatcher.amef(fnd, pos, cnt) && !ByteSequenceMatcher.amef(fnd, pos, slc1))
                                    {
                                        sw.Write(fnd[pos]);
                                        ++pos;
                                    }
                                    for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                                    {
                                        if (ByteSequenceMatcher.amef(fnd, pos, cnt) || ByteSequenceMatcher.amef(fnd, pos, slc1))
                                        {
                                            sw.Write(fnd[pos]);
                                            ++pos;
                                        }
                                    }
                                    // From here, bytes outside base1 blocks are dropped (pos
                                    // advances without writing) until mn1 or top matches. Then
                                    // everything left is written at once and the scan stops.
                                    while (pos < fnd.Length)
                                    {
                                        StringBuilder name = new StringBuilder();
                                        if (ByteSequenceMatcher.amef(fnd, pos, mn1) || ByteSequenceMatcher.amef(fnd, pos, top))
                                        {
                                            sw.Write(fnd, pos, fnd.Length - pos);
                                            pos += fnd.Length - pos;
                                            break;
                                        }
                                        if (ByteSequenceMatcher.amef(fnd, pos, base1))
                                        {
                                            int len = 0;
                                            // The bytes up to hst or vst are always buffered and
                                            // also form name, so only this leading part is tested
                                            // against the keywords.
                                            while (!ByteSequenceMatcher.amef(fnd, pos, hst) && !ByteSequenceMatcher.amef(fnd, pos, vst))
                                            {
                                                chd[len++] = fnd[pos];
                                                name.Append((char)fnd[pos]);
                                                ++pos;
                                            }
                                            // For example, with keywords {"a", "b"}, a name
                                            // containing "b" sets keep to true; with an empty
                                            // keyword list, keep is always false.
                                            bool keep = ContainsAnyKeyword(name.ToString(), fontProgram.apjh());
                                            // The body up to cr1, pt, mark12 or mark13 is skipped
                                            // in every case but buffered only when the block is
                                            // kept.
                                            while (!ByteSequenceMatcher.amef(fnd, pos, cr1) && !ByteSequenceMatcher.amef(fnd, pos, pt)
                                                && !ByteSequenceMatcher.amef(fnd, pos, mark12) && !ByteSequenceMatcher.amef(fnd, pos, mark13))
                                            {
                                                if (keep)
                                                    chd[len++] = fnd[pos];
                                                ++pos;
                                            }
                                            // The three bytes where the scan stopped end a kept
                                            // block; pos moves past them whether or not the block
                                            // is kept.
                                            if (keep)
                                            {
                                                chd[len++] = fnd[pos];
                                                chd[len++] = fnd[pos + 1];
                                                chd[len++] = fnd[pos + 2];
                                            }
                                            pos += 3;
                                            for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                                            {
                                                if (ByteSequenceMatcher.amef(fnd, pos, cnt) || ByteSequenceMatcher.amef(fnd, pos, slc1))
                                                {
                                                    if (keep)
                                                        chd[len++] = fnd[pos];
                                                    ++pos;
                                                }
                                            }
                                            // A block that is not kept writes nothing, so it
                                            // disappears from the rebuilt data.
                                            if (keep)
                                                sw.Write(chd, 0, len);
                                        }
                                        else
                                        {
                                            ++pos;
                                        }
                                    }
                                }
                                else
                                {
                                    sw.Write(fnd[pos]);
                                }
                                // After the merr branch has consumed fnd, this step pushes pos
                                // past the end and ends the loop.
                                ++pos;
                            }
                        }

                        fontProgram.__n98a3ab7c340e8a033e7b37b6().aghe(ms.ToArray());

                        // Each byte from aghd is passed through codec.alzr in index order, and
                        // dchd holds the results at the same positions.
                        Type1Encryptor codec = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                        byte[] dchd = new byte[fontProgram.__n98a3ab7c340e8a033e7b37b6().aghd().Length];
                        int idx = 0;
                        while (idx < fontProgram.__n98a3ab7c340e8a033e7b37b6().aghd().Length)
                        {
                            dchd[idx] = codec.alzr(fontProgram.__n98a3ab7c340e8a033e7b37b6().aghd()[idx]);
                            ++idx;
                        }

                        // The header is one28[0], the byte 2 and dchd.Length as a four-byte
                        // little-endian Int32, followed by the bytes themselves.
                        bw.Write(one28[0]);
                        bw.Write((byte)2);
                        bw.Write(dchd.Length);

                        bw.Write(dchd);

                        // osj stops at the first endMark match, or at the last byte if none is
                        // found.
                        while (osj != Comm_Bufa.Length - 1 && !ByteSequenceMatcher.amef(Comm_Bufa, osj, endMark))
                        {
                            ++osj;
                        }
                        // If one28 starts six bytes earlier, the tail starts there, so that pair
                        // is copied too; for example, with osj at 100 and one28 at 94, copying
                        // begins at 94.
                        if (ByteSequenceMatcher.amef(Comm_Bufa, osj - 6, one28))
                            osj -= 6;
                        // Copies the rest of the source; the break ends the scan, so des is
                        // handled once at most.
                        bw.Write(Comm_Bufa, osj, Comm_Bufa.Length - osj);
                        break;
                    }
                    ++osj;
                }
            }
        }

        /// <summary>
        /// Returns true at the first keyword found anywhere in text, using the culture-sensitive
        /// string.IndexOf. An empty keyword always matches, because IndexOf returns 0 for it.
        /// </summary>
        private bool ContainsAnyKeyword(string text, KeywordList keywords)
        {
            foreach (string keyword in keywords)
            {
                if (text.IndexOf(keyword) != -1)
                    return true;
            }
            return false;
        }
    }
