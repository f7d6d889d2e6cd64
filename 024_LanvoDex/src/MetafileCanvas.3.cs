/*
 * Replays metafile drawing records onto a managed renderer while mirroring state into a native GDI
 * device context. Each handler reads its record structure from the record pointer with
 * ReadStructure and converts logical coordinates with the ToDevice helpers. If the GDI context
 * reports an open path bracket, the handler appends the shape to the context's current path;
 * otherwise it fills with the context brush and strokes with the context pen when those are
 * non-null. Several handlers also repeat the record through GdiApi on the same HDC so that native
 * state such as the current position, transform and path stays consistent with what later records
 * expect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileCanvas : DataSizes
{
	/// <summary>
	/// Builds a region from the rectangle list stored after the fixed-size header and hands it to
	/// the renderer as the new clip. The record's Mode is used twice: per rectangle to combine it
	/// into the local region, and again to choose how that region merges with the existing clip.
	/// </summary>
	private void PlayExtSelectClipRegion(byte[] recordData, IntPtr record)
	{
		if (recordData == null)
		{
			throw new ArgumentNullException(nameof(recordData));
		}
		Type recordType = typeof(ClipRegionRecord);
		ClipRegionRecord clipRecord = (ClipRegionRecord)ReadStructure(record, recordType);
		int headerSize = Marshal.SizeOf(recordType);
		// A record with no region data leaves the current clip unchanged.
		if (clipRecord.RegionDataSize <= 0)
		{
			return;
		}
		int rectCount = clipRecord.RegionData.Header.Count;
		int offset = headerSize;
		// The byte count is capped by what the buffer actually holds past the header. For example,
		// a count of 3 asks for 3 * 4 * 4 = 48 bytes, but if only 32 bytes follow the header, only
		// those 32 are walked.
		int dataLength = Math.Min(rectCount * DataSizes.Int32Size * 4, recordData.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(RectConverter));
		Region region = new Region(Rectangle.Empty);
		// ReadRectangle advances offset by ref, while position only counts bytes against
		// dataLength in steps of the RectConverter size.
		for (int position = 0; position < dataLength; position += rectSize)
		{
			RectangleF rect = RectConverter.ToRectangleF(ReadRectangle(recordData, ref offset));
			switch ((COMBINE_RGN)clipRecord.Mode)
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
			case COMBINE_RGN.RGN_COPY:
				region = new Region(Rectangle.Empty);
				break;
			}
		}
		COMBINE_RGN mode = (COMBINE_RGN)clipRecord.Mode;
		// RGN_COPY becomes CombineMode.Replace; every other mode is cast by its numeric value.
		CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
		GetRenderer().SetClip(region, combineMode);
		// The renderer receives the region before this local copy is disposed, so disposal must
		// stay after SetClip.
		region.Dispose();
	}

	/// <summary>
	/// The background mode goes only to the native HDC; no managed state records it.
	/// </summary>
	private void PlaySetBkMode(IntPtr record)
	{
		Type recordType = typeof(IntegerRecord);
		IntegerRecord modeRecord = (IntegerRecord)ReadStructure(record, recordType);
		GdiApi.SetBkMode(GetGdiContext().GetHdc(), modeRecord.Value);
	}

	private void PlaySetTextAlign(IntPtr record)
	{
		Type recordType = typeof(IntegerRecord);
		IntegerRecord alignRecord = (IntegerRecord)ReadStructure(record, recordType);
		TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)alignRecord.Value;
		GetGdiContext().SetTextAlign(align);
	}

	/// <summary>
	/// FromWin32 reads the record's integer as a COLORREF, with red in the low byte, and returns an
	/// opaque Color.
	/// </summary>
	private void PlaySetBkColor(IntPtr record)
	{
		Type recordType = typeof(ColorRecord2);
		ColorRecord2 colorRecord = (ColorRecord2)ReadStructure(record, recordType);
		Color color = ColorTranslator.FromWin32(colorRecord.Color);
		GetGdiContext().SetBackgroundColor(color);
	}

	private void PlaySetTextColor(IntPtr record)
	{
		Type recordType = typeof(ColorRecord2);
		ColorRecord2 colorRecord = (ColorRecord2)ReadStructure(record, recordType);
		Color color = ColorTranslator.FromWin32(colorRecord.Color);
		GetGdiContext().SetTextColor(color);
	}

	private void PlaySetWorldTransform(IntPtr record)
	{
		Type recordType = typeof(WorldTransformRecord2);
		WorldTransformRecord2 transformRecord = (WorldTransformRecord2)ReadStructure(record, recordType);
		// BeginTransformChange runs before the native transform is replaced. CheckResult is then
		// given the Boolean result of SetWorldTransform.
		BeginTransformChange();
		bool result = GdiApi.SetWorldTransform(GetGdiContext().GetHdc(), ref transformRecord.Transform);
		DataSizes.CheckResult(result);
	}

	/// <summary>
	/// Converts a logical pen record into a managed Pen and stores it in the object table at the
	/// record's index, replacing any object already at that slot.
	/// </summary>
	private void PlayCreatePen(IntPtr record)
	{
		Type recordType = typeof(PenRecord2);
		PenRecord2 penRecord = (PenRecord2)ReadStructure(record, recordType);
		int colorRef = penRecord.Pen.Color;
		Color color = ColorTranslator.FromWin32(colorRef);
		Pen pen = new Pen(color);
		Point width = DevicePoint.ToPoint(penRecord.Pen.Width);
		// A zero width becomes a 1-pixel pen; any other width uses only the X component, scaled to
		// device units.
		if (!width.IsEmpty)
		{
			pen.Width = ToDeviceWidth(width.X);
		}
		else
		{
			pen.Width = 1f;
		}
		PS_PEN_STYLE style = (PS_PEN_STYLE)(int)penRecord.Pen.Style;
		if (style == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}
		else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
		{
			// The GDI PS_ values for solid, dash, dot, dash-dot and dash-dot-dot line up
			// numerically with DashStyle, so the style is cast directly. PS_INSIDEFRAME keeps the
			// pen's default solid style.
			DashStyle dashStyle = (DashStyle)(int)penRecord.Pen.Style;
			pen.DashStyle = dashStyle;
		}
		int objectIndex = penRecord.ObjectIndex;
		GetGdiContext().GetObjectTable().SetObject(pen, objectIndex);
	}

	/// <summary>
	/// Draws a straight segment from the current position to the arc's start, then the arc itself,
	/// the same two parts GDI's AngleArc produces.
	/// </summary>
	private void PlayAngleArc(IntPtr record)
	{
		Type recordType = typeof(AngleArcRecord);
		AngleArcRecord arcRecord = (AngleArcRecord)ReadStructure(record, recordType);
		int radius = arcRecord.Radius;
		RectangleF bounds = RectangleF.Empty;
		// A circle at center (100,100) with radius 50 gives bounds (50,50,100,100).
		bounds.X = arcRecord.Center.X - radius;
		bounds.Y = arcRecord.Center.Y - radius;
		bounds.Width = 2 * radius;
		bounds.Height = 2 * radius;
		PointF startPoint = GetGdiContext().GetCurrentPosition();
		// A zero-sweep AngleArc on the HDC moves the native current position to the arc's start
		// point, which is then read back as the segment's end.
		bool result = GdiApi.AngleArc(GetGdiContext().GetHdc(), arcRecord.Center.X, arcRecord.Center.Y, arcRecord.Radius, arcRecord.StartAngle, 0f);
		DataSizes.CheckResult(result);
		PointF endPoint = GetGdiContext().GetCurrentPosition();
		// Angles are negated because GDI measures them counterclockwise, while the managed
		// renderer measures them clockwise with y pointing down.
		float startAngle = -arcRecord.StartAngle;
		float sweepAngle = -arcRecord.SweepAngle;
		bounds = ToDeviceRectangle(bounds);
		startPoint = ToDevicePoint(startPoint);
		endPoint = ToDevicePoint(endPoint);
		if (!GetGdiContext().IsInPath())
		{
			if (GetGdiContext().GetPen() != null)
			{
				PointF[] points = new PointF[2] { startPoint, endPoint };
				GetRenderer().DrawLines(GetGdiContext().GetPen(), points);
				GetRenderer().DrawArc(GetGdiContext().GetPen(), bounds, startAngle, sweepAngle);
			}
		}
		else
		{
			GetGdiContext().GetPath().AddLine(startPoint, endPoint);
			GetGdiContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
		}
		// The second call, with the real sweep, leaves the HDC current position at the arc's end
		// for any later position-relative records.
		GdiApi.AngleArc(GetGdiContext().GetHdc(), arcRecord.Center.X, arcRecord.Center.Y, radius, arcRecord.StartAngle, arcRecord.SweepAngle);
	}

	private void PlayEllipse(IntPtr record)
	{
		Type recordType = typeof(BoundsRecord);
		BoundsRecord boundsRecord = (BoundsRecord)ReadStructure(record, recordType);
		RectangleF bounds = ToDeviceRectangle(RectConverter.ToRectangleF(boundsRecord.Box));
		if (GetGdiContext().IsInPath())
		{
			GetGdiContext().GetPath().AddEllipse(bounds);
			return;
		}
		// The fill is drawn before the outline so that the pen is painted over the brush.
		if (GetGdiContext().GetBrush() != null)
		{
			GetRenderer().FillEllipse(GetGdiContext().GetBrush(), bounds);
		}
		if (GetGdiContext().GetPen() != null)
		{
			GetRenderer().DrawEllipse(GetGdiContext().GetPen(), bounds);
		}
	}

	private void PlayRectangle(IntPtr record)
	{
		Type recordType = typeof(BoundsRecord);
		BoundsRecord boundsRecord = (BoundsRecord)ReadStructure(record, recordType);
		RectangleF bounds = ToDeviceRectangle(RectConverter.ToRectangleF(boundsRecord.Box));
		RectangleF[] rectangles = new RectangleF[1] { bounds };
		if (GetGdiContext().IsInPath())
		{
			GetGdiContext().GetPath().AddRectangle(bounds);
			return;
		}
		if (GetGdiContext().GetBrush() != null)
		{
			GetRenderer().FillRectangles(GetGdiContext().GetBrush(), rectangles);
		}
		if (GetGdiContext().GetPen() != null)
		{
			GetRenderer().DrawRectangles(GetGdiContext().GetPen(), rectangles);
		}
	}

	/// <summary>
	/// Assembles the rounded rectangle as a closed sequence of four edges and four quarter arcs,
	/// travelling clockwise from the lower end of the left edge. Corner holds the full
	/// corner-ellipse size, so the radii are half of it.
	/// </summary>
	private void PlayRoundRect(IntPtr record)
	{
		Type recordType = typeof(RoundRectRecord);
		RoundRectRecord roundRecord = (RoundRectRecord)ReadStructure(record, recordType);
		float radiusX = (float)roundRecord.Corner.Width / 2f;
		float radiusY = (float)roundRecord.Corner.Height / 2f;
		RectangleF bounds = RectConverter.ToRectangleF(roundRecord.Box);
		GraphicsPath path = new GraphicsPath();
		radiusX = ToDeviceWidth(radiusX);
		radiusY = ToDeviceHeight(radiusY);
		bounds = ToDeviceRectangle(bounds);
		// For bounds (0,0,100,60) and a 20x10 corner, the radii are 10 and 5. The first edge then
		// runs from (0,55) up to (0,5).
		path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
		float startAngle = 180f;
		float sweepAngle = 90f;
		RectangleF corner = RectangleF.Empty;
		corner.Location = bounds.Location;
		corner.Width = ToDeviceWidth(roundRecord.Corner.Width);
		corner.Height = ToDeviceHeight(roundRecord.Corner.Height);
		path.AddArc(corner, startAngle, sweepAngle);
		path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
		startAngle = -90f;
		sweepAngle = 90f;
		// The same corner rectangle is moved to each corner in turn, with the start angle
		// advancing by 90 degrees each time: 180, -90, 0, 90.
		corner.X = bounds.Right - corner.Width;
		corner.Y = bounds.Y;
		path.AddArc(corner, startAngle, sweepAngle);
		path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
		startAngle = 0f;
		sweepAngle = 90f;
		corner.X = bounds.Right - corner.Width;
		corner.Y = bounds.Bottom - corner.Height;
		path.AddArc(corner, startAngle, sweepAngle);
		path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
		startAngle = 90f;
		sweepAngle = 90f;
		corner.X = bounds.X;
		corner.Y = bounds.Bottom - corner.Height;
		path.AddArc(corner, startAngle, sweepAngle);
		if (!GetGdiContext().IsInPath())
		{
			if (GetGdiContext().GetBrush() != null)
			{
				GetRenderer().FillPath(GetGdiContext().GetBrush(), path);
			}
			if (GetGdiContext().GetPen() != null)
			{
				GetRenderer().DrawPath(GetGdiContext().GetPen(), path);
			}
		}
		else
		{
			// Passing false adds the shape as a new figure instead of joining it to the open
			// figure in the current path.
			GetGdiContext().GetPath().AddPath(path, false);
		}
		path.Dispose();
	}

	private void PlayChord(IntPtr record)
	{
		Type recordType = typeof(ArcRecord);
		ArcRecord arcRecord = (ArcRecord)ReadStructure(record, recordType);
		RectangleF bounds = ToDeviceRectangle(RectConverter.ToRectangleF(arcRecord.Box));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = ToDevicePoint(DevicePoint.ToPointF(arcRecord.Start));
		PointF end = ToDevicePoint(DevicePoint.ToPointF(arcRecord.End));
		// Both angles are measured from the device-space center of the bounds.
		float startAngle = GetPointAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = GetPointAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		// The sweep is forced negative, which makes the arc run counterclockwise as GDI draws it.
		// A start of 30 and an end of 120 give a sweep of 90, which becomes -270. Equal angles
		// become -360, a full ellipse.
		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}
		GraphicsPath path = new GraphicsPath();
		path.AddArc(bounds, startAngle, sweepAngle);
		// Closing the figure adds the straight chord between the arc's two ends.
		path.CloseFigure();
		if (!GetGdiContext().IsInPath())
		{
			if (GetGdiContext().GetBrush() != null)
			{
				GetRenderer().FillPath(GetGdiContext().GetBrush(), path);
			}
			if (GetGdiContext().GetPen() != null)
			{
				GetRenderer().DrawPath(GetGdiContext().GetPen(), path);
			}
		}
		else
		{
			GetGdiContext().GetPath().AddPath(path, false);
		}
		path.Dispose();
	}

	private void PlayPie(IntPtr record)
	{
		Type recordType = typeof(ArcRecord);
		ArcRecord arcRecord = (ArcRecord)ReadStructure(record, recordType);
		// The bounds are truncated to whole pixels, so the center and the pie use the truncated
		// box.
		Rectangle bounds = Rectangle.Truncate(ToDeviceRectangle(RectConverter.ToRectangleF(arcRecord.Box)));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = ToDevicePoint(DevicePoint.ToPointF(arcRecord.Start));
		PointF end = ToDevicePoint(DevicePoint.ToPointF(arcRecord.End));
		float startAngle = GetPointAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = GetPointAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}
		if (GetGdiContext().IsInPath())
		{
			GetGdiContext().GetPath().AddPie(bounds, startAngle, sweepAngle);
			return;
		}
		if (GetGdiContext().GetBrush() != null)
		{
			GetRenderer().FillPie(GetGdiContext().GetBrush(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
		}
		if (GetGdiContext().GetPen() != null)
		{
			GetRenderer().DrawPie(GetGdiContext().GetPen(), (RectangleF)bounds, startAngle, sweepAngle);
		}
	}

	/// <summary>
	/// Handles both Arc and ArcTo; when arcTo is true, a connecting line is added from the current
	/// position to the arc's start.
	/// </summary>
	private void PlayArc(IntPtr record, bool arcTo)
	{
		Type recordType = typeof(ArcRecord);
		ArcRecord arcRecord = (ArcRecord)ReadStructure(record, recordType);
		RectangleF bounds = ToDeviceRectangle(RectConverter.ToRectangleF(arcRecord.Box));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = ToDevicePoint(DevicePoint.ToPointF(arcRecord.Start));
		PointF end = ToDevicePoint(DevicePoint.ToPointF(arcRecord.End));
		float startAngle = GetPointAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = GetPointAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}
		PointF lineStart = PointF.Empty;
		PointF lineEnd = PointF.Empty;
		if (arcTo)
		{
			lineStart = ToDevicePoint(GetGdiContext().GetCurrentPosition());
			// The start of the connecting line is worked out from the logical box and the logical
			// start point, then converted to device space.
			lineEnd = GetEllipsePoint(RectConverter.ToRectangle(arcRecord.Box), DevicePoint.ToPoint(arcRecord.Start));
			lineEnd = ToDevicePoint(lineEnd);
		}
		if (!GetGdiContext().IsInPath())
		{
			if (GetGdiContext().GetPen() != null)
			{
				if (arcTo)
				{
					PointF[] points = new PointF[2] { lineStart, lineEnd };
					GetRenderer().DrawLines(GetGdiContext().GetPen(), points);
				}
				GetRenderer().DrawArc(GetGdiContext().GetPen(), bounds, startAngle, sweepAngle);
			}
		}
		else
		{
			if (arcTo)
			{
				GetGdiContext().GetPath().AddLine(lineStart, lineEnd);
			}
			GetGdiContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
		}
		Point startPoint = DevicePoint.ToPoint(arcRecord.Start);
		Point endPoint = DevicePoint.ToPoint(arcRecord.End);
		// The native call is replayed with logical coordinates; for ArcTo this also updates the
		// HDC current position.
		if (arcTo)
		{
			GdiApi.ArcTo(GetGdiContext().GetHdc(), arcRecord.Box.Left, arcRecord.Box.Top, arcRecord.Box.Right, arcRecord.Box.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
		}
		else
		{
			GdiApi.Arc(GetGdiContext().GetHdc(), arcRecord.Box.Left, arcRecord.Box.Top, arcRecord.Box.Right, arcRecord.Box.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
		}
	}

	private void PlayCloseFigure(IntPtr record)
	{
		// Outside a path bracket the record is ignored, so neither the managed path nor the HDC is
		// touched.
		if (GetGdiContext().IsInPath())
		{
			GetGdiContext().GetPath().CloseFigure();
			GdiApi.CloseFigure(GetGdiContext().GetHdc());
		}
	}

	private void PlayFillPath(IntPtr record)
	{
		Type recordType = typeof(PathRecord);
		// The record is read but its contents are not used.
		_ = (PathRecord)ReadStructure(record, recordType);
		// The path is filled only once the bracket has ended. Open figures are closed first,
		// because a fill treats them as closed.
		if (GetGdiContext().GetPath() != null && !GetGdiContext().IsInPath())
		{
			GetGdiContext().GetPath().CloseAllFigures();
			if (GetGdiContext().GetBrush() != null)
			{
				GetGdiContext().GetPath().FillMode = GetGdiContext().GetFillMode();
				GetRenderer().FillPath(GetGdiContext().GetBrush(), GetGdiContext().GetPath());
			}
		}
		// The native fill runs unconditionally; afterwards the managed path is cleared so that the
		// next bracket starts empty.
		GdiApi.FillPath(GetGdiContext().GetHdc());
		GetGdiContext().SetPath(null);
	}

	private void PlayStrokeAndFillPath(IntPtr record)
	{
		Type recordType = typeof(PathRecord);
		_ = (PathRecord)ReadStructure(record, recordType);
		if (GetGdiContext().GetPath() != null && !GetGdiContext().IsInPath())
		{
			// Open figures are closed before the path is filled and then stroked, and the fill is
			// painted before the pen.
			GetGdiContext().GetPath().CloseAllFigures();
			GetGdiContext().GetPath().FillMode = GetGdiContext().GetFillMode();
			if (GetGdiContext().GetBrush() != null)
			{
				GetRenderer().FillPath(GetGdiContext().GetBrush(), GetGdiContext().GetPath());
			}
			if (GetGdiContext().GetPen() != null)
			{
				GetRenderer().DrawPath(GetGdiContext().GetPen(), GetGdiContext().GetPath());
			}
		}
		GdiApi.StrokeAndFillPath(GetGdiContext().GetHdc());
		GetGdiContext().SetPath(null);
	}

	private void PlayStrokePath(IntPtr record)
	{
		Type recordType = typeof(PathRecord);
		PathRecord pathRecord = (PathRecord)ReadStructure(record, recordType);
		// Unlike the fill handlers, figures are not closed here, so open figures stay open when
		// stroked. Drawing is also skipped when the record's bounds have a negative bottom.
		if (GetGdiContext().GetPath() != null && !GetGdiContext().IsInPath() && GetGdiContext().GetPen() != null && pathRecord.Bounds.Bottom >= 0)
		{
			GetGdiContext().GetPath().FillMode = GetGdiContext().GetFillMode();
			GetRenderer().DrawPath(GetGdiContext().GetPen(), GetGdiContext().GetPath());
		}
		// The native path is stroked and the managed path is cleared, even when nothing was drawn.
		GdiApi.StrokePath(GetGdiContext().GetHdc());
		GetGdiContext().SetPath(null);
	}
}
