/*
 * Reads and writes a simple outline glyph, using the flag bits of a TrueType simple glyph.
 * ReadGlyph reads five signed header shorts, then contour end indices, instruction bytes,
 * run-length packed per-point flags, and the delta-coded x and y coordinates. Each point keeps its
 * delta and its running absolute position. ComputeBounds recomputes the header extremes from the
 * points. Write emits the header and body again, but always with plain flags and coordinates.
 */
using System;
using LanvoDex.Actions;

internal class Glyph : TableEntry
{
    private const byte OnCurveFlag = 1;
    private const byte XShortFlag = 2;
    private const byte YShortFlag = 4;
    private const byte RepeatFlag = 8;
    private const byte XSameFlag = 16;
    private const byte YSameFlag = 32;
    public byte[] Instructions;
    public GlyphPoint[] Points;

    public static Glyph ReadGlyph(BinaryStreamReader reader)
    {
        Glyph glyph = new Glyph();
        glyph.ihv = reader.ynt();
        // A negative contour count is rejected before any body data is read.
        if (glyph.ihv < 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 17));
        }
        glyph.ihx = reader.ynt();
        glyph.ihz = reader.ynt();
        glyph.ihw = reader.ynt();
        glyph.ihy = reader.ynt();
        // When iia() holds, only the header is kept and Points and Instructions stay null.
        if (glyph.iia())
        {
            return glyph;
        }
        IndexTable contourEnds = new IndexTable((int)glyph.ihv);
        for (int contour = 0; contour < glyph.ihv; contour++)
        {
            contourEnds.aoks((int)reader.ynu());
        }
        contourEnds.aokx();
        // The last contour's end index is the highest point index, so adding 1 gives the point
        // count. For example, ends 3 and 9 give 10 points.
        int pointCount = 1 + contourEnds.aoku(glyph.ihv - 1);
        int instructionLength = reader.ynu();
        glyph.Instructions = reader.ynv(instructionLength);
        byte[] flags = new byte[pointCount];
        for (int index = 0; index < pointCount; index++)
        {
            byte flag = (byte)reader.ynx();
            flags[index] = flag;
            if (BitHelper.yni(flags[index], RepeatFlag))
            {
                // The byte after a repeat flag copies that flag into as many following slots,
                // stopping at pointCount so a too-large count cannot overrun the array.
                int repeatCount = reader.ynx();
                for (int repeat = 0; repeat < repeatCount && index + 1 < pointCount; repeat++)
                {
                    flags[++index] = flag;
                }
            }
        }
        int[] xs = new int[pointCount];
        for (int n = 0; n < pointCount; n++)
        {
            xs[n] = ReadCoordinate(reader, BitHelper.yni(flags[n], XShortFlag), BitHelper.yni(flags[n], XSameFlag));
        }
        int[] ys = new int[pointCount];
        for (int p = 0; p < pointCount; p++)
        {
            ys[p] = ReadCoordinate(reader, BitHelper.yni(flags[p], YShortFlag), BitHelper.yni(flags[p], YSameFlag));
        }
        glyph.Points = new GlyphPoint[pointCount];
        short x = 0;
        short y = 0;
        for (int t = 0; t < pointCount; t++)
        {
            // Running sums are cast to short, so totals beyond the 16-bit range wrap around.
            x = (short)(x + xs[t]);
            y = (short)(y + ys[t]);
            GlyphPoint point = new GlyphPoint(xs[t], ys[t], x, y, BitHelper.yni(flags[t], OnCurveFlag), contourEnds.aokr(t));
            glyph.Points[t] = point;
        }
        return glyph;
    }

    private static short ReadCoordinate(BinaryStreamReader reader, bool isShort, bool isSameOrPositive)
    {
        if (isShort)
        {
            // A short coordinate is an unsigned byte, and the same flag gives its sign: set means
            // positive and clear means negative. For example, byte 7 with the flag clear gives -7.
            return (short)(reader.ynx() * (isSameOrPositive ? 1 : -1));
        }
        if (isSameOrPositive)
        {
            // Without the short flag, a set same flag means no change from the previous point, so
            // the delta is 0 and no bytes are read.
            return 0;
        }
        return reader.ynt();
    }

    public void ComputeBounds()
    {
        // With no points, the header bounds are left as they were.
        if (Points.Length == 0)
        {
            return;
        }
        // ihx and ihw take the minimum and maximum of ugm, and ihz and ihy those of ugn, starting
        // from the first point.
        ihx = (short)Points[0].ugm();
        ihw = (short)Points[0].ugm();
        ihz = (short)Points[0].ugn();
        ihy = (short)Points[0].ugn();
        for (int a = 1; a < Points.Length; a++)
        {
            ihx = Math.Min(ihx, (short)Points[a].ugm());
            ihw = Math.Max(ihw, (short)Points[a].ugm());
            ihz = Math.Min(ihz, (short)Points[a].ugn());
            ihy = Math.Max(ihy, (short)Points[a].ugn());
        }
    }

    public override void Write(BinaryStreamWriter writer)
    {
        // Writes nothing at all, not even the header, for the same case where reading stopped
        // after the header.
        if (iia())
        {
            return;
        }
        base.Write(writer);
        WriteContourEnds(writer);
        WriteInstructions(writer);
        WriteOutline(writer);
    }

    private void WriteContourEnds(BinaryStreamWriter writer)
    {
        for (int a = 0; a < Points.Length; a++)
        {
            // Writes the index of each point whose ugp() is true, in point order.
            if (Points[a].ugp())
            {
                writer.ynn(a);
            }
        }
    }

    private void WriteInstructions(BinaryStreamWriter writer)
    {
        writer.ynn(Instructions.Length);
        writer.ynk(Instructions, 0, Instructions.Length);
    }

    private void WriteOutline(BinaryStreamWriter writer)
    {
        byte[] flags = CreateFlags();
        WriteFlags(writer, flags);
        WriteXCoordinates(writer, flags);
        WriteYCoordinates(writer, flags);
    }

    private byte[] CreateFlags()
    {
        byte[] flags = new byte[Points.Length];
        for (int b = 0; b < Points.Length; b++)
        {
            byte flag = 0;
            if (Points[b].ugo())
            {
                // Only the on-curve bit can be set. No short, same or repeat bits appear, so every
                // coordinate below is written in full, one per point.
                flag++;
            }
            flags[b] = flag;
        }
        return flags;
    }

    private void WriteFlags(BinaryStreamWriter writer, byte[] flags)
    {
        writer.ynk(flags, 0, flags.Length);
    }

    private void WriteXCoordinates(BinaryStreamWriter writer, byte[] flags)
    {
        for (int a = 0; a < Points.Length; a++)
        {
            writer.ynm(Points[a].ugk());
        }
    }

    private void WriteYCoordinates(BinaryStreamWriter writer, byte[] flags)
    {
        for (int a = 0; a < Points.Length; a++)
        {
            writer.ynm(Points[a].ugl());
        }
    }
}
