/*
 * Produces a subset of an embedded Type 1 font, written in segment form to abjg, that keeps only
 * the glyph entries whose names contain one of the font's aldf() names. The original font bytes
 * are copied unchanged up to the first match of a section-start token. The stored private data
 * from adez() is then rebuilt with unwanted glyph entries left out, and the result is saved back
 * through adfa(). That rebuilt data is run through a CharStringCipher and written as a 0x80 0x02
 * segment. The tail of the original file, from the trailer token onward, is copied last.
 */
using System;
using System.IO;
using System.Text;

internal class Type1FontEmbedder : ContentWriter2 {
    /// <summary>
    /// Does nothing unless abjf is a Type1Font; otherwise the whole output to abjg is built in one
    /// pass.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c() {
        if (!((object)abjf is Type1Font))
            return;
        Type1Font font = (Type1Font)(object)abjf;
        // Adds StandardGlyphNames.sdx to the name collection unless adhv reports it already
        // present, so it is not added twice.
        if (!font.__n6b51d431df5d7f141cbececc().adhv(StandardGlyphNames.sdx))
            font.__n6b51d431df5d7f141cbececc().Add(StandardGlyphNames.sdx);

        // Reads the whole first font stream into memory; every later step scans fontData by index.
        Stream fontStream = abjf.__n5f9c4ab08cac7457e9111a30().twt()[0].abiy().__nd4735e3a265e16eee03f5971();
        byte[] fontData;
        using (BinaryReader reader = new BinaryReader(fontStream)) {
            fontData = reader.ReadBytes((int)fontStream.Length);
        }

        // Collects the rebuilt private data; it is read back with ToArray after its writer has
        // been disposed.
        MemoryStream privateStream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(abjg)) {
            byte[] sectionStartToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphSectionToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] lineEndToken1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] lineEndToken2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] sectionEndToken1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] sectionEndToken2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphStartToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphNameEndToken1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphNameEndToken2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphEndToken1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphEndToken2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphEndToken3 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] glyphEndToken4 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            byte[] trailerToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 11));
            // Two-byte marker looked for just before the trailer token, so the copied tail can
            // start at that segment's six-byte header.
            byte[] segmentHeader = new byte[] { 0x80, 0x01 };
            // Scratch buffer for one glyph entry at a time; it is reused and grows as needed, and
            // glyphLength is reset for each entry.
            byte[] glyphBuffer = new byte[65535];
            byte[] privateData = ((EmbeddedFontFile)(object)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adez();

            for (int position = 0; position < fontData.Length; position++) {
                writer.Write(fontData[position]);
                // A byte is written before the token test, so on a match the token's first byte is
                // already out and only the remaining bytes are written next.
                if (position == fontData.Length - 1 || !ByteStringConverter.MatchesAt(fontData, position, sectionStartToken))
                    continue;

                writer.Write(fontData, position + 1, sectionStartToken.Length - 1);
                position += sectionStartToken.Length;
                // Copies up to two line-end bytes, which covers single-byte and two-byte line
                // endings.
                for (int lineCount = 0; lineCount < 2; lineCount++) {
                    if (position < fontData.Length && (ByteStringConverter.MatchesAt(fontData, position, lineEndToken1) || ByteStringConverter.MatchesAt(fontData, position, lineEndToken2))) {
                        writer.Write(fontData[position]);
                        position++;
                    }
                }

                using (BinaryWriter privateWriter = new BinaryWriter(privateStream)) {
                    int privatePosition = 0;
                    while (privatePosition < privateData.Length) {
                        // Bytes before the glyph-section token are copied unchanged; if the token
                        // never appears, all of privateData is copied and the loop ends.
                        if (!ByteStringConverter.MatchesAt(privateData, privatePosition, glyphSectionToken)) {
                            privateWriter.Write(privateData[privatePosition]);
                            privatePosition++;
                            continue;
                        }

                        // Copies the rest of the glyph-section header line, then its line ending.
                        while (privatePosition < privateData.Length && !ByteStringConverter.MatchesAt(privateData, privatePosition, lineEndToken1) && !ByteStringConverter.MatchesAt(privateData, privatePosition, lineEndToken2)) {
                            privateWriter.Write(privateData[privatePosition]);
                            privatePosition++;
                        }
                        for (int lineCount = 0; lineCount < 2; lineCount++) {
                            if (privatePosition < privateData.Length && (ByteStringConverter.MatchesAt(privateData, privatePosition, lineEndToken1) || ByteStringConverter.MatchesAt(privateData, privatePosition, lineEndToken2))) {
                                privateWriter.Write(privateData[privatePosition]);
                                privatePosition++;
                            }
                        }

                        while (privatePosition < privateData.Length) {
                            StringBuilder glyphName = new StringBuilder();
                            // On a section-end token, everything left is copied verbatim and glyph
                            // filtering stops.
                            if (ByteStringConverter.MatchesAt(privateData, privatePosition, sectionEndToken1) || ByteStringConverter.MatchesAt(privateData, privatePosition, sectionEndToken2)) {
                                privateWriter.Write(privateData, privatePosition, privateData.Length - privatePosition);
                                break;
                            }
                            // Bytes between entries that do not begin a glyph are skipped and not
                            // written.
                            if (!ByteStringConverter.MatchesAt(privateData, privatePosition, glyphStartToken)) {
                                privatePosition++;
                                continue;
                            }

                            int glyphLength = 0;
                            // Name bytes go into the buffer whether or not the glyph is kept; the
                            // buffer is only written if it is.
                            while (privatePosition < privateData.Length && !ByteStringConverter.MatchesAt(privateData, privatePosition, glyphNameEndToken1) && !ByteStringConverter.MatchesAt(privateData, privatePosition, glyphNameEndToken2)) {
                                AppendByte(ref glyphBuffer, ref glyphLength, privateData[privatePosition]);
                                glyphName.Append((char)privateData[privatePosition]);
                                privatePosition++;
                            }

                            // Decides whether to keep the entry by a substring test of its name
                            // against the font's aldf() names.
                            bool includeGlyph = ContainsAnyName(glyphName.ToString(), font.aldf());
                            while (privatePosition < privateData.Length
                                && !ByteStringConverter.MatchesAt(privateData, privatePosition, glyphEndToken1)
                                && !ByteStringConverter.MatchesAt(privateData, privatePosition, glyphEndToken2)
                                && !ByteStringConverter.MatchesAt(privateData, privatePosition, glyphEndToken3)
                                && !ByteStringConverter.MatchesAt(privateData, privatePosition, glyphEndToken4)) {
                                if (includeGlyph)
                                    AppendByte(ref glyphBuffer, ref glyphLength, privateData[privatePosition]);
                                privatePosition++;
                            }

                            // If fewer than three bytes remain after the body, the entry is
                            // dropped and filtering ends.
                            if (privatePosition + 2 >= privateData.Length)
                                break;
                            if (includeGlyph) {
                                AppendByte(ref glyphBuffer, ref glyphLength, privateData[privatePosition]);
                                AppendByte(ref glyphBuffer, ref glyphLength, privateData[privatePosition + 1]);
                                AppendByte(ref glyphBuffer, ref glyphLength, privateData[privatePosition + 2]);
                            }
                            // Skips the three bytes at the end-of-entry match, which were kept
                            // above only for included glyphs.
                            privatePosition += 3;

                            for (int lineCount = 0; lineCount < 2; lineCount++) {
                                if (privatePosition < privateData.Length && (ByteStringConverter.MatchesAt(privateData, privatePosition, lineEndToken1) || ByteStringConverter.MatchesAt(privateData, privatePosition, lineEndToken2))) {
                                    if (includeGlyph)
                                        AppendByte(ref glyphBuffer, ref glyphLength, privateData[privatePosition]);
                                    privatePosition++;
                                }
                            }

                            if (includeGlyph)
                                privateWriter.Write(glyphBuffer, 0, glyphLength);
                        }
                        // Leaves the outer loop once a glyph section has been processed, so only
                        // the first such section is filtered.
                        break;
                    }
                }

                // Stores the rebuilt private data on the font, replacing what adez() returned
                // before.
                font.__n98a3ab7c340e8a033e7b37b6().adfa(privateStream.ToArray());
                // Each byte of the stored data passes through a CharStringCipher in Eexec mode, in
                // order, so the cipher state carries from byte to byte.
                CharStringCipher cipher = new CharStringCipher(CharStringCipher.Mode.Eexec);
                byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().adez().Length];
                for (int index = 0; index < font.__n98a3ab7c340e8a033e7b37b6().adez().Length; index++) {
                    encrypted[index] = cipher.Decrypt(font.__n98a3ab7c340e8a033e7b37b6().adez()[index]);
                }

                // Writes the 0x80 0x02 marker and then the length as four little-endian bytes; for
                // example, a length of 300 (0x12C) is written as 0x2C 0x01 0x00 0x00.
                writer.Write((byte)0x80);
                writer.Write((byte)0x02);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Skips the original bytes after the copied header up to the trailer token; if no
                // match is found, the scan stops at the last byte.
                while (position < fontData.Length - 1 && !ByteStringConverter.MatchesAt(fontData, position, trailerToken))
                    position++;
                if (position > fontData.Length)
                    position = fontData.Length;
                // Backs up six bytes when the 0x80 0x01 marker sits there, so the tail keeps its
                // two-byte marker and four-byte length.
                if (position >= 6 && ByteStringConverter.MatchesAt(fontData, position - 6, segmentHeader))
                    position -= 6;
                writer.Write(fontData, position, fontData.Length - position);
                // Returns after the first section-start match, so only one section is rewritten;
                // with no match, the whole font is copied unchanged.
                return;
            }
        }
    }

    /// <summary>
    /// Appends one byte and doubles the array when it is full; for example, the 65535-byte buffer
    /// grows to 131070 on its 65536th byte.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value) {
        if (length == buffer.Length)
            Array.Resize(ref buffer, buffer.Length * 2);
        buffer[length++] = value;
    }

    /// <summary>
    /// Returns true on the first name found anywhere inside text, and false when names is empty or
    /// nothing matches.
    /// </summary>
    private bool ContainsAnyName(string text, ExclusionCharacters names) {
        foreach (string name in names) {
            if (text.IndexOf(name) != -1)
                return true;
        }
        return false;
    }

    public Type1FontEmbedder() {
    }
}
