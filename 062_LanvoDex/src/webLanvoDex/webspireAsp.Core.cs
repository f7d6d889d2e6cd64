/*
 * Renders individual metafile records onto a GDI+ canvas. Each handler reads its record, either as
 * a struct at a native address or from a byte array, and maps coordinates through the Transform*
 * helpers. While State() reports an open path, the geometry is appended to State().CurrentPath().
 * Otherwise it is drawn with the current pen or filled with the current brush on Canvas(). State()
 * also supplies the fill mode, current position, arc direction and the object table that the
 * records refer to.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

namespace webLanvoDex
{
    internal partial class webHtmlRenders : MetafileRendererBase
    {

/// <summary>
/// Takes one of two routes. If State() already holds a selected image, that image is drawn between
/// the record's transformed source and destination rectangles. Otherwise a DIB is built from the
/// header and bits embedded in the record and drawn instead.
/// </summary>
private void DrawStretchDib(IntPtr returnAddress)
{
	Type recordType = typeof(StretchDibRecord);
	StretchDibRecord return_struct = (StretchDibRecord)ReadStruct(returnAddress, recordType);

	if (State().SelectedImage() != null)
	{
		RectangleF srcRectF = RectangleF.Empty;
		srcRectF.X = TransformX(return_struct.SrcX);
		srcRectF.Y = TransformY(return_struct.SrcY);
		srcRectF.Width = TransformWidth(return_struct.SrcWidth);
		srcRectF.Height = TransformHeight(return_struct.SrcHeight);

		RectangleF destRectF = RectangleF.Empty;
		destRectF.X = TransformX(return_struct.DestX);
		destRectF.Y = TransformY(return_struct.DestY);
		destRectF.Width = TransformWidth(return_struct.DestWidth);
		destRectF.Height = TransformHeight(return_struct.DestHeight);

		// Uses float rectangles and the device graphics' page unit, so fractional transformed
		// coordinates are kept on this route.
		Canvas().DrawImage((Image)State().SelectedImage(), destRectF, srcRectF, State().DeviceGraphics().PageUnit);
		return;
	}

	int headerOffset = return_struct.BitmapInfoOffset;
	// The header address is the record's BitmapInfoOffset minus two Int32Size units, added to
	// returnAddress. For example, with Int32Size of 4, an offset of 80 gives an address 72 bytes
	// past returnAddress.
	headerOffset -= 2 * Int32Size;
	IntPtr headerAddress = new IntPtr(returnAddress.ToInt64() + headerOffset);
	BitmapInfoHeader header = (BitmapInfoHeader)ReadStruct(headerAddress, typeof(BitmapInfoHeader));

	int bitsOffset = return_struct.BitsOffset;
	uint bitsSize = return_struct.BitsSize;

	Rectangle srcRect = new Rectangle(return_struct.SrcX,
		return_struct.SrcY,
		return_struct.SrcWidth,
		return_struct.SrcHeight);

	Rectangle destRect = new Rectangle(return_struct.DestX,
		return_struct.DestY,
		return_struct.DestWidth,
		return_struct.DestHeight);

	// The DIB route truncates the transformed rectangles to whole pixels, unlike the
	// selected-image route above.
	destRect = Rectangle.Truncate(TransformRect((RectangleF)destRect));
	srcRect = Rectangle.Truncate(TransformRect((RectangleF)srcRect));

	Image image = CreateDibImage(bitsOffset,
		bitsSize,
		returnAddress,
		headerAddress,
		header,
		return_struct.ColorUsage);
	// This Graphics is created only so that its PageUnit can be passed to DrawImage below; it is
	// disposed after drawing.
	Graphics g = Graphics.FromImage(image);

	// A vertical span is recorded only for a destination with positive height whose top edge is
	// not at Y = 0.
	if (destRect.Height > 0)
	{
		Point location = destRect.Location;

		if (location.Y != 0)
		{
			Point start = destRect.Location;
			VerticalSpan span = new VerticalSpan(start.Y, destRect.Height);
			ImageSpans().Add(span);
		}
	}

	Canvas().DrawImage(image, (RectangleF)destRect, (RectangleF)srcRect, g.PageUnit);
	g.Dispose();
}
/// <summary>
/// Cubic Beziers from 32-bit points. They join the open path if there is one; otherwise they are
/// stroked only when a pen is selected, so with no pen nothing happens.
/// </summary>
private void PolyBezier(IntPtr returnAddress)
{
	PolyRecord return_struct = default(PolyRecord);
	return_struct = (PolyRecord)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints(return_struct.Points);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddBeziers(points);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawBeziers(State().CurrentPen(), points);
	}
}
/// <summary>
/// Same as PolyBezier, but the record stores 16-bit points, which TransformPoints16 widens and
/// maps.
/// </summary>
private void PolyBezier16(IntPtr returnAddress)
{
	Poly16Record return_struct = default(Poly16Record);
	return_struct = (Poly16Record)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints16(return_struct.Points);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddBeziers(points);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawBeziers(State().CurrentPen(), points);
	}
}
/// <summary>
/// Outside an open path, the polygon is filled with the current brush and then outlined with the
/// current pen, so the outline is painted over the fill. Any exception ends the record silently.
/// </summary>
private void Polygon(IntPtr returnAddress)
{
	GraphicsPath fillPath = null;
	PolyRecord return_struct = default(PolyRecord);
	return_struct = (PolyRecord)ReadStruct(returnAddress, return_struct);

	PointF[] pts = TransformPoints(return_struct.Points);

	try
	{
		if (State().IsPathOpen())
		{
			// Inside a path bracket the polygon is only recorded; fill and outline wait for a
			// later path operation.
			State().CurrentPath().AddPolygon(pts);
			return;
		}

		// The temporary path takes the current fill mode, so self-intersecting polygons fill by
		// the selected rule.
		fillPath = new GraphicsPath(State().CurrentFillMode());

		fillPath.AddPolygon(pts);

		if (State().CurrentBrush() != null)
		{
			Canvas().FillPath(State().CurrentBrush(), fillPath);
		}

		if (State().CurrentPen() != null)
		{
			Canvas().DrawPath(State().CurrentPen(), fillPath);
		}

		fillPath.Dispose();
	}
	catch
	{
	}
}
/// <summary>
/// Connected line segments from 32-bit points, added to the open path or stroked with the current
/// pen.
/// </summary>
private void Polyline(IntPtr returnAddress)
{
	PolyRecord return_struct = default(PolyRecord);
	return_struct = (PolyRecord)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints(return_struct.Points);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddLines(points);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawLines(State().CurrentPen(), points);
	}
}
/// <summary>
/// 16-bit variant of Polyline, with points widened by TransformPoints16.
/// </summary>
private void Polyline16(IntPtr returnAddress)
{
	Poly16Record return_struct = default(Poly16Record);
	return_struct = (Poly16Record)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints16(return_struct.Points);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddLines(points);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawLines(State().CurrentPen(), points);
	}
}
/// <summary>
/// The "To" form starts at the current position. Prepending it to 3n control points gives the 3n+1
/// points that AddBeziers requires; for example, 6 record points become 7, which is two curves.
/// </summary>
private void PolyBezierTo(IntPtr returnAddress)
{
	PolyRecord return_struct = default(PolyRecord);
	return_struct = (PolyRecord)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints(return_struct.Points);
	PointF[] points2 = PrependCurrentPosition(points);

	// The call receives the untransformed record points and the record's count, along with the
	// current position; its return value is not used here.
	PathHelper.PolyBezierTo(State().CurrentPosition(), return_struct.Points, return_struct.Count);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddBeziers(points2);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawBeziers(State().CurrentPen(), points2);
	}
}
private void PolyBezierTo16(IntPtr returnAddress)
{
	Poly16Record return_struct = default(Poly16Record);
	return_struct = (Poly16Record)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints16(return_struct.Points);
	PointF[] points2 = PrependCurrentPosition(points);
	// PathHelper takes 32-bit points, so the 16-bit record points are converted first.
	PointL[] longPoints = ToPointL(return_struct.Points);

	PathHelper.PolyBezierTo(State().CurrentPosition(), longPoints, return_struct.Count);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddBeziers(points2);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawBeziers(State().CurrentPen(), points2);
	}
}
/// <summary>
/// Draws lines from the current position through each record point, so n record points yield n
/// segments.
/// </summary>
private void PolylineTo(IntPtr returnAddress)
{
	PolyRecord return_struct = default(PolyRecord);
	return_struct = (PolyRecord)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints(return_struct.Points);
	PointF[] points2 = PrependCurrentPosition(points);

	PathHelper.PolylineTo(State().CurrentPosition(), return_struct.Points, return_struct.Count);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddLines(points2);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawLines(State().CurrentPen(), points2);
	}
}
private void PolylineTo16(IntPtr returnAddress)
{
	Poly16Record return_struct = default(Poly16Record);
	return_struct = (Poly16Record)ReadStruct(returnAddress, return_struct);

	PointF[] points = TransformPoints16(return_struct.Points);
	PointF[] points2 = PrependCurrentPosition(points);
	PointL[] longPoints = ToPointL(return_struct.Points);

	PathHelper.PolylineTo(State().CurrentPosition(), longPoints, return_struct.Count);

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddLines(points2);
	}
	else if (State().CurrentPen() != null)
	{
		Canvas().DrawLines(State().CurrentPen(), points2);
	}
}
/// <summary>
/// Parses the record's byte layout in order: a bounding rectangle (skipped), the polygon count, the
/// total point count, one length per polyline, then every point packed together.
/// </summary>
private void PolyPolyline(byte[] data, bool isShort)
{
	if (data == null)
		throw new ArgumentNullException("data");

	int offset = 0;
	int step = Int32Size;

	ReadRect(data, ref offset);
	int polyCount = BitConverter.ToInt32(data, offset);
	offset += step;
	int pointCount = BitConverter.ToInt32(data, offset);
	offset += step;

	int[] pointLengths = ReadInt32Array(data, polyCount, ref offset);
	Point[] allPoints = ReadPoints(data, pointCount, ref offset, isShort);

	int start = 0;
	GraphicsPath path = new GraphicsPath(State().CurrentFillMode());

	int counter = 0;

	while (counter < polyCount)
	{
		// Each polyline consumes the next length points from allPoints. For example, lengths {3,
		// 2} take points 0 to 2, then 3 to 4.
		int length = pointLengths[counter];

		PointF[] points = new PointF[length];
		int n = 0;

		for (int i = start; i < start + length; i++)
		{
			points[n] = allPoints[i];
			n++;
		}

		start += n;

		// Figures are added only when a pen is selected. With no pen the path stays empty, so even
		// an open path receives no geometry.
		if (State().CurrentPen() != null)
		{
			path.AddLines(points);
			// Closing each figure joins its last point back to its first when the path is stroked.
			path.CloseFigure();
		}

		counter++;
	}

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddPath(path, false);
		return;
	}

	if (State().CurrentPen() != null)
	{
		Canvas().DrawPath(State().CurrentPen(), path);
		path.Dispose();
	}
}
private void MoveTo(IntPtr returnAddress)
{
	PointRecord return_struct = (PointRecord)ReadStruct(returnAddress, typeof(PointRecord));

	// Only the target point is transformed here; the canvas keeps track of the resulting position.
	float x = TransformX(return_struct.Point.X);
	float y = TransformY(return_struct.Point.Y);

	Canvas().MoveTo(x, y);
}
/// <summary>
/// Passes the truncated, transformed rectangle to the canvas clip bounds without intersecting it
/// with the existing clip.
/// </summary>
private void ApplyClipRect(IntPtr returnAddress)
{
	RectRecord return_struct = (RectRecord)ReadStruct(returnAddress, typeof(RectRecord));

	RectangleF rect = TransformRect(RectL.ToRectangleF(return_struct.Rect));

	Canvas().UpdateClipBounds(Rectangle.Truncate(rect));
}
private void IntersectClipRect(IntPtr returnAddress)
{
	RectRecord return_struct = (RectRecord)ReadStruct(returnAddress, typeof(RectRecord));

	RectangleF rect = TransformRect(RectL.ToRectangleF(return_struct.Rect));

	// The clip is narrowed using the float rectangle, while the bounds get the same rectangle with
	// each field cast to int.
	Canvas().IntersectClip(rect);
	Canvas().UpdateClipBounds(new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height));
}
/// <summary>
/// After the rectangle and point count come the points, then one type byte per point. typeCount is
/// capped by the bytes left after the points.
/// </summary>
private void PolyDraw(byte[] data, bool isShort)
{
	if (data == null)
		throw new ArgumentNullException("data");

	int offset = 0;
	int step = Int32Size;

	ReadRect(data, ref offset);
	int pointCount = BitConverter.ToInt32(data, offset);
	offset += step;

	Point[] points = ReadPoints(data, pointCount, ref offset, isShort);
	int typeCount = Math.Min(points.Length, data.Length - offset);

	// State is prepared before the path is built.
	State().PrepareDraw();

	byte[] types = new byte[typeCount];
	int index = offset;

	while (index < typeCount)
	{
		// The record's flag bits are mapped onto GDI+ point types, starting from Start (0). Bit 1
		// adds CloseSubpath, bit 2 adds Line and bit 4 adds Bezier; for example, a value of 3
		// becomes Line plus CloseSubpath.
		PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[index];
		PathPointType type = PathPointType.Start;

		if ((byte)((byte)pointType & 1) > 0)
			type |= PathPointType.CloseSubpath;

		if ((byte)((byte)pointType & 2) > 0)
			type |= PathPointType.Line;

		if ((byte)((byte)pointType & 4) > 0)
			type |= PathPointType.Bezier;

		types[index] = (byte)type;
		index += step;
	}

	GraphicsPath path = new GraphicsPath(points, types);
	path.FillMode = State().CurrentFillMode();

	if (State().IsPathOpen())
	{
		State().CurrentPath().AddPath(path, false);
		return;
	}

	if (State().CurrentPen() != null)
	{
		Canvas().DrawPath(State().CurrentPen(), path);
		path.Dispose();
	}
}
/// <summary>
/// Only stores the direction in State() for later arc records; nothing is drawn.
/// </summary>
private void SetArcDirection(IntPtr returnAddress)
{
	ArcDirectionRecord return_struct = (ArcDirectionRecord)ReadStruct(returnAddress, typeof(ArcDirectionRecord));

	AD_ANGLEDIRECTION direction = (AD_ANGLEDIRECTION)return_struct.Direction;

	State().SetArcDirection(direction);
}
/// <summary>
/// Replaces the curves in the current path with line segments; does nothing when there is no path.
/// </summary>
private void FlattenPath(IntPtr returnAddress)
{
	if (State().CurrentPath() != null)
		State().CurrentPath().Flatten();
}
/// <summary>
/// Widening outlines the current path using the current pen's width, so both a path and a pen must
/// be present.
/// </summary>
private void WidenPath(IntPtr returnAddress)
{
	if (State().CurrentPath() != null && State().CurrentPen() != null)
	{
		State().CurrentPath().Widen(State().CurrentPen());
	}
}
/// <summary>
/// Builds a region as the union of the record's rectangles, which start right after the fixed
/// struct, and fills it with the brush that the record names by index in the object table.
/// </summary>
private void FillRegion(byte[] data, IntPtr returnAddress)
{
	if (data == null)
		throw new ArgumentNullException("data");

	Type recordType = typeof(FillRegionRecord);
	FillRegionRecord return_struct = (FillRegionRecord)ReadStruct(returnAddress, recordType);
	int structSize = Marshal.SizeOf(recordType);

	int rectCount = return_struct.RegionData.Header.Count;
	int offset = structSize;

	// The region data is rectCount times four Int32Size values, capped by the bytes left. For
	// example, 3 rectangles with Int32Size of 4 give 48 bytes; with a 16-byte RectL that is 3
	// iterations.
	int bytesLength = Math.Min(rectCount * Int32Size * 4, data.Length - offset);

	int rectSize = Marshal.SizeOf(typeof(RectL));

	// Starts from an empty region, so zero rectangles fill nothing.
	Region region = new Region(Rectangle.Empty);

	int current = 0;

	while (current < bytesLength)
	{
		RectangleF rect = RectL.ToRectangleF(ReadRect(data, ref offset));
		rect = TransformRect(rect);

		region.Union(rect);

		current += rectSize;
	}

	int brushIndex = return_struct.BrushIndex;
	object item = State().ObjectTable().Items()[brushIndex];
	// If the table entry at brushIndex is not a Brush, nothing is painted.
	Brush brush = item as Brush;

	if (brush != null)
		Canvas().FillRegion(brush, region);

	region.Dispose();
}
/// <summary>
/// Parses the region the same way as FillRegion, but fills it with the currently selected brush
/// instead of an indexed object.
/// </summary>
private void PaintRegion(byte[] data, IntPtr returnAddress)
{
	if (data == null)
		throw new ArgumentNullException("data");

	Type recordType = typeof(PaintRegionRecord);
	PaintRegionRecord return_struct = (PaintRegionRecord)ReadStruct(returnAddress, recordType);

	int structSize = Marshal.SizeOf(recordType);
	int count = return_struct.RegionData.Header.Count;
	int offset = structSize;
	int bytesLength = Math.Min(count * Int32Size * 4, data.Length - offset);
	int rectSize = Marshal.SizeOf(typeof(RectL));

	Region region = new Region(Rectangle.Empty);

	int cur = 0;

	while (cur < bytesLength)
	{
		RectangleF rectF = RectL.ToRectangleF(ReadRect(data, ref offset));
		rectF = TransformRect(rectF);

		region.Union(rectF);

		cur += rectSize;
	}

	if (State().CurrentBrush() != null)
	{
		Canvas().FillRegion(State().CurrentBrush(), region);
	}

	region.Dispose();
}
	}
}
