/// <summary>
/// Rewrites a font's binary program so that it keeps only the entries whose text mentions one of
/// the font's keys, and writes the result to base.tex. The leading clear-text part of the source
/// stream is copied unchanged up to and including the first marker. The font's stored data is then
/// filtered entry by entry into a memory stream and saved back on the font. The filtered data is
/// encrypted byte by byte and written after a six-byte header. Finally the source's tail is copied,
/// starting from a later marker.
/// </summary>
internal class Type1FontWriter : FontWriterBase
{
    /// <summary>
    /// Grows target by doubling when it is full. Target is passed by ref, so the caller keeps the
    /// resized array. For example, at 65535 it grows to 131070.
    /// </summary>
    private static void AppendByte(ref byte[] target, ref int length, byte value)
    {
        if(length >= target.Length)
        {
            System.Array.Resize(ref target, target.Length * 2);
        }
        target[length++] = value;
    }
    /// <summary>
    /// Returns true as soon as any key occurs anywhere in text, using culture-sensitive
    /// IndexOf(string). Returns false when keys is empty.
    /// </summary>
    private bool ContainsAny(string text, KeyList keys)
    {
        foreach(string current in keys)
        {
            if(text.IndexOf(current) != -1)
            {
                return true;
            }
        }
        return false;
    }
    public override void __n5feceb66ffc86f38d952786c()
    {
        // Any other font type leaves the output stream untouched.
        if(!(base.tew is Type1Font))
        {
            return;
        }
        Type1Font font = (Type1Font)base.tew;
        // Calls uta for lwp only when ute reports no entry, so repeated runs don't add it twice.
        if(!font.__n4a44dc15364204a80fe80e90().ute(FontResourceKeys.lwp))
        {
            font.__n4a44dc15364204a80fe80e90().uta(FontResourceKeys.lwp);
        }
        // The whole first source stream is read into memory. Disposing the BinaryReader also
        // closes that stream.
        System.IO.Stream stream = base.tew.__n8527a891e224136950ff32ca().nfm()[0].tep().__n5feceb66ffc86f38d952786c();
        byte[] buffer;
        using(System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
        {
            buffer = binaryReader.ReadBytes((int)stream.Length);
        }
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        // Disposing this writer also closes base.tex, so every write to the output happens inside
        // this block.
        using(System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(base.tex))
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes2 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes3 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes4 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes5 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes6 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes7 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes8 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes9 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes10 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes11 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes12 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes13 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] bytes14 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18));
            byte[] array = new byte[]
            {
                128,
                1
            };
            // Scratch buffer for one entry. It is reset by length = 0 for each entry and enlarged
            // by AppendByte when needed.
            byte[] destinationArray = new byte[65535];
            byte[] array2 = ((FontFileData)font.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().uqg();
            int num = 0;
            bool found = false;
            // Each byte is written before the marker test, so the marker's first byte is already
            // out when the loop breaks. Without a marker, the method returns with only this prefix
            // written.
            while(num < buffer.Length)
            {
                binaryWriter.Write(buffer[num]);
                if(num != buffer.Length - 1 && ByteSequenceMatcher.zge(buffer, num, bytes))
                {
                    found = true;
                    break;
                }
                num++;
            }
            if(!found)
            {
                return;
            }
            // Writes the rest of the marker. For a marker of 5 bytes matched at index 100, bytes
            // 101 to 104 go out here and num becomes 105.
            binaryWriter.Write(buffer, num + 1, bytes.Length - 1);
            num += bytes.Length;
            // Passes through up to two bytes that match bytes3 or bytes4 after the marker.
            for(int num2 = 0; num2 < 2; num2++)
            {
                if(ByteSequenceMatcher.zge(buffer, num, bytes3) || ByteSequenceMatcher.zge(buffer, num, bytes4))
                {
                    binaryWriter.Write(buffer[num]);
                    num++;
                }
            }
            using(System.IO.BinaryWriter binaryWriter2 = new System.IO.BinaryWriter(memoryStream))
            {
                int num3 = 0;
                // The font data before bytes2 is kept verbatim.
                while(num3 < array2.Length)
                {
                    if(ByteSequenceMatcher.zge(array2, num3, bytes2))
                    {
                        break;
                    }
                    binaryWriter2.Write(array2[num3]);
                    num3++;
                }
                if(num3 < array2.Length)
                {
                    // The text from bytes2 up to the next bytes3/bytes4 byte, plus up to two such
                    // bytes, is also kept verbatim.
                    while(num3 < array2.Length && !ByteSequenceMatcher.zge(array2, num3, bytes3) && !ByteSequenceMatcher.zge(array2, num3, bytes4))
                    {
                        binaryWriter2.Write(array2[num3]);
                        num3++;
                    }
                    for(int num5 = 0; num5 < 2; num5++)
                    {
                        if(num3 < array2.Length && (ByteSequenceMatcher.zge(array2, num3, bytes3) || ByteSequenceMatcher.zge(array2, num3, bytes4)))
                        {
                            binaryWriter2.Write(array2[num3]);
                            num3++;
                        }
                    }
                    int length = 0;
                    while(num3 < array2.Length)
                    {
                        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                        // Once bytes5 or bytes6 appears, everything left is copied as is and
                        // filtering ends.
                        if(ByteSequenceMatcher.zge(array2, num3, bytes5) || ByteSequenceMatcher.zge(array2, num3, bytes6))
                        {
                            binaryWriter2.Write(array2, num3, array2.Length - num3);
                            num3 += array2.Length - num3;
                            break;
                        }
                        // Bytes between entries that don't start with bytes7 are dropped.
                        if(!ByteSequenceMatcher.zge(array2, num3, bytes7))
                        {
                            num3++;
                            continue;
                        }
                        length = 0;
                        // An entry's header runs up to bytes8 or bytes9. It is always collected,
                        // and its bytes, read as chars, form the text that decides whether the
                        // entry is kept.
                        while(num3 < array2.Length && !ByteSequenceMatcher.zge(array2, num3, bytes8) && !ByteSequenceMatcher.zge(array2, num3, bytes9))
                        {
                            AppendByte(ref destinationArray, ref length, array2[num3]);
                            stringBuilder.Append((char)array2[num3]);
                            num3++;
                        }
                        bool used = this.ContainsAny(stringBuilder.ToString(), font.abhv());
                        // The body runs until one of bytes10 to bytes13. It is buffered only for
                        // kept entries but skipped in both cases.
                        while(num3 < array2.Length && !ByteSequenceMatcher.zge(array2, num3, bytes10) && !ByteSequenceMatcher.zge(array2, num3, bytes11) && !ByteSequenceMatcher.zge(array2, num3, bytes12) && !ByteSequenceMatcher.zge(array2, num3, bytes13))
                        {
                            if(used)
                            {
                                AppendByte(ref destinationArray, ref length, array2[num3]);
                            }
                            num3++;
                        }
                        if(used)
                        {
                            // Three closing bytes are added for kept entries, bounded by the end
                            // of the data.
                            for(int num7 = 0; num7 < 3 && num3 + num7 < array2.Length; num7++)
                            {
                                AppendByte(ref destinationArray, ref length, array2[num3 + num7]);
                            }
                        }
                        // Skips three bytes whichever of the four markers matched, which keeps
                        // dropped and kept entries in step.
                        num3 += 3;
                        for(int num6 = 0; num6 < 2; num6++)
                        {
                            if(num3 < array2.Length && (ByteSequenceMatcher.zge(array2, num3, bytes3) || ByteSequenceMatcher.zge(array2, num3, bytes4)))
                            {
                                if(used)
                                {
                                    AppendByte(ref destinationArray, ref length, array2[num3]);
                                }
                                num3++;
                            }
                        }
                        // A kept entry is written as one piece: header, body, closing bytes and
                        // separators.
                        if(used)
                        {
                            binaryWriter2.Write(destinationArray, 0, length);
                        }
                    }
                }
            }
            // Stores the filtered data on the font before it is encrypted. MemoryStream.ToArray
            // still works after the inner writer has disposed the stream.
            font.__n19581e27de7ced00ff1ce50b().uqh(memoryStream.ToArray());
            // One encryptor instance processes every byte in order, producing array3 of the same
            // length.
            Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
            byte[] array3 = new byte[font.__n19581e27de7ced00ff1ce50b().uqg().Length];
            int num4 = 0;
            while(num4 < font.__n19581e27de7ced00ff1ce50b().uqg().Length)
            {
                array3[num4] = encryptor.zbq(font.__n19581e27de7ced00ff1ce50b().uqg()[num4]);
                num4++;
            }
            // Header: bytes 128 and 2, then the length in little-endian order. For example,
            // 0x012345 is written as 0x45, 0x23, 0x01, 0x00.
            binaryWriter.Write((byte)128);
            binaryWriter.Write((byte)2);
            binaryWriter.Write((byte)array3.Length);
            binaryWriter.Write((byte)(array3.Length >> 8));
            binaryWriter.Write((byte)(array3.Length >> 16));
            binaryWriter.Write((byte)(array3.Length >> 24));
            binaryWriter.Write(array3);
            // Searches the source from the end of the copied prefix for bytes14, stopping at the
            // last byte if it is absent.
            while(num != buffer.Length - 1 && !ByteSequenceMatcher.zge(buffer, num, bytes14))
            {
                num++;
            }
            // If 128,1 sits six bytes earlier, the tail starts there. For example, num 500 becomes
            // 494 and those six bytes are included.
            if(ByteSequenceMatcher.zge(buffer, num - 6, array))
            {
                num -= 6;
            }
            binaryWriter.Write(buffer, num, buffer.Length - num);
        }
    }
}
