/*
 * Parses EMF+ path data from a record stream into BitmapData2 paths made of ClipNode figures.
 * ReadPath reads a point count and a PathHeader. It then reads coordinates in one of three
 * encodings chosen by the header and one type byte per point, and BuildPath turns these into line
 * and Bezier segments split at start points. ReadPointPath reads a plain float point list into one
 * figure. Every reader consumes bytes from the one shared RecordReader, so calls must follow the
 * record's byte layout.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class PathRecordParser
{
    /// <summary>
    /// Shared by every read method; each read advances its position.
    /// </summary>
    private readonly RecordReader stream;
    private readonly MetafileContext recordHandler;

    /// <summary>
    /// Both the reader and the handler come from the same context object.
    /// </summary>
    public PathRecordParser(MetafileContext byteArray) : this(byteArray.uql(), byteArray)
    {

    }

    public PathRecordParser(RecordReader stream, MetafileContext recordHandler)
    {
        this.stream = stream;
        this.recordHandler = recordHandler;
    }

    /// <summary>
    /// Returns an empty path when there are fewer than two points or when the header's adow check
    /// is true; the leading Int32 is read and discarded.
    /// </summary>
    public BitmapData2 ReadPath()
    {
        BitmapData2 path = new BitmapData2();
        stream.ReadInt32();
        int numPoints = stream.ReadInt32();
        if (numPoints <= 1)
        {
            return path;
        }

        PathHeader header = new PathHeader();
        header.adpa(stream);
        if (header.adow())
        {
            ReportUnsupported();
            return path;
        }
        // Skips two bytes between the header and the point data.
        stream.ReadInt16();
        // adox selects relative encoding and wins over adoy, which selects 16-bit coordinates;
        // otherwise floats are read.
        System.Drawing.PointF[] points = ReadPointArray(numPoints, header.adox(), header.adoy());
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[] types = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[numPoints];
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[] flags = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[numPoints];
        ReadPointTypes(header, types, flags);
        if (stream.BaseStream.Position % 4 != 0)
        {
            stream.BaseStream.Position += stream.BaseStream.Position % 4;
        }
        BuildPath(path, points, types, flags);

        return path;
    }

    /// <summary>
    /// Reads a count and float points, checked at 8 bytes each, and gives the whole array to
    /// ClipNode.hyu as one figure.
    /// </summary>
    public BitmapData2 ReadPointPath()
    {
        int numPoints = stream.ReadInt32();
        CheckPointCount(numPoints, 8);
        System.Drawing.PointF[] points = new System.Drawing.PointF[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            points[i] = stream.aags();
        }
        BitmapData2 linePath = new BitmapData2();
        ClipNode subpath = ClipNode.hyu(points, true);
        linePath.ets(subpath);
        return linePath;
    }

    public PointF[] ReadPointArray(int numPoints, bool isRelative, bool isCompressed)
    {
        if (isRelative)
        {
            return ReadRelativePoints(numPoints);
        }
        if (isCompressed)
        {
            return ReadShortPoints(numPoints);
        }
        return ReadFloatPoints(numPoints);
    }

    /// <summary>
    /// The first byte supplies the low 7 bits; if its high bit is set, a second byte supplies bits
    /// 7 and up. One-byte values above 63 and two-byte values above 16383 map to negatives: byte 80
    /// gives 63 - 80 = -17, and bytes 133 then 128 give 5 | 16384 = 16389, returning -6.
    /// </summary>
    internal static int ReadEncodedInt(RecordReader stream)
    {
        int value = 0;

        int b = stream.ReadByte();
        value |= (b & 127);
        if ((b & 128) != 0)
        {
            b = stream.ReadByte();
            value |= (b << 7);

            if (value > 16383)
            {
                return 16383 - value;
            }
        }
        else if (value > 63)
        {
            return 63 - value;
        }
        return value;
    }

    /// <summary>
    /// The type of point 0 is never read; that point only seeds the previous point and the first
    /// figure.
    /// </summary>
    private void BuildPath(BitmapData2 path, PointF[] points, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[] types, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[] flags)
    {
        var point = points[0];
        var start = points[0];
        var currentType = 0;

        var figures = new ClipNode();

        path.ets(figures);

        for (int i = 1; i < points.Length; i++)
        {
            var type = types[i];
            switch (type)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType.PathPointTypeStart:
                    // A close flag on the point before a start closes the figure that point ended.
                    if ((flags[i - 1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
                    {
                        figures.hyv(true);
                    }
                    figures = new ClipNode();
                    path.ets(figures);

                    break;

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType.PathPointTypeLine:
                    figures.hyu(point, points[i]);
                    break;

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType.PathPointTypeBezier:
                    // Bezier points are counted in threes, and the point before the first of them
                    // is the curve's start, so points p, c1, c2, e become one BezierSegment2.
                    if (currentType == 0)
                    {
                        start = point;
                    }
                    currentType++;
                    if (currentType == 3)
                    {
                        figures.ets(new BezierSegment2(start, points[i - 2], points[i - 1], points[i]));
                        currentType = 0;
                    }
                    break;

                default:
                    // Any type other than start, line or Bezier aborts the whole path.
                    throw new ArgumentOutOfRangeException();
            }
            // Records the current point so the next line segment or Bezier start knows where it
            // came from.
            point = points[i];
        }
        // No start point follows the last figure, so its close flag is checked here.
        if ((flags[points.Length - 1] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
        {
            figures.hyv(true);
        }
    }

    /// <summary>
    /// When adow is true nothing is read, and the arrays keep their default values.
    /// </summary>
    private void ReadPointTypes(PathHeader header, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType[] types, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags[] flags)
    {
        if (!header.adow())
        {
            for (int i = 0; i < types.Length; i++)
            {
                // Flags are in the high nibble and the type in the low nibble, so 0x83 gives flags
                // 8 and type 3.
                byte data = stream.ReadByte();
                flags[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointTypeFlags)((data & 0xF0) >> 4);
                types[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusPathPointType)(data & 0x0F);
            }
        }
        else
        {
            ReportUnsupported();
        }
    }

    public PointF[] ReadFloatPoints(int numPoints)
    {
        CheckPointCount(numPoints, 8);
        PointF[] points = new PointF[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            points[i] = stream.aags();
        }
        return points;
    }

    public PointF[] ReadShortPoints(int numPoints)
    {
        // Two Int16 values per point, 4 bytes, widened to float coordinates.
        CheckPointCount(numPoints, 4);
        PointF[] points = new PointF[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            points[i] = new PointF(stream.ReadInt16(), stream.ReadInt16());
        }
        return points;
    }

    /// <summary>
    /// Each offset is added to the first decoded point, not the previous one, so offsets (10,10)
    /// and (2,3) give (10,10) and (12,13). The first point is an offset from the origin.
    /// </summary>
    private PointF[] ReadRelativePoints(int numPoints)
    {
        // Two bytes is the smallest encoded size, one byte per coordinate.
        CheckPointCount(numPoints, 2);
        PointF[] points = new PointF[numPoints];
        PointF first = default(PointF);
        for (int i = 0; i < numPoints; i++)
        {
            var offset = ReadCompressedPoint();
            points[i] = new PointF(first.X + offset.Width, first.Y + offset.Height);
            if (i == 0)
            {
                first = points[0];
            }
        }
        return points;
    }

    /// <summary>
    /// Rejects negative counts and counts whose minimum size exceeds the bytes left, before any
    /// array is allocated.
    /// </summary>
    private void CheckPointCount(int numPoints, int bytesPerPoint)
    {
        long remaining = stream.BaseStream.Length - stream.BaseStream.Position;
        if (numPoints < 0 || numPoints > remaining / bytesPerPoint)
        {
            throw new ArgumentOutOfRangeException("numPoints");
        }
    }

    private SizeF ReadCompressedPoint()
    {
        return new SizeF(ReadEncodedInt(stream), ReadEncodedInt(stream));
    }

    private void ReportUnsupported()
    {
        recordHandler.uqf(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
}
