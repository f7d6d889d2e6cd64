/*
 * Rewrites a font file read from a stream into the output stream adkp: its leading part is copied
 * byte for byte, the part after the eexec marker is replaced by a filtered and re-encrypted
 * section, and then the trailing part is copied. Filtering walks the byte array from afqa. It
 * copies everything up to and including the sectionStart line, keeps only the entries whose name
 * contains a keyword from aojf, and copies everything from sectionEnd1 or sectionEnd2 onward
 * unchanged. The filtered bytes are stored through afqb before the encryption loop reads them back
 * through afqa, so that order must hold.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontEmbedder : PdfObjectBase
{

	/// <summary>
	/// Does nothing unless adko is a FontDocumentNode. It handles only the first eexec match and
	/// returns right after it. If no match occurs, the whole file is copied to adkp unchanged.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{

        FontDocumentNode decompiledFile = null;
		System.IO.Stream stream;
		if (!(adko is FontDocumentNode))
			return;
        decompiledFile = (FontDocumentNode)adko;
		// Adds FontKeywords.tgg only when afsw returns false for it, so repeated calls do not add
		// it twice.
		if (!decompiledFile.__n6b51d431df5d7f141cbececc().afsw(FontKeywords.tgg))
			decompiledFile.__n6b51d431df5d7f141cbececc().Add(FontKeywords.tgg);

        stream = adko.__n5f9c4ab08cac7457e9111a30().veb()[0].adkh().__nd4735e3a265e16eee03f5971();
        Byte[] fileArray = null;
      
        // The stream is read in one call sized by its Length, so it must be seekable and shorter
        // than int.MaxValue bytes; disposing the reader also closes the stream.
        using(var br = new System.IO.BinaryReader(stream)){
            fileArray = br.ReadBytes( (int)stream.Length );
        };

        var memstr = new MemoryStream();
        // Disposing this writer also closes adkp, so adkp cannot be written after the method ends.
        using (var wr = new BinaryWriter(adkp))
        {
            Byte[] eexec = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] sectionStart = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] eol1 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] eol2 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] sectionEnd1 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] sectionEnd2 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] entryStart = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] nameEnd1 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] nameEnd2 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] entryEnd1 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] entryEnd2 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] entryEnd3 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] entryEnd4 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));
            Byte[] trailerStart = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("",6));

            // Two marker bytes followed by a four-byte length make a six-byte segment header,
            // which is the offset used when backing up before trailerStart.
            Byte[] segmentHeader = new byte[] { 0x80, 0x01 };
            // Holds one entry at a time and grows through AppendByte, so an entry longer than
            // 65535 bytes is still kept whole.
            Byte[] buff = new byte[65535];
            int buffPos = 0;

            int i = 0;

            var pdafb = ((FontDataSource)decompiledFile.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().afqa();

            for (i = 0; i < fileArray.Length; i++)
            {
                wr.Write(fileArray[i]);
                // The byte at i has already been written, so on a match only the rest of the
                // keyword follows.
                if (i == fileArray.Length - 1 || !ByteSequence.alio(fileArray, i, eexec))
                    continue;

                // Copy the rest of the keyword and up to two line break bytes
                wr.Write(fileArray, i + 1, eexec.Length - 1);
                // i started on the keyword's first byte, so adding its full length leaves i on the
                // first byte after it.
                i += eexec.Length;
                for (int eolCount = 0; eolCount < 2; eolCount++)
                {
                    if (i < fileArray.Length && (ByteSequence.alio(fileArray, i, eol1) || ByteSequence.alio(fileArray, i, eol2)))
                    {
                        wr.Write(fileArray[i]);
                        i++;
                    }
                }

                // Closing bw also closes memstr, but MemoryStream.ToArray still works on a closed
                // stream, which the store below relies on.
                using (var bw = new BinaryWriter(memstr))
                {
                    StringBuilder glyphName = null;
                    Boolean keepGlyph = false;
                    int pos;

                    for (pos = 0; pos < pdafb.Length; pos++)
                    {
                        // Bytes before sectionStart pass through unchanged, and the rest of that
                        // line plus up to two line-break bytes are copied as well.
                        if (!ByteSequence.alio(pdafb, pos, sectionStart))
                        {
                            bw.Write(pdafb[pos]);
                            continue;
                        }

                        while (pos < pdafb.Length && !ByteSequence.alio(pdafb, pos, eol1) && !ByteSequence.alio(pdafb, pos, eol2))
                        {
                            bw.Write(pdafb[pos]);
                            pos++;
                        }

                        for (int eolCount = 0; eolCount < 2; eolCount++)
                        {
                            if (pos < pdafb.Length && (ByteSequence.alio(pdafb, pos, eol1) || ByteSequence.alio(pdafb, pos, eol2)))
                            {
                                bw.Write(pdafb[pos]);
                                pos++;
                            }
                        }

                        while (pos < pdafb.Length)
                        {
                            glyphName = new StringBuilder();

                            // Copy everything after the glyph definitions unchanged
                            if (ByteSequence.alio(pdafb, pos, sectionEnd1) || ByteSequence.alio(pdafb, pos, sectionEnd2))
                            {
                                bw.Write(pdafb, pos, pdafb.Length - pos);
                                pos += pdafb.Length - pos;
                                break;
                            }

                            // Bytes between entries that do not start entryStart are dropped, not
                            // copied.
                            if (!ByteSequence.alio(pdafb, pos, entryStart))
                            {
                                pos++;
                                continue;
                            }

                            // Resetting buffPos for every entry discards the name bytes of a
                            // dropped entry.
                            buffPos = 0;
                            while (pos < pdafb.Length && !ByteSequence.alio(pdafb, pos, nameEnd1) && !ByteSequence.alio(pdafb, pos, nameEnd2))
                            {
                                AppendByte(ref buff, ref buffPos, pdafb[pos]);
                                // Each byte is cast straight to a char, so names are compared byte
                                // by byte, not decoded.
                                glyphName.Append((char)pdafb[pos]);
                                pos++;
                            }

                            // Uses substring matching: a keyword "a" keeps both "a" and "aacute".
                            keepGlyph = ContainsAnyKeyword(glyphName.ToString(), decompiledFile.aojf());

                            while (pos < pdafb.Length
                                && !ByteSequence.alio(pdafb, pos, entryEnd1) && !ByteSequence.alio(pdafb, pos, entryEnd2)
                                && !ByteSequence.alio(pdafb, pos, entryEnd3) && !ByteSequence.alio(pdafb, pos, entryEnd4))
                            {
                                if (keepGlyph)
                                    AppendByte(ref buff, ref buffPos, pdafb[pos]);
                                pos++;
                            }

                            if (keepGlyph)
                            {
                                for (int k = 0; k < 3 && pos + k < pdafb.Length; k++)
                                    AppendByte(ref buff, ref buffPos, pdafb[pos + k]);
                            }
                            // Three bytes are skipped whether or not they were kept, so pos may
                            // pass the array end; the bounds checks that follow stop any further
                            // reads.
                            pos += 3;

                            for (int eolCount = 0; eolCount < 2; eolCount++)
                            {
                                if (pos < pdafb.Length && (ByteSequence.alio(pdafb, pos, eol1) || ByteSequence.alio(pdafb, pos, eol2)))
                                {
                                    if (keepGlyph)
                                        AppendByte(ref buff, ref buffPos, pdafb[pos]);
                                    pos++;
                                }
                            }

                            if (keepGlyph)
                                bw.Write(buff, 0, buffPos);
                        }
                    }
                }

                decompiledFile.__n98a3ab7c340e8a033e7b37b6().afqb(memstr.ToArray());

                // Encrypt the private section
                Type1Encryptor enc = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                // The stored bytes are encrypted in ascending order through a single
                // Type1Encryptor in Eexec mode.
                Byte[] outArray = new Byte[decompiledFile.__n98a3ab7c340e8a033e7b37b6().afqa().Length];
                for(var iii = 0; iii  < decompiledFile.__n98a3ab7c340e8a033e7b37b6().afqa().Length; iii++)
                    outArray[iii] = enc.alea(decompiledFile.__n98a3ab7c340e8a033e7b37b6().afqa()[iii]);

                // Write the header of the binary segment
                wr.Write((Byte)0x80);
                wr.Write((Byte)0x02);
                // The length is written low byte first: 0x00012345 becomes 0x45, 0x23, 0x01, 0x00.
                wr.Write((Byte)outArray.Length);
                wr.Write((Byte)(outArray.Length >> 8));
                wr.Write((Byte)(outArray.Length >> 16));
                wr.Write((Byte)(outArray.Length >> 24));
                wr.Write(outArray);

                // Stops one byte before the end at most, so i stays a valid start index for the
                // final copy.
                while (i < fileArray.Length - 1 && !ByteSequence.alio(fileArray, i, trailerStart))
                    i++;

                // When a 0x80 0x01 header sits six bytes before trailerStart, i backs up to it, so
                // that header and its unchanged length field are copied as well.
                if (i >= 6 && ByteSequence.alio(fileArray, i - 6, segmentHeader))
                    i -= 6;

                wr.Write(fileArray, i, fileArray.Length - i);
                return;
            }
        }
    }

    /// <summary>
    /// Doubles the capacity when full, for example from 65535 to 131070. The buffer must be
    /// non-empty, because doubling a zero length leaves no room.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value)
    {
        if (length == buffer.Length)
            Array.Resize(ref buffer, buffer.Length * 2);
        buffer[length++] = value;
    }

    /// <summary>
    /// Returns true at the first keyword found in text, and false for an empty list. An empty
    /// keyword always matches, because IndexOf returns 0 for an empty string.
    /// </summary>
    private bool ContainsAnyKeyword(String text, IKeywordList keywords)
    {
        foreach (string keyword in keywords)
        {
            if (text.IndexOf(keyword) != -1)
                return true;
        }

        return false;
    }
}
