/*
 * Rewrites a Type 1 font program from the object in acys into the output stream acyt, and replaces
 * its encrypted part with a subset built from the object's stored font data. Source bytes are
 * copied through up to a start marker. The stored data is then filtered entry by entry, keeping
 * only entries whose name text contains one of the object's listed names. The result is stored
 * back on the stream object, passed through an eexec-mode cipher and written as a PFB-style binary
 * segment. Copying then resumes at the trailer marker and runs to the end of the source bytes.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Works through the acys and acyt members of FontWriterBase, and writes nothing unless acys is an
/// ObjectList.
/// </summary>
internal class Type1FontEncryptor : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Any other kind of object returns at once and leaves acyt untouched.
        if (!(acys is ObjectList))
        {
            return;
        }

        ObjectList fontObject = (ObjectList)acys;
        // FontKeys.syq is added only when missing, so repeated calls don't add it twice.
        if (!fontObject.__n6b51d431df5d7f141cbececc().afee(FontKeys.syq))
        {
            fontObject.__n6b51d431df5d7f141cbececc().Add(FontKeys.syq);
        }

        Stream FontStream = acys.__n5f9c4ab08cac7457e9111a30().uuu()[0].acyl().__nd4735e3a265e16eee03f5971();
        byte[] FontBuffer;
        using (BinaryReader br = new BinaryReader(FontStream))
        {
            // Reads the whole stream in one call sized by its Length; disposing the reader also
            // closes FontStream.
            FontBuffer = br.ReadBytes((int)FontStream.Length);
        }

        // Collects the filtered subset; disposing subsetWriter closes it, but MemoryStream.ToArray
        // still works on a closed stream.
        MemoryStream ms = new MemoryStream();
        // Disposing w also closes acyt, on every path out of this block.
        using (BinaryWriter w = new BinaryWriter(acyt))
        {
            // Marker byte patterns used for matching; the numbered pairs below, such as lineBytes
            // and lineBytes2, are alternatives, and either one is accepted.
            byte[] startBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] sectionBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] lineBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] lineBytes2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] endBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] endBytes2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] nameBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] nameEndBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] nameEndBytes2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] dataBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] dataBytes2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] dataBytes3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] dataBytes4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));
            byte[] trailerBytes = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 17));

            // 0x80 0x01 is the header a PFB file puts before an ASCII segment; it is used below to
            // step back over such a header.
            byte[] privateDict = new byte[] { 0x80, 0x01 };

            // Scratch buffer holding one entry at a time; AppendByte grows it when full.
            byte[] line = new byte[65535];

            int j = 0;
            byte[] FontFileData = ((ContentStreamObject)fontObject.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().afbi();

            j = 0;
            while (j < FontBuffer.Length)
            {
                // Each byte is written before the marker test, so on a match only the rest of the
                // marker is written at 61.
                w.Write(FontBuffer[j]);

                // If no start marker is found, the loop copies FontBuffer unchanged and exits
                // without building a subset.
                if (j != FontBuffer.Length - 1 && ByteSearch.akpp(FontBuffer, j, startBytes))
                {
                    w.Write(FontBuffer, j + 1, startBytes.Length - 1);
                    j += startBytes.Length;

                    int l = 0;
                    // Each of the two passes consumes one byte only if a line-ending marker starts
                    // there, so up to two line-ending bytes are copied.
                    while (l < 2)
                    {
                        if (ByteSearch.akpp(FontBuffer, j, lineBytes) || ByteSearch.akpp(FontBuffer, j, lineBytes2))
                        {
                            w.Write(FontBuffer[j]);
                            j++;
                        }
                        l++;
                    }

                    using (BinaryWriter subsetWriter = new BinaryWriter(ms))
                    {
                        int index = 0;
                        while (index < FontFileData.Length)
                        {
                            // Bytes outside the section are copied unchanged by 168.
                            if (ByteSearch.akpp(FontFileData, index, sectionBytes))
                            {
                                // The section's header line is copied through up to its line
                                // ending.
                                while (index < FontFileData.Length && !(ByteSearch.akpp(FontFileData, index, lineBytes) || ByteSearch.akpp(FontFileData, index, lineBytes2)))
                                {
                                    subsetWriter.Write(FontFileData[index]);
                                    index++;
                                }

                                int skipped = 0;
                                while (skipped < 2)
                                {
                                    if (ByteSearch.akpp(FontFileData, index, lineBytes) || ByteSearch.akpp(FontFileData, index, lineBytes2))
                                    {
                                        subsetWriter.Write(FontFileData[index]);
                                        index++;
                                    }
                                    skipped++;
                                }

                                // Inside the section only kept entries are written; a byte that
                                // doesn't start a name marker is dropped at 162.
                                while (index < FontFileData.Length)
                                {
                                    StringBuilder sb = new StringBuilder();

                                    // The end marker and everything after it are copied unchanged;
                                    // index then equals Length, so the outer loop also stops after
                                    // 170.
                                    if (ByteSearch.akpp(FontFileData, index, endBytes) || ByteSearch.akpp(FontFileData, index, endBytes2))
                                    {
                                        subsetWriter.Write(FontFileData, index, FontFileData.Length - index);
                                        index += FontFileData.Length - index;
                                        break;
                                    }

                                    if (ByteSearch.akpp(FontFileData, index, nameBytes))
                                    {
                                        // length restarts at zero for each entry, so line is
                                        // reused without clearing.
                                        int length = 0;
                                        while (index < FontFileData.Length && !(ByteSearch.akpp(FontFileData, index, nameEndBytes) || ByteSearch.akpp(FontFileData, index, nameEndBytes2)))
                                        {
                                            AppendByte(ref line, ref length, FontFileData[index]);
                                            sb.Append((char)FontFileData[index]);
                                            index++;
                                        }

                                        // Whether to keep the entry is decided from its name text,
                                        // which begins at the name marker itself.
                                        bool keep = ContainsAnyName(sb.ToString(), fontObject.anpf());

                                        // Bytes up to a data marker belong to the entry and are
                                        // buffered only when it is kept.
                                        while (index < FontFileData.Length && !(ByteSearch.akpp(FontFileData, index, dataBytes) || ByteSearch.akpp(FontFileData, index, dataBytes2)
                                            || ByteSearch.akpp(FontFileData, index, dataBytes3) || ByteSearch.akpp(FontFileData, index, dataBytes4)))
                                        {
                                            if (keep)
                                            {
                                                AppendByte(ref line, ref length, FontFileData[index]);
                                            }
                                            index++;
                                        }

                                        if (keep)
                                        {
                                            // Three bytes from the data marker are taken, capped
                                            // at the end of the data, while index always advances
                                            // by three; the following loop conditions stop at the
                                            // end.
                                            for (int n = 0; n < 3 && index + n < FontFileData.Length; n++)
                                            {
                                                AppendByte(ref line, ref length, FontFileData[index + n]);
                                            }
                                        }
                                        index += 3;

                                        int count = 0;
                                        while (count < 2)
                                        {
                                            if (ByteSearch.akpp(FontFileData, index, lineBytes) || ByteSearch.akpp(FontFileData, index, lineBytes2))
                                            {
                                                if (keep)
                                                {
                                                    AppendByte(ref line, ref length, FontFileData[index]);
                                                }
                                                index++;
                                            }
                                            count++;
                                        }

                                        if (keep)
                                        {
                                            // The entry is written in one piece only when kept, so
                                            // a dropped entry leaves no bytes behind.
                                            subsetWriter.Write(line, 0, length);
                                        }
                                    }
                                    else
                                    {
                                        index++;
                                    }
                                }
                            }
                            else
                            {
                                subsetWriter.Write(FontFileData[index]);
                            }
                            index++;
                        }
                    }

                    // The filtered subset is stored back on the stream object before it is
                    // encrypted.
                    fontObject.__n98a3ab7c340e8a033e7b37b6().afbj(ms.ToArray());
                    // A single cipher instance is fed the bytes in order, from first to last.
                    EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
                    byte[] encrypted = new byte[fontObject.__n98a3ab7c340e8a033e7b37b6().afbi().Length];
                    for (int k = 0; k < fontObject.__n98a3ab7c340e8a033e7b37b6().afbi().Length; k++)
                    {
                        encrypted[k] = cipher.aklb(fontObject.__n98a3ab7c340e8a033e7b37b6().afbi()[k]);
                    }

                    // PFB binary segment header: 128, segment type 2, then the length as four
                    // bytes with the least significant first; for example, 1000 bytes gives E8 03
                    // 00 00.
                    w.Write((byte)128);
                    w.Write((byte)2);
                    w.Write((byte)encrypted.Length);
                    w.Write((byte)(encrypted.Length >> 8));
                    w.Write((byte)(encrypted.Length >> 16));
                    w.Write((byte)(encrypted.Length >> 24));
                    w.Write(encrypted);

                    // Source bytes from after the start marker up to the trailer marker are
                    // skipped; if no trailer is found, j stops at the last byte.
                    while (j != FontBuffer.Length - 1 && !ByteSearch.akpp(FontBuffer, j, trailerBytes))
                    {
                        j++;
                    }

                    // When a 0x80 0x01 header begins six bytes before the trailer (two header
                    // bytes plus four length bytes), j backs up so that header is copied as well.
                    if (j >= 6 && ByteSearch.akpp(FontBuffer, j - 6, privateDict))
                    {
                        j -= 6;
                    }

                    w.Write(FontBuffer, j, FontBuffer.Length - j);
                    // Only the first start marker is handled.
                    return;
                }

                j++;
            }
        }
    }

    /// <summary>
    /// Doubles the array when full, so the first overflow of the 65535-byte buffer gives 131070.
    /// ref lets the caller see the grown array and the advanced count.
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
    /// Substring match through IndexOf(string), which compares using the current culture. It
    /// returns true at the first hit and false for an empty list; for example, the name "A" matches
    /// text containing "/Aacute".
    /// </summary>
    private bool ContainsAnyName(string line, KeyList p)
    {
        foreach (string ps in p)
        {
            if (line.IndexOf(ps) != -1)
            {
                return true;
            }
        }

        return false;
    }
}
