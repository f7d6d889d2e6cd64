/*
 * Rewrites the font bytes read from the stream context into the output stream adbh, keeping only
 * some entries of a second byte block and encrypting that block. The input is copied byte by byte
 * until the first "/FontMatrix" marker. Next, the block from afdv() is filtered so that only
 * entries whose names contain a keyword from ansd() remain. The result is stored through afdw,
 * encrypted byte by byte with an eexec Type1Encryptor, and written behind a six-byte header. The
 * original bytes from the "/|" marker onward are then appended, and ContainsAny supplies the
 * keyword test.
 */
using System;
using System.Linq;
using System.Text;
internal class Type1FontEmbedder : EmbeddedFontBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {

        PdfStreamContext context = null;
        System.IO.Stream stream;
        byte[] originalData;
        System.IO.BinaryReader br;


        // Any other context type makes the method a no-op, and nothing is written to adbh.
        if ((this.adbg is PdfStreamContext) == false)
            return;

        context = (PdfStreamContext)this.adbg;

        // Checking afgr first keeps tba from being added a second time when this runs more than
        // once.
        if (context.__n6b51d431df5d7f141cbececc().afgr(StreamFilters.tba) == false)
        {
            context.__n6b51d431df5d7f141cbececc().Add(StreamFilters.tba);
        }

        stream = this.adbg.__n5f9c4ab08cac7457e9111a30().uxd()[0].adaz().__nd4735e3a265e16eee03f5971();

        br = new System.IO.BinaryReader(stream);

        // The whole source stream is buffered in one read, so its Length must fit in an int;
        // disposing the reader in the finally block also closes that stream.
        try
        {
            originalData = br.ReadBytes((int)stream.Length);

        }
        finally
        {
            if (br != null)
            {
                ((IDisposable)br).Dispose();
            }
        }


        System.IO.MemoryStream ms = new System.IO.MemoryStream();

        // Disposing bw at the end also closes adbh, so nothing can be written to it after this
        // method.
        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(this.adbh);



        try
        {

            // Each array holds the ASCII text of one marker, and the code below matches by that
            // text; for example, carriageReturn stands for "/Encoding" and lineFeed for
            // "/CharStrings".
            byte[] sectionMarker = System.Text.Encoding.ASCII.GetBytes("/FontMatrix");
            byte[] glyphSectionMarker = System.Text.Encoding.ASCII.GetBytes("/FontBBox");
            byte[] carriageReturn = System.Text.Encoding.ASCII.GetBytes("/Encoding");
            byte[] lineFeed = System.Text.Encoding.ASCII.GetBytes("/CharStrings");
            byte[] endMarker1 = System.Text.Encoding.ASCII.GetBytes("/StemSnapH");
            byte[] endMarker2 = System.Text.Encoding.ASCII.GetBytes("/StdHW");
            byte[] glyphStart = System.Text.Encoding.ASCII.GetBytes("/StemSnapW");
            byte[] nameEnd1 = System.Text.Encoding.ASCII.GetBytes("/StdVW");
            byte[] nameEnd2 = System.Text.Encoding.ASCII.GetBytes("/Subrs");
            byte[] dataEnd1 = System.Text.Encoding.ASCII.GetBytes("/lenIV");
            byte[] dataEnd2 = System.Text.Encoding.ASCII.GetBytes("/encrypt");
            byte[] dataEnd3 = System.Text.Encoding.ASCII.GetBytes("/-|");
            byte[] dataEnd4 = System.Text.Encoding.ASCII.GetBytes("/|-");
            byte[] trailerMarker = System.Text.Encoding.ASCII.GetBytes("/|");


            // This pair is checked six bytes before the trailer marker; six is the size of a
            // two-byte marker plus a four-byte length, like the header written further down.
            byte[] D3Bytes = new byte[] { 0x80, 0x1 };

            // Holds one entry at a time while the code decides whether to keep it; nothing from it
            // is written unless the entry's name matched.
            byte[] buffer = new byte[65535];


            int original = 0;


            byte[] sTnByte = ((Type1FontProgram)context.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().afdv();


            // Every byte is echoed before it is tested, so if "/FontMatrix" never appears, the
            // output is an unchanged copy and ms stays empty.
            for (original = 0; original < originalData.Length; original++)
            {

                bw.Write(originalData[original]);

                if (original == (originalData.Length - 1))
                    continue;

                if (!ByteSequence.aksi(originalData, original, sectionMarker))
                    continue;

                // The first marker byte was already written above, so only the rest is copied;
                // afterwards original points at the byte just after the marker.
                bw.Write(originalData, original + 1, sectionMarker.Length - 1);
                original += sectionMarker.Length;

                // At most two single bytes are copied here, each only when "/Encoding" or
                // "/CharStrings" begins at the current position.
                for (int align1 = 0; align1 < 2; align1++)
                {
                    if (ByteSequence.aksi(originalData, original, carriageReturn) || ByteSequence.aksi(originalData, original, lineFeed))
                    {
                        bw.Write(originalData[original]);
                        original++;
                    }
                }

                //Copy the private part, keeping only the used glyphs
                {
                    System.IO.BinaryWriter bw1 = new System.IO.BinaryWriter(ms);

                    try
                    {
                        int offset1 = 0;

                        // Bytes before "/FontBBox" pass through unchanged; from that marker on,
                        // copying runs up to the next "/Encoding" or "/CharStrings".
                        while (offset1 < sTnByte.Length)
                        {

                            if (!ByteSequence.aksi(sTnByte, offset1, glyphSectionMarker))
                            {
                                bw1.Write(sTnByte[offset1]);
                                offset1++;
                                continue;
                            }

                            while (!ByteSequence.aksi(sTnByte, offset1, carriageReturn) && !ByteSequence.aksi(sTnByte, offset1, lineFeed))
                            {
                                bw1.Write(sTnByte[offset1]);
                                offset1++;
                            }

                            for (int i = 0; i < 2; i++)
                            {
                                if (ByteSequence.aksi(sTnByte, offset1, carriageReturn) || ByteSequence.aksi(sTnByte, offset1, lineFeed))
                                {
                                    bw1.Write(sTnByte[offset1]);
                                    offset1++;
                                }
                            }

                            // Between entries, bytes that do not start "/StemSnapW" are skipped
                            // rather than copied. Reaching "/StemSnapH" or "/StdHW" copies the
                            // rest of the block and ends the scan.
                            while (offset1 < sTnByte.Length)
                            {
                                System.Text.StringBuilder glyphName = new System.Text.StringBuilder();

                                if (ByteSequence.aksi(sTnByte, offset1, endMarker1) || ByteSequence.aksi(sTnByte, offset1, endMarker2))
                                {
                                    bw1.Write(sTnByte, offset1, sTnByte.Length - offset1);
                                    offset1 += sTnByte.Length - offset1;
                                    break;
                                }

                                if (!ByteSequence.aksi(sTnByte, offset1, glyphStart))
                                {
                                    offset1++;
                                    continue;
                                }

                                int length1 = 0;

                                // An entry's name part runs from "/StemSnapW" up to "/StdVW" or
                                // "/Subrs". It is both buffered and collected as characters for
                                // the keyword test.
                                while (!ByteSequence.aksi(sTnByte, offset1, nameEnd1) && !ByteSequence.aksi(sTnByte, offset1, nameEnd2))
                                {
                                    buffer[length1++] = sTnByte[offset1];
                                    glyphName.Append((char)sTnByte[offset1]);
                                    offset1++;
                                }

                                bool matchFound = ContainsAny(glyphName.ToString(), context.ansd());

                                // The body runs until one of four end markers; it is skipped in
                                // either case but buffered only for entries that are kept.
                                while (!ByteSequence.aksi(sTnByte, offset1, dataEnd1) && !ByteSequence.aksi(sTnByte, offset1, dataEnd2)
                                    && !ByteSequence.aksi(sTnByte, offset1, dataEnd3) && !ByteSequence.aksi(sTnByte, offset1, dataEnd4))
                                {
                                    if (matchFound)
                                        buffer[length1++] = sTnByte[offset1];
                                    offset1++;
                                }

                                // The three bytes at the end marker stay with a kept entry, and
                                // offset1 then moves three bytes past the start of that marker.
                                if (matchFound)
                                {
                                    buffer[length1++] = sTnByte[offset1];
                                    buffer[length1++] = sTnByte[offset1 + 1];
                                    buffer[length1++] = sTnByte[offset1 + 2];
                                }

                                offset1 += 3;

                                for (int i = 0; i < 2; i++)
                                {
                                    if (ByteSequence.aksi(sTnByte, offset1, carriageReturn) || ByteSequence.aksi(sTnByte, offset1, lineFeed))
                                    {
                                        if (matchFound)
                                            buffer[length1++] = sTnByte[offset1];
                                        offset1++;
                                    }
                                }

                                // For example, with the keywords {"A"}, an entry whose name text
                                // contains "A" is written whole, and any other entry leaves no
                                // bytes in ms.
                                if (matchFound)
                                    bw1.Write(buffer, 0, length1);

                            }

                            // Steps past the byte where the inner scan stopped before the outer
                            // scan resumes.
                            offset1++;

                        }

                    }

                    finally
                    {
                        if (bw1 != null)
                        {
                            ((IDisposable)bw1).Dispose();
                        }
                    }

                }

                // Disposing bw1 closed ms, but MemoryStream.ToArray still returns its contents.
                // The filtered block is handed to afdw and then read back through afdv for
                // encryption.
                context.__n98a3ab7c340e8a033e7b37b6().afdw(ms.ToArray());



                // One encryptor instance encrypts every byte of the block in order through aknu.
                Type1Encryptor encipher = new Type1Encryptor(Type1Encryptor.Mode.Eexec);


                byte[] encrypted = new byte[context.__n98a3ab7c340e8a033e7b37b6().afdv().Length];

                for (int i = 0; i < context.__n98a3ab7c340e8a033e7b37b6().afdv().Length; i++)
                {
                    encrypted[i] = encipher.aknu(context.__n98a3ab7c340e8a033e7b37b6().afdv()[i]);
                }


                // The header is 0x80, then 0x02, then the length as four bytes with the least
                // significant first; for example, 1000 bytes gives E8 03 00 00.
                bw.Write((byte)0x80);
                bw.Write((byte)0x2);

                bw.Write((byte)encrypted.Length);
                bw.Write((byte)(encrypted.Length >> 8));
                bw.Write((byte)(encrypted.Length >> 16));
                bw.Write((byte)(encrypted.Length >> 24));

                bw.Write(encrypted);

                //Copy the bytes from the trailer to the end of the stream
                while (original != (originalData.Length - 1) && !ByteSequence.aksi(originalData, original, trailerMarker))
                {
                    original++;
                }

                // If 0x80 0x01 sits six bytes before the marker, that pair and its four length
                // bytes are copied as well, so the tail keeps its own header.
                if (ByteSequence.aksi(originalData, original - 6, D3Bytes))
                {
                    original -= 6;
                }

                bw.Write(originalData, original, originalData.Length - original);
                // Only the first "/FontMatrix" is handled; break ends the copy loop once the tail
                // is written.
                break;

            }

        }
        finally
        {
            if (bw != null)
            {
                ((IDisposable)bw).Dispose();
            }
        }

    }

    /// <summary>
    /// Returns true on the first keyword that appears anywhere inside A_0 as a substring, and false
    /// for an empty list. IndexOf(string) compares using the current culture.
    /// </summary>
    private bool ContainsAny(string A_0, KeywordList A_1)
    {
        foreach (string s1 in A_1)
        {

            if (A_0.IndexOf(s1) != -1)
            {

                return true;

            }

        }

        return false;
    }

}
