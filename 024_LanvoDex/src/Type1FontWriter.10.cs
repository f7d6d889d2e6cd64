/*
 * Rewrites a font program from the stream reached through acmv into acmw, keeping only some
 * entries of its data section. The source bytes are copied one at a time until sectionStart is
 * found. The data from the FontFile2 resource is then filtered: after blockStart, each entry that
 * begins with entryStart is kept only if its name contains a keyword from resources.amfn(). The
 * filtered bytes are stored back on the resource, encrypted with EexecCipher and written as a
 * segment with a 128,2 header, followed by the source tail from trailerMarker on. If sectionStart
 * never matches, the source is copied unchanged.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;


internal class Type1FontWriter : ResourceWriterBase {
    /// <summary>
    /// Returns true as soon as one keyword occurs anywhere in text as a substring; an empty list
    /// gives false.
    /// </summary>
    private bool ContainsAnyKeyword(string text, KeywordList keywords)
    {
        foreach (string keyword in keywords)
        {
            if (text.IndexOf(keyword) != -1)
            {
                return true;
            }
        }
        return false;
    }
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Only a ResourceCollection has the members used below, so any other acmv leaves acmw
        // untouched.
        if (!(this.acmv is ResourceCollection))
        {
            return;
        }
        ResourceCollection resources = (ResourceCollection)this.acmv;
        // Adds NameKey.Default to the collection when it is absent, before any output is written.
        if (!resources.__n6b51d431df5d7f141cbececc().aemm((GlyphFilter)NameKey.Default))
        {
            resources.__n6b51d431df5d7f141cbececc().Add(NameKey.Default);
        }
        // Only the first element returned by uzo() supplies the source bytes.
        Stream stream = this.acmv.__n5f9c4ab08cac7457e9111a30().uzo()[0].acmo().__n4e07408562bedb8b60ce05c1();
        byte[] fontBytes;
        using (BinaryReader binaryReader = new BinaryReader(stream))
        {
            // Reads the whole source stream at once, so its length must fit in an int.
            fontBytes = binaryReader.ReadBytes((int)stream.Length);
        }
        MemoryStream memoryStream = new MemoryStream();
        // Disposing this writer at the end of the block also closes acmw.
        using (BinaryWriter binaryWriter = new BinaryWriter(this.acmw))
        {
            byte[] sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("范渠爠甠琯田唲渳眴爺眽儽唿漁愂猆猈吊", 18));
            byte[] blockStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("愀渠搠愠笘", 18));
            byte[] breakMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("昀", 18));
            byte[] altBreakMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("愀渠爠", 18));
            byte[] tailMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("昀渠匠", 18));
            byte[] altTailMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("愀渠琠爠渠栠", 18));
            byte[] entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("昀渠吠", 18));
            byte[] nameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("愀渠眠渠瘠", 18));
            byte[] altNameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("昀渠倠", 18));
            byte[] entryEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("愀渠挠渠", 18));
            byte[] secondEntryEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("昀渠唠", 18));
            byte[] thirdEntryEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("砀朠渠", 18));
            byte[] fourthEntryEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("愀渠愊渠", 18));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("昀渠漠渠琠", 18));
            byte[] segmentHeader = new byte[]
            {
                128,1
            };
            // Scratch space for a single entry; length restarts at zero for each entry, so it
            // never holds more than one entry.
            byte[] buffer = new byte[65535];
            int position = 0;
            byte[] fontData = ((FontFile2)resources.__n3fdba35f04dc8c462986c992()).__n349c41201b62db851192665c().aejs();
            position = 0;
            while (position < fontBytes.Length)
            {
                // The current byte is written first, so on a match the loop below only needs to
                // add the remaining sectionStart.Length - 1 bytes.
                binaryWriter.Write(fontBytes[position]);
                // A match is not tested at the last index.
                if (position != fontBytes.Length - 1 && ByteMatcher.ajov(fontBytes, position, sectionStart))
                {
                    binaryWriter.Write(fontBytes, position + 1, sectionStart.Length - 1);
                    position += sectionStart.Length;
                    // Up to two break bytes, in any mix of the two break markers, are carried over
                    // unchanged.
                    for (int skipped = 0; skipped < 2; skipped++)
                    {
                        if (ByteMatcher.ajov(fontBytes, position, breakMarker) || ByteMatcher.ajov(fontBytes, position, altBreakMarker))
                        {
                            binaryWriter.Write(fontBytes[position]);
                            position++;
                        }
                    }
                    using (BinaryWriter dataWriter = new BinaryWriter(memoryStream))
                    {
                        int fontPosition = 0;
                        while (fontPosition < fontData.Length)
                        {
                            // Bytes before blockStart pass through unchanged; the increment at the
                            // end of the outer loop advances past them.
                            if (!ByteMatcher.ajov(fontData, fontPosition, blockStart))
                            {
                                dataWriter.Write(fontData[fontPosition]);
                            }
                            else
                            {
                                // From blockStart onward, everything up to the first break marker
                                // is copied as is.
                                while (!ByteMatcher.ajov(fontData, fontPosition, breakMarker) && !ByteMatcher.ajov(fontData, fontPosition, altBreakMarker))
                                {
                                    dataWriter.Write(fontData[fontPosition]);
                                    fontPosition++;
                                }
                                for (int skipped = 0; skipped < 2; skipped++)
                                {
                                    if (ByteMatcher.ajov(fontData, fontPosition, breakMarker) || ByteMatcher.ajov(fontData, fontPosition, altBreakMarker))
                                    {
                                        dataWriter.Write(fontData[fontPosition]);
                                        fontPosition++;
                                    }
                                }
                                // Each pass handles one entry or skips one byte. Bytes that are
                                // not inside an entry are dropped from the output.
                                while (fontPosition < fontData.Length)
                                {
                                    StringBuilder nameBuilder = new StringBuilder();
                                    // Once a tail marker is reached, the rest of the data is
                                    // copied as is. fontPosition then equals the data length, so
                                    // both loops end.
                                    if (ByteMatcher.ajov(fontData, fontPosition, tailMarker) || ByteMatcher.ajov(fontData, fontPosition, altTailMarker))
                                    {
                                        dataWriter.Write(fontData, fontPosition, fontData.Length - fontPosition);
                                        fontPosition += fontData.Length - fontPosition;
                                        break;
                                    }
                                    if (!ByteMatcher.ajov(fontData, fontPosition, entryStart))
                                    {
                                        fontPosition++;
                                        continue;
                                    }
                                    int length = 0;
                                    // The name runs from entryStart up to nameEnd or altNameEnd,
                                    // and the entryStart bytes are included. It is both buffered
                                    // and collected as text for the keyword test.
                                    while (!ByteMatcher.ajov(fontData, fontPosition, nameEnd) && !ByteMatcher.ajov(fontData, fontPosition, altNameEnd))
                                    {
                                        buffer[length++] = fontData[fontPosition];
                                        nameBuilder.Append((char)fontData[fontPosition]);
                                        fontPosition++;
                                    }
                                    // keep decides whether the whole entry is emitted. A dropped
                                    // entry is still scanned so that fontPosition lands after it.
                                    bool keep = ContainsAnyKeyword(nameBuilder.ToString(), resources.amfn());
                                    // The body of the entry runs until one of the four end
                                    // markers.
                                    while (!ByteMatcher.ajov(fontData, fontPosition, entryEnd)
                                        && !ByteMatcher.ajov(fontData, fontPosition, secondEntryEnd)
                                        && !ByteMatcher.ajov(fontData, fontPosition, thirdEntryEnd)
                                        && !ByteMatcher.ajov(fontData, fontPosition, fourthEntryEnd))
                                    {
                                        if (keep)
                                        {
                                            buffer[length++] = fontData[fontPosition];
                                        }
                                        fontPosition++;
                                    }
                                    if (keep)
                                    {
                                        // The three bytes at the end marker close the entry. They
                                        // are skipped, kept or not, by the fixed advance of 3
                                        // below.
                                        buffer[length++] = fontData[fontPosition];
                                        buffer[length++] = fontData[fontPosition + 1];
                                        buffer[length++] = fontData[fontPosition + 2];
                                    }
                                    fontPosition += 3;
                                    for (int skipped = 0; skipped < 2; skipped++)
                                    {
                                        if (ByteMatcher.ajov(fontData, fontPosition, breakMarker) || ByteMatcher.ajov(fontData, fontPosition, altBreakMarker))
                                        {
                                            if (keep)
                                            {
                                                buffer[length++] = fontData[fontPosition];
                                            }
                                            fontPosition++;
                                        }
                                    }
                                    // A kept entry goes out in a single write of name, body, end
                                    // bytes and break bytes.
                                    if (keep)
                                    {
                                        dataWriter.Write(buffer, 0, length);
                                    }
                                }
                            }
                            fontPosition++;
                        }
                    }
                    // The filtered data replaces the stored array, and the encryption below reads
                    // it back through aejs().
                    resources.__n349c41201b62db851192665c().aejt(memoryStream.ToArray());
                    EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
                    byte[] encrypted = new byte[resources.__n349c41201b62db851192665c().aejs().Length];
                    // Bytes are encrypted one by one, in order, with a single cipher instance.
                    for (int i = 0; i < resources.__n349c41201b62db851192665c().aejs().Length; i++)
                    {
                        encrypted[i] = cipher.ajkh(resources.__n349c41201b62db851192665c().aejs()[i]);
                    }
                    // The segment header is 128, then 2, then the encrypted length as four
                    // little-endian bytes. For example, a length of 70000 (0x00011170) is written
                    // as 0x70, 0x11, 0x01, 0x00.
                    binaryWriter.Write((byte)128);
                    binaryWriter.Write((byte)2);
                    binaryWriter.Write((byte)encrypted.Length);
                    binaryWriter.Write((byte)(encrypted.Length >> 8));
                    binaryWriter.Write((byte)(encrypted.Length >> 16));
                    binaryWriter.Write((byte)(encrypted.Length >> 24));
                    binaryWriter.Write(encrypted);
                    // Skips the source's own version of the data up to trailerMarker, stopping at
                    // the last index if the marker is absent.
                    while (position != fontBytes.Length - 1 && !ByteMatcher.ajov(fontBytes, position, trailerMarker))
                    {
                        position++;
                    }
                    // Six bytes back is a 128,1 header plus its four length bytes. When that
                    // header is found just before the marker, it is kept in the tail copy.
                    if (ByteMatcher.ajov(fontBytes, position - 6, segmentHeader))
                    {
                        position -= 6;
                    }
                    binaryWriter.Write(fontBytes, position, fontBytes.Length - position);
                    // Only the first sectionStart match is processed; the tail copy above already
                    // wrote everything after it.
                    return;
                }
                position++;
            }
        }
    }
}
