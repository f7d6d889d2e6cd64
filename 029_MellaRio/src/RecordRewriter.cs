using System;

partial class RecordRewriter
{
    // данные -> tStrBuf
    static public byte [] Serialize(Object data)
    {
        // If the type is not listed, the method returns null. A null argument throws on GetType().
        byte[] res = null;

        switch (Type.GetTypeCode(data.GetType()))
        {
            case TypeCode.String:
                {
                    string str = (string)data;

                    // The layout is a 2-byte length, then tag 0x17, a char count, a Unicode flag,
                    // and UTF-16 text. The length excludes its own 2 bytes; for example, "ab"
                    // gives 9 bytes with a prefix of 7. The count is stored as one byte, so only
                    // strings of up to 255 chars keep a correct count.
                    res = new byte[5 + str.Length * 2];

                    Array.Copy(BitConverter.GetBytes((UInt16)(res.Length - 2)), 0, res, 0, 2);
                    res[2] = 0x17;
                    res[3] = (byte)str.Length;
                    res[4] = 0x01;
                    Array.Copy(System.Text.Encoding.Unicode.GetBytes(str), 0, res, 5, str.Length * 2);

                    break;
                }
            case TypeCode.Int32:
                {
                    // Numeric values are stored as the 0x1F double token at offset 2, after a
                    // length prefix of 9 (0x09, 0x00). Int16 and Int32 values are widened to
                    // double first.
                    res = new byte[11];

                    res[0] = 0x09;
                    res[2] = 0x1F;
                    Array.Copy(BitConverter.GetBytes((double)((Int32)data)), 0, res, 3, 8);

                    break;
                }
            case TypeCode.Int16:
                {
                    res = new byte[11];

                    res[0] = 0x09;
                    res[2] = 0x1F;
                    Array.Copy(BitConverter.GetBytes((double)((Int16)data)), 0, res, 3, 8);

                    break;
                }
            case TypeCode.Double:
                {
                    res = new byte[11];

                    res[0] = 0x09;
                    res[2] = 0x1F;
                    Array.Copy(BitConverter.GetBytes((double)data), 0, res, 3, 8);

                    break;
                }
            case TypeCode.DateTime:
                {
                    res = new byte[11];

                    res[0] = 0x09;
                    res[2] = 0x1F;
                    // Dates are converted to a numeric value and stored as a double token.
                    Array.Copy(BitConverter.GetBytes(DateConverter.asia((DateTime)data, false)), 0, res, 3, 8);

                    break;
                }
        }

        return res;
    }
    /// <summary>
    /// Reads one value token back. With pos == -1 the buffer starts with a 2-byte length and the
    /// token starts at offset 2; otherwise the whole buffer length counts as the token length.
    /// Returns null when the length is wrong or the tag is unknown.
    /// </summary>
    static public Object Deserialize(byte[] buf, int pos)
    {
        int len = buf.Length;

        if (pos == -1)
        {
            if (buf.Length < 2) { return null; }

            len = BitConverter.ToUInt16(buf, 0);
            pos = 2;
        }

        if (len == 0) { return null; }
        if (len < 3 || pos < 0 || pos + len > buf.Length) { return null; }

        switch (buf[pos])
        {
            case 0x17:
                {
                    int sn = buf[pos + 1];
                    bool fUnicode = buf[pos + 2] != 0;

                    // The declared length must match exactly for the chosen encoding. For example,
                    // sn = 3 needs len = 9 when the text is Unicode and len = 6 when it is not.
                    if (fUnicode && (sn * 2 + 3 == len)) { return System.Text.Encoding.Unicode.GetString(buf, pos + 3, sn * 2); }
                    if ((!fUnicode) && (sn + 3 == len)) { char[] chars = new char[sn]; for (int i = 0; i < sn; i++) { chars[i] = (char)buf[pos + 3 + i]; } return new string(chars); }

                    return null;
                }
            case 0x1E:
                {
                    // A 0x1E token is a 2-byte unsigned integer returned as int, so the token is 3
                    // bytes in total.
                    if (len == 3) { return (int)BitConverter.ToUInt16(buf, pos + 1); }

                    return null;
                }
            case 0x1F:
                {
                    if (len == 9) { return BitConverter.ToDouble(buf, pos + 1); }

                    return null;
                }
        }

        return null;
    }
    /// <summary>
    /// Uses the same length rules as Deserialize without decoding anything. When fNumberOnly is
    /// set, string tokens are rejected.
    /// </summary>
    static public bool Matches(byte[] buf, int pos, bool fNumberOnly)
    {
        int len = buf.Length;

        if (pos == -1)
        {
            if (buf.Length < 2) { return false; }

            len = BitConverter.ToUInt16(buf, 0);
            pos = 2;
        }

        // Unlike Deserialize, a zero length is caught by len < 3 and gives false.
        if (len < 3 || pos < 0 || pos + len > buf.Length) { return false; }

        if (buf[pos] == 0x17)
        {
            if (fNumberOnly) { return false; }

            int sn = buf[pos + 1];
            bool fUnicode = buf[pos + 2] != 0;

            if (fUnicode) { return sn * 2 + 3 == len; }

            return sn + 3 == len;
        }

        switch (buf[pos])
        {
            case 0x1E:
                {
                    return len == 3;
                }
            case 0x1F:
                {
                    return len == 9;
                }
        }

        return false;
    }
    /// <summary>
    /// Walks the token stream and counts only the 0x18/0x19 tokens, because those are the ones
    /// Reformat shrinks. The walk stops at the first unknown tag or truncated token and returns the
    /// count so far. The step sizes here must match Reformat, or the output buffer will be sized
    /// wrong.
    /// </summary>
    static public int MeasureEntry(byte[] buf, int pos, int cb)
    {
        int res = 0;

        if (pos == -1)
        {
            if (buf.Length < 2) { return res; }

            pos = 2;
            cb = pos + BitConverter.ToUInt16(buf, 0);
        }

        if (cb > buf.Length) { cb = buf.Length; }

        while (pos < cb)
        {
            switch (buf[pos])
            {
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    {
                        pos++; break;
                    }
                case 0x17:
                    {
                        if (pos + 3 > cb) { return res; }

                        byte sn = buf[pos + 1];

                        if (buf[pos + 2] != 0) { pos += (ushort)(sn * 2 + 3); }
                        else { pos += (ushort)(sn + 3); }

                        break;
                    }
                case 0x18:
                    {
                        if (pos + 2 > cb) { return res; }

                        if (buf[pos + 1] == 0x19)
                        {
                            if (pos + 14 > cb) { return res; }

                            res++;

                            pos += 14;
                        }
                        else if (buf[pos + 1] == 0x1D)
                        {
                            // Unlike Reformat, there is no bounds check here; the loop condition
                            // alone stops the walk.
                            pos += 6;
                        }
                        else
                        {
                            pos++;
                        }

                        break;
                    }
                case 0x19:
                    {
                        if (pos + 4 > cb) { return res; }

                        if (buf[pos + 1] == 0x04)
                        {
                            // This token carries a count in the next two bytes, and count + 1
                            // two-byte entries follow 4 header bytes. For example, cbChoose = 10
                            // advances by 26.
                            ushort cbChoose = BitConverter.ToUInt16(buf, pos + 2); pos += cbChoose * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }

                        break;
                    }
                case 0x1C:
                case 0x1D:
                    {
                        pos += 2; break;
                    }
                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    {
                        pos += 3; break;
                    }
                case 0x22: case 0x42: case 0x62:
                    {
                        pos += 4; break;
                    }
                case 0x01:
                case 0x23: case 0x43: case 0x63:
                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x4A: case 0x6A:
                case 0x2C: case 0x4C: case 0x6C:
                    {
                        pos += 5; break;
                    }
                case 0x28: case 0x48: case 0x68:
                case 0x39: case 0x59: case 0x79:
                case 0x3A: case 0x5A: case 0x7A:
                case 0x3C: case 0x5C: case 0x7C:
                    {
                        pos += 7; break;
                    }
                case 0x20: case 0x40: case 0x60:
                    {
                        pos += 8; break;
                    }
                case 0x1F:
                case 0x25: case 0x45: case 0x65:
                case 0x2B: case 0x4B: case 0x6B:
                case 0x2D: case 0x4D: case 0x6D:
                    {
                        pos += 9; break;
                    }
                case 0x3B: case 0x5B: case 0x7B:
                case 0x3D: case 0x5D: case 0x7D:
                    {
                        pos += 11; break;
                    }
                default:
                    {
                        return res;
                    }
            }
        }

        return res;
    }
    // cce == 0 -> 'такого формула не содержит'
#if MELLARIO_UNSETTLED_REFORMAT // reads the sheet context's region list under names it no longer has; called by nothing, the built copy is RecordPatcher.RewriteBlock
    static public byte[] Reformat(byte[] buf, int pos, int cb, SheetContext ew)
    {
        // Each 14-byte extended table token becomes an 11-byte area token, so the output is
        // exactly 3 bytes shorter per counted token. For example, two such tokens in a 40-byte
        // buffer give a 34-byte result.
        int cce = MeasureEntry(buf, pos, cb);

        // When there is nothing to rewrite, the input array itself is returned, not a copy, so
        // callers must not assume they own a new buffer.
        if (cce == 0) { return buf; }

        byte[] res = new byte[buf.Length - cce * 3];

        int pD = 0;

        if (pos == -1)
        {
            pos = 2;

            int cbOld = BitConverter.ToUInt16(buf, 0);

            cb = pos + cbOld;
            pD = 2;

            // This is the new length prefix. For example, cbOld = 40 with cce = 2 gives 34.
            int cbNew = (short)(cbOld - cce * 3);

            Array.Copy(BitConverter.GetBytes(cbNew), 0, res, 0, 2);

            if (cb <= buf.Length)
            {
                // Bytes after the formula are copied to the end of the result now, because the
                // loop below writes only up to the end of the token stream.
                Array.Copy(buf, cb, res, cbNew + 2, buf.Length - cb);
            }
        }

        if (cb > buf.Length) { cb = buf.Length; }

        // This sheet index goes into every rewritten reference, so the rewritten areas always
        // point at the current sheet.
        int iSheet = ew.jsn().rdz().kjg(ew.jsn().red(), ew.juy());

        byte[] ref3d = new byte[3];

        ref3d[0] = 0x5B;
        Array.Copy(BitConverter.GetBytes((ushort)iSheet), 0, ref3d, 1, 2);

        while (pos < cb)
        {
            switch (buf[pos])
            {
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    {
                        res[pD++] = buf[pos++];

                        break;
                    }
                case 0x17:
                    {
                        // Every early return leaves the rest of res zero-filled. The length prefix
                        // was already written for the full expected size.
                        if (pos + 3 > cb) { return res; }

                        byte sn = buf[pos + 1];

                        if (buf[pos + 2] != 0)
                        {
                            if (pos + sn * 2 + 3 > cb) { return res; }

                            Array.Copy(buf, pos, res, pD, sn * 2 + 3); pD += sn * 2 + 3; pos += (ushort)(sn * 2 + 3);
                        }
                        else
                        {
                            if (pos + sn + 3 > cb) { return res; }

                            Array.Copy(buf, pos, res, pD, sn + 3); pD += sn + 3; pos += (ushort)(sn + 3);
                        }

                        break;
                    }
                case 0x18:
                    {
                        if (pos + 2 > cb) { return res; }

                        if (buf[pos + 1] == 0x19)
                        {
                            if (pos + 14 > cb) { return res; }

                            int id = BitConverter.ToInt32(buf, pos + 6);
                            int index = BitConverter.ToUInt16(buf, pos + 10);
                            CellContext ctx = ew.jtp().rmn(id);

                            if (ctx != null && index < ctx.ouf().Count)
                            {
                                Array.Copy(ref3d, 0, res, pD, 3);

                                // The flag bits in byte 5 choose the reference class: bit 0x08
                                // gives 0x7B, bit 0x04 gives 0x5B, and neither gives 0x3B. The
                                // sheet index is kept from ref3d.
                                if ((buf[pos + 5] & 0x08) != 0) { res[pD] = 0x7B; }
                                else if ((buf[pos + 5] & 0x04) != 0) { res[pD] = 0x5B; }
                                else { res[pD] = 0x3B; }

                                int col = ctx.oua() + index;
                                int first = ctx.otz();

                                // When ouk() > 0, the first row moves down by one; when oux() is
                                // true, the last row moves up by one. For example, otz = 4 and ouc
                                // = 20 with both set give rows 5..19.
                                if (ctx.ouk() > 0) { first++; }

                                int last = ctx.ouc();

                                if (ctx.oux()) { last--; }

                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, res, pD + 3, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)last), 0, res, pD + 5, 2);
                                // Only the low byte of the column is written, and the bytes at
                                // offsets 8 and 10 stay zero from array creation. This relies on
                                // the column fitting in a byte.
                                res[pD + 7] = (byte)col;
                                res[pD + 9] = (byte)col;
                            }
                            else
                            {
                                // When the table or column cannot be resolved, the token becomes
                                // 0x3D. Its payload bytes stay zero, but the token still takes 11
                                // bytes so the output length stays consistent with MeasureEntry.
                                res[pD] = 0x3D;
                            }

                            pD += 11;
                            pos += 14;
                        }
                        else if (buf[pos + 1] == 0x1D)
                        {
                            if (pos + 6 > cb) { return res; }

                            Array.Copy(buf, pos, res, pD, 6); pD += 6; pos += 6;
                        }
                        else
                        {
                            res[pD++] = buf[pos++];
                        }

                        break;
                    }
                case 0x19:
                    {
                        if (pos + 4 > cb) { return res; }

                        if (buf[pos + 1] == 0x04)
                        {
                            ushort cbChoose = BitConverter.ToUInt16(buf, pos + 2);

                            if (pos + cbChoose * 2 + 6 > cb) { return res; }

                            Array.Copy(buf, pos, res, pD, cbChoose * 2 + 6); pD += cbChoose * 2 + 6; pos += cbChoose * 2 + 6;
                        }
                        else
                        {
                            Array.Copy(buf, pos, res, pD, 4); pD += 4; pos += 4;
                        }

                        break;
                    }
                // Tags 0x1A/0x1B end the rewrite after copying one byte. MeasureEntry has no case
                // for these tags and stops there too.
                case 0x1A:
                case 0x1B:
                    {
                        res[pD++] = buf[pos++];

                        return res;
                    }
                case 0x1C:
                case 0x1D:
                    {
                        if (pos + 2 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 2); pD += 2; pos += 2;

                        break;
                    }
                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    {
                        if (pos + 3 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 3); pD += 3; pos += 3;

                        break;
                    }
                case 0x22: case 0x42: case 0x62:
                    {
                        if (pos + 4 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 4); pD += 4; pos += 4;

                        break;
                    }
                case 0x01:
                case 0x23: case 0x43: case 0x63:
                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x4A: case 0x6A:
                case 0x2C: case 0x4C: case 0x6C:
                    {
                        if (pos + 5 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 5); pD += 5; pos += 5;

                        break;
                    }
                case 0x28: case 0x48: case 0x68:
                case 0x39: case 0x59: case 0x79:
                case 0x3A: case 0x5A: case 0x7A:
                case 0x3C: case 0x5C: case 0x7C:
                    {
                        if (pos + 7 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 7); pD += 7; pos += 7;

                        break;
                    }
                case 0x20: case 0x40: case 0x60:
                    {
                        if (pos + 8 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 8); pD += 8; pos += 8;

                        break;
                    }
                case 0x1F:
                case 0x25: case 0x45: case 0x65:
                case 0x2B: case 0x4B: case 0x6B:
                case 0x2D: case 0x4D: case 0x6D:
                    {
                        if (pos + 9 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 9); pD += 9; pos += 9;

                        break;
                    }
                case 0x3B: case 0x5B: case 0x7B:
                case 0x3D: case 0x5D: case 0x7D:
                    {
                        if (pos + 11 > cb) { return res; }

                        Array.Copy(buf, pos, res, pD, 11); pD += 11; pos += 11;

                        break;
                    }
                default:
                    {
                        return res;
                    }
            }
        }

        return res;
    }
#endif
}
