/*
 * Parses path records from a metafile stream into PathGeometry2 objects. ReadPath reads a header
 * and a point count, then reads the points in one of three encodings chosen by BitFlags: encoded
 * relative offsets, 16-bit integers or floats. It then reads one type byte per point, and
 * BuildPath turns the points and types into figures made of lines and four-point Bezier segments.
 * ReadPointPath reads a plain float point list instead. Every reader shares the one MetafileReader
 * and advances it, so calls must follow the record layout in order.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusPathParser
{
    private readonly MetafileReader reader;
    private readonly MetafileContext context;

    /// <summary>
    /// Takes the reader from the context, so callers can pass just the context.
    /// </summary>
    public EmfPlusPathParser(MetafileContext aVar) : this(aVar.Reader(), aVar)
    {
    }

    public EmfPlusPathParser(MetafileReader aVar, MetafileContext bVar)
    {
        this.reader = aVar;
        this.context = bVar;
    }

    public PathGeometry2 ReadPath()
    {
        PathGeometry2 aVar = new PathGeometry2();
        // This leading 32-bit value is read only to advance the stream and is discarded.
        reader.ReadInt32();
        int count = reader.ReadInt32();            // point count
        // With zero or one point there is nothing to draw, so an empty geometry is returned and
        // nothing after the count is read.
        if (count <= 1)
        {
            return aVar;
        }
        this.CheckPointCount(count);

        BitFlags aiuVar = new BitFlags();
        aiuVar.Read(reader);
        // For this flag a warning is reported instead of an exception, and the caller still gets
        // an empty geometry.
        if (aiuVar.Flag3)
        {
            ReportUnsupported();
            return aVar;
        }
        // Skips a 16-bit field that sits between the flags and the point data.
        reader.ReadInt16();

        // Read-points
        System.Drawing.PointF[] aiuVarArray = ReadPointArray(count, aiuVar.Flag4, aiuVar.Flag1);
        EmfPlusPathPointType[] ajuVarArray = new EmfPlusPathPointType[count];
        EmfPlusPathPointTypeFlags[] ajuVarArray2 = new EmfPlusPathPointTypeFlags[count];
        ReadPointTypes(aiuVar, ajuVarArray, ajuVarArray2);

        if (reader.BaseStream.Position % 4 != 0)
        {
            reader.BaseStream.Position += reader.BaseStream.Position % 4;
        }

        BuildPath(aVar, aiuVarArray, ajuVarArray, ajuVarArray2);
        return aVar;
    }

    public PathGeometry2 ReadPointPath()
    {
        int num = this.reader.ReadInt32();
        this.CheckPointCount(num);
        PointF[] points = new PointF[num];
        int num2 = 0;
        while (num2 < num)
        {
            points[num2] = this.reader.ReadPointF();
            num2++;
        }
        PathGeometry2 aVar = new PathGeometry2();
        PathBuilder4 item = PathBuilder4.FromPoints(points, true);
        aVar.hvi(item);
        return aVar;
    }

    public PointF[] ReadPointArray(int aVar, bool bVar, bool cVar)
    {
        if (bVar)
        {
            return this.ReadRelativePoints(aVar);
        }
        if (cVar)
        {
            return this.ReadShortPoints(aVar);
        }
        return this.ReadFloatPoints(aVar);
    }

    /// <summary>
    /// Reads a 7-bit value from one byte or a 15-bit value from two bytes when the first byte's
    /// high bit is set. Values above the positive range are mapped to negatives. For example, the
    /// single byte 0x41 gives 65, which is above 63, so the result is 63 - 65 = -2. The bytes 0x85
    /// 0x01 give 5 | (1 &lt;&lt; 7) = 133.
    /// </summary>
    internal static int ReadEncodedInt(MetafileReader br)
    {
        int num = 0;
        byte num2 = br.ReadByte();
        num |= num2 & 0x7f;
        if ((num2 & 0x80) != 0)
        {
            num2 = br.ReadByte();
            num |= num2 << 7;
            if (num > 0x3fff)
            {
                return (0x3fff - num);
            }
            return num;
        }
        if (num > 0x3f)
        {
            return (0x3f - num);
        }
        return num;
    }

    /// <summary>
    /// Point 0 opens the first figure. Each Start point closes the figure before it if the previous
    /// point carries the close flag, then opens a new builder. Bezier points are grouped in threes
    /// after the current point. For example, a start P0 followed by Bezier points P1, P2 and P3
    /// adds one segment (P0, P1, P2, P3). Any other type throws ArgumentOutOfRangeException.
    /// </summary>
    private void BuildPath(PathGeometry2 A_0, PointF[] A_1, EmfPlusPathPointType[] A_2, EmfPlusPathPointTypeFlags[] A_3)
    {
        PointF tf = A_1[0];
        PointF tf2 = A_1[0];
        int num = 0;
        PathBuilder4 item = new PathBuilder4();
        A_0.hvi(item);
        for (int i = 1; i < A_1.Length; i++)
        {
            switch (A_2[i])
            {
                case EmfPlusPathPointType.PathPointTypeStart:
                    if ((A_3[i - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
                    {
                        item.IsClosed = true;
                    }
                    item = new PathBuilder4();
                    A_0.hvi(item);
                    break;

                case EmfPlusPathPointType.PathPointTypeLine:
                    item.AddLine(tf, A_1[i]);
                    break;

                case EmfPlusPathPointType.PathPointTypeBezier:
                    if (num == 0)
                    {
                        // Remembers the point that precedes the first Bezier point of a group as
                        // the segment's start.
                        tf2 = tf;
                    }
                    num++;
                    if (num == 3)
                    {
                        item.hvi(new QuadrilateralShape(tf2, A_1[i - 2], A_1[i - 1], A_1[i]));
                        num = 0;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The current point advances for every type, so the next line or curve group starts
            // from here.
            tf = A_1[i];
        }
        // The last figure is closed here, because no later Start point will check its final flag.
        if ((A_3[A_1.Length - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
        {
            item.IsClosed = true;
        }
    }

    private void ReadPointTypes(BitFlags A_0, EmfPlusPathPointType[] A_1, EmfPlusPathPointTypeFlags[] A_2)
    {
        if (A_0.Flag3)
        {
            this.ReportUnsupported();
            return;
        }
        int index = 0;
        while (index < A_1.Length)
        {
            byte num2 = this.reader.ReadByte();
            // The high nibble holds the flags and the low nibble holds the type. For example, 0xA1
            // gives flags 0xA and type 1.
            A_2[index] = (EmfPlusPathPointTypeFlags)((num2 & 240) >> 4);
            A_1[index] = (EmfPlusPathPointType)(num2 & 15);
            index++;
        }
    }

    public PointF[] ReadFloatPoints(int A_0)
    {
        PointF[] pointArray = new PointF[A_0];
        int index = 0;
        while (index < A_0)
        {
            pointArray[index] = this.reader.ReadPointF();
            index++;
        }
        return pointArray;
    }

    public PointF[] ReadShortPoints(int A_0)
    {
        PointF[] pointArray = new PointF[A_0];
        int index = 0;
        while (index < A_0)
        {
            pointArray[index] = new PointF((float)this.reader.ReadInt16(), (float)this.reader.ReadInt16());
            index++;
        }
        return pointArray;
    }

    /// <summary>
    /// Point 0 is an offset from the origin. The base is then fixed at point 0, so every later
    /// point is point 0 plus its own offset.
    /// </summary>
    private PointF[] ReadRelativePoints(int A_0)
    {
        PointF[] pointArray = new PointF[A_0];
        PointF tf = new PointF();
        for (int i = 0; i < A_0; i++)
        {
            SizeF tf2 = this.ReadEncodedOffset();
            pointArray[i] = new PointF(tf.X + tf2.Width, tf.Y + tf2.Height);
            if (i == 0)
            {
                tf = pointArray[0];
            }
        }
        return pointArray;
    }

    private SizeF ReadEncodedOffset()
    {
        return new SizeF((float)EmfPlusPathParser.ReadEncodedInt(this.reader), (float)EmfPlusPathParser.ReadEncodedInt(this.reader));
    }

    /// <summary>
    /// Throws EndOfStreamException when the count exceeds the bytes left. This rejects a huge count
    /// before arrays of that size are allocated.
    /// </summary>
    private void CheckPointCount(int count)
    {
        long remaining = this.reader.BaseStream.Length - this.reader.BaseStream.Position;
        if (count > remaining)
        {
            throw new EndOfStreamException();
        }
    }

    private void ReportUnsupported()
    {
        int type = 5;
        this.context.ReportWarning(PdfNamedAction.b("", type));
    }
}
