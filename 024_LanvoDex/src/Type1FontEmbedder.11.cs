/*
 * Rewrites font program bytes from the stream filter set abhr into the output stream abhs, keeping
 * only the entries whose names contain one of the names from albx(). Input bytes are copied
 * through until sectionMarker is found. From there the section is rebuilt from the source's addp()
 * bytes, stored with addq, encrypted with Type1Encryptor in Eexec mode and written as one binary
 * segment. The method then skips ahead to trailerMarker and copies the rest of the input
 * unchanged. AppendByte collects an entry's bytes, and whetherBlua decides whether that entry is
 * kept.
 */
using System;
using System.IO;
using System.Text;

internal class Type1FontEmbedder : FontWriterBase
{
    /// <summary>
    /// Does nothing when abhr is not a StreamFilterSet. If sectionMarker never matches before the
    /// last byte, the whole input is copied unchanged and no rebuilt section is written.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        StreamFilterSet contents = null;
        Stream fontStream = null;
        byte[] buffer = null;
        BinaryReader reader = null;
        MemoryStream newStream = null;
        BinaryWriter writer = null;
        int keyIndex = 13;

        contents = abhr as StreamFilterSet;
        if (contents == null)
        {
            return;
        }
        // FilterNames.scv is added only when adgl returns false for it, so repeated calls do not
        // add it twice.
        if (!contents.__n6b51d431df5d7f141cbececc().adgl(FilterNames.scv))
        {
            contents.__n6b51d431df5d7f141cbececc().Add(FilterNames.scv);
        }

        fontStream = abhr.__n5f9c4ab08cac7457e9111a30().tvr()[0].abhk().__nd4735e3a265e16eee03f5971();
        reader = new BinaryReader(fontStream);
        try
        {
            // Reads the whole stream in one call, so its length must fit in an int. Disposing the
            // reader also closes fontStream.
            buffer = reader.ReadBytes((int)fontStream.Length);
        }
        finally
        {
            if (reader != null)
                ((IDisposable)reader).Dispose();
        }

        newStream = new MemoryStream();
        // Disposing this writer in the finally block also closes abhs.
        writer = new BinaryWriter(abhs);
        try
        {
            byte[] sectionMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] blockMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] lineEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] lineEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] blockEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] blockEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] nameEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] nameEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEnd3 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] entryEnd4 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            // These are 0x80 followed by type 1. The check near the end backs up six bytes, these
            // two plus a four-byte length, so that this header is kept.
            byte[] segmentHeader = new byte[] { 0x80, 0x01 };
            // Scratch buffer for one entry. AppendByte grows it when needed, and length1 counts
            // the bytes in use.
            byte[] foncam = new byte[65535];
            int length1 = 0;
            byte[] lenIV = ((FontProgramSource)contents.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().addp();
            int i = 0;

            while (i < buffer.Length)
            {
                // The byte is written before the marker test. On a match its first byte is already
                // out, so only the remaining Length - 1 bytes follow.
                writer.Write(buffer[i]);
                if (i != buffer.Length - 1 && ByteMatcher.ailj(buffer, i, sectionMarker))
                {
                    writer.Write(buffer, i + 1, sectionMarker.Length - 1);
                    i = i + sectionMarker.Length;

                    // Each match copies and advances exactly one byte, and at most two such bytes
                    // are taken after the marker.
                    for (int endCount = 0; endCount < 2; endCount++)
                    {
                        if (ByteMatcher.ailj(buffer, i, lineEnd1) || ByteMatcher.ailj(buffer, i, lineEnd2))
                        {
                            writer.Write(buffer[i]);
                            i++;
                        }
                    }

                    BinaryWriter newWriter = new BinaryWriter(newStream);
                    try
                    {
                        int j = 0;
                        while (j < lenIV.Length)
                        {
                            // Bytes outside a blockMarker block are copied unchanged through the
                            // else branch.
                            if (ByteMatcher.ailj(lenIV, j, blockMarker))
                            {
                                // Copies the blockMarker line up to, but not including, its first
                                // lineEnd1 or lineEnd2 byte.
                                while (j < lenIV.Length && !ByteMatcher.ailj(lenIV, j, lineEnd1) && !ByteMatcher.ailj(lenIV, j, lineEnd2))
                                {
                                    newWriter.Write(lenIV[j]);
                                    j++;
                                }

                                for (int markerEnds = 0; markerEnds < 2; markerEnds++)
                                {
                                    if (j < lenIV.Length && (ByteMatcher.ailj(lenIV, j, lineEnd1) || ByteMatcher.ailj(lenIV, j, lineEnd2)))
                                    {
                                        newWriter.Write(lenIV[j]);
                                        j++;
                                    }
                                }

                                // Walks the block entry by entry until blockEnd1 or blockEnd2
                                // matches. Bytes that start no entry are skipped and never
                                // written.
                                while (j < lenIV.Length)
                                {
                                    StringBuilder add = new StringBuilder();
                                    if (ByteMatcher.ailj(lenIV, j, blockEnd1) || ByteMatcher.ailj(lenIV, j, blockEnd2))
                                    {
                                        // Everything from the block end onward is copied
                                        // unchanged, and j reaches lenIV.Length so both loops
                                        // finish.
                                        newWriter.Write(lenIV, j, lenIV.Length - j);
                                        j += lenIV.Length - j;
                                        break;
                                    }
                                    if (!ByteMatcher.ailj(lenIV, j, entryStart))
                                    {
                                        j++;
                                        continue;
                                    }

                                    // Each entry restarts the scratch buffer. Its name bytes go
                                    // into foncam and, as characters, into add for the name test.
                                    length1 = 0;
                                    while (j < lenIV.Length && !ByteMatcher.ailj(lenIV, j, nameEnd1) && !ByteMatcher.ailj(lenIV, j, nameEnd2))
                                    {
                                        AppendByte(ref foncam, ref length1, lenIV[j]);
                                        add.Append((char)(lenIV[j]));
                                        j++;
                                    }
                                    // When no name from albx() occurs in the entry's name, the
                                    // bytes below are still scanned past but are not kept.
                                    bool decodeAgain = whetherBlua(add.ToString(), contents.albx());

                                    while (j < lenIV.Length && !ByteMatcher.ailj(lenIV, j, entryEnd1) && !ByteMatcher.ailj(lenIV, j, entryEnd2)
                                        && !ByteMatcher.ailj(lenIV, j, entryEnd3) && !ByteMatcher.ailj(lenIV, j, entryEnd4))
                                    {
                                        if (decodeAgain)
                                        {
                                            AppendByte(ref foncam, ref length1, lenIV[j]);
                                        }
                                        j++;
                                    }

                                    if (decodeAgain)
                                    {
                                        // Exactly three bytes are taken at the entry-end match,
                                        // whatever marker matched, clipped at the end of the
                                        // source. j moves by three in either case.
                                        for (int t = 0; t < 3 && j + t < lenIV.Length; t++)
                                        {
                                            AppendByte(ref foncam, ref length1, lenIV[j + t]);
                                        }
                                    }
                                    j = j + 3;

                                    for (int count = 0; count < 2; count++)
                                    {
                                        if (j < lenIV.Length && (ByteMatcher.ailj(lenIV, j, lineEnd1) || ByteMatcher.ailj(lenIV, j, lineEnd2)))
                                        {
                                            if (decodeAgain)
                                            {
                                                AppendByte(ref foncam, ref length1, lenIV[j]);
                                            }
                                            j++;
                                        }
                                    }

                                    // A kept entry is written in one piece. For example, a 20-byte
                                    // name, 100 bytes up to the end marker, 3 end bytes and 1
                                    // line-end byte give length1 = 124.
                                    if (decodeAgain)
                                    {
                                        newWriter.Write(foncam, 0, length1);
                                    }
                                }
                            }
                            else
                            {
                                newWriter.Write(lenIV[j]);
                            }
                            j++;
                        }
                    }
                    finally
                    {
                        if (newWriter != null)
                            ((IDisposable)newWriter).Dispose();
                    }

                    // The rebuilt block is stored with addq, and the loop below reads it back
                    // through addp(). ToArray still works after newWriter has closed newStream.
                    contents.__n98a3ab7c340e8a033e7b37b6().addq(newStream.ToArray());
                    Type1Encryptor ex = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                    byte[] stmBytes = new byte[contents.__n98a3ab7c340e8a033e7b37b6().addp().Length];
                    int k = 0;
                    while (k < contents.__n98a3ab7c340e8a033e7b37b6().addp().Length)
                    {
                        stmBytes[k] = ex.aigv(contents.__n98a3ab7c340e8a033e7b37b6().addp()[k]);
                        k++;
                    }
                    // Segment header: byte 128, type 2, then the length as four little-endian
                    // bytes. For 1000 bytes (0x3E8) these are E8 03 00 00.
                    writer.Write((byte)128);
                    writer.Write((byte)2);
                    writer.Write((byte)(stmBytes.Length));
                    writer.Write((byte)(stmBytes.Length >> 8));
                    writer.Write((byte)(stmBytes.Length >> 16));
                    writer.Write((byte)(stmBytes.Length >> 24));
                    writer.Write(stmBytes);

                    // Skips the input's own section. i stops at the first trailerMarker match or
                    // at the last byte.
                    while (i != buffer.Length - 1 && !ByteMatcher.ailj(buffer, i, trailerMarker))
                    {
                        i++;
                    }
                    // If the six bytes before the trailer begin with segmentHeader, i backs up to
                    // them so that header and its length are copied too.
                    if (ByteMatcher.ailj(buffer, i - 6, segmentHeader))
                    {
                        i = i - 6;
                    }
                    // Copies from i to the end and returns, so no later sectionMarker is acted on.
                    writer.Write(buffer, i, buffer.Length - i);
                    return;
                }
                i++;
            }
        }
        finally
        {
            if (writer != null)
                ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Writes value at index length and advances length, doubling target when it is full. A
    /// 65535-byte array grows to 131070 on the next byte, and an empty array grows to 1.
    /// </summary>
    private static void AppendByte(ref byte[] target, ref int length, byte value)
    {
        if (length >= target.Length)
        {
            Array.Resize(ref target, Math.Max(target.Length * 2, length + 1));
        }
        target[length++] = value;
    }

    /// <summary>
    /// Returns true when value contains any key as a substring and false for an empty list. An
    /// empty key matches every value, because IndexOf returns 0 for it. string.IndexOf(string)
    /// compares using the current culture.
    /// </summary>
    bool whetherBlua(string value, NameList keys)
    {
        bool isBlua = false;
        foreach (string key in keys)
        {
            if (value.IndexOf(key) != -1)
            {
                isBlua = true;
                break;
            }
        }

        return isBlua;
    }
}
