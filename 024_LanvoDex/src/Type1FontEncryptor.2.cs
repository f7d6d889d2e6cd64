/*
 * Rewrites a Type 1 font program into the output stream, keeping only those glyph entries whose
 * names contain a name from font.abhi(). The original bytes are copied through until sectionMarker
 * is found. At that point the font's private data is rebuilt without the unmatched glyph entries,
 * stored back on the font, eexec-encrypted and written as a binary segment with a PFB-style
 * header. The rest of the original, from trailerMarker on, is then copied unchanged, and
 * ContainsAny supplies the substring test that decides which glyphs are kept.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontEncryptor : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Only Type1Font instances are handled; any other value leaves the output untouched.
        if (!(ten is Type1Font))
        {
            return;
        }

        Type1Font font = (Type1Font)ten;

        // Ensures the lww flag is set on the font; uss is called only when usw reports it missing.
        if (!font.__n4a44dc15364204a80fe80e90().usw((FontFlags)FontFlagSet.lww))
        {
            font.__n4a44dc15364204a80fe80e90().uss(FontFlagSet.lww);
        }

        // The first entry returned by nft() supplies the original font bytes.
        Stream source = ten.__n8527a891e224136950ff32ca().nft()[0].teg().__n5feceb66ffc86f38d952786c();

        byte[] original;
        // The whole source is read at once, so its Length must be known and fit in an int;
        // disposing the reader also closes the source.
        using (BinaryReader reader = new BinaryReader(source))
        {
            original = reader.ReadBytes((int)source.Length);
        }

        // Collects the rebuilt private data; the inner writer closes it on dispose, but
        // MemoryStream.ToArray still returns the contents afterwards.
        MemoryStream privateData = new MemoryStream();
        using (BinaryWriter output = new BinaryWriter(teo))
        {
            int key = 19;

            // All fourteen markers are built the same way, with PdfNamedAction.b and the same key,
            // then ASCII-encoded; only their roles below differ.
            byte[] sectionMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] glyphsStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] lineBreakA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] lineBreakB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] glyphsEndMarkerA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] glyphsEndMarkerB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] glyphNameMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] nameTerminatorA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] nameTerminatorB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] tokenMarkerA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] tokenMarkerB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] tokenMarkerC = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] tokenMarkerD = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));

            // The bytes 128, 1 begin an ASCII segment header and are checked just before the
            // trailer at the end.
            byte[] segmentHeader = new byte[] { 128, 1 };
            // Holds one glyph entry at a time until it is either written or dropped, so a single
            // entry must fit in 65535 bytes.
            byte[] glyphBuffer = new byte[65535];

            // The private data from FontData is filtered below, and the result replaces it through
            // upz.
            byte[] privateBytes = ((FontData)font.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().upy();

            int pos = 0;
            // Each byte is echoed before the marker test, so if sectionMarker never matches, the
            // output is an exact copy of the original.
            while (pos < original.Length)
            {
                output.Write(original[pos]);

                // The first marker byte has already been written, so only the rest of the marker
                // follows, and pos then moves past it.
                if (pos != original.Length - 1 && ByteSequenceMatcher.zfs(original, pos, sectionMarker))
                {
                    output.Write(original, pos + 1, sectionMarker.Length - 1);
                    pos += sectionMarker.Length;

                    // Up to two line-break bytes after the marker are copied, e.g. a pair of two
                    // different breaks; a single break uses one pass and the second test fails.
                    for (int breaks = 0; breaks < 2; breaks++)
                    {
                        if (ByteSequenceMatcher.zfs(original, pos, lineBreakA) || ByteSequenceMatcher.zfs(original, pos, lineBreakB))
                        {
                            output.Write(original[pos]);
                            pos++;
                        }
                    }

                    using (BinaryWriter writer = new BinaryWriter(privateData))
                    {
                        int index = 0;
                        while (index < privateBytes.Length)
                        {
                            // Bytes ahead of glyphsStartMarker pass through unchanged.
                            if (!ByteSequenceMatcher.zfs(privateBytes, index, glyphsStartMarker))
                            {
                                writer.Write(privateBytes[index]);
                                index++;
                                continue;
                            }

                            // The line holding the start marker is copied up to its line break,
                            // and then up to two break bytes.
                            while (!ByteSequenceMatcher.zfs(privateBytes, index, lineBreakA) && !ByteSequenceMatcher.zfs(privateBytes, index, lineBreakB))
                            {
                                writer.Write(privateBytes[index]);
                                index++;
                            }

                            for (int breaks = 0; breaks < 2; breaks++)
                            {
                                if (ByteSequenceMatcher.zfs(privateBytes, index, lineBreakA) || ByteSequenceMatcher.zfs(privateBytes, index, lineBreakB))
                                {
                                    writer.Write(privateBytes[index]);
                                    index++;
                                }
                            }

                            while (index < privateBytes.Length)
                            {
                                StringBuilder glyphName = new StringBuilder();

                                // Either end marker copies everything from there to the end of the
                                // private data verbatim; index then equals the length, which ends
                                // both loops.
                                if (ByteSequenceMatcher.zfs(privateBytes, index, glyphsEndMarkerA) || ByteSequenceMatcher.zfs(privateBytes, index, glyphsEndMarkerB))
                                {
                                    writer.Write(privateBytes, index, privateBytes.Length - index);
                                    index = privateBytes.Length;
                                    break;
                                }

                                // Bytes that are not at glyphNameMarker are skipped and never
                                // written, so any gap between entries is dropped.
                                if (!ByteSequenceMatcher.zfs(privateBytes, index, glyphNameMarker))
                                {
                                    index++;
                                    continue;
                                }

                                int length = 0;
                                // The name, starting at the marker bytes, is buffered for output
                                // and also collected as text, one byte per char.
                                while (!ByteSequenceMatcher.zfs(privateBytes, index, nameTerminatorA) && !ByteSequenceMatcher.zfs(privateBytes, index, nameTerminatorB))
                                {
                                    glyphBuffer[length++] = privateBytes[index];
                                    glyphName.Append((char)privateBytes[index]);
                                    index++;
                                }

                                // Only containment is tested, e.g. text ending in Aacute is kept
                                // when the list holds A.
                                bool isUsed = ContainsAny(glyphName.ToString(), font.abhi());

                                // The entry body up to any token marker is buffered only for a
                                // kept glyph, but index advances either way.
                                while (!ByteSequenceMatcher.zfs(privateBytes, index, tokenMarkerA)
                                    && !ByteSequenceMatcher.zfs(privateBytes, index, tokenMarkerB)
                                    && !ByteSequenceMatcher.zfs(privateBytes, index, tokenMarkerC)
                                    && !ByteSequenceMatcher.zfs(privateBytes, index, tokenMarkerD))
                                {
                                    if (isUsed)
                                    {
                                        glyphBuffer[length++] = privateBytes[index];
                                    }
                                    index++;
                                }

                                // The three bytes at the token position are kept, and index always
                                // advances by three, whichever token marker matched.
                                if (isUsed)
                                {
                                    glyphBuffer[length++] = privateBytes[index];
                                    glyphBuffer[length++] = privateBytes[index + 1];
                                    glyphBuffer[length++] = privateBytes[index + 2];
                                }
                                index += 3;

                                for (int breaks = 0; breaks < 2; breaks++)
                                {
                                    if (ByteSequenceMatcher.zfs(privateBytes, index, lineBreakA) || ByteSequenceMatcher.zfs(privateBytes, index, lineBreakB))
                                    {
                                        if (isUsed)
                                        {
                                            glyphBuffer[length++] = privateBytes[index];
                                        }
                                        index++;
                                    }
                                }

                                // An entry that is not kept is never written, which removes it
                                // from the rebuilt private data.
                                if (isUsed)
                                {
                                    writer.Write(glyphBuffer, 0, length);
                                }
                            }
                        }
                    }

                    // The encryption below reads the rebuilt bytes back through upy after they are
                    // stored.
                    font.__n19581e27de7ced00ff1ce50b().upz(privateData.ToArray());

                    // A single cipher instance is fed the rebuilt bytes one at a time, in order.
                    EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
                    byte[] encrypted = new byte[font.__n19581e27de7ced00ff1ce50b().upy().Length];
                    for (int n = 0; n < font.__n19581e27de7ced00ff1ce50b().upy().Length; n++)
                    {
                        encrypted[n] = cipher.zbe(font.__n19581e27de7ced00ff1ce50b().upy()[n]);
                    }

                    // The PFB binary segment header is 128, type 2, then the length as four
                    // little-endian bytes; e.g. 1000 bytes gives E8 03 00 00.
                    output.Write((byte)128);
                    output.Write((byte)2);
                    output.Write((byte)encrypted.Length);
                    output.Write((byte)(encrypted.Length >> 8));
                    output.Write((byte)(encrypted.Length >> 16));
                    output.Write((byte)(encrypted.Length >> 24));
                    output.Write(encrypted);

                    // The original bytes between the section and trailerMarker are skipped because
                    // the encrypted segment replaces them; without a trailer the scan stops at the
                    // last byte.
                    while (pos != original.Length - 1 && !ByteSequenceMatcher.zfs(original, pos, trailerMarker))
                    {
                        pos++;
                    }

                    // A 128, 1 pair six bytes back marks a 2-byte header plus a 4-byte length, so
                    // pos backs up to copy that ASCII segment header with the trailer.
                    if (ByteSequenceMatcher.zfs(original, pos - 6, segmentHeader))
                    {
                        pos -= 6;
                    }

                    output.Write(original, pos, original.Length - pos);
                    // Processing ends after the first sectionMarker match, so any later match is
                    // copied as plain bytes.
                    return;
                }

                pos++;
            }
        }
    }

    /// <summary>
    /// Returns true at the first name that IndexOf finds anywhere in text, and false for an empty
    /// list.
    /// </summary>
    private bool ContainsAny(string text, StringList names)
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
