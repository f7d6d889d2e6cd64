/*
 * Rewrites a font program into Output so that it keeps only the glyphs whose names are in use. The
 * bytes of the first font file are copied as they are up to and including the first
 * encryptedSectionStart match. A new section is then built from the original container's font
 * data, dropping every glyph entry whose name matches none of the used glyph names. That section
 * is stored back into the source's font data, encrypted byte by byte and written after a tagged
 * length header, and copying of the original file resumes at trailerStart. If no marker is found,
 * the whole file is copied unchanged.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontEmbedder : FontEmbedderBase
{
    public override void Embed()
    {
        // Sources that are not a FontSource return before anything is written, so Output stays
        // empty.
        if (!(Source is FontSource))
        {
            return;
        }
        FontSource fontSource = (FontSource)Source;
        // The key is added only when it is missing, so repeated calls never add it twice.
        if (!fontSource.GetCache().Contains(CacheKeys.FontProgram))
        {
            fontSource.GetCache().Add(CacheKeys.FontProgram);
        }

        // Only the first font file of the descriptor is read, and the cast to int limits it to
        // streams shorter than 2 GB.
        Stream input = Source.GetDescriptor().GetFontFiles()[0].GetStream().Open();
        byte[] fontBytes;
        using (BinaryReader reader = new BinaryReader(input))
        {
            fontBytes = reader.ReadBytes((int)input.Length);
        }

        // Collects the rebuilt section; ToArray still works after privateWriter has closed it.
        MemoryStream privateData = new MemoryStream();
        // Disposing this writer also closes Output, so Output can't be written to after Embed
        // returns.
        using (BinaryWriter writer = new BinaryWriter(Output))
        {
            byte[] encryptedSectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] charStringsStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] lineEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] lineEndAlt = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] charStringsEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] charStringsEndAlt = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphNameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphNameEndAlt = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphEndAlt1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphEndAlt2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] glyphEndAlt3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] trailerStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            // Compared with the two bytes six positions before the trailer match, to tell whether
            // a tagged header comes before the trailer.
            byte[] asciiSegmentHeader = new byte[] { 128, 1 };
            // Reused for every glyph and cleared with SetLength(0), so it holds one glyph entry at
            // a time.
            MemoryStream glyphBuffer = new MemoryStream();
            byte[] privateBytes = ((FontDataContainer)fontSource.GetOriginal()).GetFontData().GetBytes();

            for (int position = 0; position < fontBytes.Length; position++)
            {
                writer.Write(fontBytes[position]);
                // The last byte is never taken as the start of a marker.
                if (position == fontBytes.Length - 1 || !ByteMatcher.Matches(fontBytes, position, encryptedSectionStart))
                {
                    continue;
                }

                // If a marker of length L starts at p, byte p was already written above, this
                // writes p+1 to p+L-1, and position becomes p+L, just past the marker.
                writer.Write(fontBytes, position + 1, encryptedSectionStart.Length - 1);
                position += encryptedSectionStart.Length;
                // At most two line-end matches are passed through, each copying and skipping
                // exactly one byte.
                for (int count = 0; count < 2; count++)
                {
                    if (ByteMatcher.Matches(fontBytes, position, lineEnd) || ByteMatcher.Matches(fontBytes, position, lineEndAlt))
                    {
                        writer.Write(fontBytes[position]);
                        position++;
                    }
                }

                using (BinaryWriter privateWriter = new BinaryWriter(privateData))
                {
                    for (int index = 0; index < privateBytes.Length; index++)
                    {
                        // Bytes before charStringsStart go into the new section unchanged.
                        if (!ByteMatcher.Matches(privateBytes, index, charStringsStart))
                        {
                            privateWriter.Write(privateBytes[index]);
                            continue;
                        }

                        // Copies the rest of the charStringsStart line up to its line end.
                        while (index < privateBytes.Length && !ByteMatcher.Matches(privateBytes, index, lineEnd) && !ByteMatcher.Matches(privateBytes, index, lineEndAlt))
                        {
                            privateWriter.Write(privateBytes[index]);
                            index++;
                        }
                        for (int count = 0; count < 2; count++)
                        {
                            if (ByteMatcher.Matches(privateBytes, index, lineEnd) || ByteMatcher.Matches(privateBytes, index, lineEndAlt))
                            {
                                privateWriter.Write(privateBytes[index]);
                                index++;
                            }
                        }

                        // Bytes that are neither a glyphStart nor a charStringsEnd match fall to
                        // the final else, which skips them without writing them.
                        while (index < privateBytes.Length)
                        {
                            StringBuilder glyphName = new StringBuilder();
                            // From the end marker onward, everything left is copied, and index
                            // reaches the array length, which ends both loops.
                            if (ByteMatcher.Matches(privateBytes, index, charStringsEnd) || ByteMatcher.Matches(privateBytes, index, charStringsEndAlt))
                            {
                                privateWriter.Write(privateBytes, index, privateBytes.Length - index);
                                index += privateBytes.Length - index;
                            }
                            else if (ByteMatcher.Matches(privateBytes, index, glyphStart))
                            {
                                glyphBuffer.SetLength(0);
                                // The glyph name is gathered into glyphName and also buffered, so
                                // a kept glyph keeps its name bytes.
                                while (index < privateBytes.Length && !ByteMatcher.Matches(privateBytes, index, glyphNameEnd) && !ByteMatcher.Matches(privateBytes, index, glyphNameEndAlt))
                                {
                                    glyphBuffer.WriteByte(privateBytes[index]);
                                    glyphName.Append((char)privateBytes[index]);
                                    index++;
                                }

                                // Kept if any used name occurs anywhere inside the collected name
                                // text.
                                bool keepGlyph = ContainsAnyName(glyphName.ToString(), fontSource.GetUsedGlyphNames());
                                // Body bytes up to the glyph end marker are buffered only for kept
                                // glyphs, and dropped glyphs are just skipped.
                                while (index < privateBytes.Length
                                    && !ByteMatcher.Matches(privateBytes, index, glyphEnd)
                                    && !ByteMatcher.Matches(privateBytes, index, glyphEndAlt1)
                                    && !ByteMatcher.Matches(privateBytes, index, glyphEndAlt2)
                                    && !ByteMatcher.Matches(privateBytes, index, glyphEndAlt3))
                                {
                                    if (keepGlyph)
                                    {
                                        glyphBuffer.WriteByte(privateBytes[index]);
                                    }
                                    index++;
                                }

                                if (keepGlyph)
                                {
                                    // Copies the three bytes at the end marker, stopping at the
                                    // array end. The index += 3 below advances whether or not the
                                    // glyph is kept.
                                    for (int offset = 0; offset < 3 && index + offset < privateBytes.Length; offset++)
                                    {
                                        glyphBuffer.WriteByte(privateBytes[index + offset]);
                                    }
                                }
                                index += 3;

                                for (int count = 0; count < 2; count++)
                                {
                                    if (ByteMatcher.Matches(privateBytes, index, lineEnd) || ByteMatcher.Matches(privateBytes, index, lineEndAlt))
                                    {
                                        if (keepGlyph)
                                        {
                                            glyphBuffer.WriteByte(privateBytes[index]);
                                        }
                                        index++;
                                    }
                                }

                                if (keepGlyph)
                                {
                                    // GetBuffer can be longer than the data, so only Length bytes
                                    // are written.
                                    privateWriter.Write(glyphBuffer.GetBuffer(), 0, (int)glyphBuffer.Length);
                                }
                            }
                            else
                            {
                                index++;
                            }
                        }
                    }
                }

                // Replaces the source's font data with the rebuilt section, which the loop below
                // reads back for encryption.
                fontSource.GetFontData().SetBytes(privateData.ToArray());
                EexecEncryptor encryptor = new EexecEncryptor(EexecEncryptor.Mode.Eexec);
                // One encryptor instance is used for the whole section, with bytes fed to it in
                // order.
                byte[] encrypted = new byte[fontSource.GetFontData().GetBytes().Length];
                for (int index = 0; index < fontSource.GetFontData().GetBytes().Length; index++)
                {
                    encrypted[index] = encryptor.Encrypt(fontSource.GetFontData().GetBytes()[index]);
                }

                // A two-byte tag, then the length in little-endian order; for example, a length of
                // 0x012345 is written as 0x45, 0x23, 0x01, 0x00.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Skips the original encrypted bytes up to trailerStart, or to the last byte if
                // the trailer is absent.
                while (position != fontBytes.Length - 1 && !ByteMatcher.Matches(fontBytes, position, trailerStart))
                {
                    position++;
                }
                // Six bytes matches the header shape written above (two tag bytes plus four length
                // bytes), so an existing header before the trailer is kept with it.
                if (ByteMatcher.Matches(fontBytes, position - 6, asciiSegmentHeader))
                {
                    position -= 6;
                }
                // Copies the tail and returns, so only the first encryptedSectionStart match is
                // ever rewritten.
                writer.Write(fontBytes, position, fontBytes.Length - position);
                return;
            }
        }
    }

    /// <summary>
    /// Returns true on the first name found as a substring of text, and false for an empty list; an
    /// empty name in the list matches any text.
    /// </summary>
    private bool ContainsAnyName(string text, NameList names)
    {
        foreach (string name in names)
        {
            if (text.IndexOf(name) != -1)
            {
                return true;
            }
        }
        return false;
    }

    public Type1FontEmbedder()
    {
    }
}
