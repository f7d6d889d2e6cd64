/*
 * Converts between in-memory values and a byte-buffer layout: length-prefixed UTF-16 strings,
 * 16-byte boxes of four Int32 fields, packed dates and two kinds of variable-length integers.
 * Readers and writers come in matching pairs that work at an offset the caller gives. Methods that
 * take offset by ref advance it past what they handle, so several calls can run in sequence over
 * one buffer. WriteLinks uses ReadString to fill a rich-text object, then applies per-run fonts
 * found through a font map and the workbook.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Stateless helper. Callers size every buffer, since no method here grows one and only ReadString
/// checks the buffer end.
/// </summary>
internal class BinaryCodec
{
    internal static void WriteLinks(Workbook2 workbook, Hashtable fontMap, AttributeList text, byte[] data, int offset)
    {
        // Bit 0 of the leading byte says whether a run table follows the string; the other bits
        // are ignored.
        bool hasRuns = (data[offset] & 1) != 0;
        offset++;
        text.kxa(ReadString(data, ref offset));
        if (hasRuns)
        {
            // The run table is an Int32 count, then 4 bytes per run: a UInt16 start and a UInt16
            // font index.
            int count = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            int fontIndex = 0;
            int end = 0;
            int start = 0;
            int position = offset;
            for (int i = 0; i < count; i++)
            {
                start = System.BitConverter.ToUInt16(data, position);
                // A run ends where the next run's start is read. When this run's 4 bytes close the
                // buffer, it ends at the text length instead. For example, runs (0, a) and (5, b)
                // over a 12-character text give ranges of length 5 and 7.
                if (position + 4 != data.Length)
                {
                    end = System.BitConverter.ToUInt16(data, position + 4);
                }
                else
                {
                    end = text.kxh().Length;
                }
                fontIndex = System.BitConverter.ToUInt16(data, position + 2);
                CellRange2 range = text.kxa(start, end - start);
                // A font index at or above the map's count leaves the range's font as it is. A
                // mapped index copies the workbook font found at the mapped position.
                if (fontIndex < fontMap.Count)
                {
                    fontIndex = (int)fontMap[fontIndex];
                    range.akmz().CopyFrom(workbook.ffh(fontIndex));
                }
                position += 4;
            }
        }
    }

    /// <summary>
    /// The 16 bytes hold afra, lastColumn, afrc and afrd, each an Int32 in BitConverter byte order;
    /// WriteBox writes the same order.
    /// </summary>
    internal static CellRange5 ReadBox(byte[] data, int offset)
    {
        return new CellRange5
        {
            afra = System.BitConverter.ToInt32(data, offset),
            lastColumn = System.BitConverter.ToInt32(data, offset + 4),
            afrc = System.BitConverter.ToInt32(data, offset + 8),
            afrd = System.BitConverter.ToInt32(data, offset + 12)
        };
    }

    /// <summary>
    /// Reads an Int32 count, then that many boxes of 16 bytes each; a count of 0 gives an empty
    /// list.
    /// </summary>
    internal static ArrayList ReadBoxes(byte[] data, int offset)
    {
        int count = System.BitConverter.ToInt32(data, offset);
        ArrayList boxes = new ArrayList();
        offset += 4;
        for (int i = 0; i < count; i++)
        {
            CellRange5 box = default(CellRange5);
            box.afra = System.BitConverter.ToInt32(data, offset);
            box.lastColumn = System.BitConverter.ToInt32(data, offset + 4);
            box.afrc = System.BitConverter.ToInt32(data, offset + 8);
            box.afrd = System.BitConverter.ToInt32(data, offset + 12);
            boxes.Add(box);
            offset += 16;
        }
        return boxes;
    }

    /// <summary>
    /// Needs 4 + 16 × boxes.Count bytes free at offset, the layout that ReadBoxes reads.
    /// </summary>
    internal static void WriteBoxes(ArrayList boxes, byte[] data, int offset)
    {
        System.Array.Copy(System.BitConverter.GetBytes(boxes.Count), 0, data, offset, 4);
        offset += 4;
        for (int i = 0; i < boxes.Count; i++)
        {
            CellRange5 box = (CellRange5)boxes[i];
            System.Array.Copy(System.BitConverter.GetBytes(box.afra), 0, data, offset, 4);
            System.Array.Copy(System.BitConverter.GetBytes(box.lastColumn), 0, data, offset + 4, 4);
            System.Array.Copy(System.BitConverter.GetBytes(box.afrc), 0, data, offset + 8, 4);
            System.Array.Copy(System.BitConverter.GetBytes(box.afrd), 0, data, offset + 12, 4);
            offset += 16;
        }
    }

    internal static void WriteBox(CellRange5 box, byte[] data, int offset)
    {
        System.Array.Copy(System.BitConverter.GetBytes(box.afra), 0, data, offset, 4);
        System.Array.Copy(System.BitConverter.GetBytes(box.lastColumn), 0, data, offset + 4, 4);
        System.Array.Copy(System.BitConverter.GetBytes(box.afrc), 0, data, offset + 8, 4);
        System.Array.Copy(System.BitConverter.GetBytes(box.afrd), 0, data, offset + 12, 4);
    }

    internal static string ReadString(byte[] data, ref int offset)
    {
        // At or past the buffer end, returns null without moving offset.
        if (offset >= data.Length)
        {
            return null;
        }

        int length = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        // A negative length, such as the four 0xFF bytes WriteString writes for null, gives null
        // after the prefix is consumed.
        if (length < 0)
        {
            return null;
        }

        if (length == 0)
        {
            return "";
        }

        // The length counts UTF-16 code units, so the text takes twice that many bytes.
        string text = System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
        offset += length * 2;
        return text;
    }

    internal static DateTime ReadDate(byte[] data, int offset)
    {
        // The date takes eight bytes: UInt16 year, UInt16 month, then day, hour, minute and second
        // bytes. A zero day means only year and month are stored, so the date falls on the first
        // of the month at midnight. Out-of-range parts make the DateTime constructor throw.
        int year = System.BitConverter.ToUInt16(data, offset);
        int month = System.BitConverter.ToUInt16(data, 2 + offset);
        byte day = data[4 + offset];
        DateTime result = new DateTime(1900, 1, 1);
        if (day != 0)
        {
            result = new DateTime(year, month, data[4 + offset], data[5 + offset], data[6 + offset], data[7 + offset]);
        }
        else
        {
            result = new DateTime(year, month, 1);
        }

        return result;
    }

    internal static void WriteString(byte[] data, ref int offset, string text)
    {
        // Null writes length -1 as four 0xFF bytes, and empty writes length 0; ReadString turns
        // these two cases back into null and "".
        if (text == null)
        {
            int i = 0;
            while (i < 4)
            {
                data[offset++] = byte.MaxValue;
                i++;
            }

            return;
        }

        if (text.Length == 0)
        {
            int j = 0;
            while (j < 4)
            {
                data[offset++] = 0;
                j++;
            }

            return;
        }

        // Any other text is written as an Int32 character count and then its UTF-16 bytes, 4 + 2 ×
        // length bytes in all.
        System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, data, offset, 4);
        offset += 4;
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
        System.Array.Copy(bytes, 0, data, offset, bytes.Length);
        offset += bytes.Length;
    }

    /// <summary>
    /// Same format as ReadString, but the advanced offset is not passed back and there is no
    /// end-of-buffer check.
    /// </summary>
    internal static string ReadUtf16String(byte[] data, int offset)
    {
        int length = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        if (length < 0)
        {
            return null;
        }

        if (length == 0)
        {
            return "";
        }

        return System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
    }

    /// <summary>
    /// Like ReadUtf16String but with an Int16 length prefix, so the text starts 2 bytes after
    /// offset.
    /// </summary>
    internal static string ReadShortString(byte[] data, int offset)
    {
        int length = System.BitConverter.ToInt16(data, offset);
        offset += 2;
        if (length < 0)
        {
            return null;
        }

        if (length == 0)
        {
            return "";
        }

        return System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
    }

    /// <summary>
    /// Values below 128 take one byte; other first bytes carry 7 low bits and a second byte the
    /// high bits, e.g. 0x85 0x02 gives 5 + 2 * 128 = 261.
    /// </summary>
    internal static int ReadVarInt(byte[] data, ref int offset)
    {
        int result = 0;
        if (data[offset] < 128)
        {
            byte b = data[offset++];
            result = b;
        }
        else
        {
            byte b = data[offset++];
            result += b & 0x7F;
            b = data[offset++];
            result += b * 128;
        }

        return result;
    }

    internal static int ReadVarIntFromStream(BinaryReader reader)
    {
        // Same two-byte format as ReadVarInt, read from a stream; shifting left by 7 equals
        // multiplying by 128.
        int result = reader.ReadByte();
        if (result >= 128)
        {
            result &= 0x7F;
            result += reader.ReadByte() << 7;
        }

        return result;
    }

    internal static void WriteVarInt(byte[] data, ref int offset, int value)
    {
        // For example, 261 gives 261 & 0x7F = 5 with 2 left over, so the first byte gets its high
        // bit (0x85) and 0x02 follows. The second byte is a byte cast, so only values up to 32767
        // come back unchanged through ReadVarInt.
        data[offset++] = (byte)(value & 0x7F);
        value >>= 7;
        if (value > 0)
        {
            data[offset - 1] |= 128;
            data[offset++] = (byte)value;
        }
    }

    /// <summary>
    /// Reads at most four 7-bit groups; a byte below 128 ends the sequence and is added unmasked.
    /// </summary>
    internal static int DecodeVarInt(byte[] data, ref int offset)
    {
        int result = 0;
        int index = 0;
        while (true)
        {
            if (data[offset] < 128)
            {
                // For example, 0xAC 0x02 gives 0x2C = 44 plus 2 << 7 = 256, which is 300.
                result += data[offset++] << index * 7;
                break;
            }

            result += (data[offset++] & 0x7F) << index * 7;
            index++;
            // Four bytes with their high bits set end the read, so at most 28 bits are decoded and
            // the next byte is left unread.
            if (index >= 4)
            {
                break;
            }
        }

        return result;
    }

    internal static int DecodeVarIntFromStream(BinaryReader reader)
    {
        int result = 0;
        byte b = 0;
        int index = 0;
        while (true)
        {
            // Stream form of DecodeVarInt with the same four-byte limit; ReadByte throws at the
            // end of the stream.
            b = reader.ReadByte();
            if (b < 128)
            {
                result += b << index * 7;
                break;
            }

            result += (b & 0x7F) << index * 7;
            index++;
            if (index >= 4)
            {
                break;
            }
        }

        return result;
    }

    internal static void EncodeVarInt(byte[] data, ref int offset, int value)
    {
        // Writes 7 bits per byte, lowest group first, and sets the high bit while more bits
        // remain. So 300 gives 0xAC 0x02, and 0 gives one zero byte. The loop stops after four
        // bytes, matching DecodeVarInt's limit.
        int count = 0;
        while (count < 4)
        {
            data[offset] = (byte)(value & 0x7F);
            value >>= 7;
            if (value <= 0)
            {
                offset++;
                return;
            }

            data[offset] |= 128;
            offset++;
            count++;
        }
    }
}
