/*
 * Converts a data-validation description held in a SharedFormula to and from one flat byte record.
 * Serialize fills the inherited data buffer and Deserialize builds a new SharedFormula from a
 * buffer, and both use the same layout: 4 header bytes of packed flags, then four length-prefixed
 * strings, two length-prefixed byte blocks, a range count and 8 bytes per range. Serialize first
 * works out the exact total size, because data is allocated once and the write helpers only return
 * the next offset. The maxPrimary and maxSecondary fields hold anchor coordinates that both
 * directions update from the ranges.
 */
using System;
using System.Text;

internal class PacketCodec : PacketBase
{
    #region Field
    /// <summary>
    /// Used only by Deserialize, which takes Rows2() for the new SharedFormula and Records() for
    /// decoding the text and formula blocks.
    /// </summary>
    private Worksheet2 worksheet;
    /// <summary>
    /// Being fields, these keep their values across calls: Serialize only ever lowers maxPrimary
    /// (moving maxSecondary with it), while Deserialize overwrites both with the first range read.
    /// </summary>
    private int maxPrimary = 1048575;
    private int maxSecondary = 16383;
    #endregion

    #region Constructor
    internal PacketCodec(Worksheet2 sheet)
    {
        Tag(446);
        worksheet = sheet;
    }
    #endregion

    #region Property
    internal int MaxPrimary
    {
        get { return maxPrimary; }
    }

    internal int MaxSecondary
    {
        get { return maxSecondary; }
    }
    #endregion

    #region Function
    /// <summary>
    /// Returns false and leaves data untouched when the validation is clean or holds no
    /// RangeBounds; otherwise sizes, allocates and fills data and returns true.
    /// </summary>
    internal bool Serialize(SharedFormula validation)
    {
        if (validation.IsClean)
        {
            return false;
        }

        int rangeCount = 0;
        // Only RangeBounds entries are counted, and the write loop below skips the same entries,
        // so the count and the range bytes agree. The strict comparison keeps the earliest range
        // on ties; for FirstX 12 then 5, maxPrimary ends at 5 and maxSecondary at that range's
        // FirstY.
        for (int i = 0; i < validation.Ranges.Count; i++)
        {
            object item = validation.Ranges[i];
            if (item is RangeBounds)
            {
                RangeBounds bounds = (RangeBounds)item;
                if (bounds.FirstX < maxPrimary)
                {
                    maxPrimary = bounds.FirstX;
                    maxSecondary = bounds.FirstY;
                }
                rangeCount++;
            }
        }
        if (rangeCount == 0)
        {
            return false;
        }

        // The 14 fixed bytes are the 4 header bytes, the 4-byte text length field, the 4-byte
        // formula length field and the 2-byte range count; two ranges give 30 bytes before
        // strings.
        int size = 14 + rangeCount * 8;
        byte[] alias = SpreadsheetUtilities.EncodeAsSingleByteChars(validation.Alias);
        size += GetStringSize(alias);
        byte[] label = SpreadsheetUtilities.EncodeAsSingleByteChars(validation.Label);
        size += GetStringSize(label);
        byte[] note = SpreadsheetUtilities.EncodeAsSingleByteChars(validation.Note);
        size += GetStringSize(note);
        byte[] description = SpreadsheetUtilities.EncodeAsSingleByteChars(validation.Description);
        size += GetStringSize(description);

        byte[] text = null;
        // Text is written only for kinds other than Any and only from TextBytes, so it stays null
        // when Text is set but TextBytes is not.
        if (validation.ValueKind != HorizontalAlign.Any)
        {
            if ((validation.Text != null && validation.Text != "") || validation.TextBytes != null)
            {
                text = validation.TextBytes;
            }
        }
        if (text != null)
        {
            size += text.Length;
        }

        byte[] formula = null;
        // A formula block is written only for the two-operand modes, and never for List, Custom or
        // Any.
        if ((validation.Mode == PhaseKind.Between || validation.Mode == PhaseKind.NotBetween)
            && validation.ValueKind != HorizontalAlign.List
            && validation.ValueKind != HorizontalAlign.Custom
            && validation.ValueKind != HorizontalAlign.Any)
        {
            formula = validation.FormulaBytes;
        }
        if (formula != null)
        {
            size += formula.Length;
        }

        // From here every write must fit inside this exact total.
        Size((short)size);
        data = new byte[size];

        // The low nibble of byte 0 holds the kind code 1 to 7; Any leaves it 0, which Deserialize
        // maps back to Any.
        switch (validation.ValueKind)
        {
            case HorizontalAlign.Integer:
                data[0] = 1;
                break;
            case HorizontalAlign.Decimal:
                data[0] = 2;
                break;
            case HorizontalAlign.List:
                data[0] = 3;
                // Bit 1 of byte 1 is set when no recalculation is needed; Deserialize reads it
                // inverted.
                if (!validation.NeedsRecalculation)
                {
                    data[1] = 2;
                }
                // When text starts with byte 23, bit 7 of byte 0 is set if the length is exactly a
                // 3-byte header plus text[1] characters, one byte each when text[2] is 0 or two
                // when it is 1; text[1] = 5, text[2] = 0 and length 8 sets it.
                if (text != null && text.Length > 0 && text[0] == 23)
                {
                    if (text[2] == 0)
                    {
                        if (text.Length == text[1] + 3)
                        {
                            data[0] |= 128;
                        }
                    }
                    else if (text[2] == 1 && text.Length == 2 * text[1] + 3)
                    {
                        data[0] |= 128;
                    }
                }
                break;
            case HorizontalAlign.Date:
                data[0] = 4;
                break;
            case HorizontalAlign.Time:
                data[0] = 5;
                break;
            case HorizontalAlign.TextLength:
                data[0] = 6;
                break;
            case HorizontalAlign.Custom:
                data[0] = 7;
                break;
        }

        // Bits 4 and 5 of byte 0 hold the result mode; Stop leaves them 0, which Deserialize
        // decodes as Stop.
        switch (validation.ResultMode)
        {
            case AccessMode.Information:
                data[0] |= 32;
                break;
            case AccessMode.Warning:
                data[0] |= 16;
                break;
        }

        if (validation.IsShared)
        {
            data[1] |= 1;
        }
        // The style code is split: its low six bits go to bits 2 to 7 of byte 1, its high two bits
        // to bits 0 and 1 of byte 2. Code 9 puts 36 in byte 1, and Deserialize recovers (36 & 252)
        // >> 2 = 9.
        int styleCode = GetStyleCode(validation.Style);
        data[1] |= (byte)((styleCode & 63) << 2);
        if (validation.IsEnabled)
        {
            data[2] = 4;
        }
        if (validation.IsReadOnly)
        {
            data[2] |= 8;
        }
        data[2] |= (byte)((styleCode >> 6) & 3);

        // The comparison mode sits in the upper nibble of byte 2; Between leaves it 0, and the
        // values mirror the table in Deserialize.
        switch (validation.Mode)
        {
            case PhaseKind.Equal:
                data[2] |= 32;
                break;
            case PhaseKind.Greater:
                data[2] |= 64;
                break;
            case PhaseKind.GreaterOrEqual:
                data[2] |= 96;
                break;
            case PhaseKind.Less:
                data[2] |= 80;
                break;
            case PhaseKind.LessOrEqual:
                data[2] |= 112;
                break;
            case PhaseKind.NotBetween:
                data[2] |= 16;
                break;
            case PhaseKind.NotEqual:
                data[2] |= 48;
                break;
        }

        // Byte 3 stays zero. The write order Alias, Note, Label, Description must match the read
        // order in Deserialize; the sizing order above does not matter because only the sum is
        // used.
        int offset = 4;
        offset = WriteString(validation.Alias, alias, offset);
        offset = WriteString(validation.Note, note, offset);
        offset = WriteString(validation.Label, label, offset);
        offset = WriteString(validation.Description, description, offset);

        offset = WriteBytes(text, offset);
        offset = WriteBytes(formula, offset);

        // Copying two bytes of the int keeps its low 16 bits, in machine byte order as
        // BitConverter gives them, matching the ushort read in Deserialize.
        Array.Copy(BitConverter.GetBytes(rangeCount), 0, data, offset, 2);
        offset += 2;
        for (int i = 0; i < validation.Ranges.Count; i++)
        {
            object item = validation.Ranges[i];
            if (item is RangeBounds)
            {
                RangeBounds bounds = (RangeBounds)item;
                // Each range takes 8 bytes: FirstX and LastX as 16-bit values, then FirstY and
                // LastY as one byte each followed by a zero byte, so only their low byte survives.
                Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstX), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes((ushort)bounds.LastX), 0, data, offset, 2);
                offset += 2;
                data[offset] = (byte)bounds.FirstY;
                offset += 2;
                data[offset] = (byte)bounds.LastY;
                offset += 2;
            }
        }
        return true;
    }

    /// <summary>
    /// Maps styles to codes 1 to 10; any other value, NoControl included, gives 0, which
    /// Deserialize turns back into NoControl.
    /// </summary>
    private int GetStyleCode(CellStyle13 style)
    {
        switch (style)
        {
            case CellStyle13.On: return 1;
            case CellStyle13.Off: return 2;
            case CellStyle13.Disable: return 3;
            case CellStyle13.Hiragana: return 4;
            case CellStyle13.FullKatakana: return 5;
            case CellStyle13.HalfKatakana: return 6;
            case CellStyle13.FullAlpha: return 7;
            case CellStyle13.HalfAlpha: return 8;
            case CellStyle13.FullHangul: return 9;
            case CellStyle13.HalfHangul: return 10;
            default: return 0;
        }
    }

    /// <summary>
    /// A string field is a 2-byte character count, a 1-byte flag and the encoded bytes, so 3
    /// encoded bytes need 6; a null takes 4, matching the marker WriteString writes.
    /// </summary>
    private int GetStringSize(byte[] encoded)
    {
        if (encoded == null)
        {
            return 4;
        }
        return encoded.Length + 3;
    }

    /// <summary>
    /// For null bytes it writes count 1, flag 0 and one zero byte, the marker ReadString turns back
    /// into null. Otherwise the count is the character count of value, and the flag is 1 when the
    /// encoded byte count differs from it.
    /// </summary>
    private int WriteString(string value, byte[] encoded, int offset)
    {
        if (encoded == null)
        {
            data[offset] = 1;
            return offset + 4;
        }
        Array.Copy(BitConverter.GetBytes(value.Length), 0, data, offset, 2);
        if (value.Length != encoded.Length)
        {
            data[offset + 2] = 1;
        }
        offset += 3;
        Array.Copy(encoded, 0, data, offset, encoded.Length);
        return offset + encoded.Length;
    }

    /// <summary>
    /// A null block leaves four zero bytes, read back as length 0; otherwise a 16-bit length, two
    /// bytes left zero, then the content, the same 4-byte prefix Deserialize skips.
    /// </summary>
    private int WriteBytes(byte[] bytes, int offset)
    {
        if (bytes == null)
        {
            return offset + 4;
        }
        Array.Copy(BitConverter.GetBytes((ushort)bytes.Length), 0, data, offset, 2);
        offset += 4;
        Array.Copy(bytes, 0, data, offset, bytes.Length);
        return offset + bytes.Length;
    }

    /// <summary>
    /// Reads the header flags, strings, blocks and ranges in the order Serialize writes them, and
    /// returns null when the range count is 0.
    /// </summary>
    internal SharedFormula Deserialize(byte[] buffer)
    {
        SharedFormula validation = new SharedFormula(worksheet.Rows2());

        // Codes above 7 match no case and leave ValueKind as the constructor set it; unmatched
        // result-mode bits likewise leave ResultMode unchanged.
        switch (buffer[0] & 15)
        {
            case 0:
                validation.ValueKind = HorizontalAlign.Any;
                break;
            case 1:
                validation.ValueKind = HorizontalAlign.Integer;
                break;
            case 2:
                validation.ValueKind = HorizontalAlign.Decimal;
                break;
            case 3:
                validation.ValueKind = HorizontalAlign.List;
                break;
            case 4:
                validation.ValueKind = HorizontalAlign.Date;
                break;
            case 5:
                validation.ValueKind = HorizontalAlign.Time;
                break;
            case 6:
                validation.ValueKind = HorizontalAlign.TextLength;
                break;
            case 7:
                validation.ValueKind = HorizontalAlign.Custom;
                break;
        }

        switch (buffer[0] & 112)
        {
            case 0:
                validation.ResultMode = AccessMode.Stop;
                break;
            case 16:
                validation.ResultMode = AccessMode.Warning;
                break;
            case 32:
                validation.ResultMode = AccessMode.Information;
                break;
        }

        validation.IsShared = (buffer[1] & 1) != 0;
        validation.NeedsRecalculation = (buffer[1] & 2) == 0;

        // Rebuilds the 8-bit style code from the two bytes; codes above 10 fall to NoControl.
        switch (((buffer[2] & 3) << 6) + ((buffer[1] & 252) >> 2))
        {
            case 0:
                validation.Style = CellStyle13.NoControl;
                break;
            case 1:
                validation.Style = CellStyle13.On;
                break;
            case 2:
                validation.Style = CellStyle13.Off;
                break;
            case 3:
                validation.Style = CellStyle13.Disable;
                break;
            case 4:
                validation.Style = CellStyle13.Hiragana;
                break;
            case 5:
                validation.Style = CellStyle13.FullKatakana;
                break;
            case 6:
                validation.Style = CellStyle13.HalfKatakana;
                break;
            case 7:
                validation.Style = CellStyle13.FullAlpha;
                break;
            case 8:
                validation.Style = CellStyle13.HalfAlpha;
                break;
            case 9:
                validation.Style = CellStyle13.FullHangul;
                break;
            case 10:
                validation.Style = CellStyle13.HalfHangul;
                break;
            default:
                validation.Style = CellStyle13.NoControl;
                break;
        }

        validation.IsEnabled = (buffer[2] & 4) != 0;
        validation.IsReadOnly = (buffer[2] & 8) != 0;

        switch (buffer[2] & 240)
        {
            case 0:
                validation.Mode = PhaseKind.Between;
                break;
            case 16:
                validation.Mode = PhaseKind.NotBetween;
                break;
            case 32:
                validation.Mode = PhaseKind.Equal;
                break;
            case 48:
                validation.Mode = PhaseKind.NotEqual;
                break;
            case 64:
                validation.Mode = PhaseKind.Greater;
                break;
            case 80:
                validation.Mode = PhaseKind.Less;
                break;
            case 96:
                validation.Mode = PhaseKind.GreaterOrEqual;
                break;
            case 112:
                validation.Mode = PhaseKind.LessOrEqual;
                break;
        }

        int offset = 4;
        validation.Alias = ReadString(buffer, ref offset);
        validation.Note = ReadString(buffer, ref offset);
        validation.Label = ReadString(buffer, ref offset);
        validation.Description = ReadString(buffer, ref offset);

        // A zero length leaves TextBytes unset and moves past only the 4-byte prefix.
        int length = BitConverter.ToUInt16(buffer, offset);
        offset += 4;
        if (length != 0)
        {
            validation.TextBytes = new byte[length];
            Array.Copy(buffer, offset, validation.TextBytes, 0, length);
            offset += length;
        }

        length = BitConverter.ToUInt16(buffer, offset);
        offset += 4;
        if (length != 0)
        {
            validation.FormulaBytes = new byte[length];
            Array.Copy(buffer, offset, validation.FormulaBytes, 0, length);
            offset += length;
        }

        // The count is read without advancing so the first range can be peeked at offset + 2 for
        // FirstX and offset + 6 for its FirstY byte, giving the anchor used for decoding.
        ushort count = BitConverter.ToUInt16(buffer, offset);
        if (count == 0)
        {
            return null;
        }

        int firstX = BitConverter.ToUInt16(buffer, offset + 2);
        maxPrimary = firstX;
        int firstY = buffer[offset + 6];
        maxSecondary = firstY;

        if (validation.TextBytes != null)
        {
            // Decoding waits until here because DecodeText needs the anchor coordinates of the
            // first range.
            validation.SetTextOnly(SharedFormula.DecodeText(worksheet.Records(), validation.TextBytes, 0, validation.ValueKind, firstX, firstY));
        }
        if (validation.FormulaBytes != null)
        {
            validation.SetFormulaOnly(SharedFormula.DecodeText(worksheet.Records(), validation.FormulaBytes, 0, validation.ValueKind, firstX, firstY));
        }

        // Steps past the count, then reads count ranges of 8 bytes each.
        offset += 2;
        for (int i = 0; i < count; i++)
        {
            RangeBounds bounds = ReadRange(buffer, offset);
            offset += 8;
            validation.Ranges.Add(bounds);
        }
        return validation;
    }

    /// <summary>
    /// Mirrors the range layout of Serialize, reading a single byte for each Y value and ignoring
    /// the byte after it.
    /// </summary>
    private RangeBounds ReadRange(byte[] buffer, int offset)
    {
        RangeBounds bounds = default(RangeBounds);
        bounds.FirstX = BitConverter.ToUInt16(buffer, offset);
        bounds.LastX = BitConverter.ToUInt16(buffer, offset + 2);
        bounds.FirstY = buffer[offset + 4];
        bounds.LastY = buffer[offset + 6];
        return bounds;
    }

    /// <summary>
    /// Advances offset past the whole field: 3 bytes for count 0 and 4 bytes for the null marker,
    /// both returning null.
    /// </summary>
    private string ReadString(byte[] buffer, ref int offset)
    {
        ushort length = BitConverter.ToUInt16(buffer, offset);
        if (length == 0)
        {
            offset += 3;
            return null;
        }
        if (length == 1 && buffer[offset + 2] == 0 && buffer[offset + 3] == 0)
        {
            offset += 4;
            return null;
        }

        offset += 2;
        // A nonzero flag means 2 × count bytes of UTF-16 little-endian follow. Otherwise each byte
        // becomes the low byte of one UTF-16 unit with a zero high byte, so count 3 with flag 0
        // consumes 4 bytes after the count.
        if (buffer[offset] != 0)
        {
            string value = Encoding.Unicode.GetString(buffer, offset + 1, 2 * length);
            offset += 2 * length + 1;
            return value;
        }

        byte[] chars = new byte[2 * length];
        for (int i = 0; i < length; i++)
        {
            chars[2 * i] = buffer[offset + i + 1];
        }
        offset += length + 1;
        return Encoding.Unicode.GetString(chars);
    }
    #endregion
}
