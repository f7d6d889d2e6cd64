/*
 * Reads EMF+ path data into PathShape figures. ReadPath reads a point count and flags, picks one
 * of three point encodings from the flags, reads one type byte per point, pads to a four-byte
 * boundary and passes everything to BuildFigures. Counts are checked against the bytes left in the
 * stream before arrays are allocated, and unsupported data is reported as a warning through the
 * playback context.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusPathReader
{
	public EmfPlusPathReader(PlaybackContext context) : this(context.Reader(), context)
	{
	}

	public EmfPlusPathReader(MetafileReader reader, PlaybackContext context)
	{
		this.reader = reader;
		this.context = context;
	}

	public PathShape ReadPath()
	{
		PathShape result = new PathShape();
		this.reader.ReadInt32();
		int num = this.reader.ReadInt32();
		// Fewer than two points return an empty path, so BuildFigures always gets at least two
		// points.
		if (num <= 1)
		{
			return result;
		}
		RecordFlags readerState = new RecordFlags();
		readerState.Read(this.reader);
		// With flag bit three set no point data is read; a warning is reported and the empty path
		// is returned.
		if (readerState.IsBitThree())
		{
			this.ReportUnsupported();
			return result;
		}
		this.reader.ReadInt16();
		PointF[] pointsF = this.ReadPoints(num, readerState.IsBitFour(), readerState.IsBitOne());
		EmfPlusPathPointType[] pathPointTypes = new EmfPlusPathPointType[num];
		EmfPlusPathPointTypeFlags[] flags = new EmfPlusPathPointTypeFlags[num];
		this.ReadPointTypes(readerState, pathPointTypes, flags);
		// The type bytes can leave the stream unaligned: position 13 gives 13 % 4 = 1, so the
		// position moves 3 bytes ahead to 16.
		if (this.reader.BaseStream.Position % 4L != 0L)
		{
			this.reader.BaseStream.Position += 4L - this.reader.BaseStream.Position % 4L;
		}
		this.BuildFigures(result, pointsF, pathPointTypes, flags);
		return result;
	}

	public PathShape ReadPointPath()
	{
		int num = this.CheckCount(this.reader.ReadInt32(), 8);
		PointF[] array = new PointF[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = this.reader.ReadSinglePointF();
		}
		PathShape path = new PathShape();
		PathFigure2 figure = PathFigure2.CreateCurvePath(array, true);
		path.Add3(figure);
		return path;
	}

	public PointF[] ReadPoints(int pointsNum, bool relativePoints, bool compressedPoints)
	{
		// The relative encoding wins when both flags are set.
		if (relativePoints)
		{
			return this.ReadRelativePoints(pointsNum);
		}
		if (compressedPoints)
		{
			return this.ReadShortPoints(pointsNum);
		}
		return this.ReadPointFs(pointsNum);
	}

	/// <summary>
	/// One byte with the high bit clear holds 7 bits, and values above 63 turn negative as 63 -
	/// value, so 65 gives -2. With the high bit set, a second byte is shifted left 7 and ORed in,
	/// and values above 16383 become 16383 - value.
	/// </summary>
	internal static int ReadPackedInt(MetafileReader reader)
	{
		int value = 0;
		byte b = reader.ReadByte();
		value |= b & 127;
		if ((b & 128) == 0)
		{
			if (value <= 63)
			{
				return value;
			}
			return 63 - value;
		}
		b = reader.ReadByte();
		value |= b << 7;
		if (value <= 16383)
		{
			return value;
		}
		return 16383 - value;
	}

	/// <summary>
	/// Each point after the first joins the previous one, held in pt, according to its type. Start
	/// closes the figure if the previous point has the close-subpath flag and then opens a new one.
	/// Line adds a segment. Bezier adds a segment on every third point, starting from the point
	/// before those three. Other types throw.
	/// </summary>
	private void BuildFigures(PathShape path, PointF[] points, EmfPlusPathPointType[] types, EmfPlusPathPointTypeFlags[] typeFlags)
	{
		PointF pt = points[0];
		PointF pt2 = points[0];
		int num = 0;
		PathFigure2 lineShape = new PathFigure2();
		path.Add3(lineShape);
		for (int num2 = 1; num2 < points.Length; num2++)
		{
			switch (types[num2])
			{
			case EmfPlusPathPointType.PathPointTypeStart:
				if ((typeFlags[num2 - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
				{
					lineShape.IsClosed = true;
				}
				lineShape = new PathFigure2();
				path.Add3(lineShape);
				break;
			case EmfPlusPathPointType.PathPointTypeLine:
				lineShape.AddLine(pt, points[num2]);
				break;
			case EmfPlusPathPointType.PathPointTypeBezier:
				if (num == 0)
				{
					pt2 = pt;
				}
				num++;
				if (num == 3)
				{
					lineShape.Add3(new BezierSegment(pt2, points[num2 - 2], points[num2 - 1], points[num2]));
					num = 0;
				}
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			pt = points[num2];
		}
		// The last figure is closed by the flag on the final point, since no later Start point
		// handles it.
		if ((typeFlags[points.Length - 1] & EmfPlusPathPointTypeFlags.PathPointTypeCloseSubpath) != 0)
		{
			lineShape.IsClosed = true;
		}
	}

	/// <summary>
	/// The high nibble of each byte holds the flags and the low nibble holds the type, so 0x31
	/// gives flags 3 and type 1.
	/// </summary>
	private void ReadPointTypes(RecordFlags readerState, EmfPlusPathPointType[] types, EmfPlusPathPointTypeFlags[] typeFlags)
	{
		if (readerState.IsBitThree())
		{
			this.ReportUnsupported();
			return;
		}
		for (int num = 0; num < types.Length; num++)
		{
			byte b = this.reader.ReadByte();
			typeFlags[num] = (EmfPlusPathPointTypeFlags)((b & 240) >> 4);
			types[num] = (EmfPlusPathPointType)(b & 15);
		}
	}

	public PointF[] ReadPointFs(int count)
	{
		this.CheckCount(count, 8);
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.reader.ReadSinglePointF();
		}
		return array;
	}

	public PointF[] ReadShortPoints(int count)
	{
		this.CheckCount(count, 4);
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = new PointF((float)this.reader.ReadInt16(), (float)this.reader.ReadInt16());
		}
		return array;
	}

	/// <summary>
	/// Offsets are added to the first point, not the previous one, because the base is set only at
	/// index 0: offsets (10,5), (2,3), (1,1) give (10,5), (12,8), (11,6).
	/// </summary>
	private PointF[] ReadRelativePoints(int count)
	{
		this.CheckCount(count, 2);
		PointF[] array = new PointF[count];
		PointF pointF = default(PointF);
		for (int num = 0; num < count; num++)
		{
			SizeF sizeF = this.ReadOffset();
			array[num] = new PointF(pointF.X + sizeF.Width, pointF.Y + sizeF.Height);
			if (num == 0)
			{
				pointF = array[0];
			}
		}
		return array;
	}

	private SizeF ReadOffset()
	{
		return new SizeF((float)EmfPlusPathReader.ReadPackedInt(this.reader), (float)EmfPlusPathReader.ReadPackedInt(this.reader));
	}

	/// <summary>
	/// With 100 bytes left and 8 bytes per item, at most 12 items pass; more, or a negative count,
	/// throws EndOfStreamException.
	/// </summary>
	private int CheckCount(int count, int minBytesPerItem)
	{
		Stream stream = this.reader.BaseStream;
		if (count < 0 || count > (stream.Length - stream.Position) / minBytesPerItem)
		{
			throw new EndOfStreamException();
		}
		return count;
	}

	private void ReportUnsupported()
	{
		this.context.ReportWarning(PdfNamedAction.DecryptString("/Date", 17));
	}

	private readonly MetafileReader reader;

	private readonly PlaybackContext context;
}
