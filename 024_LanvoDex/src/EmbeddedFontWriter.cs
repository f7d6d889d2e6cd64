/*
 * Copies a font program from a source stream to the output stream held in aeji, replacing the
 * section after the first header end marker with a rebuilt, subset copy of the font's private
 * data. Glyph entries are kept only if their name contains one of the names from font.aprl(). The
 * subset is stored back on the font, encrypted one byte at a time with a Type1Cipher, and written
 * as a segment of type 2 with a four-byte length. The source bytes from the trailer onward are
 * then appended unchanged. If the header end marker is never found, the source is copied byte for
 * byte.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class EmbeddedFontWriter : FontWriterBase
{
    /// <summary>
    /// Returns without writing anything when aejh is not a FontProgram; the cast through object
    /// lets the as operator apply whatever the static type of aejh is.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        FontProgram font = (object)aejh as FontProgram;
        if (font == null)
        {
            return;
        }
        // The key FontKeys.tvv is added only when it is absent, so calling this method again does
        // not add it a second time.
        if (!font.__nb7a56873cd771f2c446d369b().agsh(FontKeys.tvv))
        {
            font.__nb7a56873cd771f2c446d369b().Add(FontKeys.tvv);
        }

        // The whole source is read into memory, and its length is cast to int. Disposing the
        // reader also closes this stream.
        Stream sourceStream = aejh.__nc2356069e9d1e79ca9243781().vyx()[0].aeja().__nd4735e3a265e16eee03f5971();
        byte[] sourceBytes;
        BinaryReader reader = new BinaryReader(sourceStream);
        using (reader)
        {
            sourceBytes = reader.ReadBytes((int)sourceStream.Length);
        }

        MemoryStream subsetStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(aeji);
        using (writer)
        {
            byte[] headerEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] privateStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] lineBreakMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] lineBreakMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] sectionEndMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] sectionEndMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] glyphStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] nameEndMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] nameEndMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] glyphEndMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] glyphEndMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] glyphEndMarker3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] glyphEndMarker4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 19));
            byte[] segmentHeader = new byte[] { 128, 1 };
            byte[] privateData = ((FontFileSource)font.__n5f9c4ab08cac7457e9111a30()).__n98a3ab7c340e8a033e7b37b6().agpl();
            // Every byte copied into this buffer comes from a different index of privateData, so a
            // single glyph never needs more than privateData.Length bytes. The 65535 floor only
            // sets a minimum size.
            byte[] glyphBuffer = new byte[privateData.Length > 65535 ? privateData.Length : 65535];

            int position = 0;
            // Each byte is written before the match test, so when the header end marker starts at
            // position, only the marker's remaining bytes are written next.
            while (position < sourceBytes.Length)
            {
                writer.Write(sourceBytes[position]);
                // No match is tried on the last byte of the source.
                if (position != sourceBytes.Length - 1 && ByteSequenceMatcher.ammi(sourceBytes, position, headerEndMarker))
                {
                    writer.Write(sourceBytes, position + 1, headerEndMarker.Length - 1);
                    position += headerEndMarker.Length;
                    // Up to two line-break bytes after the marker are copied, so either a one-byte
                    // or a two-byte line ending is kept.
                    for (int count = 0; count < 2; count++)
                    {
                        if (position < sourceBytes.Length && (ByteSequenceMatcher.ammi(sourceBytes, position, lineBreakMarker1) || ByteSequenceMatcher.ammi(sourceBytes, position, lineBreakMarker2)))
                        {
                            writer.Write(sourceBytes[position]);
                            position++;
                        }
                    }

                    BinaryWriter subsetWriter = new BinaryWriter(subsetStream);
                    using (subsetWriter)
                    {
                        int index = 0;
                        while (index < privateData.Length)
                        {
                            // Bytes before the private start marker are copied unchanged. Once the
                            // marker is found, the else branch reads to the end of privateData,
                            // and the outer loop ends after index++.
                            if (!ByteSequenceMatcher.ammi(privateData, index, privateStartMarker))
                            {
                                subsetWriter.Write(privateData[index]);
                            }
                            else
                            {
                                // Copies the rest of the marker's line, then up to two line-break
                                // bytes.
                                while (index < privateData.Length && !ByteSequenceMatcher.ammi(privateData, index, lineBreakMarker1) && !ByteSequenceMatcher.ammi(privateData, index, lineBreakMarker2))
                                {
                                    subsetWriter.Write(privateData[index]);
                                    index++;
                                }
                                for (int count = 0; count < 2; count++)
                                {
                                    if (index < privateData.Length && (ByteSequenceMatcher.ammi(privateData, index, lineBreakMarker1) || ByteSequenceMatcher.ammi(privateData, index, lineBreakMarker2)))
                                    {
                                        subsetWriter.Write(privateData[index]);
                                        index++;
                                    }
                                }

                                while (index < privateData.Length)
                                {
                                    StringBuilder glyphName = new StringBuilder();
                                    // When a section end marker is reached, everything from here
                                    // to the end of privateData is copied as is and glyph
                                    // filtering stops.
                                    if (ByteSequenceMatcher.ammi(privateData, index, sectionEndMarker1) || ByteSequenceMatcher.ammi(privateData, index, sectionEndMarker2))
                                    {
                                        subsetWriter.Write(privateData, index, privateData.Length - index);
                                        index += privateData.Length - index;
                                        break;
                                    }
                                    // Bytes between glyph entries that are not a glyph start are
                                    // skipped and not written to the subset.
                                    if (!ByteSequenceMatcher.ammi(privateData, index, glyphStartMarker))
                                    {
                                        index++;
                                        continue;
                                    }

                                    // Starting length at zero resets the buffer for each glyph.
                                    // The name bytes are buffered before the keep decision because
                                    // they belong to the glyph's output.
                                    int length = 0;
                                    while (index < privateData.Length && !ByteSequenceMatcher.ammi(privateData, index, nameEndMarker1) && !ByteSequenceMatcher.ammi(privateData, index, nameEndMarker2))
                                    {
                                        glyphBuffer[length++] = privateData[index];
                                        glyphName.Append((char)privateData[index]);
                                        index++;
                                    }
                                    // Keeping is decided by substring match. With the names {"a"},
                                    // a glyph named "/space" is kept because it contains "a". An
                                    // empty name set keeps no glyphs.
                                    bool keep = ContainsAny(glyphName.ToString(), font.aprl());
                                    while (index < privateData.Length
                                        && !ByteSequenceMatcher.ammi(privateData, index, glyphEndMarker1)
                                        && !ByteSequenceMatcher.ammi(privateData, index, glyphEndMarker2)
                                        && !ByteSequenceMatcher.ammi(privateData, index, glyphEndMarker3)
                                        && !ByteSequenceMatcher.ammi(privateData, index, glyphEndMarker4))
                                    {
                                        if (keep)
                                        {
                                            glyphBuffer[length++] = privateData[index];
                                        }
                                        index++;
                                    }
                                    // When fewer than three bytes remain after the body, the
                                    // glyph's buffered bytes are dropped and the glyph loop ends.
                                    if (index + 2 >= privateData.Length)
                                    {
                                        break;
                                    }
                                    // The three bytes at the body's end are copied without
                                    // checking which end marker matched.
                                    if (keep)
                                    {
                                        glyphBuffer[length++] = privateData[index];
                                        glyphBuffer[length++] = privateData[index + 1];
                                        glyphBuffer[length++] = privateData[index + 2];
                                    }
                                    index += 3;
                                    for (int count = 0; count < 2; count++)
                                    {
                                        if (index < privateData.Length && (ByteSequenceMatcher.ammi(privateData, index, lineBreakMarker1) || ByteSequenceMatcher.ammi(privateData, index, lineBreakMarker2)))
                                        {
                                            if (keep)
                                            {
                                                glyphBuffer[length++] = privateData[index];
                                            }
                                            index++;
                                        }
                                    }
                                    if (keep)
                                    {
                                        // A glyph that is not kept consumes its bytes but adds
                                        // nothing to the subset.
                                        subsetWriter.Write(glyphBuffer, 0, length);
                                    }
                                }
                            }
                            index++;
                        }
                    }

                    // The subset replaces the font's private data, and the encryption below reads
                    // it back from there.
                    font.__n98a3ab7c340e8a033e7b37b6().agpm(subsetStream.ToArray());
                    // One cipher instance is used for all bytes, in order, so any state it carries
                    // runs from the first byte to the last.
                    Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                    byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().agpl().Length];
                    for (int i = 0; i < font.__n98a3ab7c340e8a033e7b37b6().agpl().Length; i++)
                    {
                        encrypted[i] = cipher.amhu(font.__n98a3ab7c340e8a033e7b37b6().agpl()[i]);
                    }
                    // Writes the segment marker 128, the type 2, and then the encrypted length as
                    // four bytes, low byte first. For example, 300 bytes gives 44, 1, 0, 0.
                    writer.Write((byte)128);
                    writer.Write((byte)2);
                    writer.Write((byte)encrypted.Length);
                    writer.Write((byte)(encrypted.Length >> 8));
                    writer.Write((byte)(encrypted.Length >> 16));
                    writer.Write((byte)(encrypted.Length >> 24));
                    writer.Write(encrypted);

                    // The original source bytes between the header and the trailer marker are
                    // skipped. If no trailer is found, the scan stops at the last byte.
                    while (position != sourceBytes.Length - 1 && !ByteSequenceMatcher.ammi(sourceBytes, position, trailerMarker))
                    {
                        position++;
                    }
                    // If a segment header sits six bytes before the trailer, the copy starts there
                    // instead. This keeps that header and the four bytes that follow it.
                    if (position >= 6 && ByteSequenceMatcher.ammi(sourceBytes, position - 6, segmentHeader))
                    {
                        position -= 6;
                    }
                    writer.Write(sourceBytes, position, sourceBytes.Length - position);
                    return;
                }
                position++;
            }
        }
    }

    /// <summary>
    /// Returns true on the first name found anywhere inside the text. An empty name always matches,
    /// because IndexOf returns 0 for an empty string.
    /// </summary>
    private bool ContainsAny(string text, NameSet names)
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
}
