/// <summary>
/// Rebuilds a Type 1 font program so that its encrypted part keeps only the glyph entries whose
/// names match the subset font's name set. The original font bytes from the first charset item are
/// copied to the output stream up to the first encryptedStartToken. The source font's plain glyph
/// bytes are then filtered, stored on the subset font, encrypted and written as one binary segment.
/// Copying then resumes at the trailer token and runs to the end. AppendByte collects one glyph
/// entry at a time, and ContainsAny decides whether that entry is kept.
/// </summary>
internal class Type1FontSubsetParser : FontStreamParser {
    public override void Parse() {
        int key = 4;
        // Only a SubsetFont context is handled; any other context leaves the output untouched.
        if (!(context is SubsetFont)) {
            return;
        }
        SubsetFont font = (SubsetFont)context;
        // The Contains check keeps the marker from being added twice when Parse runs again on the
        // same font.
        if (!font.Target().Contains((EquatableKey)SubsetMarker.Default)) {
            font.Target().Add(SubsetMarker.Default);
        }
        // The whole source is read into memory, and the cast of Length to int limits it to streams
        // under 2 GB. Disposing the reader also closes the source stream.
        System.IO.Stream source = context.Charset().Items()[0].Payload().Data();
        byte[] fontData;
        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(source)) {
            fontData = reader.ReadBytes((int)source.Length);
        }
        System.IO.MemoryStream plainSection = new System.IO.MemoryStream();
        // Disposing writer at the end of this block also closes stream, so nothing more can be
        // written to it once Parse returns.
        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream)) {
            byte[] encryptedStartToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] glyphSectionToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] lineBreakA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] lineBreakB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] sectionEndTokenA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] sectionEndTokenB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] glyphStartToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] nameEndTokenA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] nameEndTokenB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] dataStartTokenA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] dataStartTokenB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] dataStartTokenC = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] dataStartTokenD = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] trailerToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            // In the PFB layout, bytes 128, 1 begin the header of an ASCII segment. It is used
            // below to step back over such a header just before the trailer token.
            byte[] asciiSegmentMarker = new byte[]{128, 1};
            // The buffer starts at 65535 bytes, and AppendByte doubles it when a single glyph
            // entry needs more room.
            byte[] glyphBuffer = new byte[65535];
            byte[] sourceGlyphs = ((PageFontBase)font.Source()).Glyphs().Bytes();
            int position = 0;
            // Bytes are copied one by one. The last byte is never tested as a token start. At the
            // first encryptedStartToken match the encrypted part is rebuilt and the method
            // returns, so later matches are never reached.
            while (position < fontData.Length) {
                writer.Write(fontData[position]);
                if (position == fontData.Length - 1 || !ByteTextHelpers.MatchesAt(fontData, position, encryptedStartToken)) {
                    position++;
                    continue;
                }
                // The token's first byte was already written above, so Length - 1 more bytes
                // complete it.
                writer.Write(fontData, position + 1, encryptedStartToken.Length - 1);
                position += encryptedStartToken.Length;
                // At most two bytes starting lineBreakA or lineBreakB are copied. Each check moves
                // one byte, whatever the token's length.
                for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++) {
                    if (ByteTextHelpers.MatchesAt(fontData, position, lineBreakA) || ByteTextHelpers.MatchesAt(fontData, position, lineBreakB)) {
                        writer.Write(fontData[position]);
                        position++;
                    }
                }
                using (System.IO.BinaryWriter sectionWriter = new System.IO.BinaryWriter(plainSection)) {
                    int offset = 0;
                    // Bytes before the first glyphSectionToken are copied unchanged into the plain
                    // section.
                    while (offset < sourceGlyphs.Length) {
                        if (!ByteTextHelpers.MatchesAt(sourceGlyphs, offset, glyphSectionToken)) {
                            sectionWriter.Write(sourceGlyphs[offset]);
                            offset++;
                            continue;
                        }
                        // The rest of the line holding glyphSectionToken is copied, then at most
                        // two line-break bytes.
                        while (offset < sourceGlyphs.Length && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, lineBreakA) && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, lineBreakB)) {
                            sectionWriter.Write(sourceGlyphs[offset]);
                            offset++;
                        }
                        for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++) {
                            if (ByteTextHelpers.MatchesAt(sourceGlyphs, offset, lineBreakA) || ByteTextHelpers.MatchesAt(sourceGlyphs, offset, lineBreakB)) {
                                sectionWriter.Write(sourceGlyphs[offset]);
                                offset++;
                            }
                        }
                        // Each pass handles one glyph entry. It finds glyphStartToken, collects
                        // the name up to a name end token, then the body up to a data start token,
                        // plus 3 bytes and any trailing line breaks.
                        while (offset < sourceGlyphs.Length) {
                            System.Text.StringBuilder glyphName = new System.Text.StringBuilder();
                            // At a section end token, all remaining bytes are copied unchanged and
                            // glyph scanning stops.
                            if (ByteTextHelpers.MatchesAt(sourceGlyphs, offset, sectionEndTokenA) || ByteTextHelpers.MatchesAt(sourceGlyphs, offset, sectionEndTokenB)) {
                                sectionWriter.Write(sourceGlyphs, offset, sourceGlyphs.Length - offset);
                                offset += sourceGlyphs.Length - offset;
                                break;
                            }
                            // Bytes between entries that do not start glyphStartToken are dropped,
                            // not copied.
                            if (!ByteTextHelpers.MatchesAt(sourceGlyphs, offset, glyphStartToken)) {
                                offset++;
                                continue;
                            }
                            // glyphLength resets for each entry, so glyphBuffer holds only the
                            // current one. Name bytes are buffered before keepGlyph is known, and
                            // they start at glyphStartToken itself.
                            int glyphLength = 0;
                            while (offset < sourceGlyphs.Length && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, nameEndTokenA) && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, nameEndTokenB)) {
                                AppendByte(ref glyphBuffer, ref glyphLength, sourceGlyphs[offset]);
                                glyphName.Append((char)sourceGlyphs[offset]);
                                offset++;
                            }
                            // The match is by substring against a name that includes the
                            // glyphStartToken bytes. So a set entry "a" keeps every glyph whose
                            // collected text contains "a".
                            bool keepGlyph = ContainsAny(glyphName.ToString(), font.GlyphIdType());
                            while (offset < sourceGlyphs.Length
                                && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, dataStartTokenA)
                                && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, dataStartTokenB)
                                && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, dataStartTokenC)
                                && !ByteTextHelpers.MatchesAt(sourceGlyphs, offset, dataStartTokenD)) {
                                if (keepGlyph) {
                                    AppendByte(ref glyphBuffer, ref glyphLength, sourceGlyphs[offset]);
                                }
                                offset++;
                            }
                            // This also covers reaching the end without any data start token. The
                            // unfinished entry is not written, and scanning ends.
                            if (offset + 3 > sourceGlyphs.Length) {
                                break;
                            }
                            if (keepGlyph) {
                                AppendByte(ref glyphBuffer, ref glyphLength, sourceGlyphs[offset]);
                                AppendByte(ref glyphBuffer, ref glyphLength, sourceGlyphs[offset + 1]);
                                AppendByte(ref glyphBuffer, ref glyphLength, sourceGlyphs[offset + 2]);
                            }
                            // Exactly 3 bytes are taken at the data start token, whichever of the
                            // four tokens matched.
                            offset += 3;
                            for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++) {
                                if (ByteTextHelpers.MatchesAt(sourceGlyphs, offset, lineBreakA) || ByteTextHelpers.MatchesAt(sourceGlyphs, offset, lineBreakB)) {
                                    if (keepGlyph) {
                                        AppendByte(ref glyphBuffer, ref glyphLength, sourceGlyphs[offset]);
                                    }
                                    offset++;
                                }
                            }
                            // A kept entry is written in one piece (name, body, 3 bytes and line
                            // breaks). A dropped entry writes nothing.
                            if (keepGlyph) {
                                sectionWriter.Write(glyphBuffer, 0, glyphLength);
                            }
                        }
                        // The outer scan ends after the first glyph section; no further
                        // glyphSectionToken is searched for.
                        break;
                    }
                }
                // The filtered bytes are stored on the subset font before encryption, so
                // font.Glyphs() holds the plain form.
                font.Glyphs().SetBytes(plainSection.ToArray());
                // One cipher instance encrypts every byte in order, so any state it keeps carries
                // from byte to byte.
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] encrypted = new byte[font.Glyphs().Bytes().Length];
                for (int index = 0; index < font.Glyphs().Bytes().Length; index++) {
                    encrypted[index] = cipher.Encrypt(font.Glyphs().Bytes()[index]);
                }
                // This is a binary segment header: 128, 2, then the 4-byte length with the low
                // byte first. For example, a length of 70000 (0x11170) gives 0x70, 0x11, 0x01,
                // 0x00.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);
                // Skips ahead in the original data to trailerToken; if there is none, position
                // stops at the last byte.
                while (position < fontData.Length - 1 && !ByteTextHelpers.MatchesAt(fontData, position, trailerToken)) {
                    position++;
                }
                if (position > fontData.Length) {
                    position = fontData.Length;
                }
                // If an ASCII segment header (128, 1 plus four length bytes) sits right before the
                // trailer, copying starts at it so the header is kept.
                if (position >= 6 && ByteTextHelpers.MatchesAt(fontData, position - 6, asciiSegmentMarker)) {
                    position -= 6;
                }
                // Everything in the original from position onward is copied unchanged.
                writer.Write(fontData, position, fontData.Length - position);
                return;
            }
        }
    }
    /// <summary>
    /// Doubles the capacity when the buffer is full; for example, 65535 grows to 131070. The ref
    /// parameters let the caller see the new array and the new count.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value) {
        if (length >= buffer.Length) {
            System.Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }
    /// <summary>
    /// Returns true at the first name found inside text with culture-sensitive IndexOf. An empty
    /// set returns false, so every glyph is dropped.
    /// </summary>
    private bool ContainsAny(string text, NameSet names) {
        foreach (string name in names) {
            if (text.IndexOf(name) != -1) {
                return true;
            }
        }
        return false;
    }
    public Type1FontSubsetParser() {
    }
}
