/*
 * Decodes the operand and operator bytes of a CFF-style DICT stream, reading from loi at the
 * cursor loj inherited from abz. A caller can classify the byte under loj with PeekTokenType, then
 * call ReadInteger, ReadReal or ReadOperator to decode that token. Each reader leaves loj on the
 * last byte it read rather than one past it, so the next token starts at loj + 1. EncodeInteger
 * produces the five-byte integer form that ReadInteger's prefix-29 branch decodes.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;
using System.Text;
using System.Globalization;
internal class CffDictTokenReader : abz
{
    public CffDictTokenReader(spr᪽ source) : base(source)
    {
    }

    /// <summary>
    /// Looks only at the byte at loj and never moves loj. Bytes 32–246, 247–254, 28 and 29 are
    /// reported as Int, 30 as Real, and every other byte (0–27, 31, 255) as Name.
    /// </summary>
    public PSObjectTypeEnum PeekTokenType()
    {
        byte b = loi.ᜀ(loj);

        if (b >= 32 && b <= 246){
            return PSObjectTypeEnum.Int;
        }else if ((b >= 247 && b <= 254) || b == 28){
            return PSObjectTypeEnum.Int;
        }else if (b == 30){
            return PSObjectTypeEnum.Real;
        }else if (b == 28 || b == 29)
        {
            return PSObjectTypeEnum.Int;
        }else
        {
            return PSObjectTypeEnum.Name;
        }

    }

    /// <summary>
    /// Decodes from the byte at loj and advances loj over any extra operand bytes, leaving it on
    /// the last one. When the bytes run short, it returns 0 and loj stays on the prefix byte.
    /// </summary>
    public int ReadInteger()
    {
        byte b1 = loi.ᜀ(loj);
        // Every byte up to 246 except 28 and 29 is a one-byte value b1 - 139, including bytes
        // below 32. For example, 139 gives 0, 32 gives -107 and 246 gives 107.
        if (b1 != 28 && b1 != 29 && b1 <= 246)
        {
            return b1 - 139;
        }
        else if (b1 >= 247 && b1 <= 250)
        {
            // The check runs before loj moves, so a truncated token returns 0 and leaves loj on
            // the prefix byte.
            if ((loj + 1) >= loi.ᜂ())
                return 0;
            byte b2 = loi.ᜀ(++loj);
            // This covers 108 to 1131. For example, 247,0 gives 108 and 250,255 gives 3*256 + 255
            // + 108 = 1131.
            return (b1 - 247) * 256 + b2 + 108;
        }
        else if (b1 >= 251 && b1 <= 254)
        {
            if ((loj + 1) >= loi.ᜂ())
                return 0;
            byte b2 = loi.ᜀ(++loj);
            // This mirrors the positive form and covers -108 to -1131. For example, 251,0 gives
            // -108 and 254,255 gives -1131.
            return -(b1 - 251) * 256 - b2 - 108;
        }
        else if (b1 == 28)
        {
            if ((loj + 2) >= loi.ᜂ())
                return 0;
            byte b2 = loi.ᜀ(++loj);
            byte b3 = loi.ᜀ(++loj);
            // The cast to short sign-extends the 16-bit big-endian value, so 0xFF,0xFE gives -2
            // rather than 65534.
            return (short)((b2 << 8) | b3);
        }
        else if (b1 == 29)
        {
            if ((loj + 4) >= loi.ᜂ())
                return 0;
            byte b2 = loi.ᜀ(++loj);
            byte b3 = loi.ᜀ(++loj);
            byte b4 = loi.ᜀ(++loj);
            byte b5 = loi.ᜀ(++loj);
            // This is a 32-bit big-endian value. For example, 00 00 03 E8 gives 1000, and a high
            // bit set in b2 shifts into the sign bit, so the result is negative.
            return ((b2 << 24) | (b3 << 16) | (b4 << 8) | b5);
        }
        else
        {
            // Only byte 255 reaches here, since every other value is taken by an earlier branch.
            return 0;
        }
    }

    /// <summary>
    /// Expects loj on the prefix byte, so the first increment moves to the first byte of packed
    /// nibbles. On return, loj sits on the byte that held the terminating nibble.
    /// </summary>
    public double ReadReal()
    {
     // A nibble of 15 indicates the end of the real number
        byte b = loi.ᜀ(++loj);
        byte nibble; //a half of b;
        StringBuilder R = new StringBuilder();
        Boolean finished = false;

        while (true)
        {
            // The high nibble is handled before the low one, which matches the order in which the
            // digits are written.
            nibble = (byte)(b >> 4);
            switch (nibble)
            {
                case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                    R.Append(nibble);
                    break;
                case 10:
                    // The invariant separator is the one double.Parse expects at the end, because
                    // that call also uses InvariantCulture.
                    R.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                    break;
                case 11:
                    // Nibbles 11, 12 and 14 append the strings returned by PdfNamedAction.b, and
                    // those strings become part of the text handed to double.Parse.
                    R.Append(PdfNamedAction.b("", 5));
                    break;
                case 12:
                    R.Append(PdfNamedAction.b("", 5));
                    break;
                // Nibble 13 contributes nothing to the string.
                case 13:
                    break;
                case 14:
                    R.Append(PdfNamedAction.b("", 5));
                    break;
                case 15:
                    finished = true;
                    break;
                default:
                    break;
            }
            if (finished)
                break;

            // The low nibble is read from the same byte, so one byte carries two symbols.
            nibble = (byte)(b & 0x0F);

            switch (nibble)
            {
                case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                    R.Append(nibble);
                    break;
                case 10:
                    R.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                    break;
                case 11:
                    R.Append(PdfNamedAction.b("", 5));
                    break;
                case 12:
                    R.Append(PdfNamedAction.b("", 5));
                    break;
                case 13:
                    break;
                case 14:
                    R.Append(PdfNamedAction.b("", 5));
                    break;
                case 15:
                    finished = true;
                    break;
                default:
                    break;
            }
            if (finished)
                break;

            // A new byte is fetched only after both nibbles are used, and the loop ends only on a
            // 15 nibble.
            b = loi.ᜀ(++loj);
        }
        // For example, bytes 0x2A 0x5F give the nibbles 2, 10, 5, 15, which build "2.5" and return
        // 2.5. If the first nibble is 15, the builder is empty and double.Parse throws
        // FormatException.
        return double.Parse(R.ToString(), CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Maps the byte at loj to an operator string. Bytes 0–31 each return a string from
    /// PdfNamedAction.b, and byte 12 is a two-byte escape.
    /// </summary>
    public string ReadOperator()
    {
        const int DICT_BLUE_VALUES = 13;

        byte b = loi.ᜀ(loj);
        switch (b)
        {
            case 0:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 1:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 2:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 3:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 4:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 5:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 6:
                return PdfNamedAction.b("", 13);
            case 7:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 8:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 9:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 10:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 11:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 12:
                // If there is no byte after 12, the method returns without moving loj. Otherwise
                // loj advances onto the second byte, which chooses among 0–38 or the default arm.
                if ((loj + 1) >= loi.ᜂ())
                    return PdfNamedAction.b("", DICT_BLUE_VALUES);
                loj++;
                int index = loi.ᜀ(loj);
                return index switch
                {
                    0 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    1 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    2 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    3 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    4 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    5 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    6 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    7 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    8 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    9 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    10 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    11 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    12 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    13 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    14 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    15 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    16 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    17 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    18 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    19 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    20 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    21 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    22 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    23 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    24 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    25 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    26 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    27 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    28 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    29 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    30 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    31 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    32 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    33 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    34 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    35 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    36 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    37 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    38 => PdfNamedAction.b("", DICT_BLUE_VALUES),
                    _ => PdfNamedAction.b("", DICT_BLUE_VALUES),
                };
            case 13:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 14:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 15:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 16:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 17:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 18:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 19:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 20:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 21:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 22:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 23:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 24:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 25:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 26:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 27:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 28:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 29:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 30:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            case 31:
                return PdfNamedAction.b("", DICT_BLUE_VALUES);
            default:
                break;
        }
        // Bytes 32 and above leave the switch and end in an ane exception instead of a result.
        throw new ane(PdfNamedAction.b("", DICT_BLUE_VALUES));
    }
    /// <summary>
    /// Always uses the five-byte form, prefix 0x1d (29) followed by the value in big-endian order,
    /// even for small values. For example, 1000 encodes as 1D 00 00 03 E8 and -1 as 1D FF FF FF FF,
    /// and both read back unchanged through ReadInteger.
    /// </summary>
    public static byte[] EncodeInteger(int value)
    {
        return new byte[] { (byte)0x1d, (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
