/*
 * Reads and writes one glyph outline record in big-endian form. ReadGlyph fills the header fields,
 * then reads contour end indices, instruction bytes, a run-length packed flag byte per point and
 * two delta-coded coordinate arrays. It then builds one WindowState per point from its deltas, its
 * running totals, flag bit 1 and whether it ends a contour. ComputeBounds recomputes the four
 * header extents from the components, and Write emits header, end indices, instructions, flags and
 * coordinates in that order.
 */
using System;
using LanvoDex.Actions;

internal class GlyphData : Record
{
    public byte[] Instructions;
    public WindowState[] Components;

    private const byte OnCurveFlag = 1;

    private const byte XShortFlag = 2;

    private const byte YShortFlag = 4;

    private const byte RepeatFlag = 8;

    private const byte XSameFlag = 16;

    private const byte YSameFlag = 32;

    public static GlyphData ReadGlyph(BigEndianReader3 reader)
    {
        GlyphData glyph = new GlyphData();
        glyph.tag = reader.ReadBigEndianInt16();
        // A negative tag is rejected before any other header field is read.
        if (glyph.tag < 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("녌놎놔놆놜놘놔놌놀놊놔놈놋놜놈놞놗놀놅榖槐槂槈槀槖槎槐槊榰榚榼榦榫榷榼榨榨榴榵櫤欤欳檕檐檆檄檐檆檀檆檐橽橨欿欨檂檆檇檐檎橵檒檆檑檘檘檆橼欶欽欸檍檇檉欹檎椿椴槎梺梶椾槏梦椿枢枻梴梴椉椽椷椣棙棘棕棇棗棅棘椽椷椈椏椗椝椄椂椏椮椥椐椐椢椑槔椮椨椅椑榽椢椣椤椻椾槝桯槌榽槚榾榻榷榵槤槆極榸槤槨榮槚榸榨樀槆樐榱樹槾樀樂槻榸榴槼樀樦槾槴槾樝槻槄槬榤橇樇槦榘槼樄槄榦槾樻樸槦槀樵槾槒槦槴樦樞槻樎槭槮槨榱樧槔槦槸樒橐樽槼榲榬槻榴榱榮橐榮榨槼榼樱槨盱犨献猤猩猦献猤猩猱猤猹猩猡犨犯猤猼猨猩猶", 14));
        }
        glyph.headA = reader.ReadBigEndianInt16();
        glyph.headB = reader.ReadBigEndianInt16();
        glyph.tailB = reader.ReadBigEndianInt16();
        glyph.tailA = reader.ReadBigEndianInt16();
        // When IsTagZero reports true, only the header is read and Instructions and Components
        // stay null.
        if (glyph.IsTagZero())
        {
            return glyph;
        }
        IntList endPoints = new IntList(glyph.tag);
        for (int i = 0; i < glyph.tag; i++)
        {
            endPoints.Add(reader.ReadBigEndianUInt16());
        }
        endPoints.Sort();
        // The tag counts the end indices; after sorting, the largest plus one is the point count,
        // e.g. ends 3 and 7 give 8 points.
        int pointCount = 1 + endPoints[(glyph.tag - 1)];
        int instructionLength = reader.ReadBigEndianUInt16();
        glyph.Instructions = reader.ReadBytes(instructionLength);
        byte[] flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte b = (byte)reader.ReadUInt8();
            flags[i] = b;
            // Bit 8 means the next byte repeats this flag that many more times; the inner loop
            // stops at the last point so the array is never overrun, e.g. flag 9 with count 2
            // fills three slots.
            if ((b & 8) != 0)
            {
                int repeatCount = reader.ReadUInt8();
                for (int j = 0; j < repeatCount && i + 1 < pointCount; j++)
                {
                    flags[++i] = b;
                }
            }
        }
        int[] xDeltas = new int[pointCount];
        // All x deltas precede all y deltas in the stream, so these two loops must stay separate
        // and in this order.
        for (int i = 0; i < pointCount; i++)
        {
            xDeltas[i] = ReadCoordinate(reader, ((flags[i] & 2) != 0), ((flags[i] & 16) != 0));
        }
        int[] yDeltas = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            yDeltas[i] = ReadCoordinate(reader, ((flags[i] & 4) != 0), ((flags[i] & 32) != 0));
        }
        glyph.Components = new WindowState[pointCount];
        short x = 0;
        short y = 0;
        for (int i = 0; i < pointCount; i++)
        {
            // Absolute positions are running sums of the deltas, kept to 16 bits by the short
            // casts.
            x = (short)(x + xDeltas[i]);
            y = (short)(y + yDeltas[i]);
            WindowState component = new WindowState(xDeltas[i], yDeltas[i], x, y, ((flags[i] & 1) != 0), endPoints.Contains(i));
            glyph.Components[i] = component;
        }
        return glyph;
    }

    /// <summary>
    /// With the short bit, reads one unsigned byte, negated unless the same bit is set (byte 5
    /// gives -5, or 5); without it, the same bit means delta 0 with no bytes read, otherwise a
    /// signed 16-bit value.
    /// </summary>
    private static short ReadCoordinate(BigEndianReader3 reader, bool isShort, bool isSame)
    {
        if (!isShort)
        {
            if (isSame)
            {
                return 0;
            }
            return reader.ReadBigEndianInt16();
        }
        if (!isSame)
        {
            return (short)(-reader.ReadUInt8());
        }
        return reader.ReadUInt8();
    }

    /// <summary>
    /// Sets headA and tailB to the minimum and maximum Width, and headB and tailA to the minimum
    /// and maximum Height, over all components; an empty array leaves the header unchanged.
    /// </summary>
    public void ComputeBounds()
    {
        if (Components.Length == 0)
        {
            return;
        }
        headA = (short)Components[0].Width;
        tailB = (short)Components[0].Width;
        headB = (short)Components[0].Height;
        tailA = (short)Components[0].Height;
        for (int i = 1; i < Components.Length; i++)
        {
            headA = Math.Min(headA, (short)Components[i].Width);
            tailB = Math.Max(tailB, (short)Components[i].Width);
            headB = Math.Min(headB, (short)Components[i].Height);
            tailA = Math.Max(tailA, (short)Components[i].Height);
        }
    }

    public override void Write(BigEndianWriter2 writer)
    {
        // Nothing is written when IsTagZero reports true, not even the header.
        if (IsTagZero())
        {
            return;
        }
        base.Write(writer);
        WriteEndPoints(writer);
        WriteInstructions(writer);
        WriteOutline(writer);
    }

    private void WriteEndPoints(BigEndianWriter2 writer)
    {
        for (int i = 0; i < Components.Length; i++)
        {
            // Each enabled component contributes its own index as an end point.
            if (Components[i].Enabled)
            {
                writer.WriteBigEndianUInt16(i);
            }
        }
    }

    private void WriteInstructions(BigEndianWriter2 writer)
    {
        writer.WriteBigEndianUInt16(Instructions.Length);
        writer.WriteBytes(Instructions, 0, Instructions.Length);
    }

    private void WriteOutline(BigEndianWriter2 writer)
    {
        byte[] flags = BuildFlags();
        WriteFlags(writer, flags);
        WriteXCoordinates(writer, flags);
        WriteYCoordinates(writer, flags);
    }

    /// <summary>
    /// Only bit 1 is ever set, from Visible, so no point carries short, same or repeat bits and
    /// each coordinate is written as a full 16-bit value.
    /// </summary>
    private byte[] BuildFlags()
    {
        byte b = 0;
        byte[] flags = new byte[Components.Length];
        for (int i = 0; i < Components.Length; i++)
        {
            b = 0;
            if (Components[i].Visible)
            {
                b += 1;
            }
            flags[i] = b;
        }
        return flags;
    }

    private void WriteFlags(BigEndianWriter2 writer, byte[] flags)
    {
        writer.WriteBytes(flags, 0, flags.Length);
    }

    private void WriteXCoordinates(BigEndianWriter2 writer, byte[] flags)
    {
        for (int i = 0; i < Components.Length; i++)
        {
            writer.WriteBigEndianInt16((short)Components[i].Left);
        }
    }

    private void WriteYCoordinates(BigEndianWriter2 writer, byte[] flags)
    {
        for (int i = 0; i < Components.Length; i++)
        {
            writer.WriteBigEndianInt16((short)Components[i].Top);
        }
    }
}
