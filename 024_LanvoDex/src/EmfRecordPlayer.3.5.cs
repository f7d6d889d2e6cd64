/*
 * Replays individual EMF records onto two targets at once: the GDI+ Graphics from GetGraphics and
 * the native handle from GetDeviceContext().GetHdc(). Most Play methods read their record struct
 * with ReadRecord and convert coordinates with TransformRect, TransformPoint, ScaleX and ScaleY.
 * They then either draw with the context's current pen and brush or, while a path is being
 * recorded, append the shape to the context's GraphicsPath. Path-ending records later fill or
 * stroke that accumulated path and clear it. Matching native GDI calls keep the handle's current
 * position, transform and path in step with the managed side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordPlayerBase
{
	private void PlayExtSelectClipRgn(byte[] data, IntPtr recordPtr)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}

		// The region data follows the fixed-size struct in the raw buffer, so the struct's
		// marshalled size is where the rectangles start.
		Type type = typeof(ClipRegionRecord);
		ClipRegionRecord record = (ClipRegionRecord)ReadRecord(recordPtr, type);
		int headerSize = Marshal.SizeOf(type);
		// An empty region payload leaves the current clip untouched.
		if (record.RgnDataSize <= 0)
		{
			return;
		}

		int rectCount = record.RegionData.Header.Count;
		int position = headerSize;
		// Each rectangle is four ints, and the byte count is capped at what remains in the buffer.
		// For example, with 3 rectangles the cap is 3 * IntSize * 4 bytes, or fewer if the record
		// is truncated.
		int length = Math.Min(rectCount * IntSize * 4, data.Length - position);
		int rectSize = Marshal.SizeOf(typeof(RectConverter));
		Region region = new Region(Rectangle.Empty);

		// ReadRect advances position itself, and i only counts bytes consumed against length.
		for (int i = 0; i < length; i += rectSize)
		{
			RectangleF rect = RectConverter.ToRectangleF(ReadRect(data, ref position));
			COMBINE_RGN mode = (COMBINE_RGN)record.Mode;
			switch (mode)
			{
				case COMBINE_RGN.RGN_AND:
					region.Intersect(rect);
					break;
				case COMBINE_RGN.RGN_OR:
					region.Union(rect);
					break;
				case COMBINE_RGN.RGN_XOR:
					region.Xor(rect);
					break;
				case COMBINE_RGN.RGN_DIFF:
					region.Exclude(rect);
					break;
				// Under RGN_COPY every rectangle resets the accumulated region rather than
				// combining into it.
				case COMBINE_RGN.RGN_COPY:
					region = new Region(Rectangle.Empty);
					break;
			}
		}

		COMBINE_RGN combine = (COMBINE_RGN)record.Mode;
		// RGN_COPY maps to 0, which is CombineMode.Replace. The other modes are cast by number, so
		// their COMBINE_RGN values must equal the matching CombineMode values.
		COMBINE_RGN effective = combine == COMBINE_RGN.RGN_COPY ? (COMBINE_RGN)0 : combine;
		CombineMode combineMode = (CombineMode)(int)effective;
		GetGraphics().SetClip(region, combineMode);
		// The region is disposed once SetClip has applied it to the Graphics clip.
		region.Dispose();
	}

	private void PlaySetBackgroundMode(IntPtr recordPtr)
	{
		LayoutRecord record = (LayoutRecord)ReadRecord(recordPtr, typeof(LayoutRecord));
		// The background mode goes straight to the native handle and is not tracked on the managed
		// side.
		GdiNative.SetBkMode(GetDeviceContext().GetHdc(), record.Value);
	}

	private void PlaySetTextAlign(IntPtr recordPtr)
	{
		LayoutRecord record = (LayoutRecord)ReadRecord(recordPtr, typeof(LayoutRecord));
		TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)record.Value;
		GetDeviceContext().SetTextAlign(align);
	}

	private void PlaySetBackgroundColor(IntPtr recordPtr)
	{
		ColorRecord record = (ColorRecord)ReadRecord(recordPtr, typeof(ColorRecord));
		// FromWin32 reads the record's COLORREF value as a Color, which the context stores for
		// later text drawing.
		Color color = ColorTranslator.FromWin32(record.Color);
		GetDeviceContext().SetBackgroundColor(color);
	}

	private void PlaySetTextColor(IntPtr recordPtr)
	{
		ColorRecord record = (ColorRecord)ReadRecord(recordPtr, typeof(ColorRecord));
		Color color = ColorTranslator.FromWin32(record.Color);
		GetDeviceContext().SetTextColor(color);
	}

	private void PlaySetWorldTransform(IntPtr recordPtr)
	{
		WorldTransformRecord record = (WorldTransformRecord)ReadRecord(recordPtr, typeof(WorldTransformRecord));
		// PrepareWorldTransform runs before the native transform is set. CheckResult then receives
		// the native call's success flag.
		PrepareWorldTransform();
		bool result = GdiNative.SetWorldTransform(GetDeviceContext().GetHdc(), ref record.Transform);
		CheckResult(result);
	}

	private void PlayCreatePen(IntPtr recordPtr)
	{
		PenRecord2 record = (PenRecord2)ReadRecord(recordPtr, typeof(PenRecord2));
		Color color = ColorTranslator.FromWin32(record.Pen.Color);
		Pen pen = new Pen(color);
		Point width = PointConverter.ToPoint(record.Pen.Width);

		// A zero pen width falls back to a 1-unit pen. Otherwise only the X component is scaled
		// and used as the width.
		if (!width.IsEmpty)
		{
			pen.Width = ScaleX((float)width.X);
		}
		else
		{
			pen.Width = 1f;
		}

		PS_PEN_STYLE style = (PS_PEN_STYLE)(int)record.Pen.Style;
		// A null pen stays in the object table as a transparent pen, so selecting it still
		// replaces the previous pen.
		if (style == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}
		else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
		{
			// Other styles are cast by number into DashStyle, so their PS_PEN_STYLE values must
			// match DashStyle's. PS_INSIDEFRAME keeps the default solid style.
			DashStyle dashStyle = (DashStyle)(int)record.Pen.Style;
			pen.DashStyle = dashStyle;
		}

		// The pen is stored under the record's object index, where a later select record can find
		// it.
		GetDeviceContext().GetObjectTable().Add((object)pen, record.ObjectIndex);
	}

	private void PlayAngleArc(IntPtr recordPtr)
	{
		ArcRecord record = (ArcRecord)ReadRecord(recordPtr, typeof(ArcRecord));
		int radius = record.Radius;
		// The bounds are the square circumscribing the circle. For example, center (10,20) with
		// radius 5 gives X 5, Y 15, width and height 10.
		RectangleF bounds = RectangleF.Empty;
		bounds.X = (float)(record.Center.X - radius);
		bounds.Y = (float)(record.Center.Y - radius);
		bounds.Width = (float)(2 * radius);
		bounds.Height = (float)(2 * radius);

		PointF start = GetDeviceContext().GetCurrentPosition();
		// With a sweep of 0, this native call moves the handle's current position to the arc's
		// start point. Reading the position before and after it gives the connecting line's two
		// ends.
		bool result = GdiNative.AngleArc(GetDeviceContext().GetHdc(), record.Center.X, record.Center.Y, record.Radius, record.StartAngle, 0f);
		CheckResult(result);
		PointF end = GetDeviceContext().GetCurrentPosition();

		// Both angles are negated to turn the record's counter-clockwise degrees into the
		// clockwise direction GDI+ uses.
		float startAngle = -record.StartAngle;
		float sweepAngle = -record.SweepAngle;
		bounds = TransformRect(bounds);
		start = TransformPoint(start);
		end = TransformPoint(end);

		if (!GetDeviceContext().IsPathRecording())
		{
			if (GetDeviceContext().GetPen() != null)
			{
				PointF[] points = new PointF[] { start, end };
				GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
				GetGraphics().DrawArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
			}
		}
		else
		{
			GetDeviceContext().GetPath().AddLine(start, end);
			GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
		}

		// A second native call with the full sweep leaves the handle's current position at the
		// arc's end, where the next record expects it.
		GdiNative.AngleArc(GetDeviceContext().GetHdc(), record.Center.X, record.Center.Y, radius, record.StartAngle, record.SweepAngle);
	}

	private void PlayEllipse(IntPtr recordPtr)
	{
		RectRecord record = (RectRecord)ReadRecord(recordPtr, typeof(RectRecord));
		RectangleF bounds = TransformRect(RectConverter.ToRectangleF(record.Bounds));

		if (GetDeviceContext().IsPathRecording())
		{
			GetDeviceContext().GetPath().AddEllipse(bounds);
			return;
		}

		// Filling before outlining keeps the pen stroke on top of the brush.
		if (GetDeviceContext().GetBrush() != null)
		{
			GetGraphics().FillEllipse(GetDeviceContext().GetBrush(), bounds);
		}

		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().DrawEllipse(GetDeviceContext().GetPen(), bounds);
		}
	}

	private void PlayRectangle(IntPtr recordPtr)
	{
		RectRecord record = (RectRecord)ReadRecord(recordPtr, typeof(RectRecord));
		RectangleF bounds = TransformRect(RectConverter.ToRectangleF(record.Bounds));
		RectangleF[] rects = new RectangleF[] { bounds };

		if (GetDeviceContext().IsPathRecording())
		{
			GetDeviceContext().GetPath().AddRectangle(bounds);
			return;
		}

		if (GetDeviceContext().GetBrush() != null)
		{
			GetGraphics().FillRectangles(GetDeviceContext().GetBrush(), rects);
		}

		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().DrawRectangles(GetDeviceContext().GetPen(), rects);
		}
	}

	private void PlayRoundRect(IntPtr recordPtr)
	{
		RoundRectRecord record = (RoundRectRecord)ReadRecord(recordPtr, typeof(RoundRectRecord));
		// Corner holds the full width and height of the corner ellipse, and half of each is where
		// the straight edges start. For example, a 20x10 corner gives 10 and 5 before scaling.
		float cornerX = record.Corner.Width / 2f;
		float cornerY = record.Corner.Height / 2f;
		RectangleF bounds = RectConverter.ToRectangleF(record.Bounds);
		GraphicsPath path = new GraphicsPath();

		cornerX = ScaleX(cornerX);
		cornerY = ScaleY(cornerY);
		bounds = TransformRect(bounds);

		// The outline is built clockwise on screen. It goes up the left edge, then through each
		// edge and corner arc in turn, and ends at the bottom-left arc that returns to the start.
		path.AddLine(bounds.X, bounds.Bottom - cornerY, bounds.X, bounds.Y + cornerY);

		RectangleF corner = RectangleF.Empty;
		corner.Location = bounds.Location;
		corner.Width = ScaleX((float)record.Corner.Width);
		corner.Height = ScaleY((float)record.Corner.Height);
		// Each corner arc uses a rectangle the full corner size, placed in that corner of the
		// bounds and swept 90 degrees.
		path.AddArc(corner, 180f, 90f);

		path.AddLine(bounds.X + cornerX, bounds.Y, bounds.Right - cornerX, bounds.Y);

		corner.X = bounds.Right - corner.Width;
		corner.Y = bounds.Y;
		path.AddArc(corner, -90f, 90f);

		path.AddLine(bounds.Right, bounds.Y + cornerY, bounds.Right, bounds.Bottom - cornerY);

		corner.X = bounds.Right - corner.Width;
		corner.Y = bounds.Bottom - corner.Height;
		path.AddArc(corner, 0f, 90f);

		path.AddLine(bounds.Right - cornerX, bounds.Bottom, bounds.X + cornerX, bounds.Bottom);

		corner.X = bounds.X;
		corner.Y = bounds.Bottom - corner.Height;
		path.AddArc(corner, 90f, 90f);

		if (!GetDeviceContext().IsPathRecording())
		{
			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().FillPath(GetDeviceContext().GetBrush(), path);
			}

			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().DrawPath(GetDeviceContext().GetPen(), path);
			}
		}
		else
		{
			// The rounded rectangle is appended as its own figure without connecting it to the
			// previous one. Disposing the temporary path afterwards is fine because AddPath copies
			// its points.
			GetDeviceContext().GetPath().AddPath(path, false);
		}

		path.Dispose();
	}

	private void PlayChord(IntPtr recordPtr)
	{
		ArcPointsRecord record = (ArcPointsRecord)ReadRecord(recordPtr, typeof(ArcPointsRecord));
		RectangleF bounds = TransformRect(RectConverter.ToRectangleF(record.Box));
		float centerX = (float)(bounds.Left + bounds.Right) / 2f;
		float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
		PointF start = TransformPoint(PointConverter.ToPointF(record.Start));
		PointF end = TransformPoint(PointConverter.ToPointF(record.End));
		float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
		// The sweep is forced negative so the arc runs counter-clockwise from start to end. For
		// example, start 30 and end 120 gives 90, which becomes -270. Start 120 and end 30 gives
		// -90, which is kept. Equal angles give -360, a full ellipse.
		sweepAngle -= startAngle;

		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}

		GraphicsPath path = new GraphicsPath();
		path.AddArc(bounds, startAngle, sweepAngle);
		// Closing the figure joins the arc's two ends with the straight chord.
		path.CloseFigure();

		if (!GetDeviceContext().IsPathRecording())
		{
			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().FillPath(GetDeviceContext().GetBrush(), path);
			}

			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().DrawPath(GetDeviceContext().GetPen(), path);
			}
		}
		else
		{
			GetDeviceContext().GetPath().AddPath(path, false);
		}

		path.Dispose();
	}

	private void PlayPie(IntPtr recordPtr)
	{
		ArcPointsRecord record = (ArcPointsRecord)ReadRecord(recordPtr, typeof(ArcPointsRecord));
		// Pie bounds are truncated to whole pixels, and the center is taken from those integer
		// edges.
		Rectangle bounds = Rectangle.Truncate(TransformRect(RectConverter.ToRectangleF(record.Box)));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = TransformPoint(PointConverter.ToPointF(record.Start));
		PointF end = TransformPoint(PointConverter.ToPointF(record.End));
		float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;

		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}

		if (GetDeviceContext().IsPathRecording())
		{
			GetDeviceContext().GetPath().AddPie(bounds, startAngle, sweepAngle);
			return;
		}

		if (GetDeviceContext().GetBrush() != null)
		{
			GetGraphics().FillPie(GetDeviceContext().GetBrush(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
		}

		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().DrawPie(GetDeviceContext().GetPen(), (RectangleF)bounds, startAngle, sweepAngle);
		}
	}

	private void PlayArc(IntPtr recordPtr, bool arcTo)
	{
		ArcPointsRecord record = (ArcPointsRecord)ReadRecord(recordPtr, typeof(ArcPointsRecord));
		RectangleF bounds = TransformRect(RectConverter.ToRectangleF(record.Box));
		float centerX = (float)(bounds.Left + bounds.Right) / 2f;
		float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
		PointF start = TransformPoint(PointConverter.ToPointF(record.Start));
		PointF end = TransformPoint(PointConverter.ToPointF(record.End));
		float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;

		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}

		PointF lineStart = PointF.Empty;
		PointF lineEnd = PointF.Empty;

		if (arcTo)
		{
			lineStart = TransformPoint(GetDeviceContext().GetCurrentPosition());
			// For ArcTo, the lead-in line ends where the start radial meets the ellipse. That
			// point is found in record coordinates and then transformed.
			lineEnd = GetEllipsePoint(RectConverter.ToRectangle(record.Box), PointConverter.ToPoint(record.Start));
			lineEnd = TransformPoint(lineEnd);
		}

		if (!GetDeviceContext().IsPathRecording())
		{
			if (GetDeviceContext().GetPen() != null)
			{
				if (arcTo)
				{
					PointF[] points = new PointF[] { lineStart, lineEnd };
					GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
				}

				GetGraphics().DrawArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
			}
		}
		else
		{
			if (arcTo)
			{
				GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
			}

			GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
		}

		Point startPoint = PointConverter.ToPoint(record.Start);
		Point endPoint = PointConverter.ToPoint(record.End);

		// The native call gets the untransformed record coordinates. ArcTo also updates the
		// handle's current position, so only one of the two native calls runs.
		if (arcTo)
		{
			GdiNative.ArcTo(GetDeviceContext().GetHdc(), record.Box.Left, record.Box.Top, record.Box.Right, record.Box.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
			return;
		}

		GdiNative.Arc(GetDeviceContext().GetHdc(), record.Box.Left, record.Box.Top, record.Box.Right, record.Box.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
	}

	private void PlayCloseFigure(IntPtr recordPtr)
	{
		// A close-figure record outside path recording is ignored on both sides.
		if (GetDeviceContext().IsPathRecording())
		{
			GetDeviceContext().GetPath().CloseFigure();
			GdiNative.CloseFigure(GetDeviceContext().GetHdc());
		}
	}

	private void PlayFillPath(IntPtr recordPtr)
	{
		// The record is read but its contents are not used here.
		ReadRecord(recordPtr, typeof(PathRecord));

		// The managed path is drawn only once recording has ended. All figures are closed first
		// because filling treats every figure as closed.
		if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathRecording())
		{
			GetDeviceContext().GetPath().CloseAllFigures();

			if (GetDeviceContext().GetBrush() != null)
			{
				GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
				GetGraphics().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
			}
		}

		GdiNative.FillPath(GetDeviceContext().GetHdc());
		// The path is cleared whether or not anything was drawn, so a later path record starts
		// from nothing.
		GetDeviceContext().SetPath((GraphicsPath)null);
	}

	private void PlayStrokeAndFillPath(IntPtr recordPtr)
	{
		ReadRecord(recordPtr, typeof(PathRecord));

		if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathRecording())
		{
			GetDeviceContext().GetPath().CloseAllFigures();
			GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();

			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
			}

			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
			}
		}

		GdiNative.StrokeAndFillPath(GetDeviceContext().GetHdc());
		GetDeviceContext().SetPath((GraphicsPath)null);
	}

	private void PlayStrokePath(IntPtr recordPtr)
	{
		PathRecord record = (PathRecord)ReadRecord(recordPtr, typeof(PathRecord));

		// Stroking also needs a pen, and it is skipped when the record's bounds have a negative
		// bottom edge. Figures are not closed here, so open figures stay open.
		if (GetDeviceContext().GetPath() != null
			&& !GetDeviceContext().IsPathRecording()
			&& GetDeviceContext().GetPen() != null
			&& record.Bounds.Bottom >= 0)
		{
			GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
			GetGraphics().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
		}

		GdiNative.StrokePath(GetDeviceContext().GetHdc());
		// As with the fill records, the native path is consumed and the managed path dropped
		// afterwards.
		GetDeviceContext().SetPath((GraphicsPath)null);
	}
}
