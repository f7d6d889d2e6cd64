/*
 * Rewrites a FontFile's font program into the output stream uzx and trims its private data down to
 * the glyphs it names. The original program bytes are copied through until EncryptedSectionMarker
 * is found. At that point the private data is rebuilt: its header is kept, and only the glyph
 * entries whose names contain a keyword from adhy() are retained. The result is stored back with
 * wmb, encrypted in Eexec mode, and written as a segment headed by 128, 2 and a little-endian
 * length. The original trailer follows. If the marker never appears, the original bytes are copied
 * unchanged.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal class Type1FontWriter : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        FontFile FontProgram;
        System.IO.Stream OriginalFontProgramStream;
        byte[] FontProgramBytes;
        MemoryStream FontDataStream;
        int i;

        // Any input that is not a FontFile produces no output at all.
        if (!(uzw is FontFile))
        {
            return;
        }

        FontProgram = (FontFile)uzw;
        if (!FontProgram.__n4a44dc15364204a80fe80e90().wox(SegmentTokens.nhx))
        {
            FontProgram.__n4a44dc15364204a80fe80e90().wot(SegmentTokens.nhx);
        }

        // Only the first entry returned by ose() is read, and disposing the BinaryReader also
        // closes this stream.
        OriginalFontProgramStream = uzw.__n8527a891e224136950ff32ca().ose()[0].uzp().__n5feceb66ffc86f38d952786c();
        using (BinaryReader FontProgramReader = new BinaryReader(OriginalFontProgramStream))
        {
            // The cast to int limits this to streams shorter than 2 GB, since ReadBytes takes an
            // int count.
            FontProgramBytes = FontProgramReader.ReadBytes((int)OriginalFontProgramStream.Length);
        }

        FontDataStream = new MemoryStream();
        // Disposing this writer also closes uzx when the method returns.
        using (BinaryWriter FontProgramWriter = new BinaryWriter(uzx))
        {
            byte[] EncryptedSectionMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] LineCopyMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] FirstSeparator = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] SecondSeparator = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] CopyRestMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] CopyRestMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphNameEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphNameEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] GlyphEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] TrailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
            byte[] SegmentHeader = new byte[] { 128, 1 };
            byte[] PrivateData = ((FontProgramData)FontProgram.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().wma();
            // This holds one glyph entry at a time before it is written. It is sized to at least
            // 65535 bytes, or to the whole private data if that is larger.
            byte[] GlyphBuffer = new byte[Math.Max(65535, PrivateData.Length)];

            for (i = 0; i < FontProgramBytes.Length; i++)
            {
                FontProgramWriter.Write(FontProgramBytes[i]);
                // Each byte is written before the test, so the first byte of a match has already
                // been copied. A match is not checked at the final byte.
                if (i == FontProgramBytes.Length - 1 || !ByteSequenceMatcher.abem(FontProgramBytes, i, EncryptedSectionMarker))
                {
                    continue;
                }

                // Copies the rest of the marker. For example, with a 5-byte marker at i = 100,
                // byte 100 was written by the loop, bytes 101–104 are written here, and i becomes
                // 105.
                FontProgramWriter.Write(FontProgramBytes, i + 1, EncryptedSectionMarker.Length - 1);
                i += EncryptedSectionMarker.Length;
                // Copies up to two following bytes that match either separator.
                for (int separatorCount = 0; separatorCount < 2; separatorCount++)
                {
                    if (i < FontProgramBytes.Length && (ByteSequenceMatcher.abem(FontProgramBytes, i, FirstSeparator) || ByteSequenceMatcher.abem(FontProgramBytes, i, SecondSeparator)))
                    {
                        FontProgramWriter.Write(FontProgramBytes[i]);
                        i++;
                    }
                }

                // Disposing SubsetWriter closes FontDataStream, but ToArray on a MemoryStream
                // still works after it is closed.
                using (BinaryWriter SubsetWriter = new BinaryWriter(FontDataStream))
                {
                    for (int position = 0; position < PrivateData.Length; position++)
                    {
                        // Bytes before the first LineCopyMarker pass through verbatim.
                        if (!ByteSequenceMatcher.abem(PrivateData, position, LineCopyMarker))
                        {
                            SubsetWriter.Write(PrivateData[position]);
                            continue;
                        }

                        // Copies the line that starts at LineCopyMarker, up to the next separator.
                        while (position < PrivateData.Length && !ByteSequenceMatcher.abem(PrivateData, position, FirstSeparator) && !ByteSequenceMatcher.abem(PrivateData, position, SecondSeparator))
                        {
                            SubsetWriter.Write(PrivateData[position]);
                            position++;
                        }

                        for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
                        {
                            if (position < PrivateData.Length && (ByteSequenceMatcher.abem(PrivateData, position, FirstSeparator) || ByteSequenceMatcher.abem(PrivateData, position, SecondSeparator)))
                            {
                                SubsetWriter.Write(PrivateData[position]);
                                position++;
                            }
                        }

                        // Each pass handles one glyph entry. Bytes that begin neither a glyph nor
                        // a copy-rest marker are dropped one at a time.
                        while (position < PrivateData.Length)
                        {
                            StringBuilder GlyphName = new StringBuilder();
                            // Either copy-rest marker ends the filtering, and everything from here
                            // to the end is kept.
                            if (ByteSequenceMatcher.abem(PrivateData, position, CopyRestMarker1) || ByteSequenceMatcher.abem(PrivateData, position, CopyRestMarker2))
                            {
                                SubsetWriter.Write(PrivateData, position, PrivateData.Length - position);
                                position += PrivateData.Length - position;
                                break;
                            }

                            if (!ByteSequenceMatcher.abem(PrivateData, position, GlyphStartMarker))
                            {
                                position++;
                                continue;
                            }

                            // GlyphLength is declared inside the loop, so a dropped glyph's
                            // buffered name never reaches the output.
                            int GlyphLength = 0;
                            // The name is buffered for every glyph, because whether it is kept is
                            // only known once the whole name has been read.
                            while (position < PrivateData.Length && !ByteSequenceMatcher.abem(PrivateData, position, GlyphNameEnd1) && !ByteSequenceMatcher.abem(PrivateData, position, GlyphNameEnd2))
                            {
                                GlyphBuffer[GlyphLength++] = PrivateData[position];
                                GlyphName.Append((char)PrivateData[position]);
                                position++;
                            }

                            // A glyph is kept when any keyword occurs anywhere in its name.
                            bool IsUsedGlyph = ContainsAnyKeyword(GlyphName.ToString(), FontProgram.adhy());
                            // Body bytes up to any of the four end markers are buffered only for
                            // kept glyphs and skipped otherwise.
                            while (position < PrivateData.Length
                                && !ByteSequenceMatcher.abem(PrivateData, position, GlyphEnd1)
                                && !ByteSequenceMatcher.abem(PrivateData, position, GlyphEnd2)
                                && !ByteSequenceMatcher.abem(PrivateData, position, GlyphEnd3)
                                && !ByteSequenceMatcher.abem(PrivateData, position, GlyphEnd4))
                            {
                                if (IsUsedGlyph)
                                {
                                    GlyphBuffer[GlyphLength++] = PrivateData[position];
                                }

                                position++;
                            }

                            if (IsUsedGlyph)
                            {
                                // Appends up to three bytes of the end marker, clipped at the end
                                // of the data.
                                int tailLength = Math.Min(3, PrivateData.Length - position);
                                for (int k = 0; k < tailLength; k++)
                                {
                                    GlyphBuffer[GlyphLength++] = PrivateData[position + k];
                                }
                            }

                            // Moves past three bytes whether or not the glyph is kept.
                            position += 3;
                            for (int glyphBreakCount = 0; glyphBreakCount < 2; glyphBreakCount++)
                            {
                                if (position < PrivateData.Length && (ByteSequenceMatcher.abem(PrivateData, position, FirstSeparator) || ByteSequenceMatcher.abem(PrivateData, position, SecondSeparator)))
                                {
                                    if (IsUsedGlyph)
                                    {
                                        GlyphBuffer[GlyphLength++] = PrivateData[position];
                                    }

                                    position++;
                                }
                            }

                            if (IsUsedGlyph)
                            {
                                SubsetWriter.Write(GlyphBuffer, 0, GlyphLength);
                            }
                        }
                    }
                }

                // The filtered bytes replace the private data before encryption. The array sizes
                // that follow are taken from wma() after this store.
                FontProgram.__n19581e27de7ced00ff1ce50b().wmb(FontDataStream.ToArray());
                Type1Encryptor crypt = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] encrypted = new byte[FontProgram.__n19581e27de7ced00ff1ce50b().wma().Length];
                int j = 0;
                for (; j < FontProgram.__n19581e27de7ced00ff1ce50b().wma().Length; j++)
                {
                    // Bytes are encrypted one at a time in their original order.
                    encrypted[j] = crypt.aazy(FontProgram.__n19581e27de7ced00ff1ce50b().wma()[j]);
                }

                // This segment header is 128, 2 followed by the length, low byte first. For
                // example, a length of 0x012345 is written as 45 23 01 00.
                FontProgramWriter.Write((byte)128);
                FontProgramWriter.Write((byte)2);
                FontProgramWriter.Write((byte)encrypted.Length);
                FontProgramWriter.Write((byte)(encrypted.Length >> 8));
                FontProgramWriter.Write((byte)(encrypted.Length >> 16));
                FontProgramWriter.Write((byte)(encrypted.Length >> 24));
                FontProgramWriter.Write(encrypted);

                // Skips the original bytes from i up to TrailerMarker, or up to the last byte, so
                // they are not copied.
                while (i < FontProgramBytes.Length - 1 && !ByteSequenceMatcher.abem(FontProgramBytes, i, TrailerMarker))
                {
                    i++;
                }

                // If a 128, 1 header sits six bytes back (two header bytes plus four length
                // bytes), the copy starts there. For example, with the trailer at 500 and the
                // header at 494, copying starts at 494.
                if (i >= 6 && ByteSequenceMatcher.abem(FontProgramBytes, i - 6, SegmentHeader))
                {
                    i -= 6;
                }

                FontProgramWriter.Write(FontProgramBytes, i, FontProgramBytes.Length - i);
                // Only the first EncryptedSectionMarker is processed, and nothing after the copied
                // remainder is examined.
                return;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one string in A_1 occurs within A_0, and false for an empty list. An
    /// empty keyword matches every name, because IndexOf("") returns 0. IndexOf(string) compares
    /// using the current culture.
    /// </summary>
    private bool ContainsAnyKeyword(string A_0, KeywordList A_1)
    {
        foreach (string s in A_1)
        {
            if (A_0.IndexOf(s) != -1)
            {
                return true;
            }
        }

        return false;
    }
}
