/*
 * Builds a fixed 32-byte record in the inherited data buffer and fills it from cell formats, text
 * blocks or chart labels. The constructor writes a default layout, and the SetNaming overloads
 * then overwrite or mask bytes in place. Byte 0 holds a horizontal alignment code, byte 1 a
 * vertical code, byte 30 a rotation, bytes 24, 25, 28 and 29 bit flags, bytes 4-7 a packed color
 * and bytes 26-27 a width. The cell-format and text-block paths both pass through the ViewNode
 * overload, which applies the display and handler overloads. Later steps OR bits into, or mask
 * bits out of, values set by earlier steps, so the order of calls inside each method decides the
 * final bytes.
 */
using System;
using System.Drawing;

internal class ChannelPacket : PacketBase
{
    /// <summary>
    /// Allocates the buffer after Size(32), so data.Length is 32. Every index written by this class
    /// lies in 0-30, so the other methods rely on this constructor having run first.
    /// </summary>
    internal ChannelPacket(Session session)
    {
        Tag(4133);
        kind = session;
        Size(32);
        data = new byte[Size()];
        // Byte 2 starts at 1, which makes the ViewNode overload report 525 until the Opaque style
        // rewrites it to 2.
        data[0] = 2;
        data[1] = 2;
        data[2] = 1;
        data[8] = 214;
        data[9] = 255;
        data[10] = 255;
        data[11] = 255;
        data[12] = 186;
        data[13] = 255;
        data[14] = 255;
        data[15] = 255;
        data[24] = 177;
        data[26] = 77;
        data[28] = 80;
        data[29] = 26;
    }

    /// <summary>
    /// Rewrites bytes 8-17, 20-21, 24-25 and 28-29 with a second fixed preset, leaving every other
    /// byte as the constructor or earlier calls left it.
    /// </summary>
    internal void SetNaming()
    {
        data[8] = 22;
        data[9] = 6;
        data[10] = 0;
        data[11] = 0;
        data[12] = 175;
        data[13] = 1;
        data[14] = 0;
        data[15] = 0;
        data[16] = 70;
        data[17] = 3;
        data[20] = 216;
        data[21] = 1;
        data[24] = 145;
        data[25] = 64;
        data[28] = 48;
        data[29] = 178;
    }

    /// <summary>
    /// Derives the flag bytes 24, 25 and 28 from a cell format after SetSmartMarkerLineSpecial has
    /// filled in alignment, rotation and the base flags.
    /// </summary>
    internal void SetNaming(CellFormat3 format)
    {
        data[28] |= 128;
        data[29] |= 58;
        SetSmartMarkerLineSpecial(format);

        object owner = format.Owner3();
        // A SpreadsheetShape owner short-circuits: byte 25 becomes exactly 64, and none of the
        // later state, spanning, hover or kind bits are applied.
        if (owner is SpreadsheetShape)
        {
            data[25] = 64;
            return;
        }
        if (owner is CellEntry)
        {
            data[24] |= 16;
        }

        // Keeps only bits 0-2 of byte 25, clearing any 8, 16, 32, 64 or 128 left by earlier calls,
        // so the flags below start from a known state.
        data[25] &= 7;
        if (format.ReadOnlyEffective())
        {
            data[25] |= 16;
        }
        if (format.EnabledEffective())
        {
            data[24] |= 4;
        }
        // Under a WordArt environment the 64 bit follows the frozen state; otherwise it follows
        // the resolved lock.
        if (ShapeCollection2.IsWordArt(format.GetEnvironment().puf()))
        {
            if (format.FrozenEffective())
            {
                data[25] |= 64;
            }
        }
        else if (format.IsLockedResolved())
        {
            data[25] |= 64;
        }
        if (format.RequiredEffective())
        {
            data[25] |= 32;
        }
        if (format.ReadOnlyEffective() && format.IsLockedResolved())
        {
            data[25] |= 8;
        }

        // For spanned formats the masks prune flags set above. Mask 19 keeps only 1, 2 and 16, 15
        // keeps the low four bits, 79 also keeps 64 and 47 also keeps 32. For example, a spanned,
        // required, disabled, locked format with byte 25 = 96 becomes 96 & 79 = 64.
        if (format.IsSpanned())
        {
            if (format.ReadOnlyEffective())
            {
                data[25] &= 19;
                // Clears the enabled bit (4) in byte 24 as well, so a read-only spanned format
                // never reports it.
                data[24] &= 251;
            }
            else if (format.RequiredEffective())
            {
                if (format.EnabledEffective())
                {
                    data[25] &= 15;
                }
                else if (format.IsLockedResolved())
                {
                    data[25] &= 79;
                }
                else
                {
                    data[25] &= 47;
                }
            }
            else if (format.EnabledEffective())
            {
                data[25] &= 15;
            }
        }

        if (format.IsHoveredResolved())
        {
            data[24] |= 2;
        }
        // A default kind leaves the low nibble of byte 28 at 0, from the 48 written by
        // SetSmartMarkerLineSpecial. Otherwise one code from 1 to 10 is ORed in, and kinds not
        // listed also leave it at 0.
        if (format.kindIsDefault)
        {
            return;
        }

        switch (format.Kind())
        {
            case RecordKind3.Center:
                data[28] |= 3;
                return;
            case RecordKind3.InsideBase:
                data[28] |= 4;
                return;
            case RecordKind3.InsideEnd:
                data[28] |= 2;
                return;
            case RecordKind3.OutsideEnd:
                data[28] |= 1;
                return;
            case RecordKind3.Above:
                data[28] |= 5;
                return;
            case RecordKind3.Below:
                data[28] |= 6;
                return;
            case RecordKind3.Left:
                data[28] |= 7;
                return;
            case RecordKind3.Right:
                data[28] |= 8;
                return;
            case RecordKind3.BestFit:
                data[28] |= 9;
                return;
            case RecordKind3.Moved:
                data[28] |= 10;
                return;
        }
    }

    internal void SetNaming(FontInfo2 font)
    {
        // Skips the whole update when the font is null, has an empty color, or has a width that is
        // negative, 32767 or 32759. In those cases bytes 4-7, bit 0 of byte 24 and bytes 26-27
        // keep their previous values.
        if (font == null
            || ColorHelper.IsEmptyColor(font.Color())
            || font.MeasuredWidth() < 0
            || font.MeasuredWidth() == 32767
            || font.MeasuredWidth() == 32759)
        {
            return;
        }

        data[24] &= 254;
        // Packs the color as B<<16 | G<<8 | R. For example, R=10, G=20, B=30 gives 1971210, which
        // BitConverter writes in machine byte order (10, 20, 30, 0 on little-endian hosts) into
        // bytes 4-7.
        int param = font.Color().B * 65536 + font.Color().G * 256 + font.Color().R;
        Array.Copy(BitConverter.GetBytes(param), 0, data, 4, 4);
        Array.Copy(BitConverter.GetBytes((ushort)font.MeasuredWidth()), 0, data, 26, 2);
    }

    /// <summary>
    /// Resets byte 24 to 145 (bits 128, 16 and 1), discarding any earlier changes to that byte
    /// before alignment, text, style and rotation are applied.
    /// </summary>
    internal void SetSmartMarkerLineSpecial(CellFormat3 format)
    {
        data[24] = 145;

        // Alignments outside the listed cases leave byte 0 unchanged: 2 from the constructor,
        // unless a prior call changed it.
        switch (format.Alignment())
        {
            case ItemKind.Center:
                data[0] = 2;
                break;
            case ItemKind.Distributed:
                data[0] = 7;
                break;
            case ItemKind.Justify:
                data[0] = 4;
                break;
            case ItemKind.Left:
                data[0] = 1;
                break;
            case ItemKind.Right:
                data[0] = 3;
                break;
        }

        switch (format.VerticalAlignment())
        {
            case ItemKind.Bottom:
                data[1] = 3;
                break;
            case ItemKind.Center:
                data[1] = 2;
                break;
            case ItemKind.Distributed:
                data[1] = 7;
                break;
            case ItemKind.Justify:
                data[1] = 4;
                break;
            case ItemKind.Top:
                data[1] = 1;
                break;
        }

        // Empty text keeps bit 16 from 145 and may add 64 (locked) or 16 (visible, already set).
        // Non-empty text clears bit 16 with mask 239.
        if (format.Text() == null || format.Text() == "")
        {
            if (format.Locked())
            {
                data[24] |= 64;
            }
            else if (format.Visible())
            {
                data[24] |= 16;
            }
        }
        else
        {
            data[24] &= 239;
        }

        // Runs the shared ViewNode pass after the text bits and before the rotation and bytes
        // 28-29 are rewritten; its returned summary is ignored.
        SetNaming((ViewNode)format);

        // Negative angles are stored offset from 90, so -30 becomes 120. Angles 0 to 90 therefore
        // occupy byte values 0-90, and -1 to -90 occupy 91-180.
        if (format.Index2() < 0)
        {
            data[30] = (byte)(90 - format.Index2());
        }
        else
        {
            data[30] = (byte)format.Index2();
        }

        // Bytes 28 and 29 are overwritten outright, so they end as 48 and as 16, 80 or 144,
        // depending only on the style.
        data[28] = 48;
        data[29] = 16;
        switch (format.Style())
        {
            case LockMode.LeftToRight:
                data[29] |= 64;
                return;
            case LockMode.RightToLeft:
                data[29] |= 128;
                break;
        }
    }

    internal void SetNaming(TextBlock2 block)
    {
        data[24] = 145;

        // Without clip bounds, the block's own left, top, bottom and right go to offsets 8, 12, 16
        // and 20, in that order and four bytes each. Otherwise the four clip values fill the same
        // slots.
        if (block.GetClipBounds() == null)
        {
            Array.Copy(BitConverter.GetBytes(block.GetLeft()), 0, data, 8, 4);
            Array.Copy(BitConverter.GetBytes(block.GetTop()), 0, data, 12, 4);
            Array.Copy(BitConverter.GetBytes(block.GetBottom()), 0, data, 16, 4);
            Array.Copy(BitConverter.GetBytes(block.GetRight()), 0, data, 20, 4);
        }
        else
        {
            IntQuad bounds = block.GetClipBounds();
            Array.Copy(BitConverter.GetBytes(bounds.FirstValue), 0, data, 8, 4);
            Array.Copy(BitConverter.GetBytes(bounds.SecondValue), 0, data, 12, 4);
            Array.Copy(BitConverter.GetBytes(bounds.ThirdValue), 0, data, 16, 4);
            Array.Copy(BitConverter.GetBytes(bounds.FourthValue), 0, data, 20, 4);
        }

        switch (block.GetLeadingStyle())
        {
            case ItemKind.Center:
                data[0] = 2;
                break;
            case ItemKind.Distributed:
                data[0] = 7;
                break;
            case ItemKind.Justify:
                data[0] = 4;
                break;
            case ItemKind.Left:
                data[0] = 1;
                break;
            case ItemKind.Right:
                data[0] = 3;
                break;
        }

        switch (block.GetTrailingStyle())
        {
            case ItemKind.Bottom:
                data[1] = 3;
                break;
            case ItemKind.Center:
                data[1] = 2;
                break;
            case ItemKind.Distributed:
                data[1] = 7;
                break;
            case ItemKind.Justify:
                data[1] = 4;
                break;
            case ItemKind.Top:
                data[1] = 1;
                break;
        }

        // Here the ViewNode pass comes before the text bits, so the empty-text flags are applied
        // on top of whatever it set in byte 24.
        SetNaming((ViewNode)block);

        if (block.GetText() == null || block.GetText() == "")
        {
            if (block.GetTextLocked())
            {
                data[24] |= 64;
            }
            else if (block.GetAutoSized())
            {
                data[24] |= 16;
            }
        }
        else
        {
            data[24] &= 239;
        }

        if (block.GetRotation() < 0)
        {
            data[30] = (byte)(90 - block.GetRotation());
        }
        else
        {
            data[30] = (byte)block.GetRotation();
        }

        data[28] = 48;
        // The low nibble 10 is added to byte 28 unless the block is both auto-sized and fixed,
        // giving 58 instead of 48.
        if (!block.GetIsAutoSized() || !block.GetIsFixedCore())
        {
            data[28] |= 10;
        }

        data[29] = 16;
        switch (block.GetAppearance())
        {
            case LockMode.LeftToRight:
                data[29] |= 64;
                return;
            case LockMode.RightToLeft:
                data[29] |= 128;
                break;
        }
    }

    internal void SetNaming(ChartElementFormat format, ChartLabel label)
    {
        data[24] = 145;

        switch (label.LabelPosition())
        {
            case ItemKind.Center:
                data[0] = 2;
                break;
            case ItemKind.Distributed:
                data[0] = 7;
                break;
            case ItemKind.Justify:
                data[0] = 4;
                break;
            case ItemKind.Left:
                data[0] = 1;
                break;
            case ItemKind.Right:
                data[0] = 3;
                break;
        }

        switch (label.LegendPosition())
        {
            case ItemKind.Bottom:
                data[1] = 3;
                break;
            case ItemKind.Center:
                data[1] = 2;
                break;
            case ItemKind.Distributed:
                data[1] = 7;
                break;
            case ItemKind.Justify:
                data[1] = 4;
                break;
            case ItemKind.Top:
                data[1] = 1;
                break;
        }

        // A disabled element sets 64 and skips the text check, so bit 16 from 145 stays set even
        // when the label has text.
        if (!format.IsEnabled())
        {
            data[24] |= 64;
        }
        else if (label.Text() != null && label.Text() != "")
        {
            data[24] &= 239;
        }

        // Delegates to the overload chosen for a ChartLabel argument before the rotation and bytes
        // 28-29 are set.
        SetNaming(label);

        if (label.Rotation() < 0)
        {
            data[30] = (byte)(90 - label.Rotation());
        }
        else
        {
            data[30] = (byte)label.Rotation();
        }

        data[28] = 48;
        if (!label.GetIsAutoSized() || !label.GetIsFixedCore())
        {
            data[28] |= 10;
        }

        data[29] = 16;
        switch (label.Format())
        {
            case LockMode.LeftToRight:
                data[29] |= 64;
                return;
            case LockMode.RightToLeft:
                data[29] |= 128;
                break;
        }
    }

    /// <summary>
    /// Applies the display and handler overloads, then returns a summary read from the buffer at
    /// this moment. It holds 525 or 269 depending on whether byte 2 is still 1, the rotation byte,
    /// both alignment codes, and the high nibble of byte 29 (16 gives 1, 80 gives 5, 144 gives 9).
    /// </summary>
    internal int[] SetNaming(ViewNode node)
    {
        SetNaming(node.ResolveDisplay());
        SetNaming(node.GetHandler());

        int[] result = new int[5];
        if (data[2] == 1)
        {
            result[0] = 525;
        }
        else
        {
            result[0] = 269;
        }
        result[1] = data[30];
        result[2] = data[0];
        result[3] = data[1];
        result[4] = (byte)((data[29] & 240) >> 4);
        return result;
    }

    /// <summary>
    /// Transparent and Opaque both clear bit 128 of byte 24. Opaque also sets byte 2 to 2, which
    /// switches the ViewNode summary from 525 to 269. Other styles change nothing.
    /// </summary>
    internal void SetNaming(CellStyle3 style)
    {
        switch (style)
        {
            case CellStyle3.Transparent:
                data[24] &= 127;
                return;
            case CellStyle3.Opaque:
                data[24] &= 127;
                data[2] = 2;
                return;
        }
    }
}
