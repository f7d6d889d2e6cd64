/*
 * Builds a byte record for a list of formatting entries. EncodeMessage sizes the buffer with
 * MeasureItems, writes a 20-byte header holding the index and entry count, then has WriteItems lay
 * the entries out back to back from offset 20. MeasureItems and WriteItems must give each field
 * kind the same length (colour 20, font scheme 5, indent 6, gradient 52 plus 22 per stop); entries
 * of other kinds add no bytes and are not written.
 */
using System;

internal class SizeEncoder : PacketBase
{
    internal SizeEncoder()
    {
        Tag(2173);
    }

    internal void EncodeMessage(int index, MellaRio.Core.Spreadsheet.Collections.RecordCollection3 items)
    {
        // For example, two colour entries and a gradient with two stops measure 20 + 20 + (52 +
        // 44) = 136 bytes, so the buffer below is 156 bytes.
        long length = MeasureItems(items);
        base.Size(20);
        base.Size((short)(base.Size() + ((short)length)));
        base.data = new byte[base.Size()];
        base.data[0] = 0x7d;
        base.data[1] = 8;
        // Index and count are written as two-byte unsigned values in the machine's byte order.
        Array.Copy(BitConverter.GetBytes((ushort) index), 0, base.data, 14, 2);
        Array.Copy(BitConverter.GetBytes((ushort) items.Count), 0, base.data, 18, 2);
        WriteItems(items, base.data, 20);
    }

    internal static int MeasureItems(MellaRio.Core.Spreadsheet.Collections.RecordCollection3 items)
    {
        int size = 0;
        for (int i = 0; i < items.Count; i++)
        {
            switch (items[i].mqz)
            {
                case FieldId.ForeColor:
                case FieldId.BackColor:
                case FieldId.TopBorderColor:
                case FieldId.BottomBorderColor:
                case FieldId.LeftBorderColor:
                case FieldId.RightBorderColor:
                case FieldId.DiagonalBorderColor:
                case FieldId.TextColor:
                    size += 20;
                    break;

                case FieldId.GradientFill:
                    // The fixed 52 bytes plus 22 per stop match what WriteGradient writes; two
                    // stops give 96.
                    size += (short)(0x34 + (0x16 * ((GradientFill)items[i].mra).Stops().Count));
                    break;

                case FieldId.FontScheme:
                    size += 5;
                    break;

                case FieldId.Indent:
                    size += 6;
                    break;
            }
        }
        return size;
    }

    internal static int WriteItems(MellaRio.Core.Spreadsheet.Collections.RecordCollection3 items, byte[] buffer, int offset)
    {
        for (int i = 0; i < items.Count; i++)
        {
            DrawingNode node = items[i];
            // Each entry starts with its field id in byte 0 and, except gradients, its own length
            // in byte 2; offset then moves past the entry so the next one follows directly.
            buffer[offset] = (byte) items[i].mqz;
            FieldId field = items[i].mqz;
            switch (field)
            {
                case FieldId.FontScheme:
                    buffer[offset + 2] = 5;
                    buffer[offset + 4] = (byte) node.mra;
                    offset += 5;
                    break;

                case FieldId.ForeColor:
                case FieldId.BackColor:
                case FieldId.TopBorderColor:
                case FieldId.BottomBorderColor:
                case FieldId.LeftBorderColor:
                case FieldId.RightBorderColor:
                case FieldId.DiagonalBorderColor:
                case FieldId.TextColor:
                {
                    buffer[offset + 2] = 20;
                    ColorValue2 color = (ColorValue2) node.mra;
                    switch (color.Kind())
                    {
                        case ColorMode.None:
                        case ColorMode.Auto:
                            buffer[offset + 4] = 0;
                            break;

                        case ColorMode.Rgb:
                        {
                            buffer[offset + 4] = 2;
                            int rgb = color.Rgb();
                            // Red, green and blue come from bits 16–23, 8–15 and 0–7, so 0x112233
                            // is written as 11 22 33 followed by FF.
                            buffer[offset + 8] = (byte) ((rgb >> 0x10) & 0xff);
                            buffer[offset + 9] = (byte) ((rgb >> 8) & 0xff);
                            buffer[offset + 10] = (byte) (rgb & 0xff);
                            buffer[offset + 11] = 0xff;
                            break;
                        }
                        case ColorMode.Indexed:
                            buffer[offset + 4] = 1;
                            Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset + 8, 4);
                            break;

                        case ColorMode.Theme:
                            buffer[offset + 4] = 3;
                            // Tint is scaled by 32767 and truncated to a short, so 0.5 is stored
                            // as 16383 and -1 as -32767.
                            Array.Copy(BitConverter.GetBytes((short) (color.Tint() * 32767.0)), 0, buffer, offset + 6, 2);
                            Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset + 8, 4);
                            break;
                    }
                    offset += 20;
                    break;
                }

                case FieldId.GradientFill:
                    offset = WriteGradient(buffer, offset, (GradientFill) node.mra);
                    break;

                case FieldId.Indent:
                    buffer[offset + 2] = 6;
                    Array.Copy(BitConverter.GetBytes((short) node.mra), 0, buffer, offset + 4, 2);
                    offset += 6;
                    break;
            }
        }
        return offset;
    }

    private static int WriteGradient(byte[] buffer, int offset, GradientFill fill)
    {
        // Layout is a 4-byte header with the length at byte 2, a 12-byte mode block, 32 bytes of
        // four doubles, a 4-byte stop count and 22 bytes per stop, which adds up to the 52 + 22
        // per stop that MeasureItems reserves.
        buffer[offset] = 6;
        Array.Copy(BitConverter.GetBytes((ushort) (0x34 + (0x16 * fill.Stops().Count))), 0, buffer, offset + 2, 2);
        offset += 4;
        // Path gradients set the mode byte to 1 and store their brush rectangle; others set 0 and
        // keep the angle as a double at byte 4 of the mode block.
        if (fill.Placement() == SizeMode.Path)
        {
            buffer[offset] = 1;
            offset += 12;
            // Each rectangle value is divided by 100000, so a Row of 50000 is written as 0.5.
            Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().Row / 100000.0), 0, buffer, offset, 8);
            Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().ColumnSpan / 100000.0), 0, buffer, offset + 8, 8);
            Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().Column / 100000.0), 0, buffer, offset + 0x10, 8);
            Array.Copy(BitConverter.GetBytes(fill.GetGradientBrush().RowSpan / 100000.0), 0, buffer, offset + 0x18, 8);
        }
        else
        {
            buffer[offset] = 0;
            double angle = fill.Angle();
            Array.Copy(BitConverter.GetBytes(angle), 0, buffer, offset + 4, 8);
            offset += 12;
            // Without a Gradient value the 32 bytes of doubles are not written but are still
            // passed over by the offset step below, so they stay zero in a fresh buffer from
            // EncodeMessage.
            if (fill.Gradient() != null)
            {
                Array.Copy(BitConverter.GetBytes(fill.Gradient().Row / 100000.0), 0, buffer, offset, 8);
                Array.Copy(BitConverter.GetBytes(fill.Gradient().ColumnSpan / 100000.0), 0, buffer, offset + 8, 8);
                Array.Copy(BitConverter.GetBytes(fill.Gradient().Column / 100000.0), 0, buffer, offset + 0x10, 8);
                Array.Copy(BitConverter.GetBytes(fill.Gradient().RowSpan / 100000.0), 0, buffer, offset + 0x18, 8);
            }
        }
        offset += 0x20;
        Array.Copy(BitConverter.GetBytes(fill.Stops().Count), 0, buffer, offset, 4);
        offset += 4;
        for (int i = 0; i < fill.Stops().Count; i++)
        {
            ColorTint stop = fill.Stops()[i];
            int rgb = stop.Styles.Rgb();
            switch (stop.Styles.Kind())
            {
                case ColorMode.None:
                case ColorMode.Auto:
                    buffer[offset] = 0;
                    break;

                case ColorMode.Rgb:
                {
                    // In Rgb mode the low and high bytes are swapped, so 0x112233 becomes
                    // 0x332211, which BitConverter writes on a little-endian machine as 11 22 33
                    // 00.
                    int low = rgb & 0xff;
                    int mid = (rgb & 0xff00) >> 8;
                    int high = (rgb & 0xff0000) >> 0x10;
                    rgb = (low << 0x10) + (mid << 8) + high;
                    buffer[offset] = 2;
                    break;
                }
                case ColorMode.Indexed:
                    buffer[offset] = 1;
                    break;

                case ColorMode.Theme:
                    buffer[offset] = 3;
                    break;
            }
            // Each stop holds the mode byte, the colour at +2, the position divided by 100 at +6
            // (50 gives 0.5) and the tint as a double at +14, 22 bytes in all.
            Array.Copy(BitConverter.GetBytes(rgb), 0, buffer, offset + 2, 4);
            Array.Copy(BitConverter.GetBytes(stop.GetSeconds() / 100.0), 0, buffer, offset + 6, 8);
            Array.Copy(BitConverter.GetBytes(stop.Styles.Tint()), 0, buffer, offset + 14, 8);
            offset += 22;
        }
        return offset;
    }
}
