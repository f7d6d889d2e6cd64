/*
 * Builds a record of type 438 with an 18-byte base payload, which BuildEntries fills from a style,
 * a row and a text length. An optional trailing block carries the style's raw data. Byte 0 packs
 * horizontal and vertical alignment, and byte 2 holds a direction code. Bytes 10 to 15 hold the
 * text length, the run-table size or a font index. The returned list marks where each font starts
 * in the text.
 */
using System;

internal class PageListPacket : PacketBase
{
    internal PageListPacket()
    {
        this.SetRecordType((short)438);
        this.SetLength((short)18);
        // Byte 1 starts at 2 and is cleared later only for rows that are not hidden.
        this.data = new byte[18];
        this.data[1] = (byte)2;
    }

    /// <summary>
    /// Returns null when textLength is zero. Otherwise it returns a list that always ends with an
    /// entry at textLength using fontIndex.
    /// </summary>
    internal System.Collections.ArrayList BuildEntries(CellStyle9 style, SheetRow row, int fontIndex, ushort textLength)
    {
        int extraLength = 0;
        bool needsPadding = false;
        bool hasExtraData = false;
        if (style.Data() != null)
        {
            switch (style.Source())
            {
                case RecordKind.Rectangle:
                case RecordKind.Oval:
                case RecordKind.Arc:
                case RecordKind.Chart:
                case RecordKind.Button:
                case RecordKind.CheckBox:
                case RecordKind.Comment:
                {
                    hasExtraData = true;
                    break;
                }
            }
        }
        if (hasExtraData)
        {
            // The block is six header bytes plus the data, padded to an even size. Data of 5 bytes
            // gives 11, rounded up to 12, so the payload grows from 18 to 30 bytes.
            extraLength = 6 + style.Data().Length;
            needsPadding = extraLength % 2 != 0;
            if (needsPadding)
            {
                extraLength = extraLength + 1;
            }
            this.SetLength((short)(this.GetLength() + (short)extraLength));
            // Reallocating clears every earlier write, so byte 1 is set to 2 again. The block then
            // holds its size at 16, the data length at 18, a fixed four-byte value at 20 and the
            // data from 24.
            this.data = new byte[this.GetLength()];
            this.data[1] = (byte)2;
            System.Array.Copy(BitConverter.GetBytes((ushort)extraLength), 0, this.data, 16, 2);
            System.Array.Copy(BitConverter.GetBytes((ushort)style.Data().Length), 0, this.data, 18, 2);
            System.Array.Copy(BitConverter.GetBytes(174200844), 0, this.data, 20, 4);
            System.Array.Copy(style.Data(), 0, this.data, 24, style.Data().Length);
            if (needsPadding)
            {
                this.data[this.data.Length - 1] = style.Data()[3];
            }
        }
        // Horizontal alignment uses the low bits of byte 0: the default is 2, Center 4, Right 6,
        // Justify 8 and Distributed 14.
        switch (row.StartKind())
        {
            case Alignment7.Center:
            {
                this.data[0] = (byte)(this.data[0] | 4);
                break;
            }
            case Alignment7.Distributed:
            {
                this.data[0] = (byte)(this.data[0] | 14);
                break;
            }
            case Alignment7.Justify:
            {
                this.data[0] = (byte)(this.data[0] | 8);
                break;
            }
            case Alignment7.Right:
            {
                this.data[0] = (byte)(this.data[0] | 6);
                break;
            }
            default:
            {
                this.data[0] = (byte)(this.data[0] | 2);
                break;
            }
        }
        // Vertical alignment uses the higher bits: the default is 16, Center 32, Bottom 48,
        // Justify 64 and Distributed 112. A Right, Bottom row therefore gives 6 | 48 = 54.
        switch (row.EndKind())
        {
            case Alignment7.Bottom:
            {
                this.data[0] = (byte)(this.data[0] | 48);
                break;
            }
            case Alignment7.Center:
            {
                this.data[0] = (byte)(this.data[0] | 32);
                break;
            }
            case Alignment7.Distributed:
            {
                this.data[0] = (byte)(this.data[0] | 112);
                break;
            }
            case Alignment7.Justify:
            {
                this.data[0] = (byte)(this.data[0] | 64);
                break;
            }
            default:
            {
                this.data[0] = (byte)(this.data[0] | 16);
                break;
            }
        }
        // Any other style leaves byte 2 unchanged.
        switch (row.Style())
        {
            case BorderStyle9.Downward:
            {
                this.data[2] = (byte)3;
                break;
            }
            case BorderStyle9.Upward:
            {
                this.data[2] = (byte)2;
                break;
            }
            case BorderStyle9.Stacked:
            {
                this.data[2] = (byte)1;
                break;
            }
        }
        if (!row.IsHidden())
        {
            this.data[1] = (byte)0;
        }
        byte[] bytes;
        // With no text, only the length, a zero run-table size and the first two bytes of
        // fontIndex are written.
        if (textLength == 0)
        {
            bytes = BitConverter.GetBytes(textLength);
            System.Array.Copy(bytes, 0, this.data, 10, 2);
            bytes = BitConverter.GetBytes(0);
            System.Array.Copy(bytes, 0, this.data, 12, 2);
            bytes = BitConverter.GetBytes(fontIndex);
            System.Array.Copy(bytes, 0, this.data, 14, 2);
            return null;
        }
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        PageEntry entry;
        // Without runs the whole text uses fontIndex, marked by entries at 0 and at textLength.
        if (row.Runs() == null || row.Runs().Count == 0)
        {
            entry = new PageEntry();
            entry.CharIndex = 0;
            entry.FontIndex = fontIndex;
            entries.Add(entry);
            entry = new PageEntry();
            entry.CharIndex = textLength;
            entry.FontIndex = fontIndex;
            entries.Add(entry);
        }
        else
        {
            row.Runs().Sort(new SortKeyComparer());
            // position is the end of the text already covered by entries.
            int position = 0;
            foreach (Segment segment in row.Runs())
            {
                // A segment that starts inside covered text adds an entry only when it runs past
                // position, and that entry uses the default font. Segments lying wholly inside
                // covered text are dropped.
                if (segment.GetStart() < position)
                {
                    if (segment.GetStart() + segment.GetLength() > position)
                    {
                        entry = new PageEntry();
                        entry.CharIndex = position;
                        entry.FontIndex = fontIndex;
                        entries.Add(entry);
                        position = segment.GetStart() + segment.GetLength();
                    }
                    continue;
                }
                // A gap before the segment gets a default-font entry at position.
                if (segment.GetStart() > position)
                {
                    entry = new PageEntry();
                    entry.CharIndex = position;
                    entry.FontIndex = fontIndex;
                    entries.Add(entry);
                }
                entry = new PageEntry();
                entry.CharIndex = segment.GetStart();
                // The segment's own font index is used only when it has font data.
                if (segment.GetFontData() != null)
                {
                    entry.FontIndex = segment.GetFont().GetIndex();
                }
                else
                {
                    entry.FontIndex = fontIndex;
                }
                entries.Add(entry);
                position = segment.GetStart() + segment.GetLength();
            }
            // For example, textLength 10 and one run at 2 of length 3 with font F yield (0,
            // default), (2, F), (5, default) and (10, default).
            if (position < textLength)
            {
                entry = new PageEntry();
                entry.CharIndex = position;
                entry.FontIndex = fontIndex;
                entries.Add(entry);
            }
            entry = new PageEntry();
            entry.CharIndex = textLength;
            entry.FontIndex = fontIndex;
            entries.Add(entry);
        }
        bytes = BitConverter.GetBytes(textLength);
        System.Array.Copy(bytes, 0, this.data, 10, 2);
        // Each entry counts as eight bytes, so four entries store 32 at offset 12.
        bytes = BitConverter.GetBytes(entries.Count * 8);
        System.Array.Copy(bytes, 0, this.data, 12, 2);
        return entries;
    }
}
