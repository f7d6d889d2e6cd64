/*
 * Rewrites an embedded font so that the output keeps the source font file but replaces its private
 * section with a filtered, re-encrypted copy. The method copies the source stream to adjz until
 * the first sectionStart token. It then rebuilds the private data from the font program held on
 * the resource. That rebuild keeps the text up to the headerToken line, each entry whose name
 * contains a keyword from aoiv, and everything from a tail token on. The result is stored back on
 * the resource, encrypted, written as a type 2 segment, and the source resumes at trailerToken.
 * ContainsKeyword makes the keep decision for each entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class Type1FontWriter : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        int iD = 15;
        // Only EmbeddedFontResource inputs are rewritten; any other resource returns at once and
        // leaves adjz untouched.
        if (!((object)adjy is EmbeddedFontResource))
        {
            return;
        }
        EmbeddedFontResource font = (EmbeddedFontResource)(object)adjy;
        // The membership check keeps tfw from being added twice when the method runs again on the
        // same resource.
        if (!font.__n6b51d431df5d7f141cbececc().afsj(FontFileMarker.tfw))
        {
            font.__n6b51d431df5d7f141cbececc().Add(FontFileMarker.tfw);
        }
        // The whole source stream is read into memory, and the cast to int limits its length to
        // int.MaxValue. Disposing the reader also closes the stream.
        Stream stream = adjy.__n5f9c4ab08cac7457e9111a30().vdr()[0].adjr().__nd4735e3a265e16eee03f5971();
        byte[] source;
        using (BinaryReader reader = new BinaryReader(stream))
        {
            source = reader.ReadBytes((int)stream.Length);
        }
        // privateData is closed together with privateWriter, but MemoryStream.ToArray still works
        // on a closed stream, which the later afpo call relies on.
        MemoryStream privateData = new MemoryStream();
        // Disposing output also closes adjz.
        using (BinaryWriter output = new BinaryWriter(adjz))
        {
            byte[] sectionStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] headerToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] lineEnd1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] lineEnd2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] tailToken1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] tailToken2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] entryStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] nameEnd1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] nameEnd2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] entryEnd1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] entryEnd2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] entryEnd3 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] entryEnd4 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            byte[] trailerToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", iD));
            // Two-byte prefix used at the end to find a six-byte segment header sitting just
            // before the trailer.
            byte[] segmentHeader = new byte[] { 128, 1 };
            MemoryStream buffer = new MemoryStream();
            int position = 0;
            byte[] fontProgram = ((FontProgramWrapper)(object)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().afpn();
            // Each source byte is written before testing whether sectionStart begins there. On a
            // match, only the remaining sectionStart.Length - 1 bytes still need copying. The
            // final byte is never treated as the start of a match.
            while (position < source.Length)
            {
                output.Write(source[position]);
                if (position == source.Length - 1 || !ByteSequenceMatcher.alie(source, position, sectionStart))
                {
                    position++;
                    continue;
                }
                output.Write(source, position + 1, sectionStart.Length - 1);
                position += sectionStart.Length;
                // Up to two following bytes that start lineEnd1 or lineEnd2 are copied, one byte
                // per test.
                for (int lineCount = 0; lineCount < 2; lineCount++)
                {
                    if (ByteSequenceMatcher.alie(source, position, lineEnd1) || ByteSequenceMatcher.alie(source, position, lineEnd2))
                    {
                        output.Write(source[position]);
                        position++;
                    }
                }
                using (BinaryWriter privateWriter = new BinaryWriter(privateData))
                {
                    int index = 0;
                    while (index < fontProgram.Length)
                    {
                        // Bytes before headerToken pass through unchanged; if headerToken never
                        // occurs, the whole program is copied and no filtering happens.
                        if (!ByteSequenceMatcher.alie(fontProgram, index, headerToken))
                        {
                            privateWriter.Write(fontProgram[index]);
                            index++;
                            continue;
                        }
                        // The headerToken line is kept up to its line end, followed by up to two
                        // line-end bytes.
                        while (index < fontProgram.Length && !ByteSequenceMatcher.alie(fontProgram, index, lineEnd1) && !ByteSequenceMatcher.alie(fontProgram, index, lineEnd2))
                        {
                            privateWriter.Write(fontProgram[index]);
                            index++;
                        }
                        for (int lineCount = 0; lineCount < 2; lineCount++)
                        {
                            if (ByteSequenceMatcher.alie(fontProgram, index, lineEnd1) || ByteSequenceMatcher.alie(fontProgram, index, lineEnd2))
                            {
                                privateWriter.Write(fontProgram[index]);
                                index++;
                            }
                        }
                        while (index < fontProgram.Length)
                        {
                            StringBuilder glyphName = new StringBuilder();
                            // Once a tail token is reached, the rest of the program is copied
                            // unchanged and filtering ends.
                            if (ByteSequenceMatcher.alie(fontProgram, index, tailToken1) || ByteSequenceMatcher.alie(fontProgram, index, tailToken2))
                            {
                                privateWriter.Write(fontProgram, index, fontProgram.Length - index);
                                index += fontProgram.Length - index;
                                break;
                            }
                            // Bytes between entries that do not begin entryStart are skipped and
                            // never written.
                            if (!ByteSequenceMatcher.alie(fontProgram, index, entryStart))
                            {
                                index++;
                                continue;
                            }
                            // buffer is reused for every entry, and clearing it keeps a dropped
                            // entry's bytes out of the next one.
                            buffer.SetLength(0);
                            while (index < fontProgram.Length && !ByteSequenceMatcher.alie(fontProgram, index, nameEnd1) && !ByteSequenceMatcher.alie(fontProgram, index, nameEnd2))
                            {
                                buffer.WriteByte(fontProgram[index]);
                                glyphName.Append((char)fontProgram[index]);
                                index++;
                            }
                            // The name runs from entryStart up to nameEnd1 or nameEnd2, so the
                            // tested text includes the entryStart bytes themselves.
                            bool keep = ContainsKeyword(glyphName.ToString(), font.aoiv());
                            // The entry body up to the first entry end token is buffered only for
                            // kept entries.
                            while (index < fontProgram.Length
                                && !ByteSequenceMatcher.alie(fontProgram, index, entryEnd1)
                                && !ByteSequenceMatcher.alie(fontProgram, index, entryEnd2)
                                && !ByteSequenceMatcher.alie(fontProgram, index, entryEnd3)
                                && !ByteSequenceMatcher.alie(fontProgram, index, entryEnd4))
                            {
                                if (keep)
                                {
                                    buffer.WriteByte(fontProgram[index]);
                                }
                                index++;
                            }
                            if (keep)
                            {
                                // Three bytes starting at the end token are kept as its
                                // terminator, and the bound check stops the copy at the array end.
                                // index still advances by three and may pass the end, and the loop
                                // condition then stops the scan.
                                for (int j = 0; j < 3 && index + j < fontProgram.Length; j++)
                                {
                                    buffer.WriteByte(fontProgram[index + j]);
                                }
                            }
                            index += 3;
                            for (int lineCount = 0; lineCount < 2; lineCount++)
                            {
                                if (index < fontProgram.Length && (ByteSequenceMatcher.alie(fontProgram, index, lineEnd1) || ByteSequenceMatcher.alie(fontProgram, index, lineEnd2)))
                                {
                                    if (keep)
                                    {
                                        buffer.WriteByte(fontProgram[index]);
                                    }
                                    index++;
                                }
                            }
                            if (keep)
                            {
                                // GetBuffer with buffer.Length writes only this entry's bytes
                                // without copying the buffer.
                                privateWriter.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                            }
                        }
                        // After the first headerToken section is filtered, scanning of the program
                        // stops.
                        break;
                    }
                }
                // The filtered bytes replace the resource's stored program, and the encrypted copy
                // is built from that stored value.
                font.__n98a3ab7c340e8a033e7b37b6().afpo(privateData.ToArray());
                // A single encryptor instance is fed the bytes in order.
                Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().afpn().Length];
                for (int k = 0; k < font.__n98a3ab7c340e8a033e7b37b6().afpn().Length; k++)
                {
                    encrypted[k] = encryptor.aldq(font.__n98a3ab7c340e8a033e7b37b6().afpn()[k]);
                }
                // The segment header is byte 128, type 2, then the length as four little-endian
                // bytes. For example, 300 encrypted bytes give 44, 1, 0, 0.
                output.Write((byte)128);
                output.Write((byte)2);
                output.Write((byte)encrypted.Length);
                output.Write((byte)(encrypted.Length >> 8));
                output.Write((byte)(encrypted.Length >> 16));
                output.Write((byte)(encrypted.Length >> 24));
                output.Write(encrypted);
                // The old section is skipped up to trailerToken. Stopping at source.Length - 1
                // leaves at least the last byte to copy when no trailer is found.
                while (position < source.Length - 1 && !ByteSequenceMatcher.alie(source, position, trailerToken))
                {
                    position++;
                }
                if (position > source.Length)
                {
                    position = source.Length;
                }
                // If the six bytes before the trailer start with 128, 1, those bytes are the two
                // marker bytes plus four length bytes of its header. Stepping back six copies that
                // header with the trailer.
                if (position >= 6 && ByteSequenceMatcher.alie(source, position - 6, segmentHeader))
                {
                    position -= 6;
                }
                // Returning inside the loop means only the first sectionStart is processed; a
                // source without it is copied verbatim.
                output.Write(source, position, source.Length - position);
                return;
            }
        }
    }

    /// <summary>
    /// Substring test: a keyword such as A keeps any name containing A anywhere. IndexOf(string)
    /// uses the current culture's comparison rules.
    /// </summary>
    private bool ContainsKeyword(string glyphName, KeywordSet keywords)
    {
        IEnumerator enumerator = keywords.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                string current = (string)enumerator.Current;
                if (glyphName.IndexOf(current) != -1)
                {
                    return true;
                }
            }
            return false;
        }
        finally
        {
            // As with foreach, the enumerator is disposed when it supports IDisposable, including
            // when the method returns early.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
