/*
 * Rewrites a font stream. The source bytes are copied unchanged up to a marker. The collection's
 * encoded section is then filtered so that only entries whose names contain one of the
 * collection's keywords survive. The filtered bytes are stored back on the collection, encrypted
 * byte by byte with an eexec-mode cipher, and written as one length-prefixed block. The source
 * then resumes at a trailer marker and is copied to its end. All parsing is done by
 * ByteSequenceMatcher.aims tests against marker byte arrays, so the order of these tests decides
 * where entries begin and end.
 */
using System.IO;
using System.Text;

internal class EncryptedStreamWriter : StreamWriterBase
{
    /// <summary>
    /// Acts only when abje is a ContentCollection; any other object leaves abjf untouched. Input
    /// comes from the first element of abje's txe() list and output goes to abjf.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        if (!(abje is ContentCollection))
        {
            return;
        }
        ContentCollection collection = (ContentCollection)abje;
        // The name is added only when absent, so running this twice never adds PdfNames.sej twice.
        if (!collection.__n6b51d431df5d7f141cbececc().adib(PdfNames.sej))
        {
            collection.__n6b51d431df5d7f141cbececc().Add(PdfNames.sej);
        }

        Stream source = abje.__n5f9c4ab08cac7457e9111a30().txe()[0].abix().__nd4735e3a265e16eee03f5971();
        byte[] data;
        using (BinaryReader reader = new BinaryReader(source))
        {
            data = reader.ReadBytes((int)source.Length);
        }

        // Collects the filtered section, which later replaces the collection's encoded bytes.
        MemoryStream section = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(abjf))
        {
            // Each marker array is built by the same call with this key index. They are only
            // compared against data and encoded, never written on their own.
            int keyIndex = 6;
            byte[] segmentStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] sectionStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] separatorA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] separatorB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] sectionEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] sectionEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] nameEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] nameEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEndC = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEndD = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] trailerStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] binaryHeader = new byte[] { 128, 1 };
            // Buffers one entry so it can be dropped whole if its name fails the keyword test; a
            // single entry can hold at most 65535 bytes.
            byte[] entry = new byte[65535];
            byte[] encoded = ((StreamDataSource)collection.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adff();

            int position = 0;
            // Echoes source bytes one at a time. The last byte is never tested as a marker start,
            // so it is only echoed.
            while (position < data.Length)
            {
                writer.Write(data[position]);
                if (position == data.Length - 1 || !ByteSequenceMatcher.aims(data, position, segmentStart))
                {
                    position++;
                    continue;
                }

                // The marker's first byte was already written above, so only its remaining bytes
                // follow, keeping the output identical to the input so far.
                writer.Write(data, position + 1, segmentStart.Length - 1);
                position += segmentStart.Length;
                // Carries over zero, one or two separator bytes, testing each position separately.
                for (int count = 0; count < 2; count++)
                {
                    if (ByteSequenceMatcher.aims(data, position, separatorA) || ByteSequenceMatcher.aims(data, position, separatorB))
                    {
                        writer.Write(data[position]);
                        position++;
                    }
                }

                using (BinaryWriter sectionWriter = new BinaryWriter(section))
                {
                    int index = 0;
                    while (index < encoded.Length)
                    {
                        // Bytes before sectionStart fall to the else branch and are copied
                        // unchanged.
                        if (ByteSequenceMatcher.aims(encoded, index, sectionStart))
                        {
                            // Copies the section header, starting with sectionStart itself, up to
                            // the first separator.
                            while (!ByteSequenceMatcher.aims(encoded, index, separatorA) && !ByteSequenceMatcher.aims(encoded, index, separatorB))
                            {
                                sectionWriter.Write(encoded[index]);
                                index++;
                            }
                            for (int count = 0; count < 2; count++)
                            {
                                if (ByteSequenceMatcher.aims(encoded, index, separatorA) || ByteSequenceMatcher.aims(encoded, index, separatorB))
                                {
                                    sectionWriter.Write(encoded[index]);
                                    index++;
                                }
                            }

                            // Each pass does one of three things: ends the section, skips a byte
                            // that starts no entry, or handles one whole entry.
                            while (index < encoded.Length)
                            {
                                StringBuilder name = new StringBuilder();
                                // On an end marker, all remaining bytes including the marker are
                                // copied and index reaches encoded.Length, so the outer loop also
                                // stops after its increment.
                                if (ByteSequenceMatcher.aims(encoded, index, sectionEndA) || ByteSequenceMatcher.aims(encoded, index, sectionEndB))
                                {
                                    sectionWriter.Write(encoded, index, encoded.Length - index);
                                    index += encoded.Length - index;
                                    break;
                                }
                                if (!ByteSequenceMatcher.aims(encoded, index, entryStart))
                                {
                                    index++;
                                    continue;
                                }

                                int length = 0;
                                // The name is built one char per byte, so keyword matching
                                // compares byte values as characters.
                                while (!ByteSequenceMatcher.aims(encoded, index, nameEndA) && !ByteSequenceMatcher.aims(encoded, index, nameEndB))
                                {
                                    entry[length++] = encoded[index];
                                    name.Append((char)encoded[index]);
                                    index++;
                                }
                                // For example, the name "/abc" with keyword "ab" gives keep =
                                // true.
                                bool keep = ContainsAnyKeyword(name.ToString(), collection.aldh());

                                // A dropped entry is still walked byte by byte so that index lands
                                // on its end marker.
                                while (!ByteSequenceMatcher.aims(encoded, index, entryEndA)
                                    && !ByteSequenceMatcher.aims(encoded, index, entryEndB)
                                    && !ByteSequenceMatcher.aims(encoded, index, entryEndC)
                                    && !ByteSequenceMatcher.aims(encoded, index, entryEndD))
                                {
                                    if (keep)
                                    {
                                        entry[length++] = encoded[index];
                                    }
                                    index++;
                                }
                                // Three bytes, starting where the end marker matched, go with a
                                // kept entry; index skips them either way.
                                if (keep)
                                {
                                    entry[length++] = encoded[index];
                                    entry[length++] = encoded[index + 1];
                                    entry[length++] = encoded[index + 2];
                                }
                                index += 3;

                                for (int count = 0; count < 2; count++)
                                {
                                    if (ByteSequenceMatcher.aims(encoded, index, separatorA) || ByteSequenceMatcher.aims(encoded, index, separatorB))
                                    {
                                        if (keep)
                                        {
                                            entry[length++] = encoded[index];
                                        }
                                        index++;
                                    }
                                }
                                // A dropped entry leaves no bytes in section.
                                if (keep)
                                {
                                    sectionWriter.Write(entry, 0, length);
                                }
                            }
                        }
                        else
                        {
                            sectionWriter.Write(encoded[index]);
                        }
                        index++;
                    }
                }

                // After this the collection holds the filtered, unencrypted bytes, and adff()
                // reads them back for encryption.
                collection.__n98a3ab7c340e8a033e7b37b6().adfg(section.ToArray());
                // A fresh cipher per call; bytes are fed in order from index 0.
                EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
                byte[] encrypted = new byte[collection.__n98a3ab7c340e8a033e7b37b6().adff().Length];
                for (int i = 0; i < collection.__n98a3ab7c340e8a033e7b37b6().adff().Length; i++)
                {
                    encrypted[i] = cipher.aiie(collection.__n98a3ab7c340e8a033e7b37b6().adff()[i]);
                }

                // Block header: bytes 128 and 2, then the length in four bytes, lowest first. For
                // example, 300 encrypted bytes give 44, 1, 0, 0.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Skips the source's own section bytes without writing them, stopping at
                // trailerStart or at the last byte.
                while (position != data.Length - 1 && !ByteSequenceMatcher.aims(data, position, trailerStart))
                {
                    position++;
                }
                // If binaryHeader sits six bytes before trailerStart, copying restarts there so
                // those two bytes and the four after them are kept.
                if (ByteSequenceMatcher.aims(data, position - 6, binaryHeader))
                {
                    position -= 6;
                }
                writer.Write(data, position, data.Length - position);
                // Only the first segmentStart is processed; any later occurrence is copied
                // unfiltered as part of the rest.
                return;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any keyword occurs anywhere in text, using the culture-sensitive
    /// string.IndexOf. An empty keyword collection gives false, so every entry is then dropped.
    /// </summary>
    private bool ContainsAnyKeyword(string text, KeywordCollection keywords)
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

    public EncryptedStreamWriter()
    {
    }
}
