using System;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Reads EMF+ path data into shape paths.
/// </summary>
internal class EmfPlusPathReader
{
    /// <summary>
    /// Private variable for the reader.
    /// </summary>
    private readonly EmfBinaryReader reader;

    /// <summary>
    /// Private variable for the action sink.
    /// </summary>
    private readonly ActionSink emfPlusBase;

    /// <summary>
    /// Initializes a new instance of the EmfPlusPathReader class, using
    /// the reader of the specified sink.
    /// </summary>
    /// <param name="record">The associated sink.</param>
    public EmfPlusPathReader(ActionSink record) : this(record.GetReader(), record)
    {
    }

    /// <summary>
    /// Initializes a new instance of the EmfPlusPathReader class.
    /// </summary>
    /// <param name="reader">A reader that points to the path data.</param>
    /// <param name="emfPlusBase">The associated sink.</param>
    public EmfPlusPathReader(EmfBinaryReader reader, ActionSink emfPlusBase)
    {
        this.reader = reader;
        this.emfPlusBase = emfPlusBase;
    }

    /// <summary>
    /// Reads a path object.
    /// </summary>
    /// <returns>The path that was read.</returns>
    public ShapePath ReadPath()
    {
        ShapePath pathData = new ShapePath();
        reader.ReadInt32();
        int pathPointsCount = reader.ReadInt32();
        if (pathPointsCount <= 1)
        {
            return pathData;
        }

        PathFlags flags = new PathFlags();
        flags.Load(reader);
        if (flags.IsBit3Set())
        {
            ReportUnsupported();
            return pathData;
        }

        reader.ReadInt16();
        PointF[] pathPoints = ReadPoints(pathPointsCount, flags.IsBit4Set(), flags.IsBit1Set());
        EmfPlusPathPointType[] pathTypes = new EmfPlusPathPointType[pathPointsCount];
        EmfPlusPathPointTypeFlags[] pathPointTypesFlag = new EmfPlusPathPointTypeFlags[pathPointsCount];
        ReadPathTypes(flags, pathTypes, pathPointTypesFlag);

        long remainder = reader.BaseStream.Position % 4L;
        if (remainder != 0L)
        {
            reader.BaseStream.Position += 4L - remainder;
        }

        BuildPath(pathData, pathPoints, pathTypes, pathPointTypesFlag);
        return pathData;
    }

    /// <summary>
    /// Reads a closed figure made of a list of points.
    /// </summary>
    /// <returns>The path that was read.</returns>
    public ShapePath ReadPointPath()
    {
        int count = reader.ReadInt32();
        EnsureAvailable(count, 8);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = reader.ReadPointF();
        }

        ShapePath path = new ShapePath();
        PathFigure2 figure = PathFigure2.FromPoints(points, true);
        path.Add(figure);
        return path;
    }

    /// <summary>
    /// Reads points in the form given by the flags.
    /// </summary>
    /// <param name="count">The number of points to read.</param>
    /// <param name="relative">Whether the points are compressed relative values.</param>
    /// <param name="compressed">Whether the points are 16-bit integers.</param>
    /// <returns>An array of PointF values.</returns>
    public PointF[] ReadPoints(int count, bool relative, bool compressed)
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
    /// Reads a compressed integer.
    /// </summary>
    /// <param name="reader">A reader that points to the data.</param>
    /// <returns>An integer.</returns>
    internal static int ReadCompressedInt(EmfBinaryReader reader)
    {
        int integer = 0;
        byte readByte = reader.ReadByte();
        integer |= readByte & 0x7F;
        if ((readByte & 0x80) == 0)
        {
            if (integer <= 63)
            {
                return integer;
            }
            return 63 - integer;
        }

        readByte = reader.ReadByte();
        integer |= readByte << 7;
        if (integer <= 16383)
        {
            return integer;
        }
        return 16383 - integer;
    }

    private void BuildPath(ShapePath pathData, PointF[] pathPoints, EmfPlusPathPointType[] pathTypes, EmfPlusPathPointTypeFlags[] pathPointTypesFlag)
    {
        PointF currentPoint = pathPoints[0];
        PointF startPoint = pathPoints[0];
        int bezierCount = 0;
        PathFigure2 figure = new PathFigure2();
        pathData.Add(figure);

        for (int i = 1; i < pathPoints.Length; i++)
        {
            switch (pathTypes[i])
            {
                case EmfPlusPathPointType.PathPointTypeStart:
                    if ((pathPointTypesFlag[i - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
                    {
                        figure.SetClosed(true);
                    }
                    figure = new PathFigure2();
                    pathData.Add(figure);
                    break;
                case EmfPlusPathPointType.PathPointTypeLine:
                    figure.AddLine(currentPoint, pathPoints[i]);
                    break;
                case EmfPlusPathPointType.PathPointTypeBezier:
                    if (bezierCount == 0)
                    {
                        startPoint = currentPoint;
                    }
                    bezierCount++;
                    if (bezierCount == 3)
                    {
                        figure.Add(new BezierSegment(startPoint, pathPoints[i - 2], pathPoints[i - 1], pathPoints[i]));
                        bezierCount = 0;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            currentPoint = pathPoints[i];
        }

        if ((pathPointTypesFlag[pathPoints.Length - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
        {
            figure.SetClosed(true);
        }
    }

    /// <summary>
    /// Reads the point types.
    /// </summary>
    private void ReadPathTypes(PathFlags flags, EmfPlusPathPointType[] pathTypes, EmfPlusPathPointTypeFlags[] pathPointTypesFlag)
    {
        if (flags.IsBit3Set())
        {
            ReportUnsupported();
            return;
        }

        for (int i = 0; i < pathTypes.Length; i++)
        {
            byte nextByte = reader.ReadByte();
            pathPointTypesFlag[i] = (EmfPlusPathPointTypeFlags)((nextByte & 0xF0) >> 4);
            pathTypes[i] = (EmfPlusPathPointType)(nextByte & 0x0F);
        }
    }

    /// <summary>
    /// Reads uncompressed points.
    /// </summary>
    /// <param name="count">The number of points to read.</param>
    /// <returns>An array of PointF values.</returns>
    public PointF[] ReadFloatPoints(int count)
    {
        EnsureAvailable(count, 8);
        PointF[] tempPointArray = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            tempPointArray[i] = reader.ReadPointF();
        }
        return tempPointArray;
    }

    /// <summary>
    /// Reads points stored as 16-bit integers.
    /// </summary>
    /// <param name="count">The number of points to read.</param>
    /// <returns>An array of PointF values.</returns>
    public PointF[] ReadShortPoints(int count)
    {
        EnsureAvailable(count, 4);
        PointF[] tempPointArray = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            tempPointArray[i] = new PointF(reader.ReadInt16(), reader.ReadInt16());
        }
        return tempPointArray;
    }

    /// <summary>
    /// Reads compressed points relative to the first point.
    /// </summary>
    /// <param name="count">The number of points to read.</param>
    /// <returns>An array of PointF values.</returns>
    private PointF[] ReadRelativePoints(int count)
    {
        EnsureAvailable(count, 2);
        PointF[] tempPointArray = new PointF[count];
        PointF origin = default(PointF);
        for (int i = 0; i < count; i++)
        {
            SizeF offset = ReadCompressedSize();
            tempPointArray[i] = new PointF(origin.X + offset.Width, origin.Y + offset.Height);
            if (i == 0)
            {
                origin = tempPointArray[0];
            }
        }
        return tempPointArray;
    }

    private SizeF ReadCompressedSize()
    {
        return new SizeF(ReadCompressedInt(reader), ReadCompressedInt(reader));
    }

    private void ReportUnsupported()
    {
        emfPlusBase.Warn("");
    }

    private void EnsureAvailable(int count, int bytesPerPoint)
    {
        long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
        if (count > 0 && count > remaining / bytesPerPoint)
        {
            throw new EndOfStreamException();
        }
    }
}
