/*
 * Parses one glyph record with simple outlines from a ChunkReader and writes it back through a
 * FontWriter2. ReadGlyph reads five header fields, the contour end indices, an instruction block,
 * a run-length coded flag array, and then separate X and Y delta streams. The deltas are summed
 * into absolute coordinates, and each point keeps its delta, its absolute position, its on-curve
 * bit and its end-of-contour mark. Write emits the header through the base class, then end
 * indices, instructions, one flag byte per point and per-point X and Y values. ComputeBounds can
 * refresh the four extent fields from the points before writing.
 */
using System;
using LanvoDex.Actions;

internal class GlyphData : GlyphBase
{
    private const byte OnCurve = 1;
    private const byte XShortVector = 2;
    private const byte YShortVector = 4;
    private const byte Repeat = 8;
    private const byte XIsSameOrPositive = 16;
    private const byte YIsSameOrPositive = 32;

    public byte[] Instructions;
    public GlyphPoint[] Points;

    public static GlyphData ReadGlyph(ChunkReader reader)
    {
        GlyphData glyph = new GlyphData();
        // A negative count from the first header field rejects the glyph before any outline data
        // is read.
        glyph.ita = reader.aayo();
        if (glyph.ita < 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 3));
        }

        glyph.itc = reader.aayo();
        glyph.ite = reader.aayo();
        glyph.itb = reader.aayo();
        glyph.itd = reader.aayo();
        // When itf() reports true, only the five header fields are read and Points and
        // Instructions stay null.
        if (glyph.itf())
        {
            return glyph;
        }

        ContourEndPoints endPoints = new ContourEndPoints(glyph.ita);
        for (int i = 0; i < glyph.ita; i++)
        {
            endPoints.asxh(reader.aayp());
        }
        endPoints.asxm();

        // The point total is one past the last contour's end index; for example, end indices 3 and
        // 7 give 8 points.
        int pointCount = 1 + endPoints.asxj(glyph.ita - 1);
        int instructionLength = reader.aayp();
        glyph.Instructions = reader.aayq(instructionLength);

        byte[] flags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = (byte)reader.aays();
            flags[i] = flag;
            if (ByteFlags.aayd(flags[i], Repeat))
            {
                int repeatCount = reader.aays();
                // A repeat count may only fill the slots still left; with 5 points at i = 1, at
                // most 3 copies are allowed.
                if (repeatCount < 0 || repeatCount > pointCount - 1 - i)
                {
                    throw new InvalidOperationException();
                }
                for (int j = 0; j < repeatCount; j++)
                {
                    // The pre-increment advances the outer index too, so the repeated slots are
                    // not read again as fresh flags.
                    flags[++i] = flag;
                }
            }
        }

        int[] xDeltas = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            xDeltas[i] = ReadCoordinate(reader, ByteFlags.aayd(flags[i], XShortVector), ByteFlags.aayd(flags[i], XIsSameOrPositive));
        }

        int[] yDeltas = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            yDeltas[i] = ReadCoordinate(reader, ByteFlags.aayd(flags[i], YShortVector), ByteFlags.aayd(flags[i], YIsSameOrPositive));
        }

        glyph.Points = new GlyphPoint[pointCount];
        short x = 0;
        short y = 0;
        // The running sums are cast to short and wrap on overflow; for example, deltas 10 and -3
        // give x values 10 then 7.
        for (int i = 0; i < pointCount; i++)
        {
            x = (short)(x + xDeltas[i]);
            y = (short)(y + yDeltas[i]);
            GlyphPoint point = new GlyphPoint(xDeltas[i], yDeltas[i], x, y, ByteFlags.aayd(flags[i], OnCurve), endPoints.asxg(i));
            glyph.Points[i] = point;
        }

        return glyph;
    }

    private static short ReadCoordinate(ChunkReader reader, bool isShort, bool isSameOrPositive)
    {
        // A short value is a single unsigned read whose sign comes from the second flag. Otherwise
        // the flag set means the delta is zero and no bytes are consumed, and the flag clear means
        // a full value is read with aayo.
        if (isShort)
        {
            return (short)(reader.aays() * (isSameOrPositive ? 1 : -1));
        }
        if (isSameOrPositive)
        {
            return 0;
        }
        return reader.aayo();
    }

    /// <summary>
    /// With no points the extent fields keep their current values. Otherwise itc and itb track the
    /// min and max of wcd, and ite and itd track the min and max of wce.
    /// </summary>
    public void ComputeBounds()
    {
        if (Points.Length == 0)
        {
            return;
        }

        itc = (short)Points[0].wcd();
        itb = (short)Points[0].wcd();
        ite = (short)Points[0].wce();
        itd = (short)Points[0].wce();
        for (int i = 1; i < Points.Length; i++)
        {
            itc = Math.Min(itc, (short)Points[i].wcd());
            itb = Math.Max(itb, (short)Points[i].wcd());
            ite = Math.Min(ite, (short)Points[i].wce());
            itd = Math.Max(itd, (short)Points[i].wce());
        }
    }

    public override void Write(FontWriter2 writer)
    {
        // This mirrors the early return in ReadGlyph, so only the header is kept for such glyphs.
        if (itf())
        {
            return;
        }

        base.__ne7f6c011776e8db7cd330b54(writer);
        WriteEndPoints(writer);
        WriteInstructions(writer);
        WriteFlagsAndCoordinates(writer);
    }

    private void WriteEndPoints(FontWriter2 writer)
    {
        for (int i = 0; i < Points.Length; i++)
        {
            // The index of every point marked by wcg is written, so the end indices come out in
            // point order.
            if (Points[i].wcg())
            {
                writer.aayi(i);
            }
        }
    }

    private void WriteInstructions(FontWriter2 writer)
    {
        writer.aayi(Instructions.Length);
        writer.aayg(Instructions, 0, Instructions.Length);
    }

    private void WriteFlagsAndCoordinates(FontWriter2 writer)
    {
        byte[] flags = BuildFlags();
        WriteFlags(writer, flags);
        WriteXCoordinates(writer, flags);
        WriteYCoordinates(writer, flags);
    }

    private byte[] BuildFlags()
    {
        byte[] flags = new byte[Points.Length];
        // Only the on-curve bit can be set, so short-vector and same-or-positive bits stay clear.
        // That makes the reader expect a full value for every X and Y entry, which matches the
        // per-point writes that follow.
        for (int i = 0; i < Points.Length; i++)
        {
            byte flag = 0;
            if (Points[i].wcf())
            {
                flag++;
            }
            flags[i] = flag;
        }
        return flags;
    }

    private void WriteFlags(FontWriter2 writer, byte[] flags)
    {
        writer.aayg(flags, 0, flags.Length);
    }

    private void WriteXCoordinates(FontWriter2 writer, byte[] flags)
    {
        for (int i = 0; i < Points.Length; i++)
        {
            writer.aayh(Points[i].wcb());
        }
    }

    private void WriteYCoordinates(FontWriter2 writer, byte[] flags)
    {
        for (int i = 0; i < Points.Length; i++)
        {
            writer.aayh(Points[i].wcc());
        }
    }
}
