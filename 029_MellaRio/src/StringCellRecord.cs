/// <summary>
/// Encodes a font description into a record tagged 49 and reports which colour, if any, still needs
/// resolving. BuildRecord lays out a 16-byte fixed header followed by the font name in UTF-16.
/// GetColorIndex supplies the colour field, and a colour that isn't automatic comes back to the
/// caller in a keyed collection.
/// </summary>
internal class StringCellRecord : PacketBase
{
    internal StringCellRecord() { Tag((short)49); }

    /// <summary>
    /// Returns the colour index of the font, or 0x7FFF for the automatic colour.
    /// </summary>
    private int GetColorIndex(FontFormat font, out bool isAutomatic)
    {
        isAutomatic = true;
        // When fnq() is true, the automatic value is returned and isAutomatic stays true.
        if (font.ColorData.fnq())
        {
            return 32767;
        }
        return font.ColorData.fnq(font.Owner, 32767, out isAutomatic);
    }

    /// <summary>
    /// Writes the font into the record data and returns the colour entries that still have to be resolved.
    /// </summary>
    internal RecordCollection3 BuildRecord(FontFormat font, RecordContext context)
    {
        RecordCollection3 result = null;
        byte[] nameBytes = System.Text.Encoding.Unicode.GetBytes(font.FontName());
        int nameLength = font.FontName().Length;

        // The name takes two bytes per UTF-16 character after the 16-byte header, so a 5-character
        // name gives 26 bytes.
        Size((short)(16 + 2 * nameLength));
        data = new byte[Size()];

        // Byte 14 holds the name length in characters, not in bytes.
        data[14] = (byte)nameLength;
        data[15] = 1;

        System.Array.Copy(nameBytes, 0, data, 16, 2 * nameLength);
        System.Array.Copy(System.BitConverter.GetBytes((short)font.SizeTwips()), 0, data, 0, 2);

        ushort flags = 0;
        if (font.IsBold())
        {
            flags |= 1;
        }
        if (font.IsItalic())
        {
            flags |= 2;
        }
        if (font.HasNoOutline())
        {
            flags |= 8;
        }
        System.Array.Copy(System.BitConverter.GetBytes(flags), 0, data, 2, 2);

        bool isAutomatic = true;
        int colorIndex = GetColorIndex(font, out isAutomatic);
        // For -1, bytes 255 and 127 form 0x7FFF in little-endian order, the same value as the
        // automatic colour.
        if (colorIndex != -1)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)colorIndex), 0, data, 4, 2);
        }
        else
        {
            data[4] = 255;
            data[5] = 127;
        }

        // The result stays null unless the colour isn't automatic.
        if (!isAutomatic)
        {
            if (result == null)
            {
                result = new RecordCollection3();
            }
            result.AddKeyed(FieldId.FontColor, font.ColorData);
        }

        System.Array.Copy(System.BitConverter.GetBytes((short)font.FontWeight()), 0, data, 6, 2);
        System.Array.Copy(System.BitConverter.GetBytes((short)font.ScriptKind()), 0, data, 8, 2);

        UnderlineStyle underline = font.FontFamily();
        // Any other underline value leaves byte 10 at 0, because the array is new.
        switch (underline)
        {
            case UnderlineStyle.Single:
                data[10] = 1;
                break;
            case UnderlineStyle.Double:
                data[10] = 2;
                break;
            case UnderlineStyle.SingleAccounting:
                data[10] = 33;
                break;
            case UnderlineStyle.DoubleAccounting:
                data[10] = 34;
                break;
        }

        data[11] = font.PitchFamily();
        data[12] = font.Charset();
        data[13] = 0;
        return result;
    }
}
