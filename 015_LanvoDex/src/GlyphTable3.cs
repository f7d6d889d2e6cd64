/*
 * Reads and writes a point-based outline made of a header held in the Packet base fields, contour
 * end indices, instruction bytes, per-point flags and delta-encoded coordinates. Read decodes all
 * flags first, because their bits decide how XOffset reads each x delta and then each y delta. It
 * then sums the deltas into running positions for each RenderOptions4. Write emits the header, end
 * indices, instructions, one flag byte per point and both coordinate runs, in that order.
 * UpdateBounds refreshes the header's bound fields from the points.
 */
using System;

/// <summary>
/// Glyph outline made of contour points.
/// </summary>
internal class GlyphTable3 : Packet
{
    #region Flags

    private const byte IsRange = 1;
    private const byte IsRange2 = 2;
    private const byte IsRange4 = 4;
    private const byte IsRange8 = 8;
    private const byte IsRange16 = 16;
    private const byte IsRange32 = 32;

    #endregion

    #region Fields

    /// <summary>
    /// Hinting instructions.
    /// </summary>
    public byte[] Instructions;

    /// <summary>
    /// Outline points.
    /// </summary>
    public RenderOptions4[] Glyphs;

    #endregion

    #region Methods

    /// <summary>
    /// Reads the outline from the data.
    /// </summary>
    /// <param name="reader">Reader for the data.</param>
    /// <returns>Instance of the outline.</returns>
    public static GlyphTable3 Read(DataReader reader)
    {
        #region Init

        IntList endPoints;
        int c;
        int numberOfEntries;
        int instructionLength;
        byte[] flags;
        int j;
        byte iTemp;
        int repeatCount;
        int r;
        int[] xLengths;
        int k;
        int[] yLengths;
        int z;
        short xGlobalOffset;
        short yGlobalOffset;
        int i;

        #endregion
        GlyphTable3 info = new GlyphTable3();
        info.status = reader.yjm();
        // A negative status is rejected before any other header field is read.
        if (info.status < 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        info.offset = reader.yjm();
        info.mode = reader.yjm();
        info.level = reader.yjm();
        info.extra = reader.yjm();
        // An IsZero header returns early with Instructions and Glyphs left null; Write checks
        // IsZero the same way and writes nothing for such an outline.
        if (info.IsZero())
        {
            return info;
        }

        endPoints = new IntList((int)info.status);
        for (c = 0; c < info.status; c++)
        {
            endPoints.Add((int)reader.yjn());
        }
        // Sorting makes the last element the largest end index, which fixes the point count: end
        // indices 3 and 7 give 8 points.
        endPoints.Sort();
        numberOfEntries = 1 + endPoints[info.status - 1];
        instructionLength = reader.yjn();
        info.Instructions = reader.yjo(instructionLength);
        flags = new byte[numberOfEntries];
        for (j = 0; j < numberOfEntries; ++j)
        {
            iTemp = (byte)reader.yjq();
            flags[j] = iTemp;
            // Bit 8 marks a repeat: the next byte says how many following points reuse this flag,
            // capped at the array end. So flag 0x08 at j = 0 with count 2 fills flags 0 to 2, and
            // the outer loop resumes at 3.
            if (EndianConverter.yjb(flags[j], IsRange8))
            {
                repeatCount = reader.yjq();
                for (r = 0; r < repeatCount && j + 1 < numberOfEntries; r++)
                {
                    flags[++j] = iTemp;
                }
            }
        }

        xLengths = new int[numberOfEntries];
        for (k = 0; k < numberOfEntries; k++)
        {
            // x uses flag bits 2 and 16 and y uses bits 4 and 32; every x delta comes before every
            // y delta in the data.
            xLengths[k] = XOffset(reader, EndianConverter.yjb(flags[k], (byte)2), EndianConverter.yjb(
                flags[k], (byte)16));
        }
        yLengths = new int[numberOfEntries];
        for (z = 0; z < numberOfEntries; z++)
        {
            yLengths[z] = XOffset(reader, EndianConverter.yjb(flags[z], (byte)4), EndianConverter.yjb(
                flags[z], (byte)32));
        }

        info.Glyphs = new RenderOptions4[numberOfEntries];
        xGlobalOffset = 0;
        yGlobalOffset = 0;
        // Each point gets its raw deltas, the running sums cast to Int16 (deltas 10 then -3 give
        // 10 then 7), flag bit 1, and whether its index is an end index.
        for (i = 0; i < numberOfEntries; i++)
        {
            info.Glyphs[i] = new RenderOptions4(xLengths[i], yLengths[i],
                (Int16)(xGlobalOffset + xLengths[i]), (Int16)(yGlobalOffset + yLengths[i]),
                EndianConverter.yjb(flags[i], (byte)1), endPoints.Contains(i));
            yGlobalOffset += (Int16)yLengths[i];
            xGlobalOffset += (Int16)xLengths[i];

        }
        return info;
    }

    /// <summary>
    /// Decodes one delta from the short bit (A_1) and the second bit (A_3). If short, it reads one
    /// value via yjq, positive when A_3 is set and negative otherwise, so 5 with A_3 clear gives
    /// -5. If not short and A_3 is set, it reads nothing and gives 0. Otherwise a full value comes
    /// from yjm.
    /// </summary>
    private static Int16 XOffset(DataReader A_0, bool A_1, bool A_3)
    {
        if (!A_1)
        {
            if (A_3)
            {
                return (Int16)(0);
            }
            return A_0.yjm();
        }

        return (Int16)(A_0.yjq() * (A_3 ? 1 : -1));
    }

    /// <summary>
    /// Recalculates the bounds from the points.
    /// </summary>
    public void UpdateBounds()
    {
        int i;
        // With no points, the bound fields keep their previous values.
        if (Glyphs.Length == 0)
        {
            return;
        }
        // offset and level take the minimum and maximum of Right(), and mode and extra take those
        // of Bottom(), all seeded from the first point.
        offset = (Int16)Glyphs[0].Right();
        level = (Int16)Glyphs[0].Right();
        mode = (Int16)Glyphs[0].Bottom();
        extra = (Int16)Glyphs[0].Bottom();
        for (i = 1; i < Glyphs.Length; ++i)
        {
            offset = Math.Min(offset, (Int16)Glyphs[i].Right());
            level = Math.Max(level, (Int16)Glyphs[i].Right());
            mode = Math.Min(mode, (Int16)Glyphs[i].Bottom());
            extra = Math.Max(extra, (Int16)Glyphs[i].Bottom());

        }
    }

    /// <summary>
    /// Writes the outline.
    /// </summary>
    /// <param name="writer">Writer for the data.</param>
    public override void Write(OutputWriter writer)
    {
        if (IsZero())
        {
            return;
        }
        // The parts are written in the same order Read consumes them: header, end indices,
        // instructions, then point data.
        base.WriteTo(writer);
        WriteEndPoints(writer);
        WriteInstructions(writer);
        WritePoints(writer);
    }

    private void WriteEndPoints(OutputWriter writer)
    {
        int i;
        for (i = 0; i < Glyphs.Length; i++)
        {
            // End indices are written as the indices of points whose Shaded() is true, in
            // ascending order.
            if (Glyphs[i].Shaded())
            {
                writer.yjg(i);
            }
        }
    }

    private void WriteInstructions(OutputWriter writer)
    {
        // The length precedes the bytes, matching the yjn length that Read takes before calling
        // yjo.
        writer.yjg(Instructions.Length);
        writer.yjd(Instructions, 0, Instructions.Length);
    }

    private void WritePoints(OutputWriter writer)
    {
        byte[] flags = BuildFlags();
        WriteFlags(writer, flags);
        WriteXCoordinates(writer, flags);
        WriteYCoordinates(writer, flags);
    }

    /// <summary>
    /// Only bit 1 is ever set, taken from Bordered(). With the short, same and repeat bits clear,
    /// Read takes one full yjm value per point for each axis, which is why each coordinate loop
    /// writes exactly one value per point.
    /// </summary>
    private byte[] BuildFlags()
    {
        byte[] flags = new byte[Glyphs.Length];
        byte flag;
        int i;
        for (i = 0; i < Glyphs.Length; i++)
        {
            flag = 0;
            if (Glyphs[i].Bordered())
            {
                flag++;
            }
            flags[i] = flag;
        }
        return flags;
    }

    private void WriteFlags(OutputWriter writer, byte[] flags)
    {
        writer.yjd(flags, 0, flags.Length);
    }

    private void WriteXCoordinates(OutputWriter writer, byte[] flags)
    {
        int i;
        for (i = 0; i < Glyphs.Length; i++)
        {
            writer.yjf(Glyphs[i].Left());
        }
    }

    private void WriteYCoordinates(OutputWriter writer, byte[] flags)
    {
        int i;
        for (i = 0; i < Glyphs.Length; i++)
        {
            writer.yjf(Glyphs[i].Top());
        }
    }

    #endregion
}
