/*
 * Fills the fixed 18-byte record and, when the drawing object carries image data for a suitable
 * shape, extends it with a formula block. Alignment, rotation and dirty state are then folded into
 * bytes 0 to 2, and the run table is built from A_1's segments. Each Position2 entry pairs a
 * starting position with an index, and A_2 fills every gap that no segment targets. The list
 * always ends with an entry at A_3, and offsets 10 to 15 record A_3 and the table's byte count.
 */
using System;
using System.Collections;

/// <summary>
/// Builds the text object record together with its run table.
/// </summary>
internal class PacketSectionBuilder : PacketBase
{
    internal PacketSectionBuilder()
    {
        Tag(438);
        Size(18);
        data = new byte[18];
        data[1] = 2;
    }

    /// <summary>
    /// Returns null when A_3 is zero, and otherwise returns the run list. It also sorts A_1's
    /// segment list in place.
    /// </summary>
    internal ArrayList BuildEntries(DrawingObject A_0, RangeSegmenter A_1, int A_2, ushort A_3)
    {
        bool hasFormula = false;
        // Only image data paired with one of these shape kinds adds the formula block; other kinds
        // ignore it.
        if (A_0.GetImageData2() != null)
        {
            switch (A_0.Mode())
            {
                case ShapeKind.Line:
                case ShapeKind.Rectangle:
                case ShapeKind.Oval:
                case ShapeKind.Arc:
                case ShapeKind.Text:
                case ShapeKind.Polygon:
                case ShapeKind.OfficeArt:
                    hasFormula = true;
                    break;
            }
        }

        if (hasFormula)
        {
            // The block is 6 bytes plus the data, rounded up to even. For example, 7 data bytes
            // give 13, padded to 14, so Size grows from 18 to 32.
            int formulaSize = 6 + A_0.GetImageData2().Length;
            bool padded = formulaSize % 2 != 0;
            if (padded)
            {
                formulaSize++;
            }
            Size((short)(Size() + (short)formulaSize));
            // Reallocating clears every byte, so the flag default set in the constructor is set
            // again and all later fields must be written after this point.
            data = new byte[Size()];
            data[1] = 2;
            Array.Copy(BitConverter.GetBytes((ushort)formulaSize), 0, data, 16, 2);
            Array.Copy(BitConverter.GetBytes((ushort)A_0.GetImageData2().Length), 0, data, 18, 2);
            Array.Copy(BitConverter.GetBytes(174200844), 0, data, 20, 4);
            Array.Copy(A_0.GetImageData2(), 0, data, 24, A_0.GetImageData2().Length);
            if (padded)
            {
                // The pad byte is copied from byte 3 of the image data rather than left zero,
                // which requires odd-length data to have at least 4 bytes.
                data[data.Length - 1] = A_0.GetImageData2()[3];
            }
        }

        // Horizontal bits are ORed into byte 0, which is zero at this point. Any unmatched kind
        // falls back to 2.
        switch (A_1.Kind())
        {
            case ItemKind.Center:
                data[0] |= 4;
                break;
            case ItemKind.Distributed:
                data[0] |= 14;
                break;
            case ItemKind.Justify:
                data[0] |= 8;
                break;
            case ItemKind.Right:
                data[0] |= 6;
                break;
            default:
                data[0] |= 2;
                break;
        }

        // Vertical bits sit above the horizontal ones. For example, Center horizontal with Bottom
        // vertical yields 4 | 48 = 52.
        switch (A_1.Alignment())
        {
            case ItemKind.Bottom:
                data[0] |= 48;
                break;
            case ItemKind.Center:
                data[0] |= 32;
                break;
            case ItemKind.Distributed:
                data[0] |= 112;
                break;
            case ItemKind.Justify:
                data[0] |= 64;
                break;
            default:
                data[0] |= 16;
                break;
        }

        // Rotation code goes in byte 2; any other mode leaves it zero.
        switch (A_1.Mode())
        {
            case BlendMode.Clockwise:
                data[2] = 3;
                break;
            case BlendMode.CounterClockwise:
                data[2] = 2;
                break;
            case BlendMode.TopToBottom:
                data[2] = 1;
                break;
        }

        // Clearing byte 1 drops the default 2 written at construction or after reallocation.
        if (!A_1.IsDirty)
        {
            data[1] = 0;
        }

        // With A_3 zero no table is built. Offset 12 gets two zero bytes, and offset 14 gets the
        // first two of A_2's four bytes.
        if (A_3 == 0)
        {
            Array.Copy(BitConverter.GetBytes(A_3), 0, data, 10, 2);
            Array.Copy(BitConverter.GetBytes(0), 0, data, 12, 2);
            Array.Copy(BitConverter.GetBytes(A_2), 0, data, 14, 2);
            return null;
        }

        ArrayList list = new ArrayList();
        Position2 _struct;
        if (A_1.Segments() != null && A_1.Segments().Count != 0)
        {
            A_1.Segments().Sort(new ItemOrderComparer());
            // num4 marks the position just past the last covered segment (Row plus Column), which
            // is how gaps and overlaps are detected.
            int num4 = 0;
            foreach (CellReference segment in A_1.Segments())
            {
                // An overlapping segment only adds a default entry if it reaches past num4. For
                // example, num4 10 with a segment at row 8, column 5 adds an entry at 10 and moves
                // num4 to 13.
                if (segment.Row() < num4)
                {
                    if (segment.Row() + segment.Column() > num4)
                    {
                        _struct = new Position2();
                        _struct.Row = num4;
                        _struct.Column = A_2;
                        list.Add(_struct);
                        num4 = segment.Row() + segment.Column();
                    }
                    continue;
                }

                // A gap before this segment gets an entry at num4 carrying A_2.
                if (segment.Row() > num4)
                {
                    _struct = new Position2();
                    _struct.Row = num4;
                    _struct.Column = A_2;
                    list.Add(_struct);
                }

                _struct = new Position2();
                _struct.Row = segment.Row();
                // Segments without a current target fall back to A_2.
                if (segment.CurrentTarget() != null)
                {
                    _struct.Column = segment.Target().Index();
                }
                else
                {
                    _struct.Column = A_2;
                }
                list.Add(_struct);
                num4 = segment.Row() + segment.Column();
            }

            // Trailing uncovered text gets an A_2 entry. For example, A_3 20 with num4 13 adds one
            // at 13, and the closing entry at 20 follows.
            if (num4 < A_3)
            {
                _struct = new Position2();
                _struct.Row = num4;
                _struct.Column = A_2;
                list.Add(_struct);
            }
            _struct = new Position2();
            _struct.Row = A_3;
            _struct.Column = A_2;
            list.Add(_struct);
        }
        else
        {
            // Without segments, the table is the minimal pair: an entry at 0 and the terminator at
            // A_3.
            _struct = new Position2();
            _struct.Row = 0;
            _struct.Column = A_2;
            list.Add(_struct);
            _struct = new Position2();
            _struct.Row = A_3;
            _struct.Column = A_2;
            list.Add(_struct);
        }

        Array.Copy(BitConverter.GetBytes(A_3), 0, data, 10, 2);
        // Each entry counts as 8 bytes, so three entries write 24.
        Array.Copy(BitConverter.GetBytes(list.Count * 8), 0, data, 12, 2);
        return list;
    }
}
