/*
 * Rewrites a font program read through abhd into abhe, keeping only selected entries of the byte
 * data returned by addf(). Source bytes are copied one at a time until the pattern bt1 is found.
 * At that point the addf() data is filtered, stored back with addg, passed byte by byte through an
 * EexecCipher in Eexec mode, and written as one tagged block with its length. The source from the
 * located tail onward is then copied, and the method returns. isMatchString decides which entries
 * survive by testing each one against the names in exfont.alby().
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

/// <summary>
/// class Type1FontWriter
/// </summary>
internal class Type1FontWriter : FontStreamBase
{
    /// <summary>
    /// Writes the font program, keeping only the glyphs in use.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Only a FontDocument is handled; for any other abhd nothing is written to abhe.
        if (!(abhd is FontDocument))
            return;
        FontDocument exfont = (FontDocument)abhd;
        // The add is guarded by adgb, so ContentToken.sci is added only when that check returns
        // false.
        if (!exfont.__n6b51d431df5d7f141cbececc().adgb(ContentToken.sci))
            exfont.__n6b51d431df5d7f141cbececc().Add(ContentToken.sci);

        // The source stream is taken from the first element of tve(); its Length is read, so it
        // must support that.
        Stream fontStream = abhd.__n5f9c4ab08cac7457e9111a30().tve()[0].abgw().__nd4735e3a265e16eee03f5971();
        byte[] stromFontData = null;
        // Disposing the reader also closes fontStream, and the whole stream is read at once with
        // Length cast to int.
        using (BinaryReader br = new BinaryReader(fontStream))
        {
            stromFontData = br.ReadBytes((int)fontStream.Length);
        }
        MemoryStream resultStream = new MemoryStream();
        // Disposing cw at the end of this block also closes abhe.
        using (BinaryWriter cw = new BinaryWriter(abhe))
        {
            // bt1 to bt13 and bt15 are byte patterns produced by PdfNamedAction.b and tested with
            // ByteSequenceMatcher.ailk; bt14 is the two-byte tag looked for before the tail.
            byte[] bt1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/Length1 ", 6));
            byte[] bt2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/Length2 ", 6));
            byte[] bt3 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/Length3 ", 6));
            byte[] bt4 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("eexec", 6));
            byte[] bt5 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("dup /Private", 6));
            byte[] bt6 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/RD", 6));
            byte[] bt7 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/ND", 6));
            byte[] bt8 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/NP", 6));
            byte[] bt9 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/BlueValues", 6));
            byte[] bt10 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/OtherBlues", 6));
            byte[] bt11 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/Subrs", 6));
            byte[] bt12 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("dup", 6));
            byte[] bt13 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("/CharStrings", 6));
            byte[] bt15 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
            byte[] bt14 = new byte[] { 0x80, 0x01 };
            // fc buffers one entry while it is decided whether to keep it, so an entry longer than
            // UInt16.MaxValue bytes would run past its end.
            byte[] fc = new byte[UInt16.MaxValue];
            int len = 0;
            int pos = 0;
            // hashTable is the data being filtered; it is later replaced through addg and read
            // again through addf.
            byte[] hashTable = ((FontObject)exfont.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().addf();
            while (pos < stromFontData.Length)
            {
                // Each byte is written before the pattern test, so on a match its first byte is
                // already out and only the rest of bt1 is written next; the last byte is never
                // tested.
                cw.Write(stromFontData[pos]);
                if (pos != stromFontData.Length - 1 && ByteSequenceMatcher.ailk(stromFontData, pos, bt1))
                {
                    cw.Write(stromFontData, pos + 1, bt1.Length - 1);
                    pos += bt1.Length;
                    // Up to two times, when bt3 or bt4 matches at pos, one byte is copied and pos
                    // advances.
                    int ay = 0;
                    for (; ay < 2; ++ay)
                    {
                        if (ByteSequenceMatcher.ailk(stromFontData, pos, bt3) || ByteSequenceMatcher.ailk(stromFontData, pos, bt4))
                        {
                            cw.Write(stromFontData[pos]);
                            pos++;
                        }
                    }
                    // Bytes before bt2 are copied unchanged; after bt2, the run up to bt3 or bt4
                    // is copied, and then entries are kept or dropped one by one.
                    using (BinaryWriter aew = new BinaryWriter(resultStream))
                    {
                        int bi = 0;
                        while (bi < hashTable.Length)
                        {
                            if (ByteSequenceMatcher.ailk(hashTable, bi, bt2))
                            {
                                while (!ByteSequenceMatcher.ailk(hashTable, bi, bt3) && !ByteSequenceMatcher.ailk(hashTable, bi, bt4))
                                {
                                    aew.Write(hashTable[bi]);
                                    bi++;
                                }
                                int bx = 0;
                                for (; bx < 2; ++bx)
                                {
                                    if (ByteSequenceMatcher.ailk(hashTable, bi, bt3) || ByteSequenceMatcher.ailk(hashTable, bi, bt4))
                                    {
                                        aew.Write(hashTable[bi]);
                                        bi++;
                                    }
                                }
                                // Inside this loop only kept entries and the final remainder reach
                                // aew; bytes that start no bt7 entry are skipped by the else
                                // branch.
                                while (bi < hashTable.Length)
                                {
                                    StringBuilder bh = new StringBuilder();
                                    // Once bt5 or bt6 is reached, everything left is copied
                                    // unfiltered and the scan ends; the later bi++ only moves bi
                                    // past the end.
                                    if (ByteSequenceMatcher.ailk(hashTable, bi, bt5) || ByteSequenceMatcher.ailk(hashTable, bi, bt6))
                                    {
                                        aew.Write(hashTable, bi, hashTable.Length - bi);
                                        bi += hashTable.Length - bi;
                                        break;
                                    }
                                    if (ByteSequenceMatcher.ailk(hashTable, bi, bt7))
                                    {
                                        // An entry starts at bt7. Its head, up to bt8 or bt9, is
                                        // always buffered in fc and mirrored as text in bh so that
                                        // it can be tested.
                                        len = 0;
                                        while (!ByteSequenceMatcher.ailk(hashTable, bi, bt8) && !ByteSequenceMatcher.ailk(hashTable, bi, bt9))
                                        {
                                            fc[len++] = hashTable[bi];
                                            bh.Append((char)hashTable[bi]);
                                            bi++;
                                        }
                                        // cc is true when any name from exfont.alby() occurs in
                                        // the head; a head containing one listed name keeps the
                                        // whole entry, and a head containing none drops it.
                                        bool cc = isMatchString(bh.ToString(), exfont.alby());
                                        // The body runs until bt10, bt11, bt12 or bt13; its bytes
                                        // are always stepped over but buffered only for a kept
                                        // entry.
                                        while (!ByteSequenceMatcher.ailk(hashTable, bi, bt10)
                                            && !ByteSequenceMatcher.ailk(hashTable, bi, bt11)
                                            && !ByteSequenceMatcher.ailk(hashTable, bi, bt12)
                                            && !ByteSequenceMatcher.ailk(hashTable, bi, bt13))
                                        {
                                            if (cc)
                                            {
                                                fc[len++] = hashTable[bi];
                                            }
                                            bi++;
                                        }
                                        // The three bytes at the stop point belong to the entry
                                        // and are always skipped.
                                        if (cc)
                                        {
                                            fc[len++] = hashTable[bi];
                                            fc[len++] = hashTable[bi + 1];
                                            fc[len++] = hashTable[bi + 2];
                                        }
                                        bi += 3;
                                        int cf = 0;
                                        for (; cf < 2; ++cf)
                                        {
                                            if (ByteSequenceMatcher.ailk(hashTable, bi, bt3) || ByteSequenceMatcher.ailk(hashTable, bi, bt4))
                                            {
                                                if (cc)
                                                {
                                                    fc[len++] = hashTable[bi];
                                                }
                                                bi++;
                                            }
                                        }
                                        if (cc)
                                        {
                                            // A kept entry is written in one piece from fc; len is
                                            // reset when the next bt7 is found.
                                            aew.Write(fc, 0, len);
                                        }
                                    }
                                    else
                                    {
                                        bi++;
                                    }
                                }
                            }
                            else
                            {
                                aew.Write(hashTable[bi]);
                            }
                            bi++;
                        }
                    }
                    // The filtered bytes replace the data behind addf(); ToArray still returns the
                    // contents even though aew has closed resultStream.
                    exfont.__n98a3ab7c340e8a033e7b37b6().addg(resultStream.ToArray());
                    // One cipher instance handles every byte of the new data in order, and each
                    // result is stored at the same index in encode.
                    EexecCipher decradeByte = new EexecCipher(EexecCipher.Mode.Eexec);
                    byte[] encode = new Byte[exfont.__n98a3ab7c340e8a033e7b37b6().addf().Length];
                    int di = 0;
                    while (di < exfont.__n98a3ab7c340e8a033e7b37b6().addf().Length)
                    {
                        encode[di] = decradeByte.aigw(exfont.__n98a3ab7c340e8a033e7b37b6().addf()[di]);
                        di++;
                    }
                    // The block is written after the tag 0x80 0x02 and a four-byte length, lowest
                    // byte first; for example, a length of 300 is written as 2C 01 00 00.
                    cw.Write((byte)0x80);
                    cw.Write((byte)0x02);
                    cw.Write((byte)encode.Length);
                    cw.Write((byte)(encode.Length >> 8));
                    cw.Write((byte)(encode.Length >> 16));
                    cw.Write((byte)(encode.Length >> 24));
                    cw.Write(encode);
                    // Source bytes after the match are skipped up to bt15 or the last index, so
                    // none of the original section is copied.
                    while (pos != stromFontData.Length - 1 && !ByteSequenceMatcher.ailk(stromFontData, pos, bt15))
                    {
                        pos++;
                    }
                    // When bt14 lies six bytes back, pos moves there so that the tag and the four
                    // bytes after it are copied with the tail.
                    if (ByteSequenceMatcher.ailk(stromFontData, pos - 6, bt14))
                    {
                        pos -= 6;
                    }
                    // Returning here means at most one bt1 section is rewritten; a source without
                    // bt1 is copied unchanged by the outer loop.
                    cw.Write(stromFontData, pos, stromFontData.Length - pos);
                    return;
                }
                pos++;
            }
        }
    }

    /// <summary>
    /// Ises the match string.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="subrName">Name of the subr.</param>
    /// <returns></returns>
    private bool isMatchString(string result, NameList subrName)
    {
        // Returns true at the first name in subrName found anywhere in result, and false for an
        // empty list; String.IndexOf(string) compares using the current culture.
        bool isMatchResult = false;
        foreach (string dataString in subrName)
        {
            if (result.IndexOf(dataString) != -1)
            {
                isMatchResult = true;
                break;
            }
        }
        return isMatchResult;
    }
}
