/*
 * Supporting types for PostScript and metafile rendering. PsHyperlink is a tree node holding a
 * link rectangle and either a text target, a jump type or a page number, and it is handed to an
 * ExportState visitor. ArcGeometry turns an ellipse bounding box and two points into an
 * ArcBezierBuilder with a start angle and a sweep. GdiBrushRecord is filled by one of several
 * record readers and later turned into a brush by CreateBrush. GdiPathBuilder collects path points
 * and their types in two parallel lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PsHyperlink : TreeNode
{
	private readonly bool isNamedDestination;

	private readonly RectangleF bounds;

	private string target;

	private readonly ApsHyperlinkType hyperlinkType;

	private readonly ApsJumpType jumpType;

	private readonly int pageNumber;

	public PsHyperlink(RectangleF bounds, string target)
	{
		this.bounds = RectangleF.Empty;
		this.bounds = bounds;
		// A target with the prefix that UrlUtil.HasSpecialPrefix detects is a named destination;
		// its first character is dropped and the rest is passed through ClippedShape.ysc.
		if (UrlUtil.HasSpecialPrefix(target))
		{
			isNamedDestination = true;
			this.target = ClippedShape.ysc(target.Substring(1));
		}
		else
		{
			isNamedDestination = false;
			this.target = target;
		}
	}

	/// <summary>
	/// Jump-type links carry no page, marked by pageNumber -1; the page-number constructor below
	/// fixes the jump type to PageNum instead.
	/// </summary>
	public PsHyperlink(RectangleF bounds, ApsJumpType jumpType)
	{
		this.bounds = RectangleF.Empty;
		hyperlinkType = ApsHyperlinkType.JumpLink;
		this.jumpType = jumpType;
		this.bounds = bounds;
		isNamedDestination = true;
		pageNumber = -1;
	}

	public PsHyperlink(RectangleF bounds, int pageNumber)
	{
		this.bounds = RectangleF.Empty;
		hyperlinkType = ApsHyperlinkType.JumpLink;
		jumpType = ApsJumpType.PageNum;
		this.bounds = bounds;
		isNamedDestination = true;
		this.pageNumber = pageNumber;
	}

	public override void Accept(ExportState visitor)
	{
		visitor.Visit(this);
	}

	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	public bool IsNamedDestination
	{
		get
		{
			return isNamedDestination;
		}
	}

	public string Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}
}
internal class ArcGeometry
{
	public ArcBezierBuilder CreateArc(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		return CreateDirectedArc(bounds, startPoint, endPoint, PsArcRotationDirection.Shortest);
	}

	public ArcBezierBuilder CreateDirectedArc(RectangleF bounds, PointF startPoint, PointF endPoint, PsArcRotationDirection direction)
	{
		SizeF sizeF = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
		PointF center = new PointF(bounds.X + sizeF.Width, bounds.Y + sizeF.Height);
		// Both angles are measured from the ellipse centre with Atan2, so each lies in the range
		// -π to π.
		double startAngle = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X);
		double endAngle = Math.Atan2(endPoint.Y - center.Y, endPoint.X - center.X);
		// The sweep is computed from the raw Atan2 angles before the start angle is passed through
		// MathUtil2.ajqx.
		double sweepAngle = GetSweepAngle(startAngle, endAngle, direction);
		startAngle = MathUtil2.ajqx(startAngle);
		return new ArcBezierBuilder(bounds, startAngle, sweepAngle);
	}

	private double GetSweepAngle(double startAngle, double endAngle, PsArcRotationDirection direction)
	{
		double num = ComputeSweep(startAngle, endAngle, direction);
		// Coincident start and end angles give a zero sweep, which is returned directly as 360.0
		// without going through ajqx.
		if (num == 0.0)
		{
			return 360.0;
		}
		if (direction != PsArcRotationDirection.Shortest)
		{
			return MathUtil2.ajqx(num);
		}
		num = NormalizeAngle(num);
		return MathUtil2.ajqx(num);
	}

	/// <summary>
	/// Since both inputs come from Atan2, their difference lies between -2π and 2π, so one shift of
	/// 2π is enough. For example, a sweep of 3π/2 becomes -π/2.
	/// </summary>
	private double NormalizeAngle(double angle)
	{
		if (angle > Math.PI)
		{
			angle -= Math.PI * 2.0;
		}
		else if (angle < -Math.PI)
		{
			angle += Math.PI * 2.0;
		}
		return angle;
	}

	/// <summary>
	/// Clockwise adds 2π to a smaller end angle so the sweep is positive. For example, start 1 and
	/// end -1 give end 5.283 and sweep 4.283. Counterclockwise adds 2π to the start so the sweep is
	/// negative. Shortest returns the raw difference.
	/// </summary>
	private double ComputeSweep(double startAngle, double endAngle, PsArcRotationDirection direction)
	{
		switch (direction)
		{
		case PsArcRotationDirection.Clockwise:
			if (endAngle < startAngle)
			{
				endAngle += Math.PI * 2.0;
			}
			break;
		case PsArcRotationDirection.Counterclockwise:
			if (endAngle > startAngle)
			{
				startAngle += Math.PI * 2.0;
			}
			break;
		}
		return endAngle - startAngle;
	}
}
internal class GdiBrushRecord : IGdiObjectInfo
{
	private ArgbColor backColor;

	private BrushElement brush;

	private ArgbColor foreColor;

	private int objectIndex;

	private GdiHatchStyle hatchStyle;

	private byte[] imageData;

	private GdiBrushStyle brushStyle;

	private WrapMode wrapMode;

	internal GdiBrushRecord()
	{
		brushStyle = GdiBrushStyle.Solid;
		foreColor = ArgbColor.abgw;
		backColor = ArgbColor.abhb;
		hatchStyle = GdiHatchStyle.Horizontal;
	}

	internal GdiBrushStyle BrushStyle
	{
		get
		{
			return brushStyle;
		}
		set
		{
			brushStyle = value;
		}
	}

	internal ArgbColor ForeColor
	{
		get
		{
			return foreColor;
		}
		set
		{
			foreColor = value;
		}
	}

	internal ArgbColor BackColor
	{
		get
		{
			return backColor;
		}
		set
		{
			backColor = value;
		}
	}

	internal GdiHatchStyle HatchStyle
	{
		get
		{
			return hatchStyle;
		}
		set
		{
			hatchStyle = value;
		}
	}

	MfGdiObjectType IGdiObjectInfo.ObjectType
	{
		get
		{
			return MfGdiObjectType.Brush;
		}
	}

	public int ObjectIndex
	{
		get
		{
			return objectIndex;
		}
		set
		{
			objectIndex = value;
		}
	}

	internal void ReadLegacyBrush(MetafileReader2 reader)
	{
		brushStyle = (GdiBrushStyle)reader.ReadInt16();
		foreColor = reader.ReadColor();
		hatchStyle = (GdiHatchStyle)reader.ReadInt16();
	}

	internal void ReadPatternBrush(MetafileReader2 reader)
	{
		brushStyle = GdiBrushStyle.Textured;
		wrapMode = WrapMode.Tile;
		imageData = reader.ReadBytes((int)reader.BaseStream.Length);
	}

	internal void ObjectType(MetafileReader2 reader)
	{
		brushStyle = GdiBrushStyle.Textured;
		wrapMode = WrapMode.Tile;
		// Takes every byte left after the current position as the placeable block.
		int count = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
		imageData = ImageFormatHelper.ReadPlaceableBlock(reader, count);
	}

	internal void ReadBrush(MetafileReader reader)
	{
		objectIndex = reader.ReadInt32();
		brushStyle = (GdiBrushStyle)reader.ReadUInt32();
		foreColor = reader.ReadRgbColor();
		hatchStyle = (GdiHatchStyle)reader.ReadInt32();
	}

	internal void ReadTexturedBrush(MetafileReader reader)
	{
		// Offsets in the record are relative to its start, 8 bytes before the current position.
		// Fields are read in order: index, skipped value, bits offset, first size, skipped value,
		// second size.
		int num = (int)reader.BaseStream.Position - 8;
		objectIndex = reader.ReadInt32();
		reader.ReadInt32();
		int num2 = reader.ReadInt32();
		int count = reader.ReadInt32();
		reader.ReadInt32();
		int value = reader.ReadInt32();
		// Negative sizes or a range past the stream end leave the record unchanged and its brush
		// style as it was.
		if (count < 0 || value < 0 || !IsWithinStream(reader.BaseStream.Length, (long)num + num2, (long)count + value))
		{
			return;
		}
		brushStyle = GdiBrushStyle.Textured;
		wrapMode = WrapMode.Tile;
		reader.BaseStream.Position = num + num2;
		imageData = ImageFormatHelper.ReadWmfBody(reader, count, value);
	}

	internal void ReadDibPatternBrush(MetafileReader reader, ArgbColor firstColor, ArgbColor secondColor)
	{
		int num = (int)reader.BaseStream.Position - 8;
		objectIndex = reader.ReadInt32();
		reader.ReadInt32();
		int num2 = reader.ReadInt32();
		reader.ReadInt32();
		int num3 = reader.ReadInt32();
		int value = reader.ReadInt32();
		// The header offset only needs to lie inside the stream, while the bits offset plus size
		// must fit entirely.
		if (value < 0 || !IsWithinStream(reader.BaseStream.Length, (long)num + num2, 0L) || !IsWithinStream(reader.BaseStream.Length, (long)num + num3, value))
		{
			return;
		}
		reader.BaseStream.Position = num + num2;
		BitmapInfoHeader2 header = new BitmapInfoHeader2();
		header.Read(reader);
		// Only 1-bit bitmaps are accepted, because the palette is built from exactly the two
		// supplied colours.
		if (header.BitCount != 1)
		{
			return;
		}
		ArgbColor[] palette = new ArgbColor[2] { firstColor, secondColor };
		brushStyle = GdiBrushStyle.Textured;
		wrapMode = WrapMode.Tile;
		reader.BaseStream.Position = num + num3;
		imageData = ImageFormatHelper.BuildWmfWithColors(header, palette, reader, value);
	}

	/// <summary>
	/// Written as size &lt;= length - offset so offset + size cannot overflow. For example, length
	/// 100, offset 90 and size 20 fails because 20 &gt; 10.
	/// </summary>
	private static bool IsWithinStream(long length, long offset, long size)
	{
		return offset >= 0 && size >= 0 && offset <= length && size <= length - offset;
	}

	/// <summary>
	/// Null returns null without touching the cached brush. A style not listed returns whatever
	/// brush was built before, which is null if none was.
	/// </summary>
	internal BrushElement CreateBrush(TransformMatrix2 matrix)
	{
		switch (brushStyle)
		{
		case GdiBrushStyle.Null:
			return null;
		case GdiBrushStyle.Solid:
			brush = new ChildInfo(foreColor);
			break;
		case GdiBrushStyle.Hatched:
			brush = new HatchBrush2((System.Drawing.Drawing2D.HatchStyle)hatchStyle, foreColor, backColor);
			break;
		case GdiBrushStyle.Textured:
			TextureBrush2 textureBrush = new TextureBrush2(imageData, wrapMode);
			// The texture brush receives the caller's matrix via rwd before it is cached.
			textureBrush.rwd(matrix);
			brush = textureBrush;
			break;
		}
		return brush;
	}
}
/// <summary>
/// AddPoint appends to both lists together, so GetPoints and GetPointTypes return arrays whose
/// entries correspond index by index.
/// </summary>
internal class GdiPathBuilder
{
	private readonly ArrayList pointTypes;

	private readonly ArrayList points;

	private bool isClosed;

	internal GdiPathBuilder()
	{
		points = new ArrayList();
		pointTypes = new ArrayList();
	}

	internal bool IsClosed
	{
		get
		{
			return isClosed;
		}
		set
		{
			isClosed = value;
		}
	}

	internal GdiPathPointType[] GetPointTypes()
	{
		GdiPathPointType[] array = new GdiPathPointType[pointTypes.Count];
		for (int num = 0; num < pointTypes.Count; num++)
		{
			array[num] = (GdiPathPointType)pointTypes[num];
		}
		return array;
	}

	internal PointF[] GetPoints()
	{
		return (PointF[])points.ToArray(typeof(PointF));
	}

	internal void AddPoint(PointF point, GdiPathPointType pointType)
	{
		points.Add(point);
		pointTypes.Add(pointType);
	}
}
