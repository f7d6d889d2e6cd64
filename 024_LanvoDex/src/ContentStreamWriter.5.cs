/*
 * Rewrites an embedded font program when it is a content stream: it copies the first font file's
 * bytes to outputStream up to a section marker, then rebuilds the content stream's data keeping
 * only the glyph entries whose names match used glyph names. The rebuilt data replaces the content
 * buffer and is encrypted one byte at a time. It is written as a binary segment with a type byte
 * and a four-byte length, and the font's trailing bytes follow. AppendByte grows the per-entry
 * buffer, and ContainsAny decides whether an entry is kept.
 */
using System;
using System.IO;
using System.Text;

internal class ContentStreamWriter : ContentWriterBase
{
    /// <summary>
    /// Returns without writing anything unless fontProgram is a PdfContentStream; otherwise it adds
    /// the filter name once and produces the whole output in a single pass.
    /// </summary>
    public override void Filter()
    {
        if (!(fontProgram is PdfContentStream))
        {
            return;
        }

        PdfContentStream content = (PdfContentStream)fontProgram;
        if (!content.GetFilters().Contains(PdfNames.FilterName))
        {
            content.GetFilters().Add(PdfNames.FilterName);
        }

        // Uses only the first font file, so at least one must exist; its whole stream is read into
        // memory as the source of the copied prefix and trailer.
        Stream stream = fontProgram.GetFont().GetFontFiles()[0].GetDataSource().GetDataStream();
        BinaryReader reader = new BinaryReader(stream);
        byte[] fontbyte;
        using (reader)
        {
            fontbyte = reader.ReadBytes((int)stream.Length);
        }

        // Collects the rebuilt content bytes; it becomes the new buffer data after glyphWriter
        // finishes.
        MemoryStream ms = new MemoryStream();
        // Disposing this writer at the end of the block also closes outputStream, so every write
        // must happen inside it.
        using (BinaryWriter writer = new BinaryWriter(outputStream))
        {
            int stringKey = 19;
            byte[] sectionMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] glyphTableMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] lineEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] lineEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] endMarker1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] endMarker2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] nameStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] nameEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] nameEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] glyphEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] glyphEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] glyphEnd3 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] glyphEnd4 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            // Recognizes a two-byte header of type 1 sitting in front of the trailer, so that the
            // header is copied along with the trailer.
            byte[] segmentHeader = new byte[] { 128, 1 };
            // Holds one glyph entry at a time; glyphLength is reset per entry and AppendByte
            // doubles the array when full, for example from 65535 to 131070.
            byte[] glyphBuffer = new byte[65535];
            int glyphLength = 0;

            byte[] data = ((PdfStreamSource)content.GetDataSource()).GetBuffer().GetData();

            int ik = 0;
            while (ik < fontbyte.Length)
            {
                writer.Write(fontbyte[ik]);

                // The last byte is never treated as the start of a marker.
                if (ik != fontbyte.Length - 1 && ByteMatcher.Matches(fontbyte, ik, sectionMarker))
                {
                    writer.Write(fontbyte, ik + 1, sectionMarker.Length - 1);
                    ik += sectionMarker.Length;

                    // Copies at most two line-end bytes, for example a carriage return followed by
                    // a line feed.
                    for (int n = 0; n < 2; n++)
                    {
                        if (ByteMatcher.Matches(fontbyte, ik, lineEnd1) || ByteMatcher.Matches(fontbyte, ik, lineEnd2))
                        {
                            writer.Write(fontbyte[ik]);
                            ik++;
                        }
                    }

                    using (BinaryWriter glyphWriter = new BinaryWriter(ms))
                    {
                        for (int i = 0; i < data.Length; i++)
                        {
                            // Bytes before the first glyph table marker are copied as they are.
                            if (!ByteMatcher.Matches(data, i, glyphTableMarker))
                            {
                                glyphWriter.Write(data[i]);
                                continue;
                            }

                            while (i < data.Length && !ByteMatcher.Matches(data, i, lineEnd1) && !ByteMatcher.Matches(data, i, lineEnd2))
                            {
                                glyphWriter.Write(data[i]);
                                i++;
                            }

                            for (int n = 0; n < 2; n++)
                            {
                                if (ByteMatcher.Matches(data, i, lineEnd1) || ByteMatcher.Matches(data, i, lineEnd2))
                                {
                                    glyphWriter.Write(data[i]);
                                    i++;
                                }
                            }

                            // On every exit from this loop i has reached data.Length, so only the
                            // first glyph table marker is ever processed and the outer for loop
                            // then ends.
                            while (i < data.Length)
                            {
                                StringBuilder glyphName = new StringBuilder();

                                // At an end marker, everything that remains is copied unfiltered.
                                if (ByteMatcher.Matches(data, i, endMarker1) || ByteMatcher.Matches(data, i, endMarker2))
                                {
                                    glyphWriter.Write(data, i, data.Length - i);
                                    i += data.Length - i;
                                    break;
                                }

                                // Bytes between entries that do not start a name are skipped and
                                // not copied.
                                if (!ByteMatcher.Matches(data, i, nameStart))
                                {
                                    i++;
                                    continue;
                                }

                                glyphLength = 0;
                                // The name bytes are always buffered, but they reach the output
                                // only if the entry turns out to be used.
                                while (i < data.Length && !ByteMatcher.Matches(data, i, nameEnd1) && !ByteMatcher.Matches(data, i, nameEnd2))
                                {
                                    AppendByte(ref glyphBuffer, ref glyphLength, data[i]);
                                    glyphName.Append((char)data[i]);
                                    i++;
                                }

                                // Matching is by substring, so a used name "A" keeps any entry
                                // whose name contains "A". An empty used-name list drops every
                                // entry.
                                bool used = ContainsAny(glyphName.ToString(), content.GetUsedGlyphNames());

                                while (i < data.Length
                                    && !ByteMatcher.Matches(data, i, glyphEnd1)
                                    && !ByteMatcher.Matches(data, i, glyphEnd2)
                                    && !ByteMatcher.Matches(data, i, glyphEnd3)
                                    && !ByteMatcher.Matches(data, i, glyphEnd4))
                                {
                                    if (used)
                                    {
                                        AppendByte(ref glyphBuffer, ref glyphLength, data[i]);
                                    }
                                    i++;
                                }

                                // An entry with fewer than three bytes after its body ends the
                                // scan and is dropped.
                                if (i + 2 >= data.Length)
                                {
                                    i = data.Length;
                                    break;
                                }

                                // The three bytes at the matched glyph end are kept with the
                                // entry.
                                if (used)
                                {
                                    AppendByte(ref glyphBuffer, ref glyphLength, data[i]);
                                    AppendByte(ref glyphBuffer, ref glyphLength, data[i + 1]);
                                    AppendByte(ref glyphBuffer, ref glyphLength, data[i + 2]);
                                }
                                i += 3;

                                for (int n = 0; n < 2; n++)
                                {
                                    if (ByteMatcher.Matches(data, i, lineEnd1) || ByteMatcher.Matches(data, i, lineEnd2))
                                    {
                                        if (used)
                                        {
                                            AppendByte(ref glyphBuffer, ref glyphLength, data[i]);
                                        }
                                        i++;
                                    }
                                }

                                if (used)
                                {
                                    glyphWriter.Write(glyphBuffer, 0, glyphLength);
                                }
                            }
                        }
                    }

                    // ms.ToArray still works after glyphWriter has closed ms.
                    content.GetBuffer().SetData(ms.ToArray());
                    Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                    byte[] encrypted = new byte[content.GetBuffer().GetData().Length];
                    for (int d = 0; d < content.GetBuffer().GetData().Length; d++)
                    {
                        encrypted[d] = encryptor.EncryptByte(content.GetBuffer().GetData()[d]);
                    }

                    // Follows the PFB segment layout: byte 128, type 2 for binary, then the length
                    // in little-endian order. A length of 1000 is written as 232, 3, 0, 0.
                    writer.Write((byte)128);
                    writer.Write((byte)2);
                    writer.Write((byte)encrypted.Length);
                    writer.Write((byte)(encrypted.Length >> 8));
                    writer.Write((byte)(encrypted.Length >> 16));
                    writer.Write((byte)(encrypted.Length >> 24));
                    writer.Write(encrypted);

                    // Skips the original encrypted section. The scan stops at the trailer marker
                    // or at the last byte, whichever comes first.
                    while (ik < fontbyte.Length - 1 && !ByteMatcher.Matches(fontbyte, ik, trailerMarker))
                    {
                        ik++;
                    }

                    // A header is two bytes plus a four-byte length. If one of type 1 sits six
                    // bytes back, the copy starts at that header.
                    if (ik >= 6 && ByteMatcher.Matches(fontbyte, ik - 6, segmentHeader))
                    {
                        ik -= 6;
                    }

                    writer.Write(fontbyte, ik, fontbyte.Length - ik);
                    return;
                }

                ik++;
            }
        }
    }

    /// <summary>
    /// Appends value at length, first doubling the array if it is full; both arguments are updated
    /// for the caller.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value)
    {
        if (length == buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }

    /// <summary>
    /// Returns true as soon as any string in strings occurs inside data, and false for an empty
    /// list.
    /// </summary>
    private bool ContainsAny(string data, StringList strings)
    {
        foreach (string str in strings)
        {
            if (data.IndexOf(str) != -1)
            {
                return true;
            }
        }
        return false;
    }
}
