/*
 * Rewrites an object collection's stream into Output with one region replaced by a filtered and
 * encrypted copy of the collection's source content. It reads the whole first item of the owner
 * into memory and copies it byte by byte until it finds the start marker. It then keeps only the
 * content entries whose names contain one of the collection's names and stores that filtered
 * content back on the collection. Each byte is run through an EexecCipher and written as a
 * length-prefixed segment. Whatever follows the end marker is copied unchanged, and only the first
 * marked region is processed.
 */
using System;
using System.IO;
using System.Text;

internal class ContentEncryptor : ContentTransform
{
    public override void Execute()
    {
        if (!(Input is ObjectCollection))
        {
            return;
        }
        ObjectCollection collection = (ObjectCollection)Input;
        // The flag is added at most once, so running the transform again on the same collection
        // leaves a single Encrypted entry.
        if (!collection.GetFlags().Contains(KeyNames.Encrypted))
        {
            collection.GetFlags().Add(KeyNames.Encrypted);
        }

        Stream source = Input.GetOwner().GetItems()[0].GetData().GetStream();
        byte[] data;
        // Disposing the BinaryReader also closes source, so the stream cannot be read again after
        // this block.
        using (BinaryReader reader = new BinaryReader(source))
        {
            data = reader.ReadBytes((int)source.Length);
        }

        MemoryStream encoded = new MemoryStream();
        // Disposing this writer closes Output once Execute has finished writing.
        using (BinaryWriter writer = new BinaryWriter(Output))
        {
            byte[] encryptStart = Encoding.ASCII.GetBytes("");
            byte[] blockStart = Encoding.ASCII.GetBytes("");
            byte[] lineEnd1 = Encoding.ASCII.GetBytes("");
            byte[] lineEnd2 = Encoding.ASCII.GetBytes("");
            byte[] tailMarker1 = Encoding.ASCII.GetBytes("");
            byte[] tailMarker2 = Encoding.ASCII.GetBytes("");
            byte[] entryStart = Encoding.ASCII.GetBytes("");
            byte[] nameEnd1 = Encoding.ASCII.GetBytes("");
            byte[] nameEnd2 = Encoding.ASCII.GetBytes("");
            byte[] dataStart1 = Encoding.ASCII.GetBytes("");
            byte[] dataStart2 = Encoding.ASCII.GetBytes("");
            byte[] dataStart3 = Encoding.ASCII.GetBytes("");
            byte[] dataStart4 = Encoding.ASCII.GetBytes("");
            byte[] encryptEnd = Encoding.ASCII.GetBytes("");
            // These two bytes are compared six bytes before the end marker, because a segment
            // header is two bytes followed by a four-byte length.
            byte[] segmentHeader = new byte[] { 128, 1 };
            // Holds one kept entry at a time; length starts from zero for each entry.
            byte[] buffer = new byte[65535];

            byte[] content = ((ContentHolder)collection.GetSource()).GetContent().GetBytes();
            int pos = 0;
            while (pos < data.Length)
            {
                // The current byte is written before the marker check, so when a marker starts
                // here its first byte is already out and only the rest of it is written at 58.
                writer.Write(data[pos]);
                // The last byte is never treated as a marker start and is simply copied.
                if (pos == data.Length - 1 || !ByteMatcher.StartsWith(data, pos, encryptStart))
                {
                    pos++;
                    continue;
                }

                writer.Write(data, pos + 1, encryptStart.Length - 1);
                pos += encryptStart.Length;
                // Copies up to two line-end bytes that follow the marker so the plain text keeps
                // its line break.
                for (int skipped = 0; skipped < 2; skipped++)
                {
                    if (ByteMatcher.StartsWith(data, pos, lineEnd1) || ByteMatcher.StartsWith(data, pos, lineEnd2))
                    {
                        writer.Write(data[pos]);
                        pos++;
                    }
                }

                // Disposing the writer closes encoded, and ToArray at 160 still returns its bytes
                // after the stream is closed.
                using (BinaryWriter encodedWriter = new BinaryWriter(encoded))
                {
                    int index = 0;
                    while (index < content.Length)
                    {
                        // Content before the block marker is copied unfiltered.
                        if (!ByteMatcher.StartsWith(content, index, blockStart))
                        {
                            encodedWriter.Write(content[index]);
                            index++;
                            continue;
                        }

                        while (!ByteMatcher.StartsWith(content, index, lineEnd1) && !ByteMatcher.StartsWith(content, index, lineEnd2))
                        {
                            encodedWriter.Write(content[index]);
                            index++;
                        }
                        for (int lineCount = 0; lineCount < 2; lineCount++)
                        {
                            if (ByteMatcher.StartsWith(content, index, lineEnd1) || ByteMatcher.StartsWith(content, index, lineEnd2))
                            {
                                encodedWriter.Write(content[index]);
                                index++;
                            }
                        }

                        while (index < content.Length)
                        {
                            StringBuilder name = new StringBuilder();
                            // A tail marker ends the entry scan, and everything from here to the
                            // end of the content is copied as is.
                            if (ByteMatcher.StartsWith(content, index, tailMarker1) || ByteMatcher.StartsWith(content, index, tailMarker2))
                            {
                                encodedWriter.Write(content, index, content.Length - index);
                                index += content.Length - index;
                                break;
                            }
                            // Bytes outside an entry are dropped one at a time until the next
                            // entry marker.
                            if (!ByteMatcher.StartsWith(content, index, entryStart))
                            {
                                index++;
                                continue;
                            }

                            int length = 0;
                            while (!ByteMatcher.StartsWith(content, index, nameEnd1) && !ByteMatcher.StartsWith(content, index, nameEnd2))
                            {
                                buffer[length++] = content[index];
                                // Each byte becomes one char, so names are compared byte for byte.
                                name.Append((char)content[index]);
                                index++;
                            }

                            // An entry survives when its name contains any collection name as a
                            // substring, so an empty name set drops every entry.
                            bool keep = ContainsAny(name.ToString(), collection.GetNames());
                            while (!ByteMatcher.StartsWith(content, index, dataStart1)
                                && !ByteMatcher.StartsWith(content, index, dataStart2)
                                && !ByteMatcher.StartsWith(content, index, dataStart3)
                                && !ByteMatcher.StartsWith(content, index, dataStart4))
                            {
                                if (keep)
                                {
                                    buffer[length++] = content[index];
                                }
                                index++;
                            }

                            // The three bytes at the data-start marker belong to the entry and are
                            // buffered only when it is kept; 137 skips them either way.
                            if (keep)
                            {
                                buffer[length++] = content[index];
                                buffer[length++] = content[index + 1];
                                buffer[length++] = content[index + 2];
                            }
                            index += 3;

                            for (int endCount = 0; endCount < 2; endCount++)
                            {
                                if (ByteMatcher.StartsWith(content, index, lineEnd1) || ByteMatcher.StartsWith(content, index, lineEnd2))
                                {
                                    if (keep)
                                    {
                                        buffer[length++] = content[index];
                                    }
                                    index++;
                                }
                            }

                            if (keep)
                            {
                                encodedWriter.Write(buffer, 0, length);
                            }
                        }
                        index++;
                    }
                }

                // The collection's content is replaced with the filtered bytes before encryption,
                // so later readers see the filtered form.
                collection.GetContent().SetBytes(encoded.ToArray());
                EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
                byte[] encrypted = new byte[collection.GetContent().GetBytes().Length];
                // A single cipher instance encrypts the bytes in order, so each output byte
                // depends on the bytes before it.
                for (int k = 0; k < collection.GetContent().GetBytes().Length; k++)
                {
                    encrypted[k] = cipher.Encrypt(collection.GetContent().GetBytes()[k]);
                }

                // Writes the segment type followed by the length in little-endian order; for
                // example, 70000 bytes (0x00011170) give the bytes 0x70, 0x11, 0x01, 0x00.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Skips the original encrypted bytes up to the end marker, or up to the last byte
                // if no marker is found.
                while (pos != data.Length - 1 && !ByteMatcher.StartsWith(data, pos, encryptEnd))
                {
                    pos++;
                }
                // If a header starting with 128, 1 sits six bytes before the end marker, position
                // moves back so that header and its length are copied as well.
                if (ByteMatcher.StartsWith(data, pos - 6, segmentHeader))
                {
                    pos -= 6;
                }
                writer.Write(data, pos, data.Length - pos);
                // Returning here leaves the outer loop, so any later start marker in data is not
                // processed.
                return;
            }
        }
    }

    /// <summary>
    /// Returns true at the first name found anywhere within text, and false when none match or
    /// names is empty.
    /// </summary>
    private bool ContainsAny(string text, ValueSet names)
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

    public ContentEncryptor()
    {
    }
}
