/*
 * Handlers that replay individual EMF records: each one reads a native record structure through
 * ReadStructure, usually mirrors the state change on the device context through GdiNative, and
 * draws with System.Drawing on Canvas(). They share state through Context(): an object table that
 * maps record indices to pens and brushes, the selected pen, brush and font, the fill mode, the
 * current point, and a GraphicsPath with an in-path flag. BeginPath creates that path and sets the
 * flag. While the flag is set, the polygon, line and Bezier handlers append to the path instead of
 * drawing. EndPath clears the flag but keeps the path so ExtendClipRegion can clip with it, and
 * AbortPath discards it. Some fills also push a VerticalSpan onto StateStack().
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using System.Drawing;
using LanvoDex.Native;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal partial class EmfRecordPlayer : DrawingBase
{
	/// <summary>
	/// Every pen attribute comes from one packed Style value, split by masks; for example Style
	/// 0x00011201 gives type 0x10000, join 0x1000, cap 0x200 and dash 1.
	/// </summary>
	private void ApplyPenRecord(System.IntPtr record)
	{
		LogPen logPen = new LogPen();
		logPen = (LogPen)ReadStructure(record, logPen);

		PS_PEN_TYPE penType = (PS_PEN_TYPE)(logPen.Style & 0xF0000);

		float width = logPen.Width;

		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			// Only geometric pens have their width scaled through LogicalWidth; cosmetic pens keep
			// the raw record width.
			width = LogicalWidth(width);
		}

		Color color = ColorTranslator.FromWin32(logPen.Color);
		Pen pen = new Pen(color, width);

		float miterLimit;

		// The miter limit is taken from the device context's current state, not from the record;
		// if the call fails the Pen keeps its default.
		bool hasMiterLimit = GdiNative.GetMiterLimit(Context().Hdc(), out miterLimit);

		if (hasMiterLimit) pen.MiterLimit = miterLimit;

		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(logPen.Style & 15);

		// Styles numbered below PS_NULL are cast straight to DashStyle, which relies on both enums
		// sharing the same numbering; a null style keeps the pen but makes it transparent, and
		// styles above PS_NULL stay solid.
		if (penStyle < PS_PEN_STYLE.PS_NULL)
		{
			pen.DashStyle = (DashStyle)penStyle;
		}
		else if (penStyle == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}

		PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(logPen.Style & 0xF00);

		// Cap and join values not listed here leave the Pen's defaults unchanged.
		switch (capStyle)
		{
			case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND: { pen.EndCap = LineCap.Round; break; }
			case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE: { pen.EndCap = LineCap.Square; break; }
			case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT: { pen.EndCap = LineCap.Flat; break; }
		}

		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(logPen.Style & 0xF000);

		switch (joinStyle)
		{
			case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL: { pen.LineJoin = LineJoin.Bevel; break; }
			case PS_PEN_JOIN_STYLE.PS_JOIN_MITER: { pen.LineJoin = LineJoin.Miter; break; }
			case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND: { pen.LineJoin = LineJoin.Round; break; }
		}

		int objectIndex = logPen.ObjectIndex;

		// The pen is stored under the record's index so later select and delete records can find
		// it by that number.
		this.Context().ObjectTable().Add(pen, objectIndex);
	}

	private void SelectObjectRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
		}

		// The object index is the first four bytes of the record data.
		int objectIndex = BitConverter.ToInt32(data, 0);

		object selected = this.Context().ObjectTable().Get(objectIndex);

		this.Context().SelectObject(selected);

		// A selected font is also cached in currentFont, alongside the context selection.
		if (selected is FontHandle)
		{
			this.currentFont = ((FontHandle)selected).GetFont();
		}
	}

	private void DeleteObjectRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
		}

		int objectIndex = BitConverter.ToInt32(data, 0);

		// The entry is removed from the table first, and the removed object is then handed to the
		// context for deletion.
		object removed = this.Context().ObjectTable().Remove(objectIndex);

		this.Context().DeleteObject(removed);
	}

	private void CreateBrushRecord(System.IntPtr record)
	{
		Brush brush = null;

		Type recordType = typeof(LogBrush);

		LogBrush logBrush = (LogBrush)ReadStructure(record, recordType);

		Color color = ColorTranslator.FromWin32(logBrush.Brush.Color);

		BS_BRUSH_STYLE brushStyle = logBrush.Brush.Style;

		switch (brushStyle)
		{
			// A null brush becomes a SolidBrush of Color.Empty rather than no brush, so the
			// context still has a brush selected.
			case BS_BRUSH_STYLE.BS_NULL: { brush = new SolidBrush(Color.Empty); break; }
			case BS_BRUSH_STYLE.BS_SOLID: { brush = new SolidBrush(color); break; }
			case BS_BRUSH_STYLE.BS_HATCHED:
			{
				HatchStyle hatchStyle = (HatchStyle)logBrush.Brush.Hatch;

				// A hatched brush takes the device context's background color at the moment it is
				// created, so later background changes do not affect it.
				int backColorValue = GdiNative.GetBkColor(this.Context().Hdc());

				Color backColor = ColorTranslator.FromWin32(backColorValue);

				brush = new HatchBrush(hatchStyle, color, backColor);

				break;
			}
		}

		// Brush styles with no case above create nothing, and their index is left unregistered.
		if (brush == null) return;
		int objectIndex = logBrush.ObjectIndex;
		this.Context().ObjectTable().Add(brush, objectIndex);
	}

	private void SetPolyFillMode(System.IntPtr record)
	{
		Type recordType = typeof(ModeRecord);

		ModeRecord modeRecord = (ModeRecord)ReadStructure(record, recordType);

		// GDI fill modes start at 1, so subtracting 1 maps ALTERNATE (1) to FillMode.Alternate (0)
		// and WINDING (2) to FillMode.Winding (1).
		FillMode fillMode = (FillMode)(modeRecord.Mode - 1);

		this.Context().SetFillMode(fillMode);
	}

	private void PlayPolyPolygon(byte[] data, bool compact)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
		}

		int offset = 0;

		int intSize = DrawingBase.Int32Size;

		// The data holds bounds, then the polygon count, then the point count, then one point
		// count per polygon, then all points; compact records use 16-bit coordinates.
		this.SkipBounds(data, ref offset);

		int polygonCount = BitConverter.ToInt32(data, offset);

		offset += intSize;

		int pointCount = BitConverter.ToInt32(data, offset);

		offset += intSize;

		long available = (long)data.Length - offset;

		long pointSize = compact ? 2 * sizeof(short) : 2 * intSize;

		// The size check is done in long so large counts cannot overflow; for example 2 polygons
		// and 7 compact points need 2*4 + 7*4 = 36 bytes after the counts.
		if (polygonCount < 0 || pointCount < 0 || (long)polygonCount * intSize + (long)pointCount * pointSize > available)
		{
			throw new ArgumentOutOfRangeException("data");
		}

		int[] polygonPointCounts = this.ReadInt32Array(data, polygonCount, ref offset);

		Point[] points = this.ReadPoints(data, pointCount, ref offset, compact);

		int start = 0;

		GraphicsPath path = new GraphicsPath(Context().GetFillMode());

		int polygonIndex = 0;

		while (polygonIndex < polygonCount)
		{
			int count = polygonPointCounts[polygonIndex];

			// Each polygon's count must fit in the points still unread, so a bad count cannot read
			// past the shared array.
			if (count < 0 || count > pointCount - start)
			{
				throw new ArgumentOutOfRangeException("data");
			}

			PointF[] polygon = new PointF[count];

			int filled = 0;

			bool hasDistinctPoints = false;

			int pointIndex = start;

			int end = start + count;

			while (pointIndex < end)
			{
				PointF point = (PointF)points[pointIndex];

				polygon[filled] = point;

				// A polygon is added only if at least two consecutive points differ; a polygon
				// whose points are all (5,5), or one with 0 or 1 points, is skipped.
				if (filled > 0 && polygon[filled - 1] != point)
				{
					hasDistinctPoints = true;
				}

				filled++;
				pointIndex++;
			}

			// Moving start by the points just consumed makes the next polygon read the following
			// slice of the shared array.
			start += filled;

			if (hasDistinctPoints)
			{
				path.AddPolygon(polygon);
				path.CloseFigure();
			}

			polygonIndex++;
		}

		if (Context().IsInPath())
		{
			// Inside a path bracket nothing is drawn; connect=false keeps each polygon a separate
			// figure.
			Context().Path().AddPath(path, false);
		}
		else
		{
			if (Context().Brush() != null)
			{
				// Winding fills go straight through FillPath, while alternate fills are drawn
				// through a Region built from the path.
				if (Context().GetFillMode() == FillMode.Winding)
				{
					Canvas().FillPath(Context().Brush(), path);
				}
				else
				{
					Canvas().FillRegion(Context().Brush(), new Region(path));
				}
			}

			if (Context().Pen() != null)
			{
				Canvas().DrawPath(Context().Pen(), path);
			}
		}

		path.Dispose();
	}

	private void SetMapMode(System.IntPtr record)
	{
		Type recordType = typeof(ModeRecord);

		ModeRecord modeRecord = (ModeRecord)ReadStructure(record, recordType);

		// The window and viewport handlers below only change mapping state on the device context
		// and discard the previous values they get back.
		GdiNative.SetMapMode(this.Context().Hdc(), modeRecord.Mode);
	}

	private void SetWindowOrg(System.IntPtr record)
	{
		Type recordType = typeof(SizeRecord);

		SizeRecord sizeRecord = (SizeRecord)ReadStructure(record, recordType);

		SizeL origin = sizeRecord.Value;

		GdiPoint previous = new GdiPoint();

		GdiNative.SetWindowOrgEx(this.Context().Hdc(), origin.Cx, origin.Cy, ref previous);
	}

	private void SetWindowExt(System.IntPtr record)
	{
		Type recordType = typeof(SizeRecord);

		SizeRecord sizeRecord = (SizeRecord)ReadStructure(record, recordType);

		SizeL extent = sizeRecord.Value;

		SizeL previous = new SizeL();

		GdiNative.SetWindowExtEx(this.Context().Hdc(), extent.Cx, extent.Cy, ref previous);
	}

	private void SetViewportOrg(System.IntPtr record)
	{
		Type recordType = typeof(ViewportOriginRecord);

		ViewportOriginRecord originRecord = (ViewportOriginRecord)ReadStructure(record, recordType);

		GdiPoint origin = originRecord.Origin;

		GdiPoint previous = new GdiPoint();

		GdiNative.SetViewportOrgEx(this.Context().Hdc(), origin.X, origin.Y, ref previous);
	}

	private void SetViewportExt(System.IntPtr record)
	{
		Type recordType = typeof(SizeRecord);

		SizeRecord sizeRecord = (SizeRecord)ReadStructure(record, recordType);

		SizeL extent = sizeRecord.Value;

		SizeL previous = new SizeL();

		GdiNative.SetViewportExtEx(this.Context().Hdc(), extent.Cx, extent.Cy, ref previous);
	}

	/// <summary>
	/// Returns true when both dimensions are at most 1, including zero or negative values; (1,0)
	/// gives true and (2,1) gives false.
	/// </summary>
	private bool IsUnitSize(SizeL size)
	{
		return size.Cx <= 1 && size.Cy <= 1;
	}

	private void ScaleViewportExt(System.IntPtr record)
	{
		Type recordType = typeof(ScaleExtRecord);

		ScaleExtRecord scaleRecord = (ScaleExtRecord)ReadStructure(record, recordType);

		SizeL previous = new SizeL();

		bool succeeded = GdiNative.ScaleViewportExtEx(this.Context().Hdc(), scaleRecord.XNum, scaleRecord.XDenom, scaleRecord.YNum, scaleRecord.YDenom, ref previous);

		// CheckResult receives whether the GDI scaling call succeeded.
		DrawingBase.CheckResult(succeeded);
	}

	private void ScaleWindowExt(System.IntPtr record)
	{
		Type recordType = typeof(ScaleExtRecord);

		ScaleExtRecord scaleRecord = (ScaleExtRecord)ReadStructure(record, recordType);

		SizeL previous = new SizeL();

		bool succeeded = GdiNative.ScaleWindowExtEx(this.Context().Hdc(), scaleRecord.XNum, scaleRecord.XDenom, scaleRecord.YNum, scaleRecord.YDenom, ref previous);

		DrawingBase.CheckResult(succeeded);
	}

	private void BeginPath(System.IntPtr record)
	{
		bool succeeded = GdiNative.BeginPath(this.Context().Hdc());

		DrawingBase.CheckResult(succeeded);

		// The new path takes the fill mode that is current at BeginPath; a later SetPolyFillMode
		// does not change an existing path.
		FillMode fillMode = Context().GetFillMode();

		Context().SetPath(new GraphicsPath(fillMode));
		Context().SetInPath(true);
	}

	private void MoveTo(System.IntPtr record)
	{
		Type recordType = typeof(MoveToRecord);

		MoveToRecord moveRecord = (MoveToRecord)ReadStructure(record, recordType);

		GdiPoint point = moveRecord.Point;

		// The current point is stored in logical coordinates; LineTo converts it to device space
		// when it is used.
		this.Context().SetCurrentPoint(GdiPoint.ToPointF(point));
	}

	private void LineTo(System.IntPtr record)
	{
		Type recordType = typeof(MoveToRecord);

		MoveToRecord lineRecord = (MoveToRecord)ReadStructure(record, recordType);

		GdiPoint point = lineRecord.Point;

		PointF start = this.Context().CurrentPoint();

		PointF end = new PointF((Single)point.X, (Single)point.Y);

		// Both ends are converted to device space and then shifted by half the pen width on each
		// axis; a 4-unit pen moves (10,10) to (12,12).
		start = this.LogicalToDevicePoint(start);

		end = this.LogicalToDevicePoint(end);

		if (this.Context().Pen() != null)
		{
			start.X += this.Context().Pen().Width / 2f;
			start.Y += this.Context().Pen().Width / 2f;

			end.X += this.Context().Pen().Width / 2f;
			end.Y += this.Context().Pen().Width / 2f;
		}

		// The GDI call receives the record's unconverted logical point, while the managed drawing
		// uses the converted and shifted points.
		bool succeeded = GdiNative.LineTo(this.Context().Hdc(), point.X, point.Y);

		DrawingBase.CheckResult(succeeded);

		if (this.Context().IsInPath())
		{
			Context().Path().AddLine(start, end);
			return;
		}

		if (this.Context().Pen() != null)
		{
			PointF[] line = new PointF[] {start, end};

			this.Canvas().DrawLines(this.Context().Pen(), line);
		}
	}

	private void EndPath(System.IntPtr record)
	{
		bool succeeded = GdiNative.EndPath(Context().Hdc());

		DrawingBase.CheckResult(succeeded);

		// Only the flag is cleared; the path stays in the context for a following clip record.
		Context().SetInPath(false);
	}

	private void AbortPath(System.IntPtr record)
	{
		bool succeeded = GdiNative.AbortPath(Context().Hdc());

		DrawingBase.CheckResult(succeeded);

		GraphicsPath path = Context().Path();

		if (path != null)
		{
			// Aborting discards the accumulated path, so a later clip record finds no path and
			// leaves the Canvas clip unchanged.
			Context().SetPath((GraphicsPath)null);
		}

		Context().SetInPath(false);
	}

	private void ExtendClipRegion(System.IntPtr record)
	{
		Type recordType = typeof(ModeRecord);

		ModeRecord modeRecord = (ModeRecord)ReadStructure(record, recordType);
		bool succeeded = GdiNative.SelectClipPath(Context().Hdc(), modeRecord.Mode);

		DrawingBase.CheckResult(succeeded);

		GraphicsPath path = Context().Path();

		if (path != null)
		{
			// RGN_COPY maps to CombineMode.Replace; every other mode is cast by number, which
			// relies on COMBINE_RGN and CombineMode sharing values for those members.
			COMBINE_RGN combine = (COMBINE_RGN)modeRecord.Mode;

			int combineValue = combine == COMBINE_RGN.RGN_COPY ? (int)CombineMode.Replace : (int)combine;

			CombineMode combineMode = (CombineMode)combineValue;

			Canvas().SetClip(path, combineMode);
		}
	}

	private void PlayPolygon(System.IntPtr record)
	{
		PolygonRecord polygonRecord = new PolygonRecord();

		polygonRecord = (PolygonRecord)ReadStructure(record, polygonRecord);

		// Polygon points go through ConvertSourcePoints, whereas the Bezier handler uses
		// ConvertPoints.
		PointF[] points = this.ConvertSourcePoints(polygonRecord.Points);

		try
		{
			if (Context().IsInPath())
			{
				Context().Path().AddPolygon(points);
				return;
			}

			GraphicsPath path = new GraphicsPath(Context().GetFillMode());

			path.AddPolygon(points);

			if (Context().Brush() != null)
			{
				Canvas().FillPath(Context().Brush(), path);

				// Only filled polygons record their vertical extent on the state stack.
				this.AddYSpan(points);
			}

			if (Context().Pen() != null)
			{
				// A pen with zero alpha, such as the transparent pen made for a null style, is
				// skipped.
				if (Context().Pen().Color.A != 0)
				{
					Canvas().DrawPath(Context().Pen(), path);
				}
			}

			path.Dispose();
		}
		catch
		{
		}
	}

	private void AddYSpan(PointF[] points)
	{
		if (points == null || points.Length < 2)
		{
			return;
		}

		// Scans the points for their minimum and maximum Y; Y values 10, 30 and 20 give top 10 and
		// height 30 - 10 + 1 = 21.
		float top = points[0].Y;

		float bottom = points[0].Y;

		int index = 1;

		while (index < points.Length)
		{
			if (points[index].Y < top)
			{
				top = points[index].Y;
			}

			if (points[index].Y > bottom)
			{
				bottom = points[index].Y;
			}
			index++;
		}

		VerticalSpan span = new VerticalSpan(top, (bottom - top) + 1f);

		this.StateStack().Add(span);
	}

	private void SetIcmMode(System.IntPtr record)
	{
		Type recordType = typeof(ModeRecord);

		ModeRecord modeRecord = (ModeRecord)ReadStructure(record, recordType);

		GdiNative.SetICMMode(this.Context().Hdc(), modeRecord.Mode);
	}

	private void PlayStretchDib(System.IntPtr record)
	{
		Type recordType = typeof(StretchDibRecord);

		StretchDibRecord dibRecord = (StretchDibRecord)ReadStructure(record, recordType);

		// When the context already holds a source image, that image is drawn with the record's
		// source and destination rectangles converted to device units, and the bitmap bytes in the
		// record are not decoded.
		if (this.Context().SourceImage() != null)
		{
			RectangleF source = RectangleF.Empty;

			source.X = this.LogicalToDeviceX((Single)dibRecord.SrcX);
			source.Y = this.LogicalToDeviceY((Single)dibRecord.SrcY);
			source.Width = this.LogicalWidth((Single)dibRecord.SrcWidth);
			source.Height = this.LogicalHeight((Single)dibRecord.SrcHeight);

			RectangleF destination = RectangleF.Empty;

			destination.X = this.LogicalToDeviceX((Single)dibRecord.DestX);
			destination.Y = this.LogicalToDeviceY((Single)dibRecord.DestY);
			destination.Width = this.LogicalWidth((Single)dibRecord.DestWidth);
			destination.Height = this.LogicalHeight((Single)dibRecord.DestHeight);

			this.Canvas().DrawImage((Image)this.Context().SourceImage(), destination, source, this.Context().Graphics().PageUnit);

			return;
		}

		int headerOffset = dibRecord.HeaderOffset;

		// Subtracting two Int32 sizes means HeaderOffset is counted from 8 bytes before the
		// pointer passed in; an offset of 80 reads the header at record + 72.
		headerOffset -= 2 * DrawingBase.Int32Size;

		IntPtr headerPointer = new IntPtr(record.ToInt64() + headerOffset);

		Type headerType = typeof(BitmapHeader);

		BitmapHeader header = (BitmapHeader)ReadStructure(headerPointer, headerType);

		int usage = dibRecord.Usage;

		uint rasterOperation = dibRecord.RasterOperation;

		Rectangle sourceRect = new Rectangle(dibRecord.SrcX, dibRecord.SrcY, dibRecord.SrcWidth, dibRecord.SrcHeight);

		Rectangle destRect = new Rectangle(dibRecord.DestX, dibRecord.DestY, dibRecord.DestWidth, dibRecord.DestHeight);

		destRect = Rectangle.Truncate(this.LogicalToDeviceRect(destRect));

		sourceRect = Rectangle.Truncate(this.LogicalToDeviceRect(sourceRect));

		Image image = this.CreateDibImage(usage, rasterOperation, record, headerPointer, header, dibRecord.BitsOffset);

		// This Graphics is used only to supply the image's PageUnit to DrawImage.
		Graphics graphics = Graphics.FromImage(image);

		if (destRect.Height > 0)
		{
			Point location = destRect.Location;

			// A span is recorded only for a destination with positive height whose top is not at Y
			// = 0.
			if (location.Y != 0)
			{
				VerticalSpan span = new VerticalSpan(destRect.Location.Y, destRect.Height);

				this.StateStack().Add(span);
			}
		}

		this.Canvas().DrawImage(image, destRect, sourceRect, graphics.PageUnit);

		graphics.Dispose();
	}

	private void PlayPolyBezier(System.IntPtr record)
	{
		Type recordType = typeof(PolyBezierRecord);

		PolyBezierRecord bezierRecord = (PolyBezierRecord)ReadStructure(record, recordType);

		PointF[] points = this.ConvertPoints(bezierRecord.Points);

		if (this.Context().IsInPath())
		{
			// Bezier points are appended as they are; GDI+ needs one start point plus three points
			// per curve.
			Context().Path().AddBeziers(points);
			return;
		}

		if (Context().Pen() != null)
		{
			// Outside a path the curves are only stroked and never filled, and nothing is drawn
			// when no pen is selected.
			this.Canvas().DrawBeziers(this.Context().Pen(), points);
		}
	}
}
