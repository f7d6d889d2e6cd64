/*
 * Rewrites an embedded font program into abln so that it keeps only the glyph entries whose names
 * match the font's name list. Source bytes are copied until sectionStartMarker is found. Then a
 * separate byte array (adhm) is filtered glyph by glyph and stored back through adhn. The result
 * is encrypted with a Type1Encryptor in Eexec mode and written as a segment. Finally the source's
 * own section is skipped up to trailerMarker and the tail is copied. AppendByte buffers one glyph
 * entry, and ContainsAnyName decides whether that entry is kept.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontWriter : FontWriterBase
{
    /// <summary>
    /// Passed with every marker string to PdfNamedAction.b; all fourteen markers use this same
    /// value.
    /// </summary>
    private const int StringKey = 9;

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Only a FontProgram is processed; for any other value of ablm the method returns before
        // writing anything to abln.
        FontProgram font = ((object)ablm) as FontProgram;
        if (font == null)
        {
            return;
        }
        // The adki check stops FontKeyword.sgc from being added twice when the method runs again.
        if (!font.__n6b51d431df5d7f141cbececc().adki(FontKeyword.sgc))
        {
            font.__n6b51d431df5d7f141cbececc().Add(FontKeyword.sgc);
        }

        // The whole source stream is read in one call; disposing the BinaryReader also closes
        // fontStream, so it is read only here.
        Stream fontStream = ablm.__n5f9c4ab08cac7457e9111a30().tyx()[0].ablf().__nd4735e3a265e16eee03f5971();
        byte[] data;
        using (BinaryReader reader = new BinaryReader(fontStream))
        {
            data = reader.ReadBytes((int)fontStream.Length);
        }

        // Collects the filtered section, which is later turned into an array with ToArray and
        // stored back into the font.
        MemoryStream privateStream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(abln))
        {
            byte[] sectionStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] subsetStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] lineBreak = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] otherLineBreak = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] subsetEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] otherSubsetEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphStartMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] nameEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] otherNameEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndMarker3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndMarker4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            // Looked for six bytes before the trailer (two header bytes plus four length bytes),
            // so the copied tail can begin at a segment header.
            byte[] segmentHeader = new byte[] { 128, 1 };
            // Scratch space for one glyph entry; AppendByte doubles it when full, so a longer
            // entry still fits.
            byte[] glyphBuffer = new byte[65535];
            byte[] privateData = ((Type1Font)(object)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adhm();

            // Each byte is written before the match test, so a marker's first byte is already
            // copied when the match is found.
            for (int position = 0; position < data.Length; position++)
            {
                writer.Write(data[position]);
                if (position == data.Length - 1 || !ByteSequence.aipk(data, position, sectionStartMarker))
                {
                    continue;
                }

                // Writes the rest of the marker and moves past it; e.g. a 5-byte marker found at
                // 100 writes bytes 101 to 104 and leaves position at 105.
                writer.Write(data, position + 1, sectionStartMarker.Length - 1);
                position += sectionStartMarker.Length;
                // Each pass copies one byte if either line-break marker starts there, so at most
                // two break bytes are consumed.
                for (int count = 0; count < 2; count++)
                {
                    if (position < data.Length && (ByteSequence.aipk(data, position, lineBreak) || ByteSequence.aipk(data, position, otherLineBreak)))
                    {
                        writer.Write(data[position]);
                        position++;
                    }
                }

                using (BinaryWriter privateWriter = new BinaryWriter(privateStream))
                {
                    // Bytes before subsetStartMarker pass through unchanged; once the marker is
                    // found, the rest of privateData goes through the glyph filter.
                    for (int index = 0; index < privateData.Length; index++)
                    {
                        if (!ByteSequence.aipk(privateData, index, subsetStartMarker))
                        {
                            privateWriter.Write(privateData[index]);
                            continue;
                        }

                        // The marker line itself is kept up to its line break, then up to two
                        // break bytes follow it.
                        while (index < privateData.Length && !ByteSequence.aipk(privateData, index, lineBreak) && !ByteSequence.aipk(privateData, index, otherLineBreak))
                        {
                            privateWriter.Write(privateData[index]);
                            index++;
                        }
                        for (int count = 0; count < 2; count++)
                        {
                            if (index < privateData.Length && (ByteSequence.aipk(privateData, index, lineBreak) || ByteSequence.aipk(privateData, index, otherLineBreak)))
                            {
                                privateWriter.Write(privateData[index]);
                                index++;
                            }
                        }

                        // Bytes between entries that do not start glyphStartMarker are dropped
                        // rather than copied.
                        while (index < privateData.Length)
                        {
                            // At either end marker, everything from there to the end is copied as
                            // it stands and the scan stops.
                            if (ByteSequence.aipk(privateData, index, subsetEndMarker) || ByteSequence.aipk(privateData, index, otherSubsetEndMarker))
                            {
                                privateWriter.Write(privateData, index, privateData.Length - index);
                                index += privateData.Length - index;
                                break;
                            }
                            if (!ByteSequence.aipk(privateData, index, glyphStartMarker))
                            {
                                index++;
                                continue;
                            }

                            // length restarts at zero for each entry. The name bytes also open
                            // glyphBuffer, so a kept entry is written in full.
                            StringBuilder glyphName = new StringBuilder();
                            int length = 0;
                            while (index < privateData.Length && !ByteSequence.aipk(privateData, index, nameEndMarker) && !ByteSequence.aipk(privateData, index, otherNameEndMarker))
                            {
                                AppendByte(ref glyphBuffer, ref length, privateData[index]);
                                glyphName.Append((char)privateData[index]);
                                index++;
                            }

                            // An entry is kept when any name from font.alfz() occurs anywhere in
                            // the collected text, which also contains the start marker bytes.
                            bool used = ContainsAnyName(glyphName.ToString(), font.alfz());
                            // Body bytes are always skipped but buffered only for kept entries, so
                            // dropped entries leave nothing in the output.
                            while (index < privateData.Length
                                && !ByteSequence.aipk(privateData, index, glyphEndMarker1)
                                && !ByteSequence.aipk(privateData, index, glyphEndMarker2)
                                && !ByteSequence.aipk(privateData, index, glyphEndMarker3)
                                && !ByteSequence.aipk(privateData, index, glyphEndMarker4))
                            {
                                if (used)
                                {
                                    AppendByte(ref glyphBuffer, ref length, privateData[index]);
                                }
                                index++;
                            }

                            if (used)
                            {
                                // Takes the three bytes at the end marker, bounded by the array
                                // end; index still moves by three either way.
                                for (int offset = 0; offset < 3 && index + offset < privateData.Length; offset++)
                                {
                                    AppendByte(ref glyphBuffer, ref length, privateData[index + offset]);
                                }
                            }
                            index += 3;

                            for (int count = 0; count < 2; count++)
                            {
                                if (index < privateData.Length && (ByteSequence.aipk(privateData, index, lineBreak) || ByteSequence.aipk(privateData, index, otherLineBreak)))
                                {
                                    if (used)
                                    {
                                        AppendByte(ref glyphBuffer, ref length, privateData[index]);
                                    }
                                    index++;
                                }
                            }

                            // A kept entry is written in one piece from glyphBuffer, from 0 up to
                            // length.
                            if (used)
                            {
                                privateWriter.Write(glyphBuffer, 0, length);
                            }
                        }
                    }
                }

                // The filtered bytes replace the stored data before encryption, so the encrypted
                // segment holds only the subset.
                font.__n98a3ab7c340e8a033e7b37b6().adhn(privateStream.ToArray());
                // A single encryptor instance receives every byte in order, from first to last.
                Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().adhm().Length];
                for (int index = 0; index < font.__n98a3ab7c340e8a033e7b37b6().adhm().Length; index++)
                {
                    encrypted[index] = encryptor.aikw(font.__n98a3ab7c340e8a033e7b37b6().adhm()[index]);
                }

                // The segment header is 128, 2 followed by the length in little-endian order; e.g.
                // 1000 bytes gives 232, 3, 0, 0.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Skips the source's original section; if trailerMarker is never found, the scan
                // stops at the last byte.
                while (position < data.Length - 1 && !ByteSequence.aipk(data, position, trailerMarker))
                {
                    position++;
                }
                if (position > data.Length)
                {
                    position = data.Length;
                }
                // Steps back over a preceding 128, 1 header and its four length bytes so that they
                // are copied with the tail.
                if (position >= 6 && ByteSequence.aipk(data, position - 6, segmentHeader))
                {
                    position -= 6;
                }
                // Copies the tail and returns, so only the first sectionStartMarker in data is
                // rewritten.
                writer.Write(data, position, data.Length - position);
                return;
            }
        }
    }

    /// <summary>
    /// Writes value at length and then increments length; the buffer grows by doubling when it is
    /// full, so repeated appends stay cheap.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value)
    {
        if (length >= buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }

    /// <summary>
    /// IndexOf(string) compares in a culture-sensitive way; an empty name matches any text, and an
    /// empty sequence gives false.
    /// </summary>
    private bool ContainsAnyName(string text, StringSequence names)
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
