/// <summary>
/// Decodes CFF DICT-style operands, reading source at the inherited position. ReadObjectType peeks
/// at the current byte without moving, to classify the token as an integer, a real or a name. The
/// caller then uses ReadNumber, ReadReal or ReadName. Each of these leaves position on the last
/// byte of its token rather than past it. Byte 12 begins a two-byte escaped operator name.
/// </summary>
internal class PostScriptTokenReader : CharStringReader
{
    public PostScriptTokenReader(SegmentedByteArray data) : base(data)
    {
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
    {
        byte number = source.GetByte(position);

        // Bytes 28 and 29 prefix 2- and 4-byte integers, and bytes 32-254 encode integers
        // themselves. Byte 30 starts a real. Every other byte (0-27, 31, 255) is classed as a
        // name.
        if ((number >= 28 && number <= 29) || (number >= 32 && number <= 254))
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }

        if (number == 30)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
        }

        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
    }

    public int ReadNumber()
    {
        byte number = source.GetByte(position);

        if (number == 28)
        {
            // The two following bytes must exist; if the buffer is too short, the method returns 0
            // without advancing.
            if (position + 2 >= source.CurrentLength)
            {
                return 0;
            }

            int high = source.GetByte(++position);
            int low = source.GetByte(++position);
            // The cast to short sign-extends the 16-bit value, so the bytes FF 38 give -200.
            return (short)(high << 8 | low);
        }

        if (number == 29)
        {
            if (position + 4 >= source.CurrentLength)
            {
                return 0;
            }

            int b1 = source.GetByte(++position);
            int b2 = source.GetByte(++position);
            int b3 = source.GetByte(++position);
            int b4 = source.GetByte(++position);
            // This is a big-endian 32-bit value; shifting the first byte by 24 puts its top bit in
            // the sign bit.
            return b1 << 24 | b2 << 16 | b3 << 8 | b4;
        }

        // For bytes 32-246 the value is the byte minus 139, a range of -107..107; for example, 139
        // gives 0.
        if (number <= 246)
        {
            return number - 139;
        }

        if (number <= 250)
        {
            if (position + 1 >= source.CurrentLength)
            {
                return 0;
            }

            int next = source.GetByte(++position);
            // Bytes 247-250 plus the next byte give 108..1131. For example, 247 then 0 gives 108,
            // and 250 then 255 gives 3*256+255+108 = 1131.
            return (number - 247) * 256 + next + 108;
        }

        if (number <= 254)
        {
            if (position + 1 >= source.CurrentLength)
            {
                return 0;
            }

            int next = source.GetByte(++position);
            // Bytes 251-254 mirror this with negative values, -108..-1131; for example, 251 then
            // 10 gives -118.
            return -((number - 251) * 256) - next - 108;
        }

        // Only byte 255 reaches this point, and it yields 0.
        return 0;
    }

    public double ReadReal()
    {
        // Steps past the prefix byte 30. Each following byte is read high nibble first, then low
        // nibble.
        byte _number = source.GetByte(++position);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        bool leftNibble = true;
        bool end = false;

        while (true)
        {
            byte nibble = leftNibble ? (byte)(_number >> 4) : (byte)(_number & 15);

            // Nibbles 0-9 are appended as digits, and the other nibbles are markers. Nibble 13 has
            // no case, so it appends nothing.
            if (nibble <= 9)
            {
                sb.Append(nibble);
            }
            else
            {
                switch (nibble)
                {
                    case 10:
                        // The invariant separator matches the invariant-culture Parse below, so
                        // the result does not depend on the current locale.
                        sb.Append(System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        sb.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
                        break;
                    case 12:
                        sb.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
                        break;
                    case 14:
                        sb.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
                        break;
                    case 15:
                        // Nibble 15 ends the number and may sit in either half of a byte.
                        end = true;
                        break;
                }
            }

            if (end)
            {
                return double.Parse(sb.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            }

            leftNibble = !leftNibble;

            // A new byte is fetched only after both halves of the current one are used. As a
            // result, position ends on the byte that holds the terminator.
            if (leftNibble)
            {
                _number = source.GetByte(++position);
            }
        }
    }

    public string ReadName()
    {
        // The byte is an operator code; any value above 31 throws a PostScriptException.
        byte number = source.GetByte(position);

        if (number > 31)
        {
            throw new PostScriptException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }

        switch (number)
        {
            case 6:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 9:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 12:
                {
                    // Byte 12 needs a second byte. At the end of the buffer, a name is returned
                    // without advancing.
                    if (position + 1 >= source.CurrentLength)
                    {
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                    }

                    // Moves onto the escape's second byte, so position ends on the operator's last
                    // byte.
                    position++;
                    int escaped = source.GetByte(position);

                    switch (escaped)
                    {
                        case 9:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 10:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 11:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 12:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 13:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 14:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 17:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 18:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        case 19:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                        default:
                            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
                    }
                }
            case 19:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            // Operator codes without a case of their own fall through to this return.
            default:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
        }
    }
}
