/// <summary>
/// Rewrites a Type 1 font program into the output stream aboz so that only glyphs whose definition
/// text contains a name from the font's alih() collection remain. The main method reads the whole
/// font file into memory and copies it byte by byte until cleartextToken. It then rebuilds the
/// private section from admf(), stores it back through admg, encrypts it with EexecCipher and
/// writes it as a binary segment. Last it copies the trailer. AppendByte grows the per-glyph
/// buffer, and ContainsAny decides which glyphs survive.
/// </summary>
internal class Type1FontWriter : FontWriterBase {
    public override void __n5feceb66ffc86f38d952786c() {
        // Anything other than a CharacterSet returns at once, and nothing is written to aboz.
        CharacterSet type1FontProgram = aboy as CharacterSet;
        if (type1FontProgram == null)
        {
            return;
        }
        var subrBuffers = type1FontProgram.__n6b51d431df5d7f141cbececc();
        // When the adpb check on GlyphNames.sis fails, that name is added to the collection, so it
        // is present before subsetting starts.
        if (!subrBuffers.adpb(GlyphNames.sis))
        {
            subrBuffers.Add(GlyphNames.sis);
        }

        System.IO.Stream FontFileStream = null;
        byte[] decoded;

        // Only the first entry returned by ubo() supplies the font file.
        FontFileStream = aboy.__n5f9c4ab08cac7457e9111a30().ubo()[0].abor().__nd4735e3a265e16eee03f5971();
        System.IO.BinaryReader reader;
        using (reader = new System.IO.BinaryReader(FontFileStream))
        {
            // The stream's full Length is read in one call, so the stream must report its length;
            // disposing the reader also disposes the stream.
            decoded = reader.ReadBytes((int)FontFileStream.Length);
        }

        System.IO.MemoryStream clearText = new System.IO.MemoryStream();
        System.IO.BinaryWriter results;

        // Disposing this writer also closes aboz.
        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(aboz))
        {
            byte[] cleartextToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] lenIVToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] byteToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] chararrayToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] subrsToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] lenToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] dupToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] putToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] charstringstoken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] lenitoken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] rdtoken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] noaccesstoken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] glyphEndToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] trailerToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] fakeStartByte = new byte[] { 0x80, 0x01 };
            // Holds one glyph's bytes at a time; bufferLength is reset per glyph, while the array
            // itself is reused and only grows.
            byte[] largeBuffer = new byte[0xffff];

            int idx = 0;
            byte[] privateSection = ((FontStream)type1FontProgram.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().admf();

            // copy the clear text part up to the start of the encrypted section
            while (idx < decoded.Length)
            {
                writer.Write(decoded[idx]);
                // A match is tested only before the final byte; every other byte is copied and
                // scanning moves on.
                if (idx == decoded.Length - 1 || !BytePatternMatcher.airq(decoded, idx, cleartextToken))
                {
                    idx++;
                    continue;
                }
                // The first byte of the token was already written above, so only the remaining
                // Length - 1 bytes are copied here.
                writer.Write(decoded, idx + 1, cleartextToken.Length - 1);
                idx += cleartextToken.Length;
                // Up to two bytes that follow the token are copied if they match byteToken or
                // chararrayToken.
                for (int i = 0; i < 2; i++)
                {
                    if (idx < decoded.Length && (BytePatternMatcher.airq(decoded, idx, byteToken) || BytePatternMatcher.airq(decoded, idx, chararrayToken)))
                    {
                        writer.Write(decoded[idx]);
                        idx++;
                    }
                }

                // rebuild the private section, keeping only the used glyphs
                using (results = new System.IO.BinaryWriter(clearText))
                {
                    int pos = 0;
                    while (pos < privateSection.Length)
                    {
                        // Subsetting happens only after lenIVToken is found; every byte before it
                        // is copied unchanged by the else branch.
                        if (BytePatternMatcher.airq(privateSection, pos, lenIVToken))
                        {
                            while (pos < privateSection.Length && !BytePatternMatcher.airq(privateSection, pos, byteToken) && !BytePatternMatcher.airq(privateSection, pos, chararrayToken))
                            {
                                results.Write(privateSection[pos]);
                                pos++;
                            }
                            for (int i = 0; i < 2; i++)
                            {
                                if (pos < privateSection.Length && (BytePatternMatcher.airq(privateSection, pos, byteToken) || BytePatternMatcher.airq(privateSection, pos, chararrayToken)))
                                {
                                    results.Write(privateSection[pos]);
                                    pos++;
                                }
                            }
                            while (pos < privateSection.Length)
                            {
                                // At the first subrsToken or lenToken, the rest of the section is
                                // copied unchanged and pos is set to the end, so the outer loop
                                // also stops after its pos++.
                                if (BytePatternMatcher.airq(privateSection, pos, subrsToken) || BytePatternMatcher.airq(privateSection, pos, lenToken))
                                {
                                    results.Write(privateSection, pos, privateSection.Length - pos);
                                    pos += privateSection.Length - pos;
                                    break;
                                }
                                // Bytes between glyph entries that do not start dupToken are
                                // dropped, not copied.
                                if (!BytePatternMatcher.airq(privateSection, pos, dupToken))
                                {
                                    pos++;
                                    continue;
                                }
                                System.Text.StringBuilder glyphName = new System.Text.StringBuilder();
                                int bufferLength = 0;
                                // The text from the matched token up to putToken or
                                // charstringstoken becomes both the buffered bytes and the name
                                // that is tested.
                                while (pos < privateSection.Length && !BytePatternMatcher.airq(privateSection, pos, putToken) && !BytePatternMatcher.airq(privateSection, pos, charstringstoken))
                                {
                                    AppendByte(ref largeBuffer, ref bufferLength, privateSection[pos]);
                                    glyphName.Append((char)privateSection[pos]);
                                    pos++;
                                }
                                // The match is by substring, so a listed name "a" keeps every
                                // entry whose header text contains an "a"; an empty collection
                                // keeps none.
                                bool keepGlyph = ContainsAny(glyphName.ToString(), type1FontProgram.alih());
                                while (pos < privateSection.Length &&
                                       !BytePatternMatcher.airq(privateSection, pos, lenitoken) && !BytePatternMatcher.airq(privateSection, pos, rdtoken) &&
                                       !BytePatternMatcher.airq(privateSection, pos, noaccesstoken) && !BytePatternMatcher.airq(privateSection, pos, glyphEndToken))
                                {
                                    if (keepGlyph)
                                    {
                                        AppendByte(ref largeBuffer, ref bufferLength, privateSection[pos]);
                                    }
                                    pos++;
                                }
                                // If fewer than three bytes remain after the stop token, the
                                // current glyph is abandoned unwritten and subsetting ends.
                                if (pos + 2 >= privateSection.Length)
                                {
                                    break;
                                }
                                if (keepGlyph)
                                {
                                    AppendByte(ref largeBuffer, ref bufferLength, privateSection[pos]);
                                    AppendByte(ref largeBuffer, ref bufferLength, privateSection[pos + 1]);
                                    AppendByte(ref largeBuffer, ref bufferLength, privateSection[pos + 2]);
                                }
                                // Three bytes from the stop token are consumed together, whether
                                // or not the glyph is kept.
                                pos += 3;
                                for (int i = 0; i < 2; i++)
                                {
                                    if (pos < privateSection.Length && (BytePatternMatcher.airq(privateSection, pos, byteToken) || BytePatternMatcher.airq(privateSection, pos, chararrayToken)))
                                    {
                                        if (keepGlyph)
                                        {
                                            AppendByte(ref largeBuffer, ref bufferLength, privateSection[pos]);
                                        }
                                        pos++;
                                    }
                                }
                                // A rejected glyph's buffered header bytes are simply discarded
                                // here.
                                if (keepGlyph)
                                {
                                    results.Write(largeBuffer, 0, bufferLength);
                                }
                            }
                        }
                        else
                        {
                            results.Write(privateSection[pos]);
                        }
                        pos++;
                    }
                }

                // The rebuilt clear text replaces the stored private section and is read back
                // through admf() for encryption.
                type1FontProgram.__n98a3ab7c340e8a033e7b37b6().admg(clearText.ToArray());
                // Each byte goes through ainc in order on a fresh Eexec-mode cipher, so its
                // running state starts at the beginning of this section.
                EexecCipher decoder = new EexecCipher(EexecCipher.Mode.Eexec);
                byte[] encoded = new byte[type1FontProgram.__n98a3ab7c340e8a033e7b37b6().admf().Length];
                int i;
                for (i = 0; i < type1FontProgram.__n98a3ab7c340e8a033e7b37b6().admf().Length; i++)
                {
                    encoded[i] = decoder.ainc(type1FontProgram.__n98a3ab7c340e8a033e7b37b6().admf()[i]);
                }

                // binary segment header followed by the encrypted data
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encoded.Length);
                writer.Write((byte)(encoded.Length >> 8));
                writer.Write((byte)(encoded.Length >> 16));
                writer.Write((byte)(encoded.Length >> 24));
                writer.Write(encoded);

                // copy the trailer
                while (idx < decoded.Length - 1 && !BytePatternMatcher.airq(decoded, idx, trailerToken))
                {
                    idx++;
                }
                if (idx > decoded.Length)
                {
                    idx = decoded.Length;
                }
                // A 0x80 0x01 pair six bytes back begins a segment header of two marker bytes plus
                // four length bytes, so idx moves back to copy that header with the trailer.
                if (idx >= 6 && BytePatternMatcher.airq(decoded, idx - 6, fakeStartByte))
                {
                    idx -= 6;
                }
                writer.Write(decoded, idx, decoded.Length - idx);
                // The method ends after the first cleartextToken match, so the private section is
                // rebuilt at most once.
                return;
            }
        }
    }
    /// <summary>
    /// The buffer doubles when it is full; for example, 65535 bytes become 131070. The ref
    /// parameters let callers see both the new array and the new length.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value) {
        if (length >= buffer.Length) {
            System.Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }
    /// <summary>
    /// Returns true at the first keyword found anywhere inside value, and false when none is found
    /// or the collection is empty.
    /// </summary>
    private bool ContainsAny(string value, KeywordCollection keywords) {
        foreach (string item in keywords) {
            if (value.IndexOf(item) != -1) {
                return true;
            }
        }
        return false;
    }
}
