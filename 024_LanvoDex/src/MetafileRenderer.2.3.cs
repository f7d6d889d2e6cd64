/*
 * Replays individual metafile records onto a GDI device context while keeping a matching managed
 * drawing state in CanvasState. Each handler reads its record from a native handle or byte array.
 * Mapping-mode, extent, path and clip changes go to the device context through GdiNative. Pens,
 * brushes, fill mode, current position and the open path are kept in CanvasState. Pens and brushes
 * are stored in the object table under the record's index, so later select and delete records can
 * find them by that index. Drawing handlers add geometry to the open path while a path bracket is
 * active, and otherwise render through Output.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class MetafileRenderer : MetafileRecordBase
{
	/// <summary>
	/// Builds a Pen by masking the record's Style word into separate fields: pen type (0xF0000),
	/// join (0xF000), end cap (0xF00) and dash (0xF). For example, a style of 0x12345 splits into
	/// type 0x10000, join 0x2000, cap 0x300 and dash 0x5.
	/// </summary>
	private void CreatePenIndirect(nint recordHandle)
	{
		Pen pen = null;
		float miterLimit = 0f;
		bool hasMiterLimit = false;
		PS_PEN_STYLE penStyle = PS_PEN_STYLE.PS_SOLID;
		PS_PEN_CAP_STYLE capStyle = PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE;
		PS_PEN_JOIN_STYLE joinStyle = PS_PEN_JOIN_STYLE.PS_JOIN_ROUND;
		PenRecord2 penRecord = (PenRecord2)ReadStructure(recordHandle, typeof(PenRecord2));
		// Only geometric pens have their width passed through TransformWidth; any other pen type
		// keeps the raw record width.
		PS_PEN_TYPE penType = (PS_PEN_TYPE)(penRecord.Style & 0xF0000);
		float width = penRecord.Width;
		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = TransformWidth(width);
		}
		Color color = ColorTranslator.FromWin32(penRecord.ColorRef);
		pen = new Pen(color, width);
		// The miter limit is read from the device context, not from the record. If that query
		// fails, the pen keeps its default miter limit.
		hasMiterLimit = GdiNative.GetMiterLimit(CanvasState().GetHdc(), out miterLimit);
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		penStyle = (PS_PEN_STYLE)(penRecord.Style & 0xF);
		// Dash values below PS_NULL are cast straight to DashStyle by their numeric value. Values
		// above PS_NULL leave the pen solid.
		if (penStyle < PS_PEN_STYLE.PS_NULL)
		{
			pen.DashStyle = (DashStyle)penStyle;
		}
		else if (penStyle == PS_PEN_STYLE.PS_NULL)
		{
			// A null pen still becomes a Pen object, made transparent, so its table slot is filled
			// and it can be selected like any other pen.
			pen.Color = Color.Transparent;
		}
		// A join value that matches none of the three branches leaves the pen's default LineJoin.
		joinStyle = (PS_PEN_JOIN_STYLE)(penRecord.Style & 0xF000);
		if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
		{
			pen.LineJoin = LineJoin.Round;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
		{
			pen.LineJoin = LineJoin.Bevel;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
		{
			pen.LineJoin = LineJoin.Miter;
		}
		// Only EndCap is set, so the start cap stays at its default. A cap value outside the three
		// cases leaves EndCap unchanged.
		capStyle = (PS_PEN_CAP_STYLE)(penRecord.Style & 0xF00);
		switch (capStyle)
		{
		case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
			pen.EndCap = LineCap.Square;
			break;
		case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
			pen.EndCap = LineCap.Flat;
			break;
		case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
			pen.EndCap = LineCap.Round;
			break;
		}
		int objectIndex = penRecord.ObjectIndex;
		CanvasState().ObjectTable().AddObject(pen, objectIndex);
	}

	private void SelectObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("AbortPathOfRecord");
		}
		// The first four bytes of the record data hold the object-table index.
		int index = BitConverter.ToInt32(data, 0);
		object selected = CanvasState().ObjectTable().GetObject(index);
		CanvasState().Set(selected);
		// Selecting a font holder also refreshes currentFont, which the other selected object
		// types leave unchanged.
		if (selected is FontHolder)
		{
			currentFont = ((FontHolder)selected).GetFont();
		}
	}

	private void DeleteObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("FillPathOfRecord");
		}
		int index = BitConverter.ToInt32(data, 0);
		// The object is taken out of the table first and then handed to the canvas state, so it
		// stops being current there as well.
		object removed = CanvasState().ObjectTable().RemoveObject(index);
		CanvasState().Release(removed);
	}

	private void CreateBrushIndirect(nint recordHandle)
	{
		Brush brush = null;
		Type recordType = typeof(BrushRecord);
		BrushRecord brushRecord = (BrushRecord)ReadStructure(recordHandle, recordType);
		Color color = ColorTranslator.FromWin32(brushRecord.LogBrush.ColorRef);
		BS_BRUSH_STYLE brushStyle = brushRecord.LogBrush.Style;
		// Styles other than null, solid and hatched leave brush null. The method then returns
		// early, so nothing is stored at that index.
		switch (brushStyle)
		{
		case BS_BRUSH_STYLE.BS_NULL:
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			HatchStyle hatchStyle = (HatchStyle)brushRecord.LogBrush.Hatch;
			// The hatch background is the device context's background color at creation time.
			// Later background changes do not reach this brush.
			int bkColor = GdiNative.GetBkColor(CanvasState().GetHdc());
			Color backColor = ColorTranslator.FromWin32(bkColor);
			brush = new HatchBrush(hatchStyle, color, backColor);
			break;
		}
		}
		if (brush == null)
		{
			return;
		}
		int objectIndex = brushRecord.ObjectIndex;
		CanvasState().ObjectTable().AddObject(brush, objectIndex);
	}

	private void SetPolyFillMode(nint recordHandle)
	{
		Type recordType = typeof(ModeRecord);
		ModeRecord modeRecord = (ModeRecord)ReadStructure(recordHandle, recordType);
		// GDI fill modes start at 1, so subtracting one maps ALTERNATE (1) to FillMode.Alternate
		// (0) and WINDING (2) to FillMode.Winding (1).
		FillMode fillMode = (FillMode)(modeRecord.Mode - 1);
		CanvasState().Set(fillMode);
	}

	/// <summary>
	/// The record data holds a bounds rectangle, the polygon count, the total point count, one
	/// Int32 point count per polygon, and then the points as 16-bit or 32-bit coordinate pairs.
	/// </summary>
	private void DrawPolyPolygon(byte[] data, bool shortPoints)
	{
		if (data == null)
		{
			throw new ArgumentNullException("PolyPolyDrawOfRecord");
		}
		int offset = 0;
		int intSize = MetafileRecordBase.Int32Size;
		SkipBounds(data, ref offset);
		int polygonCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int pointSize = shortPoints ? 2 * sizeof(short) : 2 * intSize;
		// The counts are checked against the bytes that remain, by dividing rather than
		// multiplying so the check cannot overflow. For example, with 100 bytes left, at most 25
		// polygon counts fit. With 2 polygons and 8-byte points, (100 - 8) / 8 gives at most 11
		// points.
		if (polygonCount < 0 || pointCount < 0 || polygonCount > (data.Length - offset) / intSize || pointCount > (data.Length - offset - polygonCount * intSize) / pointSize)
		{
			throw new ArgumentException("PolyPolyDrawOfRecord");
		}
		int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
		Point[] points = ReadPoints(data, pointCount, ref offset, shortPoints);
		int start = 0;
		GraphicsPath path = new GraphicsPath(CanvasState().GetFillMode());
		for (int i = 0; i < polygonCount; i++)
		{
			int count = polygonPointCounts[i];
			// Each polygon takes the next count points from the shared array. The count must not
			// run past the points still unused.
			if (count < 0 || count > points.Length - start)
			{
				throw new ArgumentException("PolyPolyDrawOfRecord");
			}
			PointF[] polygon = new PointF[count];
			int index = 0;
			bool hasDistinctPoints = false;
			for (int j = start; j < start + count; j++)
			{
				PointF point = points[j];
				polygon[index] = point;
				// A polygon is added only if at least two consecutive points differ. Empty,
				// single-point and all-identical polygons are dropped.
				if (index > 0 && polygon[index - 1] != point)
				{
					hasDistinctPoints = true;
				}
				index++;
			}
			start += index;
			if (hasDistinctPoints)
			{
				path.AddPolygon(polygon);
				path.CloseFigure();
			}
		}
		// Inside a path bracket the geometry is appended without connecting it to the previous
		// figure, and nothing is rendered yet.
		if (CanvasState().IsInPath())
		{
			CanvasState().GetPath().AddPath(path, connect: false);
		}
		else
		{
			// Winding fills render the path directly. Alternate fills render a Region built from
			// the path.
			if (CanvasState().GetBrush() != null && CanvasState().GetFillMode() == FillMode.Winding)
			{
				Output().Render(CanvasState().GetBrush(), path);
			}
			else if (CanvasState().GetBrush() != null && CanvasState().GetFillMode() == FillMode.Alternate)
			{
				Output().Render(CanvasState().GetBrush(), new Region(path));
			}
			if (CanvasState().GetPen() != null)
			{
				Output().Render(new Pen(CanvasState().GetBrush()), path);
			}
		}
		// The temporary path is disposed in every branch, including after it has been copied into
		// the open path.
		path.Dispose();
	}

	private void SetMapMode(nint recordHandle)
	{
		Type recordType = typeof(ModeRecord);
		ModeRecord modeRecord = (ModeRecord)ReadStructure(recordHandle, recordType);
		GdiNative.SetMapMode(CanvasState().GetHdc(), modeRecord.Mode);
	}

	private void SetWindowOrigin(nint recordHandle)
	{
		Type recordType = typeof(ExtentRecord);
		ExtentRecord extentRecord = (ExtentRecord)ReadStructure(recordHandle, recordType);
		SizeValue extent = extentRecord.Extent;
		PointConverter previousOrigin = default(PointConverter);
		// The previous origin written back by the call is not used.
		GdiNative.SetWindowOrgEx(CanvasState().GetHdc(), extent.Cx, extent.Cy, ref previousOrigin);
	}

	private void SetWindowExtent(nint recordHandle)
	{
		Type recordType = typeof(ExtentRecord);
		ExtentRecord extentRecord = (ExtentRecord)ReadStructure(recordHandle, recordType);
		SizeValue extent = extentRecord.Extent;
		SizeValue previousExtent = default(SizeValue);
		GdiNative.SetWindowExtEx(CanvasState().GetHdc(), extent.Cx, extent.Cy, ref previousExtent);
	}

	private void SetViewportOrigin(nint recordHandle)
	{
		Type recordType = typeof(OriginRecord);
		OriginRecord originRecord = (OriginRecord)ReadStructure(recordHandle, recordType);
		PointConverter origin = originRecord.Origin;
		PointConverter previousOrigin = default(PointConverter);
		GdiNative.SetViewportOrgEx(CanvasState().GetHdc(), origin.X, origin.Y, ref previousOrigin);
	}

	private void SetViewportExtent(nint recordHandle)
	{
		Type recordType = typeof(ExtentRecord);
		ExtentRecord extentRecord = (ExtentRecord)ReadStructure(recordHandle, recordType);
		SizeValue extent = extentRecord.Extent;
		SizeValue previousExtent = default(SizeValue);
		GdiNative.SetViewportExtEx(CanvasState().GetHdc(), extent.Cx, extent.Cy, ref previousExtent);
	}

	/// <summary>
	/// Returns true when both dimensions are at most 1, zero and negative values included. For
	/// example, (1, 0) gives true and (2, 1) gives false.
	/// </summary>
	private bool IsUnitSize(SizeValue size)
	{
		if (size.Cx > 1)
		{
			return false;
		}
		return size.Cy <= 1;
	}

	private void ScaleViewportExtent(nint recordHandle)
	{
		Type recordType = typeof(ScaleRecord);
		ScaleRecord scaleRecord = (ScaleRecord)ReadStructure(recordHandle, recordType);
		SizeValue previousExtent = default(SizeValue);
		// Scales each axis of the viewport extent by its numerator over its denominator. The
		// success flag is passed to CheckResult.
		bool succeeded = GdiNative.ScaleViewportExtEx(CanvasState().GetHdc(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref previousExtent);
		MetafileRecordBase.CheckResult(succeeded);
	}

	private void ScaleWindowExtent(nint recordHandle)
	{
		Type recordType = typeof(ScaleRecord);
		ScaleRecord scaleRecord = (ScaleRecord)ReadStructure(recordHandle, recordType);
		SizeValue previousExtent = default(SizeValue);
		bool succeeded = GdiNative.ScaleWindowExtEx(CanvasState().GetHdc(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref previousExtent);
		MetafileRecordBase.CheckResult(succeeded);
	}

	private void BeginPath(nint recordHandle)
	{
		// The GDI path is opened first. Then a fresh managed path is created with the current fill
		// mode, and the in-path flag is raised, which EndPath and AbortPath lower again.
		bool succeeded = GdiNative.BeginPath(CanvasState().GetHdc());
		MetafileRecordBase.CheckResult(succeeded);
		FillMode fillMode = CanvasState().GetFillMode();
		CanvasState().Set(new GraphicsPath(fillMode));
		CanvasState().Set(true);
	}

	private void MoveToPoint(nint recordHandle)
	{
		Type recordType = typeof(PointRecord);
		PointRecord pointRecord = (PointRecord)ReadStructure(recordHandle, recordType);
		PointConverter point = pointRecord.Point;
		// Only the stored current position changes here; no call is made to the device context.
		CanvasState().Set(PointConverter.ToPointF(point));
	}

	private void LineToPoint(nint recordHandle)
	{
		Type recordType = typeof(PointRecord);
		PointRecord pointRecord = (PointRecord)ReadStructure(recordHandle, recordType);
		PointConverter target = pointRecord.Point;
		PointF start = CanvasState().GetCurrentPosition();
		PointF end = new PointF(target.X, target.Y);
		// Both endpoints are transformed and then shifted by half the pen width on each axis. A
		// width of 4, for example, adds 2 to X and to Y.
		start = TransformPoint(start);
		start.X += CanvasState().GetPen().Width / 2f;
		start.Y += CanvasState().GetPen().Width / 2f;
		end = TransformPoint(end);
		end.X += CanvasState().GetPen().Width / 2f;
		end.Y += CanvasState().GetPen().Width / 2f;
		// The device context receives the untransformed record coordinates. The managed copy uses
		// the transformed endpoints.
		bool succeeded = GdiNative.LineTo(CanvasState().GetHdc(), target.X, target.Y);
		MetafileRecordBase.CheckResult(succeeded);
		if (CanvasState().IsInPath())
		{
			CanvasState().GetPath().AddLine(start, end);
			return;
		}
		if (CanvasState().GetPen() != null)
		{
			PointF[] linePoints = new PointF[2] { start, end };
			Output().Render(CanvasState().GetPen(), linePoints);
		}
	}

	private void EndPath(nint recordHandle)
	{
		bool succeeded = GdiNative.EndPath(CanvasState().GetHdc());
		MetafileRecordBase.CheckResult(succeeded);
		// Only the in-path flag is cleared. The managed path stays in the canvas state for later
		// clip records to use.
		CanvasState().Set(false);
	}

	private void AbortPath(nint recordHandle)
	{
		bool succeeded = GdiNative.AbortPath(CanvasState().GetHdc());
		MetafileRecordBase.CheckResult(succeeded);
		GraphicsPath graphicsPath = CanvasState().GetPath();
		if (graphicsPath != null)
		{
			// Aborting discards the managed path as well as lowering the flag.
			CanvasState().Set((GraphicsPath)null);
		}
		CanvasState().Set(false);
	}

	private void SelectClipRegion(nint recordHandle)
	{
		Type recordType = typeof(ModeRecord);
		ModeRecord modeRecord = (ModeRecord)ReadStructure(recordHandle, recordType);
		// The record mode goes to SelectClipPath unchanged. If no managed path exists, only the
		// device context's clip is affected.
		bool succeeded = GdiNative.SelectClipPath(CanvasState().GetHdc(), modeRecord.Mode);
		MetafileRecordBase.CheckResult(succeeded);
		GraphicsPath path = CanvasState().GetPath();
		if (path == null)
		{
			return;
		}
		COMBINE_RGN combineRegion = (COMBINE_RGN)modeRecord.Mode;
		CombineMode combineMode;
		// RGN_COPY maps to CombineMode.Replace. Every other mode is cast to CombineMode by its
		// numeric value.
		if (combineRegion == COMBINE_RGN.RGN_COPY)
		{
			combineMode = CombineMode.Replace;
		}
		else
		{
			combineMode = (CombineMode)(int)combineRegion;
		}
		Output().Render(path, combineMode);
	}

	private void DrawPolygon(nint recordHandle)
	{
		PolygonRecord polygonRecord = (PolygonRecord)ReadStructure(recordHandle, typeof(PolygonRecord));
		// The points are transformed once and used both for the path-append branch and for direct
		// rendering.
		PointF[] points = TransformPoints(polygonRecord.Points);
		try
		{
			if (CanvasState().IsInPath())
			{
				CanvasState().GetPath().AddPolygon(points);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(CanvasState().GetFillMode());
			graphicsPath.AddPolygon(points);
			if (CanvasState().GetBrush() != null)
			{
				Output().Render(CanvasState().GetBrush(), graphicsPath);
				// Text bounds are recorded only for polygons that are actually filled.
				UpdateBounds(points);
			}
			if (CanvasState().GetPen() != null)
			{
				Color color = CanvasState().GetPen().Color;
				// Fully transparent pens, including the null pens made by CreatePenIndirect, skip
				// the outline pass.
				if (color.A != 0)
				{
					Output().Render(CanvasState().GetPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Records only the vertical extent, and only for two or more points. For example, Y values 5,
	/// 2 and 9 give top 2 and a height of 9 - 2 + 1 = 8.
	/// </summary>
	private void UpdateBounds(PointF[] points)
	{
		if (points == null)
		{
			return;
		}
		if (points.Length >= 2)
		{
			float top = points[0].Y;
			float bottom = points[0].Y;
			for (int i = 1; i < points.Length; i++)
			{
				if (points[i].Y < top)
				{
					top = points[i].Y;
					continue;
				}
				if (points[i].Y > bottom)
				{
					bottom = points[i].Y;
				}
			}
			FloatRect bounds = new FloatRect(top, bottom - top + 1f);
			FontTable().AddBounds(bounds);
		}
	}

	private void SetColorManagementMode(nint recordHandle)
	{
		Type recordType = typeof(ModeRecord);
		ModeRecord modeRecord = (ModeRecord)ReadStructure(recordHandle, recordType);
		// The color management mode is forwarded to the device context only; no managed state
		// changes.
		GdiNative.SetICMMode(CanvasState().GetHdc(), modeRecord.Mode);
	}
}
