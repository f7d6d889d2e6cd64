/*
 * Rewrites a FontPart's font stream into flh. The original bytes are copied unchanged up to the
 * first "/Private " marker. A filtered copy of the FontProgram data then takes the place of the
 * original section that follows, and the original tail is copied from near "BlueScale " onward.
 * The filter keeps the program bytes up to the CharStrings list, then keeps only the blocks
 * starting at "StdHW " whose collected name text contains a string from jph(). The filtered bytes
 * are stored back on the font part with xxc, passed through a Type1Cipher in eexec mode, and
 * framed as a 0x80 0x02 segment with a four-byte little-endian length.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

internal class Type1FontWriter : CacheBase2
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Anything other than a FontPart is left untouched, and nothing is written to flh.
        if (!(flg is FontPart))
        {
            return;
        }
        FontPart fontPart = (FontPart)flg;
        if (!fontPart.__n6b51d431df5d7f141cbececc().qdb(NameReference.okh))
        {
            fontPart.__n6b51d431df5d7f141cbececc().Add(NameReference.okh);
        }
        // Only the first entry of fof() supplies the source stream. It is read whole, and
        // disposing the reader also closes that stream.
        Stream fontStream = flg.__n5f9c4ab08cac7457e9111a30().fof()[0].zpd().__n4e07408562bedb8b60ce05c1();
        byte[] originalFontData;
        using (BinaryReader reader = new BinaryReader(fontStream))
        {
            originalFontData = reader.ReadBytes((int)fontStream.Length);
        }
        // Collects the filtered program bytes. ToArray still works after the inner BinaryWriter
        // disposes this stream.
        MemoryStream embeddedFontData = new MemoryStream();
        // Disposing this writer also disposes flh, so flh cannot be written to after this method
        // returns.
        using (BinaryWriter embeddedFontStream = new BinaryWriter(flh))
        {
            // PadLeft with each literal's own length adds no spaces, so each array holds exactly
            // the ASCII bytes of its literal. These markers drive all matching below.
            byte[] bytes = Encoding.ASCII.GetBytes("/Private ".PadLeft(9, ' '));
            byte[] bytes1 = Encoding.ASCII.GetBytes("/CharStrings ".PadLeft(13, ' '));
            byte[] bytes2 = Encoding.ASCII.GetBytes("/Subrs ".PadLeft(7, ' '));
            byte[] bytes3 = Encoding.ASCII.GetBytes("dup ".PadLeft(4, ' '));
            byte[] bytes4 = Encoding.ASCII.GetBytes(" CharStrings".PadLeft(11, ' '));
            byte[] bytes5 = Encoding.ASCII.GetBytes(" Subrs".PadLeft(6, ' '));
            byte[] bytes6 = Encoding.ASCII.GetBytes("StdHW ".PadLeft(6, ' '));
            byte[] bytes7 = Encoding.ASCII.GetBytes("StdVW ".PadLeft(6, ' '));
            byte[] bytes8 = Encoding.ASCII.GetBytes(" Count".PadLeft(6, ' '));
            byte[] bytes9 = Encoding.ASCII.GetBytes("BlueValues ".PadLeft(11, ' '));
            byte[] bytes10 = Encoding.ASCII.GetBytes("OtherBlues ".PadLeft(11, ' '));
            byte[] bytes11 = Encoding.ASCII.GetBytes("FamilyBlues ".PadLeft(11, ' '));
            byte[] bytes12 = Encoding.ASCII.GetBytes("FamilyOtherBlues ".PadLeft(17, ' '));
            byte[] bytes13 = Encoding.ASCII.GetBytes("BlueScale ".PadLeft(10, ' '));
            // The first two bytes of a 0x80 0x01 segment header, used to back up over such a
            // header before the copied tail.
            byte[] eExecStart = new byte[] { 0x80, 0x01 };
            // Scratch space for one block. AppendByte doubles it when full (65535 to 131070), and
            // only the first bufferLength bytes are meaningful.
            byte[] buffer = new byte[65535];
            byte[] fontProgramData = ((FontProgram)fontPart.__n3fdba35f04dc8c462986c992()).__n349c41201b62db851192665c().xxb();
            // Only the first "/Private " match triggers the rewrite, after which the method
            // returns. Without a match, the whole stream is copied unchanged.
            for (int position = 0; position < originalFontData.Length; position++)
            {
                embeddedFontStream.Write(originalFontData[position]);
                if (position == originalFontData.Length - 1 || !BytePatternMatcher.icb(originalFontData, position, bytes))
                {
                    continue;
                }
                // Finishes the marker. For a match at 100, byte 100 was written above and bytes
                // 101 to 108 are written here, and position becomes 109, the first byte after the
                // 9-byte marker.
                embeddedFontStream.Write(originalFontData, position + 1, bytes.Length - 1);
                position += bytes.Length;
                // Up to two times, a byte that starts "/Subrs " or "dup " is copied and stepped
                // over. Only one byte is skipped per match.
                for (int j = 0; j < 2; j++)
                {
                    if (BytePatternMatcher.icb(originalFontData, position, bytes2) || BytePatternMatcher.icb(originalFontData, position, bytes3))
                    {
                        embeddedFontStream.Write(originalFontData[position]);
                        position++;
                    }
                }
                using (BinaryWriter privateWriter = new BinaryWriter(embeddedFontData))
                {
                    for (int index = 0; index < fontProgramData.Length; index++)
                    {
                        // Bytes before the "/CharStrings " marker pass through to the private
                        // stream unchanged.
                        if (!BytePatternMatcher.icb(fontProgramData, index, bytes1))
                        {
                            privateWriter.Write(fontProgramData[index]);
                            continue;
                        }
                        // From the "/CharStrings " marker, copies everything up to the next
                        // "/Subrs " or "dup ".
                        while (index < fontProgramData.Length && !BytePatternMatcher.icb(fontProgramData, index, bytes2) && !BytePatternMatcher.icb(fontProgramData, index, bytes3))
                        {
                            privateWriter.Write(fontProgramData[index]);
                            index++;
                        }
                        for (int j = 0; j < 2; j++)
                        {
                            if (BytePatternMatcher.icb(fontProgramData, index, bytes2) || BytePatternMatcher.icb(fontProgramData, index, bytes3))
                            {
                                privateWriter.Write(fontProgramData[index]);
                                index++;
                            }
                        }
                        // Filters the rest block by block. Bytes outside a block starting at
                        // "StdHW " are dropped, and a " CharStrings" or " Subrs" marker ends
                        // filtering by copying everything left.
                        while (index < fontProgramData.Length)
                        {
                            StringBuilder glyphName = new StringBuilder();
                            if (BytePatternMatcher.icb(fontProgramData, index, bytes4) || BytePatternMatcher.icb(fontProgramData, index, bytes5))
                            {
                                privateWriter.Write(fontProgramData, index, fontProgramData.Length - index);
                                index += fontProgramData.Length - index;
                                break;
                            }
                            if (!BytePatternMatcher.icb(fontProgramData, index, bytes6))
                            {
                                index++;
                                continue;
                            }
                            // Reset for each block, so the buffer only ever holds the current
                            // block.
                            int bufferLength = 0;
                            // The bytes up to "StdVW " or " Count" form both the start of the
                            // block and the name text tested against jph().
                            while (index < fontProgramData.Length && !BytePatternMatcher.icb(fontProgramData, index, bytes7) && !BytePatternMatcher.icb(fontProgramData, index, bytes8))
                            {
                                AppendByte(ref buffer, ref bufferLength, fontProgramData[index]);
                                glyphName.Append((char)fontProgramData[index]);
                                index++;
                            }
                            // Running out of data before either end marker drops the partly
                            // collected block.
                            if (index >= fontProgramData.Length)
                            {
                                break;
                            }
                            // A name text that contains any jph() entry as a substring keeps the
                            // block. Otherwise the block's remaining bytes are skipped without
                            // buffering.
                            bool isUsed = IsOpenTypeString(glyphName.ToString(), fontPart.jph());
                            while (index < fontProgramData.Length
                                && !BytePatternMatcher.icb(fontProgramData, index, bytes9)
                                && !BytePatternMatcher.icb(fontProgramData, index, bytes10)
                                && !BytePatternMatcher.icb(fontProgramData, index, bytes11)
                                && !BytePatternMatcher.icb(fontProgramData, index, bytes12))
                            {
                                if (isUsed)
                                {
                                    AppendByte(ref buffer, ref bufferLength, fontProgramData[index]);
                                }
                                index++;
                            }
                            // Three more bytes are needed after the Blues marker. With fewer left,
                            // the block is dropped and filtering stops.
                            if (index + 2 >= fontProgramData.Length)
                            {
                                break;
                            }
                            if (isUsed)
                            {
                                AppendByte(ref buffer, ref bufferLength, fontProgramData[index]);
                                AppendByte(ref buffer, ref bufferLength, fontProgramData[index + 1]);
                                AppendByte(ref buffer, ref bufferLength, fontProgramData[index + 2]);
                            }
                            // Three bytes from the Blues marker stay with the block, followed by
                            // the same one-byte "/Subrs " or "dup " steps as above.
                            index += 3;
                            for (int j = 0; j < 2; j++)
                            {
                                if (BytePatternMatcher.icb(fontProgramData, index, bytes2) || BytePatternMatcher.icb(fontProgramData, index, bytes3))
                                {
                                    if (isUsed)
                                    {
                                        AppendByte(ref buffer, ref bufferLength, fontProgramData[index]);
                                    }
                                    index++;
                                }
                            }
                            if (isUsed)
                            {
                                // Only kept blocks reach the private stream, each written whole
                                // once its end is found.
                                privateWriter.Write(buffer, 0, bufferLength);
                            }
                        }
                    }
                }
                // The filtered bytes replace the font part's program data, and are then read back
                // from it for encoding.
                fontPart.__n349c41201b62db851192665c().xxc(embeddedFontData.ToArray());
                // One cipher instance handles every byte in order, so the output for a byte can
                // depend on the bytes before it.
                Type1Cipher eexecCrypt = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] encryptedData = new byte[fontPart.__n349c41201b62db851192665c().xxb().Length];
                for (int i = 0; i < fontPart.__n349c41201b62db851192665c().xxb().Length; i++)
                {
                    encryptedData[i] = eexecCrypt.Decrypt(fontPart.__n349c41201b62db851192665c().xxb()[i]);
                }
                // Segment header: marker 0x80, type 0x02, then the length low byte first. A length
                // of 1000 gives E8 03 00 00.
                embeddedFontStream.Write((byte)0x80);
                embeddedFontStream.Write((byte)0x02);
                embeddedFontStream.Write((byte)encryptedData.Length);
                embeddedFontStream.Write((byte)(encryptedData.Length >> 8));
                embeddedFontStream.Write((byte)(encryptedData.Length >> 16));
                embeddedFontStream.Write((byte)(encryptedData.Length >> 24));
                embeddedFontStream.Write(encryptedData);
                // Skips the original bytes from the marker up to "BlueScale " or the last byte.
                // The skipped bytes are not written.
                while (position != originalFontData.Length - 1 && !BytePatternMatcher.icb(originalFontData, position, bytes13))
                {
                    position++;
                }
                // When a 0x80 0x01 header begins six bytes back, the tail starts at that header so
                // it is copied too.
                if (BytePatternMatcher.icb(originalFontData, position - 6, eExecStart))
                {
                    position -= 6;
                }
                embeddedFontStream.Write(originalFontData, position, originalFontData.Length - position);
                return;
            }
        }
    }

#region Private methods
    /// <summary>
    /// buffer and length are passed by ref so the caller sees both the resized array and the new
    /// count. Capacity doubles only when length reaches it.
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
    /// Returns true when any entry of the collection occurs anywhere in text, and false for an
    /// empty collection. IndexOf(string) here compares using the current culture.
    /// </summary>
    private bool IsOpenTypeString(string text, StringCollection type)
    {
        foreach (string result in type)
        {
            if (text.IndexOf(result) != -1)
            {
                return true;
            }
        }
        return false;
    }
#endregion
}
