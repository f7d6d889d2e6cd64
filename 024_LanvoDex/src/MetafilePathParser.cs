/*
 * Decodes a path record from a binary metafile stream into a LineShape made of PdfPath2 figures.
 * ReadPath reads a point count and a flag field, picks one of three point encodings, reads one
 * type byte per point, realigns the stream to four bytes and then BuildFigures turns the typed
 * points into line and Bezier segments. ReadPathFigures reads a plain float point list into a
 * single path instead. The MetafileReader and ActionCollector are shared by all members, and every
 * read advances the same stream, so calls must follow the record's byte order.
 */
using System.Drawing;

internal class MetafilePathParser
{
    private readonly MetafileReader reader;
    private readonly ActionCollector actions;

    public MetafilePathParser(ActionCollector collector)
        : this(collector.ahgs(), collector)
    {
    }

    public MetafilePathParser(MetafileReader metafileReader, ActionCollector collector)
    {
        reader = metafileReader;
        actions = collector;
    }

    public LineShape ReadPath()
    {
        BitField pathFlags = null;
        PointF[] points = null;
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[] types = null;
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[] typeFlags = null;
        LineShape shape;
        int count;
        shape = new LineShape();
        // The first Int32 is read only to move past it; its value is discarded.
        reader.ReadInt32();
        count = reader.ReadInt32();
        // Zero or one point yields an empty shape, and nothing past the count is read.
        if (count <= 1)
        {
            return shape;
        }

        pathFlags = new BitField();
        pathFlags.ReadFrom(reader);
        // When bit three is set, the point data is not parsed and the stream is left just after
        // the flag field.
        if (pathFlags.IsBitThreeSet())
        {
            ReportUnsupported();
            return shape;
        }

        // The Int16 is skipped. Bit four (relative) wins over bit one (compressed) when both are
        // set.
        reader.ReadInt16();
        points = ReadPointsByFormat(count, pathFlags.IsBitFourSet(), pathFlags.IsBitOneSet());
        // The type table takes one byte per point.
        EnsureAvailable(count, 1);
        types = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[count];
        typeFlags = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[count];
        ReadPointTypes(pathFlags, types, typeFlags);

        // Pads to a four-byte boundary, so position 37 becomes 40 and position 40 is unchanged.
        if (reader.BaseStream.Position % 4 != 0)
        {
            reader.BaseStream.Position += 4 - reader.BaseStream.Position % 4;
        }

        BuildFigures(shape, points, types, typeFlags);
        return shape;
    }

    public LineShape ReadPathFigures()
    {
        int count;
        PointF[] points;
        int index;
        LineShape shape;
        PdfPath2 path;
        count = reader.ReadInt32();
        EnsureAvailable(count, 8);
        points = new PointF[count];
        for (index = 0; index < count; ++index)
        {
            points[index] = reader.ReadPointF();
        }

        shape = new LineShape();
        path = PdfPath2.CreatePath(points, true);
        shape.Add3(path);
        return shape;
    }

    /// <summary>
    /// Selection order is relative, then 16-bit integers, then 32-bit floats.
    /// </summary>
    public PointF[] ReadPointsByFormat(int count, bool relative, bool compressed)
    {
        if (relative)
        {
            return ReadRelativePoints(count);
        }

        if (compressed)
        {
            return ReadShortPoints(count);
        }

        return ReadFloatPoints(count);
    }

    /// <summary>
    /// Reads one or two bytes. Bit 7 of the first byte means a second byte follows, and that byte
    /// is shifted left by 7. A one-byte value above 63 maps to 63 minus the value (80 gives -17). A
    /// two-byte value above 16383 maps to 16383 minus the value (0x81 then 0x80 gives 16385, which
    /// returns -2).
    /// </summary>
    internal static int ReadEncodedInt(MetafileReader source)
    {
        int value = 0;
        byte current = source.ReadByte();
        value |= current & 127;
        if ((current & 128) != 0)
        {
            current = source.ReadByte();
            value |= current << 7;
            if (value <= 16383)
            {
                return value;
            }

            return 16383 - value;
        }

        if (value <= 63)
        {
            return value;
        }

        return 63 - value;
    }

    /// <summary>
    /// The type of point 0 is never examined, because that point only seeds current. A Start point
    /// ends the running path, closing it if the previous point carried the close flag. Current
    /// still moves to the Start point so the next segment begins there. Any unknown type throws.
    /// </summary>
    private void BuildFigures(LineShape shape, PointF[] points, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[] types, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[] typeFlags)
    {
        PointF current;
        PointF bezierStart;
        int bezierCount;
        PdfPath2 path;
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType type;
        int index;
        current = points[0];
        bezierStart = points[0];
        bezierCount = 0;
        path = new PdfPath2();
        shape.Add3(path);
        for (index = 1; index < points.Length; ++index)
        {
            type = types[index];
            switch (type)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType.PathPointTypeStart:
                    if ((typeFlags[index - 1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
                    {
                        path.SetClosed(true);
                    }

                    path = new PdfPath2();
                    shape.Add3(path);
                    break;

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType.PathPointTypeLine:
                    path.AddLine(current, points[index]);
                    break;

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType.PathPointTypeBezier:
                    // A Bezier segment uses the point before the run as its start plus three
                    // consecutive Bezier points. A run broken before three points adds no curve.
                    if (bezierCount == 0)
                    {
                        bezierStart = current;
                    }

                    ++bezierCount;
                    if (bezierCount == 3)
                    {
                        path.Add3(new BezierSegment(bezierStart, points[index - 2], points[index - 1], points[index]));
                        bezierCount = 0;
                    }

                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            current = points[index];
        }

        // Only the last point's close flag closes the final figure.
        if ((typeFlags[points.Length - 1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
        {
            path.SetClosed(true);
        }
    }

    private void ReadPointTypes(BitField pathFlags, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[] types, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[] typeFlags)
    {
        int index;
        byte value;
        // Repeats the bit-three check, so the arrays keep default values if this method is reached
        // with that bit set.
        if (pathFlags.IsBitThreeSet())
        {
            ReportUnsupported();
            return;
        }

        for (index = 0; index < types.Length; ++index)
        {
            value = reader.ReadByte();
            // The high nibble holds the flags and the low nibble holds the type, so 0x13 gives
            // flags 1 and type 3.
            typeFlags[index] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags)((value & 240) >> 4);
            types[index] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType)(value & 15);
        }
    }

    public PointF[] ReadFloatPoints(int count)
    {
        PointF[] points;
        int index;
        EnsureAvailable(count, 8);
        points = new PointF[count];
        for (index = 0; index < count; ++index)
        {
            points[index] = reader.ReadPointF();
        }

        return points;
    }

    public PointF[] ReadShortPoints(int count)
    {
        PointF[] points;
        int index;
        EnsureAvailable(count, 4);
        points = new PointF[count];
        for (index = 0; index < count; ++index)
        {
            points[index] = new PointF(reader.ReadInt16(), reader.ReadInt16());
        }

        return points;
    }

    /// <summary>
    /// Only the first offset is taken from (0,0). Every later offset is added to point 0, not to
    /// the previous point, so offsets (10,20) and (3,-1) give (10,20) and (13,19).
    /// </summary>
    private PointF[] ReadRelativePoints(int count)
    {
        PointF[] points;
        PointF origin;
        int index;
        SizeF offset;
        // Two bytes per point is the smallest size, since each coordinate takes at least one byte.
        EnsureAvailable(count, 2);
        points = new PointF[count];
        origin = default(PointF);
        for (index = 0; index < count; ++index)
        {
            offset = ReadOffset();
            points[index] = new PointF(origin.X + offset.Width, origin.Y + offset.Height);
            if (index == 0)
            {
                origin = points[0];
            }
        }

        return points;
    }

    private SizeF ReadOffset()
    {
        return new SizeF(ReadEncodedInt(reader), ReadEncodedInt(reader));
    }

    /// <summary>
    /// Rejects negative counts and any count whose minimum byte size exceeds the bytes left, before
    /// an array is allocated. The long parameter keeps count times size from overflowing int.
    /// </summary>
    private void EnsureAvailable(long count, int bytesPerItem)
    {
        System.IO.Stream stream = reader.BaseStream;
        if (count < 0 || count * bytesPerItem > stream.Length - stream.Position)
        {
            throw new System.IO.EndOfStreamException();
        }
    }

    /// <summary>
    /// Called when path flag bit three is set; each caller then stops reading point data.
    /// </summary>
    private void ReportUnsupported()
    {
        actions.ahgm(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
}
