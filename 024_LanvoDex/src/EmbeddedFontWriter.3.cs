/// <summary>
/// Rebuilds an embedded Type 1 font so that it keeps only some glyphs. It copies the font's leading
/// bytes unchanged up to the sectionStart marker and the line breaks after it. It then filters the
/// FontFile's afdg bytes, keeping a glyph only when its name text contains an entry of
/// tokens.ansb(). The filtered bytes are stored back through afdh and eexec-encrypted into a
/// segment that starts with 128, 2 and a four-byte length. Finally it copies the font from the
/// trailer marker to the end.
/// </summary>
internal class EmbeddedFontWriter : FontWriterBase {
    public override void __n5feceb66ffc86f38d952786c() {
        // Any adaq that is not a TokenCollection leaves the output untouched.
        if (!(adaq is TokenCollection)) {
            return;
        }
        TokenCollection tokens = (TokenCollection)adaq;
        // Tokens.tao is added only when afgc returns false for it, so repeated calls do not add it
        // twice.
        if (!tokens.__n6b51d431df5d7f141cbececc().afgc(Tokens.tao)) {
            tokens.__n6b51d431df5d7f141cbececc().Add(Tokens.tao);
        }
        // The whole stream is read into memory, and its Length is cast to int, so the font must
        // fit in an int-sized array.
        System.IO.Stream fontStream = adaq.__n5f9c4ab08cac7457e9111a30().uwr()[0].adaj().__nd4735e3a265e16eee03f5971();
        byte[] fontData;
        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fontStream)) {
            fontData = reader.ReadBytes((int)fontStream.Length);
        }
        System.IO.MemoryStream privateStream = new System.IO.MemoryStream();
        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(adar)) {
            byte[] sectionStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] charStringsKey = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] lineBreakA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] lineBreakB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] tailMarkerA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] tailMarkerB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphNameEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphNameEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphEndC = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] glyphEndD = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] trailerMarker = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12));
            byte[] segmentHeader = new byte[]{128, 1};
            // This is a scratch buffer reused for every glyph. AppendGlyphByte grows it when it
            // fills, and the new size carries over to later glyphs.
            byte[] glyphBuffer = new byte[65535];
            byte[] sourceData = ((FontFile)tokens.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().afdg();
            int offset = 0;
            while (offset < fontData.Length) {
                writer.Write(fontData[offset]);
                if (offset != fontData.Length - 1 && BytesMatcher.akru(fontData, offset, sectionStart)) {
                    break;
                }
                offset++;
            }
            // If no marker is found, every byte has already been copied and nothing is filtered or
            // encrypted.
            if (offset >= fontData.Length) {
                return;
            }
            writer.Write(fontData, offset + 1, sectionStart.Length - 1);
            offset += sectionStart.Length;
            // Up to two line-break bytes after the marker are copied, which covers a two-byte pair
            // such as CR LF.
            for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++) {
                if (BytesMatcher.akru(fontData, offset, lineBreakA) || BytesMatcher.akru(fontData, offset, lineBreakB)) {
                    writer.Write(fontData[offset]);
                    offset++;
                }
            }
            using (System.IO.BinaryWriter privateWriter = new System.IO.BinaryWriter(privateStream)) {
                int position = 0;
                while (position < sourceData.Length) {
                    // Bytes before the charStringsKey match are passed through one at a time by
                    // the else branch. After a match, the key line and its line breaks are copied,
                    // and then glyph filtering begins.
                    if (BytesMatcher.akru(sourceData, position, charStringsKey)) {
                        while (position < sourceData.Length && !BytesMatcher.akru(sourceData, position, lineBreakA) && !BytesMatcher.akru(sourceData, position, lineBreakB)) {
                            privateWriter.Write(sourceData[position]);
                            position++;
                        }
                        for (int count = 0; count < 2; count++) {
                            if (BytesMatcher.akru(sourceData, position, lineBreakA) || BytesMatcher.akru(sourceData, position, lineBreakB)) {
                                privateWriter.Write(sourceData[position]);
                                position++;
                            }
                        }
                        while (position < sourceData.Length) {
                            System.Text.StringBuilder glyphName = new System.Text.StringBuilder();
                            if (BytesMatcher.akru(sourceData, position, tailMarkerA) || BytesMatcher.akru(sourceData, position, tailMarkerB)) {
                                privateWriter.Write(sourceData, position, sourceData.Length - position);
                                position += sourceData.Length - position;
                                break;
                            }
                            // Bytes between glyphs that do not start a glyph are skipped and are
                            // not written.
                            if (!BytesMatcher.akru(sourceData, position, glyphStart)) {
                                position++;
                                continue;
                            }
                            // glyphLength restarts at zero for each glyph, so the buffer only ever
                            // holds the current glyph.
                            int glyphLength = 0;
                            while (position < sourceData.Length && !BytesMatcher.akru(sourceData, position, glyphNameEndA) && !BytesMatcher.akru(sourceData, position, glyphNameEndB)) {
                                AppendGlyphByte(ref glyphBuffer, ref glyphLength, sourceData[position]);
                                glyphName.Append((char)sourceData[position]);
                                position++;
                            }
                            // The match is by substring, with culture-sensitive IndexOf. For
                            // example, with names {"A"}, a name text of "/Aacute" contains "A" and
                            // is kept.
                            bool keepGlyph = ContainsAny(glyphName.ToString(), tokens.ansb());
                            // The glyph body is always consumed, but it is buffered only when the
                            // glyph is kept.
                            while (position < sourceData.Length && !BytesMatcher.akru(sourceData, position, glyphEndA) && !BytesMatcher.akru(sourceData, position, glyphEndB)
                                && !BytesMatcher.akru(sourceData, position, glyphEndC) && !BytesMatcher.akru(sourceData, position, glyphEndD)) {
                                if (keepGlyph) {
                                    AppendGlyphByte(ref glyphBuffer, ref glyphLength, sourceData[position]);
                                }
                                position++;
                            }
                            if (keepGlyph) {
                                for (int i = 0; i < 3 && position + i < sourceData.Length; i++) {
                                    AppendGlyphByte(ref glyphBuffer, ref glyphLength, sourceData[position + i]);
                                }
                            }
                            // Position always moves three bytes past the end marker, whether or
                            // not the glyph is kept. Only the three bytes that are inside the data
                            // were appended above.
                            position += 3;
                            for (int count = 0; count < 2; count++) {
                                if (position < sourceData.Length && (BytesMatcher.akru(sourceData, position, lineBreakA) || BytesMatcher.akru(sourceData, position, lineBreakB))) {
                                    if (keepGlyph) {
                                        AppendGlyphByte(ref glyphBuffer, ref glyphLength, sourceData[position]);
                                    }
                                    position++;
                                }
                            }
                            // A glyph that is not kept leaves nothing in the output, because its
                            // bytes were never buffered.
                            if (keepGlyph) {
                                privateWriter.Write(glyphBuffer, 0, glyphLength);
                            }
                        }
                    } else {
                        privateWriter.Write(sourceData[position]);
                    }
                    position++;
                }
            }
            // The filtered data replaces the source bytes, and it is then read back through afdg
            // for encryption. Encryption therefore covers exactly what afdh stored.
            tokens.__n98a3ab7c340e8a033e7b37b6().afdh(privateStream.ToArray());
            Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
            byte[] encrypted = new byte[tokens.__n98a3ab7c340e8a033e7b37b6().afdg().Length];
            // Bytes go through akng one by one in their original order.
            for (int index = 0; index < tokens.__n98a3ab7c340e8a033e7b37b6().afdg().Length; index++) {
                encrypted[index] = encryptor.akng(tokens.__n98a3ab7c340e8a033e7b37b6().afdg()[index]);
            }
            // The header is 128, 2 followed by the length in four little-endian bytes. For
            // example, a length of 300 is written as 0x2C, 0x01, 0, 0.
            writer.Write((byte) 128);
            writer.Write((byte) 2);
            writer.Write((byte) encrypted.Length);
            writer.Write((byte) (encrypted.Length >> 8));
            writer.Write((byte) (encrypted.Length >> 16));
            writer.Write((byte) (encrypted.Length >> 24));
            writer.Write(encrypted);
            // The scan starts after the copied cleartext and stops at the last index if
            // trailerMarker is never found.
            while (offset < fontData.Length - 1 && !BytesMatcher.akru(fontData, offset, trailerMarker)) {
                offset++;
            }
            if (offset > fontData.Length) {
                offset = fontData.Length;
            }
            // The bytes 128, 1 six bytes back are a segment header, two marker bytes plus four
            // length bytes, so stepping back keeps that header in the output.
            if (offset >= 6 && BytesMatcher.akru(fontData, offset - 6, segmentHeader)) {
                offset -= 6;
            }
            writer.Write(fontData, offset, fontData.Length - offset);
        }
    }
    /// <summary>
    /// When the buffer is full, its capacity doubles, for example from 65535 to 131070. The ref
    /// parameters let the caller keep the larger array and the updated length.
    /// </summary>
    private static void AppendGlyphByte(ref byte[] buffer, ref int length, byte value) {
        if (length == buffer.Length) {
            System.Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }
    /// <summary>
    /// This is a linear scan over names. An empty set returns false, so no glyph is kept.
    /// </summary>
    private bool ContainsAny(string text, StringSet names) {
        foreach (string name in names) {
            if (text.IndexOf(name) != -1) {
                return true;
            }
        }
        return false;
    }
    public EmbeddedFontWriter() {
    }
}
