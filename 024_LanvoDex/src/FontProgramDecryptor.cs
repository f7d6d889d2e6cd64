/*
 * Produces a reduced Type 1 font program in m_FontProgStm from a FontProgramHolder and marks the
 * font as subsetted. It reads the whole first descriptor file into memory and copies it byte by
 * byte until a section marker is found. The private section is then rebuilt from the holder's
 * source data, keeping only glyph definitions whose names contain an entry of the font's character
 * set. The rebuilt bytes are stored back on the font, encrypted with EexecCipher in Eexec mode and
 * written as a binary segment. The source bytes from the trailer marker onward are then appended
 * unchanged.
 */
using System.IO;
using System.Text;

internal class FontProgramDecryptor : FontProcessorBase
{
    /// <summary>
    /// Does nothing for any source that is not a FontProgramHolder; otherwise it writes the whole
    /// output and disposes the writer, and with it m_FontProgStm, in the finally block.
    /// </summary>
    public override void Subset()
    {
        FontProgramHolder font = null;
        Stream stream = null;
        byte[] bytes = null;
        BinaryReader br = null;
        MemoryStream oStream = null;
        BinaryWriter bw = null;

        if (!(m_srcFontFile is FontProgramHolder))
        {
            return;
        }
        font = (FontProgramHolder)m_srcFontFile;
        // The check keeps the Subsetted flag from being added a second time when Subset runs again
        // on the same font.
        if (!font.GetFlags().Contains((ConfigurationFlag)FontFlagKey.Subsetted))
        {
            font.GetFlags().Add(FontFlagKey.Subsetted);
        }
        // Only the first file of the descriptor is read, and its stream is disposed together with
        // the reader right after the read.
        stream = m_srcFontFile.GetDescriptor().GetFiles()[0].GetFile().GetStream();
        br = new BinaryReader(stream);

        try
        {
            // The whole stream is read in one call, so its length must fit in an int.
            bytes = br.ReadBytes((int)stream.Length);
        }
        finally
        {
            if (br != null)
                br.Dispose();
        }
        // oStream collects the rebuilt private section; bw writes the final program straight to
        // m_FontProgStm.
        oStream = new MemoryStream();
        bw = new BinaryWriter(m_FontProgStm);
        try
        {
            byte[] sectionStart = Encoding.ASCII.GetBytes("");
            byte[] charStringsStart = Encoding.ASCII.GetBytes("");
            byte[] lineEndA = Encoding.ASCII.GetBytes("");
            byte[] lineEndB = Encoding.ASCII.GetBytes("");
            byte[] sectionEndA = Encoding.ASCII.GetBytes("");
            byte[] sectionEndB = Encoding.ASCII.GetBytes("");
            byte[] glyphStart = Encoding.ASCII.GetBytes("");
            byte[] glyphNameEndA = Encoding.ASCII.GetBytes("");
            byte[] glyphNameEndB = Encoding.ASCII.GetBytes("");
            byte[] glyphEndA = Encoding.ASCII.GetBytes("");
            byte[] glyphEndB = Encoding.ASCII.GetBytes("");
            byte[] glyphEndC = Encoding.ASCII.GetBytes("");
            byte[] glyphEndD = Encoding.ASCII.GetBytes("");
            byte[] trailerStart = Encoding.ASCII.GetBytes("");
            // Two bytes, 128 then 1, begin an ASCII segment in the PFB layout; they are used below
            // to find the header in front of the trailer.
            byte[] asciiSegmentHeader = new byte[] { 128, 1 };
            byte[] privateData = ((FontBinaryData)font.GetSourceData()).GetPrivateSection().GetBytes();
            // Sizing the buffer to the whole private data lets any single glyph definition fit in
            // it.
            byte[] glyphBuffer = new byte[privateData.Length];

            int i = 0;
            while (i < bytes.Length)
            {
                // Each byte is written before the marker test, so on a match the marker's first
                // byte is already out and only the rest is written next.
                bw.Write(bytes[i]);
                if (i != bytes.Length - 1 && ByteSequenceMatcher.Matches(bytes, i, sectionStart))
                {
                    bw.Write(bytes, i + 1, sectionStart.Length - 1);
                    i += sectionStart.Length;
                    // Up to two line-end bytes are copied after the marker, which covers a
                    // two-byte break such as CR followed by LF.
                    for (int count = 0; count < 2; count++)
                    {
                        if (ByteSequenceMatcher.Matches(bytes, i, lineEndA) || ByteSequenceMatcher.Matches(bytes, i, lineEndB))
                        {
                            bw.Write(bytes[i]);
                            i++;
                        }
                    }

                    BinaryWriter sectionWriter = new BinaryWriter(oStream);
                    try
                    {
                        int pos = 0;
                        while (pos < privateData.Length)
                        {
                            // Bytes outside the charstrings part go through the else branch
                            // unchanged; once a charstrings marker is seen, that branch handles
                            // the rest of the data.
                            if (ByteSequenceMatcher.Matches(privateData, pos, charStringsStart))
                            {
                                // The remainder of the charstrings header line is copied verbatim
                                // before glyph parsing starts.
                                while (pos < privateData.Length && !ByteSequenceMatcher.Matches(privateData, pos, lineEndA) && !ByteSequenceMatcher.Matches(privateData, pos, lineEndB))
                                {
                                    sectionWriter.Write(privateData[pos]);
                                    pos++;
                                }
                                for (int lineCount = 0; lineCount < 2; lineCount++)
                                {
                                    if (ByteSequenceMatcher.Matches(privateData, pos, lineEndA) || ByteSequenceMatcher.Matches(privateData, pos, lineEndB))
                                    {
                                        sectionWriter.Write(privateData[pos]);
                                        pos++;
                                    }
                                }
                                while (pos < privateData.Length)
                                {
                                    StringBuilder glyphName = new StringBuilder();
                                    // At a section-end marker the rest of the data is copied as is
                                    // and parsing stops; the pos++ at the bottom then moves pos
                                    // past the end, which ends the outer loop too.
                                    if (ByteSequenceMatcher.Matches(privateData, pos, sectionEndA) || ByteSequenceMatcher.Matches(privateData, pos, sectionEndB))
                                    {
                                        sectionWriter.Write(privateData, pos, privateData.Length - pos);
                                        pos += privateData.Length - pos;
                                        break;
                                    }
                                    // Bytes that neither end the section nor start a glyph are
                                    // dropped from the output.
                                    if (!ByteSequenceMatcher.Matches(privateData, pos, glyphStart))
                                    {
                                        pos++;
                                        continue;
                                    }
                                    int length = 0;
                                    // The name is always gathered into glyphBuffer, even for
                                    // glyphs that will be dropped, because length restarts at zero
                                    // for each glyph.
                                    while (pos < privateData.Length && !ByteSequenceMatcher.Matches(privateData, pos, glyphNameEndA) && !ByteSequenceMatcher.Matches(privateData, pos, glyphNameEndB))
                                    {
                                        glyphBuffer[length++] = privateData[pos];
                                        glyphName.Append((char)privateData[pos]);
                                        pos++;
                                    }
                                    bool shown = IsShownGlyph(glyphName.ToString(), font.GetCharacterSet());
                                    // The glyph body is buffered only for kept glyphs; for others
                                    // pos just advances to the end marker.
                                    while (pos < privateData.Length
                                        && !ByteSequenceMatcher.Matches(privateData, pos, glyphEndA)
                                        && !ByteSequenceMatcher.Matches(privateData, pos, glyphEndB)
                                        && !ByteSequenceMatcher.Matches(privateData, pos, glyphEndC)
                                        && !ByteSequenceMatcher.Matches(privateData, pos, glyphEndD))
                                    {
                                        if (shown)
                                            glyphBuffer[length++] = privateData[pos];
                                        pos++;
                                    }
                                    // If fewer than three bytes remain, the last glyph is left
                                    // unwritten and the glyph loop ends.
                                    if (pos + 3 > privateData.Length)
                                    {
                                        break;
                                    }
                                    // The glyph end marker is taken as three bytes long, copied
                                    // for kept glyphs and skipped in every case.
                                    if (shown)
                                    {
                                        glyphBuffer[length++] = privateData[pos];
                                        glyphBuffer[length++] = privateData[pos + 1];
                                        glyphBuffer[length++] = privateData[pos + 2];
                                    }
                                    pos += 3;
                                    for (int lineCount = 0; lineCount < 2; lineCount++)
                                    {
                                        if (ByteSequenceMatcher.Matches(privateData, pos, lineEndA) || ByteSequenceMatcher.Matches(privateData, pos, lineEndB))
                                        {
                                            if (shown)
                                                glyphBuffer[length++] = privateData[pos];
                                            pos++;
                                        }
                                    }
                                    if (shown)
                                    {
                                        // A kept glyph is written whole: its name, body, end
                                        // marker and up to two line-end bytes.
                                        sectionWriter.Write(glyphBuffer, 0, length);
                                    }
                                }
                            }
                            else
                            {
                                sectionWriter.Write(privateData[pos]);
                            }
                            pos++;
                        }
                    }
                    finally
                    {
                        if (sectionWriter != null)
                            sectionWriter.Dispose();
                    }

                    // The font's private section is replaced by the subset, and the encryption
                    // below reads from it.
                    font.GetPrivateSection().SetBytes(oStream.ToArray());
                    EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
                    byte[] encrypted = new byte[font.GetPrivateSection().GetBytes().Length];
                    // The cipher is applied byte by byte in order, since each encrypted byte
                    // depends on the state left by the previous one.
                    for (int j = 0; j < font.GetPrivateSection().GetBytes().Length; j++)
                    {
                        encrypted[j] = cipher.Encrypt(font.GetPrivateSection().GetBytes()[j]);
                    }
                    // The binary segment header is 128, 2 followed by the length in four
                    // little-endian bytes; a length of 300 gives 44, 1, 0, 0.
                    bw.Write((byte)128);
                    bw.Write((byte)2);
                    bw.Write((byte)encrypted.Length);
                    bw.Write((byte)(encrypted.Length >> 8));
                    bw.Write((byte)(encrypted.Length >> 16));
                    bw.Write((byte)(encrypted.Length >> 24));
                    bw.Write(encrypted);

                    // The encrypted section of the source is skipped up to the trailer marker or
                    // the last byte.
                    while (i != bytes.Length - 1 && !ByteSequenceMatcher.Matches(bytes, i, trailerStart))
                    {
                        i++;
                    }
                    // A segment header plus its four length bytes span six bytes, so stepping back
                    // six copies the source's ASCII segment header along with the trailer.
                    if (i >= 6 && ByteSequenceMatcher.Matches(bytes, i - 6, asciiSegmentHeader))
                    {
                        i -= 6;
                    }
                    bw.Write(bytes, i, bytes.Length - i);
                    // Only the first section marker is handled; everything after it comes from the
                    // trailer copy.
                    return;
                }
                i++;
            }
        }
        finally
        {
            if (bw != null)
                bw.Dispose();
        }
    }

    /// <summary>
    /// Matches by substring, so a set entry "a" keeps both "a" and "aacute"; an empty set keeps no
    /// glyph.
    /// </summary>
    private bool IsShownGlyph(string gname, CharacterSet chset)
    {
        foreach (string item in chset)
        {
            if (gname.IndexOf(item) == -1)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    public FontProgramDecryptor() :
        base()
    {

    }
}
