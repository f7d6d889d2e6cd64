/*
 * Rewrites an embedded font file so that its private section keeps only the entries whose names
 * contain one of the font host's keywords. The section is then re-encrypted and the result is
 * written to OutputStream. Write reads the whole font file and copies it byte by byte up to the
 * first buf1 match. It then rebuilds the host's decrypted private bytes into a memory stream and
 * drops unneeded entries. The rebuilt bytes replace the host buffer, are encrypted with an
 * Eexec-mode Type1Cipher and are written behind a six-byte segment header, after which the
 * original file is copied again from its trailer on.
 */
using System.IO;
using System.Text;

using LanvoDex.Actions;

internal class EmbeddedFontWriter : FontWriterBase
{
    public override void Write()
    {
        // Only PdfFontHost fonts are rewritten; for any other font nothing is written to
        // OutputStream.
        if (!(Font is PdfFontHost))
            return;

        PdfFontHost host = (PdfFontHost)Font;
        // Marks the font as subset, adding the keyword only when it is absent so that repeated
        // calls leave a single entry.
        if (!host.GetKeywords().Contains(FontKeyword.Subset))
            host.GetKeywords().Add(FontKeyword.Subset);

        // Get font file binary stream
        Stream ffs = Font.GetFontFile().GetItems()[0].GetStream().GetInputStream();

        byte[] fileBytes;
        using (BinaryReader reader = new BinaryReader(ffs))
        {
            // Reads the entire stream at once; Length needs a seekable stream, and disposing the
            // reader also closes ffs.
            fileBytes = reader.ReadBytes((int)ffs.Length);
        }

        MemoryStream reencodedMs = new MemoryStream();
        // Disposing this writer also closes OutputStream, so Write must be the last code to use
        // that stream.
        using (BinaryWriter bw = new BinaryWriter(OutputStream))
        {
            // All fourteen markers come from the same call and key, and only their use below tells
            // them apart. buf1 marks where the rewritten section begins and buf3 and buf4 are
            // line-break bytes. buf2 opens the entry list and buf5 and buf6 end it. buf7 starts an
            // entry, buf8 and buf9 end its name, buf10 to buf13 end its body, and buf14 locates
            // the trailer.
            int key = 6;
            byte[] buf1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf5 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf6 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf7 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf8 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf9 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf10 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf11 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf12 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf13 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf14 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
            byte[] buf15 = new byte[] { 0x80, 0x01 };

            // decrypted private section of the font
            byte[] privateBytes = ((EncryptedFontData)host.GetEncryptedData()).GetBuffer().GetBytes();

            for (int i = 0; i < fileBytes.Length; i++)
            {
                // write font file chars until the marker is found
                bw.Write(fileBytes[i]);
                // The byte at i is already written; when buf1 starts there and i is not the last
                // byte, the rest of buf1 follows. If buf1 never occurs, the loop copies the whole
                // file unchanged.
                if (i == fileBytes.Length - 1 || !ByteSequenceMatcher.Matches(fileBytes, i, buf1))
                    continue;

                bw.Write(fileBytes, i + 1, buf1.Length - 1);
                // After this step i points at the first byte past buf1. Example: a six-byte buf1
                // found at i = 100 writes bytes 100 to 105 and leaves i at 106.
                i += buf1.Length;

                // copy the line break after the marker
                for (int n = 0; n < 2; n++)
                {
                    // At most two bytes matching buf3 or buf4 are copied, so the line ending after
                    // buf1 stays in the plain part of the output.
                    if (i < fileBytes.Length && (ByteSequenceMatcher.Matches(fileBytes, i, buf3) || ByteSequenceMatcher.Matches(fileBytes, i, buf4)))
                    {
                        bw.Write(fileBytes[i]);
                        i++;
                    }
                }

                // Disposing sectionWriter closes reencodedMs, but MemoryStream.ToArray still
                // returns its content after closing, which the buffer update below relies on.
                using (BinaryWriter sectionWriter = new BinaryWriter(reencodedMs))
                {
                    for (int j = 0; j < privateBytes.Length; j++)
                    {
                        // Bytes before the first buf2 match are copied unchanged.
                        if (!ByteSequenceMatcher.Matches(privateBytes, j, buf2))
                        {
                            sectionWriter.Write(privateBytes[j]);
                            continue;
                        }

                        // copy the rest of the line
                        while (j < privateBytes.Length && !ByteSequenceMatcher.Matches(privateBytes, j, buf3) && !ByteSequenceMatcher.Matches(privateBytes, j, buf4))
                        {
                            sectionWriter.Write(privateBytes[j]);
                            j++;
                        }

                        for (int n = 0; n < 2; n++)
                        {
                            if (j < privateBytes.Length && (ByteSequenceMatcher.Matches(privateBytes, j, buf3) || ByteSequenceMatcher.Matches(privateBytes, j, buf4)))
                            {
                                sectionWriter.Write(privateBytes[j]);
                                j++;
                            }
                        }

                        // Once buf2 has matched, this loop consumes the rest of privateBytes, so
                        // the enclosing for loop ends right after it.
                        while (j < privateBytes.Length)
                        {
                            StringBuilder name = new StringBuilder();

                            // end of the entries: copy the remainder as it is
                            if (ByteSequenceMatcher.Matches(privateBytes, j, buf5) || ByteSequenceMatcher.Matches(privateBytes, j, buf6))
                            {
                                sectionWriter.Write(privateBytes, j, privateBytes.Length - j);
                                j += privateBytes.Length - j;
                                break;
                            }

                            // Bytes between entries that do not start buf7 are skipped and never
                            // reach the output.
                            if (!ByteSequenceMatcher.Matches(privateBytes, j, buf7))
                            {
                                j++;
                                continue;
                            }

                            // read the entry name
                            MemoryStream entry = new MemoryStream();
                            // The name begins with the buf7 bytes themselves and runs up to the
                            // first buf8 or buf9 match.
                            while (j < privateBytes.Length && !ByteSequenceMatcher.Matches(privateBytes, j, buf8) && !ByteSequenceMatcher.Matches(privateBytes, j, buf9))
                            {
                                entry.WriteByte(privateBytes[j]);
                                name.Append((char)privateBytes[j]);
                                j++;
                            }

                            // A name is kept when any keyword occurs anywhere inside it, so a
                            // keyword that is a substring of a longer name keeps that entry too.
                            bool keep = ContainsAny(name.ToString(), host.GetKeywordList());

                            // entry body, kept only for used names
                            while (j < privateBytes.Length
                                && !ByteSequenceMatcher.Matches(privateBytes, j, buf10)
                                && !ByteSequenceMatcher.Matches(privateBytes, j, buf11)
                                && !ByteSequenceMatcher.Matches(privateBytes, j, buf12)
                                && !ByteSequenceMatcher.Matches(privateBytes, j, buf13))
                            {
                                if (keep)
                                    entry.WriteByte(privateBytes[j]);
                                j++;
                            }

                            if (keep)
                            {
                                // The three bytes at the end of the body stay with the entry,
                                // clipped at the end of the buffer; j moves past them whether or
                                // not the entry is kept.
                                for (int k = 0; k < 3 && j + k < privateBytes.Length; k++)
                                    entry.WriteByte(privateBytes[j + k]);
                            }
                            j += 3;

                            for (int n = 0; n < 2; n++)
                            {
                                if (j < privateBytes.Length && (ByteSequenceMatcher.Matches(privateBytes, j, buf3) || ByteSequenceMatcher.Matches(privateBytes, j, buf4)))
                                {
                                    if (keep)
                                        entry.WriteByte(privateBytes[j]);
                                    j++;
                                }
                            }

                            // Dropped entries leave no bytes behind, so the rebuilt section is
                            // shorter than privateBytes whenever some name matches no keyword.
                            if (keep)
                                sectionWriter.Write(entry.ToArray());
                        }
                    }
                }

                // update data cache
                host.GetBuffer().SetBytes(reencodedMs.ToArray());

                // Encrypt font file stream
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                // One cipher instance encrypts the whole buffer in order, byte by byte, so the
                // output is exactly as long as the rebuilt section.
                byte[] encrypted = new byte[host.GetBuffer().GetBytes().Length];
                for (int content = 0; content < host.GetBuffer().GetBytes().Length; ++content)
                {
                    encrypted[content] = cipher.Encrypt(host.GetBuffer().GetBytes()[content]);
                }

                // binary segment header followed by the encrypted data
                bw.Write((byte)128);
                // The length follows as four bytes, least significant first. Example: a length of
                // 74565 (0x012345) is written as 0x45, 0x23, 0x01, 0x00.
                bw.Write((byte)2);
                bw.Write((byte)encrypted.Length);
                bw.Write((byte)(encrypted.Length >> 8));
                bw.Write((byte)(encrypted.Length >> 16));
                bw.Write((byte)(encrypted.Length >> 24));
                bw.Write(encrypted);

                // skip to the trailer of the original font file
                while (i < fileBytes.Length - 1 && !ByteSequenceMatcher.Matches(fileBytes, i, buf14))
                    i++;

                // When buf15 sits six bytes before the buf14 match, the copy starts there, so
                // those six bytes are also taken from the original file.
                if (i >= 6 && ByteSequenceMatcher.Matches(fileBytes, i - 6, buf15))
                    i -= 6;

                bw.Write(fileBytes, i, fileBytes.Length - i);
                // Only the first buf1 occurrence is processed; the rest of the original file is
                // copied from i on and Write ends.
                return;
            }
        }
    }

    /// <summary>
    /// Returns true at the first keyword found as a substring of text, and false for an empty list
    /// or when nothing matches.
    /// </summary>
    private bool ContainsAny(string text, KeywordList keywords)
    {
        foreach (string item in keywords)
        {
            if (text.IndexOf(item) != -1)
                return true;
        }

        return false;
    }

    public EmbeddedFontWriter()
    {
    }
}
