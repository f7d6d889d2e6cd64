/*
 * Replays enhanced-metafile records two ways: state records go to native GDI calls on the
 * surface's device context, and drawing records are redrawn with System.Drawing onto the canvas.
 * Pen and brush records build managed objects and store them in the surface's object table under
 * the record's handle index. Select and delete records later look those objects up by that same
 * index. BeginPath creates a managed path and sets an active flag. While the flag is set, line and
 * polygon records are added to that path instead of being drawn, and EndPath or AbortPath clears
 * the flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
{
	private void ReplayCreatePen(nint record)
	{
		LogPenData elementPDF = default(LogPenData);
		elementPDF = (LogPenData)ReadStructureFields(record, elementPDF);
		// Only the pen-type bits (mask 0xF0000) are kept; cosmetic pens keep their raw width, and
		// only geometric pens are scaled.
		PS_PEN_TYPE pS_PEN_TYPE = (PS_PEN_TYPE)(elementPDF.penStyle & 983040);
		float width = elementPDF.widhtPen;
		if (pS_PEN_TYPE == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = ScalePenWidth(width);
		}
		Color color = ColorTranslator.FromWin32(elementPDF.penColor);
		Pen pen = new Pen(color, width);
		float miterLimit;
		// The miter limit comes from the native device context, not from the record; if the native
		// call fails, the GDI+ default stays.
		bool hasMiterLimit = GdiNative.GetMiterLimit(Surface().DeviceContext(), out miterLimit);
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		PS_PEN_STYLE pS_PEN_STYLE = (PS_PEN_STYLE)(elementPDF.penStyle & 0xf);
		// Style values 0–4 are cast straight to DashStyle. A value of 5 makes the pen transparent,
		// which ReplayPolygon later uses to skip outlines. Any higher value leaves the pen solid.
		if ((int)pS_PEN_STYLE < 5)
		{
			pen.DashStyle = (DashStyle)pS_PEN_STYLE;
		}
		else if ((int)pS_PEN_STYLE == 5)
		{
			pen.Color = Color.Transparent;
		}
		// Only EndCap is set from the cap bits; StartCap keeps its default, and unmatched cap or
		// join values leave the defaults in place.
		PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE = (PS_PEN_CAP_STYLE)(elementPDF.penStyle & 0xf00);
		if (pS_PEN_CAP_STYLE == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
		{
			pen.EndCap = LineCap.Round;
		}
		else if (pS_PEN_CAP_STYLE == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
		{
			pen.EndCap = LineCap.Square;
		}
		else if (pS_PEN_CAP_STYLE == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
		{
			pen.EndCap = LineCap.Flat;
		}
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE = (PS_PEN_JOIN_STYLE)(elementPDF.penStyle & 0xf000);
		if (pS_PEN_JOIN_STYLE == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
		{
			pen.LineJoin = LineJoin.Round;
		}
		else if (pS_PEN_JOIN_STYLE == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
		{
			pen.LineJoin = LineJoin.Bevel;
		}
		else if (pS_PEN_JOIN_STYLE == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
		{
			pen.LineJoin = LineJoin.Miter;
		}
		// A later select record carrying this same index fetches this pen from the table.
		int index = elementPDF.hPen;
		Surface().ObjectTable().AddObject(pen, index);
	}

	private void SelectObjectRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// The first four bytes of the record data are the object-table index.
		int index = BitConverter.ToInt32(data, 0);
		object obj = Surface().ObjectTable().GetObject(index);
		Surface().SelectObject(obj);
		// A selected font is also cached in currentFont, so text records can use it without going
		// back to the table.
		if (obj is FontHolder)
		{
			currentFont = (obj as FontHolder).GetFont();
		}
	}

	private void DeleteGdiObject(byte[] data)
	{
		int num = 17;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		int index = BitConverter.ToInt32(data, 0);
		// The object is removed from the table before the surface deletes it, so its index is free
		// for a later create record.
		object obj = Surface().ObjectTable().RemoveObject(index);
		Surface().DeleteObject(obj);
	}

	private void ReplayCreateBrush(nint record)
	{
		Type typeFromHandle = typeof(LogBrushRecord);
		LogBrushRecord obj = (LogBrushRecord)ReadStructure(record, typeFromHandle);
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(obj.tagLOGBRUSH.color);
		BS_BRUSH_STYLE bS_BRUSH_STYLE = obj.tagLOGBRUSH.brushStyle;
		// Only solid, null and hatched styles produce a brush. For any other style nothing is
		// added to the table under this index.
		switch (bS_BRUSH_STYLE)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			// Color.Empty has alpha 0, so a null brush is still non-null for CurrentBrush checks
			// but paints nothing visible.
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			HatchStyle hatchstyle = (HatchStyle)(int)obj.tagLOGBRUSH.lbHatch;
			// The hatch background is read from the device context when the brush is created, so a
			// later background-colour change does not affect this brush.
			int bkColor = GdiNative.GetBkColor(Surface().DeviceContext());
			Color backColor = ColorTranslator.FromWin32(bkColor);
			brush = new HatchBrush(hatchstyle, color, backColor);
			break;
		}
		}
		if (brush != null)
		{
			int index = obj.hPenOrBrush;
			Surface().ObjectTable().AddObject(brush, index);
		}
	}

	private void SetPolyFillMode(nint record)
	{
		Type typeFromHandle = typeof(IntValueRecord);
		IntValueRecord obj = (IntValueRecord)ReadStructure(record, typeFromHandle);
		// GDI fill modes start at 1 and GDI+ FillMode starts at 0, so a record value of 2 becomes
		// FillMode.Winding (1).
		FillMode fillMode = (FillMode)(obj.uiMode - 1);
		Surface().SetFillMode(fillMode);
	}

	private void ReplayPolyPolygon(byte[] data, bool shortPoints)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int result = 0;
		int size = EmfRecordBase.Int32Size;
		// The record holds, in order: bounds, polygon count, total point count, one Int32 count
		// per polygon, then the points.
		SkipBounds(data, ref result);
		int polygonCount = BitConverter.ToInt32(data, result);
		result += size;
		int pointCount = BitConverter.ToInt32(data, result);
		result += size;
		long remaining = data.Length - result;
		// The size check uses long so large counts cannot overflow. For example, 2 polygons and 7
		// 32-bit points need 2*4 + 7*8 = 64 bytes after the header. Short input returns without
		// drawing.
		if (polygonCount < 0 || pointCount < 0 || (long)polygonCount * size + (long)pointCount * (shortPoints ? 4 : 8) > remaining)
		{
			return;
		}
		int[] pointsPerPolygon = ReadInt32Array(data, polygonCount, ref result);
		Point[] points = ReadPoints(data, pointCount, ref result, shortPoints);
		int start = 0;
		GraphicsPath graphicsPath = new GraphicsPath(Surface().GetFillMode());
		for (int i = 0; i < polygonCount && i < pointsPerPolygon.Length; i++)
		{
			int num = pointsPerPolygon[i];
			// Processing stops at the first count that is negative or larger than the points left.
			if (num < 0 || num > points.Length - start)
			{
				break;
			}
			PointF[] array = new PointF[num];
			int index = 0;
			// The flag marks a polygon with at least two distinct points. A polygon whose points
			// are all identical is not added, but its points are still consumed.
			bool flag = false;
			for (int j = start; j < start + num; j++)
			{
				PointF pointF2 = (PointF)points[j];
				array[index] = pointF2;
				if (index > 0)
				{
					PointF pointF = array[index - 1];
					if (pointF != pointF2)
					{
						flag = true;
					}
				}
				index++;
			}
			start += index;
			if (flag)
			{
				graphicsPath.AddPolygon(array);
				graphicsPath.CloseFigure();
			}
		}
		// While a path is open, the polygons join it instead of being painted.
		if (Surface().IsPathActive())
		{
			Surface().CurrentPath().AddPath(graphicsPath, false);
		}
		else
		{
			if (Surface().CurrentBrush() != null)
			{
				// Winding fills the path directly, while Alternate fills a Region built from it.
				if (Surface().GetFillMode() == FillMode.Winding)
				{
					Canvas().FillPath(Surface().CurrentBrush(), graphicsPath);
				}
				else if (Surface().GetFillMode() == FillMode.Alternate)
				{
					Canvas().FillRegion(Surface().CurrentBrush(), new Region(graphicsPath));
				}
			}
			if (Surface().CurrentPen() != null)
			{
				Canvas().DrawPath(new Pen(Surface().CurrentBrush()), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void SetMapMode(nint record)
	{
		Type typeFromHandle = typeof(IntValueRecord);
		IntValueRecord obj = (IntValueRecord)ReadStructure(record, typeFromHandle);
		// The mapping mode set here changes how the native context converts logical to device
		// coordinates, which ToDevicePoint relies on.
		GdiNative.SetMapMode(Surface().DeviceContext(), obj.uiMode);
	}

	private void SetWindowOrg(nint record)
	{
		Type typeFromHandle = typeof(SizeRecord);
		SizeRecord obj = (SizeRecord)ReadStructure(record, typeFromHandle);
		SizeData ptSize = obj.ptSize;
		ChildEntry lpPoint = default(ChildEntry);
		// The previous origin that GDI writes into lpPoint is discarded.
		GdiNative.SetWindowOrgEx(Surface().DeviceContext(), ptSize.x, ptSize.y, ref lpPoint);
	}

	private void SetWindowExt(nint record)
	{
		Type typeFromHandle = typeof(SizeRecord);
		SizeRecord obj = (SizeRecord)ReadStructure(record, typeFromHandle);
		SizeData ptSize = obj.ptSize;
		SizeData lpSize = default(SizeData);
		GdiNative.SetWindowExtEx(Surface().DeviceContext(), ptSize.x, ptSize.y, ref lpSize);
	}

	private void SetViewportOrg(nint record)
	{
		Type typeFromHandle = typeof(ViewportOriginRecord);
		ViewportOriginRecord obj = (ViewportOriginRecord)ReadStructure(record, typeFromHandle);
		ChildEntry ptlOrigin = obj.ptlOrigin;
		ChildEntry lpPoint = default(ChildEntry);
		GdiNative.SetViewportOrgEx(Surface().DeviceContext(), ptlOrigin.x, ptlOrigin.y, ref lpPoint);
	}

	private void SetViewportExt(nint record)
	{
		Type typeFromHandle = typeof(SizeRecord);
		SizeRecord obj = (SizeRecord)ReadStructure(record, typeFromHandle);
		SizeData ptSize = obj.ptSize;
		SizeData lpSize = default(SizeData);
		GdiNative.SetViewportExtEx(Surface().DeviceContext(), ptSize.x, ptSize.y, ref lpSize);
	}

	private bool IsUnitSize(SizeData size)
	{
		// Returns true only when both extents are at most 1; for example (1, 0) gives true and (2,
		// 1) gives false.
		if (size.x <= 1)
		{
			return size.y <= 1;
		}
		return false;
	}

	private void ScaleViewportExt(nint record)
	{
		Type typeFromHandle = typeof(ScaleRecord);
		ScaleRecord obj = (ScaleRecord)ReadStructure(record, typeFromHandle);
		SizeData lpSize = default(SizeData);
		// The native call scales the current extents by Xnum/Xdenom and Ynum/Ydenom, and
		// CheckResult receives its success flag.
		bool result = GdiNative.ScaleViewportExtEx(Surface().DeviceContext(), obj.Xnum, obj.Xdenom, obj.Ynum, obj.Ydenom, ref lpSize);
		EmfRecordBase.CheckResult(result);
	}

	private void ScaleWindowExt(nint record)
	{
		Type typeFromHandle = typeof(ScaleRecord);
		ScaleRecord obj = (ScaleRecord)ReadStructure(record, typeFromHandle);
		SizeData lpSize = default(SizeData);
		bool result = GdiNative.ScaleWindowExtEx(Surface().DeviceContext(), obj.Xnum, obj.Xdenom, obj.Ynum, obj.Ydenom, ref lpSize);
		EmfRecordBase.CheckResult(result);
	}

	private void BeginPathRecord(nint record)
	{
		bool result = GdiNative.BeginPath(Surface().DeviceContext());
		EmfRecordBase.CheckResult(result);
		// The fill mode is captured when the path begins, so later fill-mode records do not change
		// this path.
		FillMode fillMode = Surface().GetFillMode();
		Surface().SetPath(new GraphicsPath(fillMode));
		Surface().SetPathActive(true);
	}

	private void MoveToRecord(nint record)
	{
		Type typeFromHandle = typeof(PointRecord);
		PointRecord obj = (PointRecord)ReadStructure(record, typeFromHandle);
		ChildEntry polyPos = obj.ptPos;
		Surface().SetCurrentPosition(ChildEntry.ToPointF(polyPos));
	}

	private void LineToRecord(nint record)
	{
		Type typeFromHandle = typeof(PointRecord);
		PointRecord obj = (PointRecord)ReadStructure(record, typeFromHandle);
		ChildEntry polyPos = obj.ptPos;
		PointF pointF3 = Surface().CurrentPosition();
		PointF pointF2 = new PointF(polyPos.x, polyPos.y);
		Pen currentPen = Surface().CurrentPen();
		// With no selected pen the offset is 0; a 4-unit pen shifts both device endpoints by 2 in
		// X and Y.
		float halfWidth = currentPen != null ? currentPen.Width / 2f : 0f;
		pointF3 = ToDevicePoint(pointF3);
		pointF3.X += halfWidth;
		pointF3.Y += halfWidth;
		pointF2 = ToDevicePoint(pointF2);
		pointF2.X += halfWidth;
		pointF2.Y += halfWidth;
		// The native LineTo gets the logical coordinates, while the managed line uses the
		// converted and offset device points.
		bool someFlig = GdiNative.LineTo(Surface().DeviceContext(), polyPos.x, polyPos.y);
		EmfRecordBase.CheckResult(someFlig);
		if (Surface().IsPathActive())
		{
			Surface().CurrentPath().AddLine(pointF3, pointF2);
			return;
		}
		if (Surface().CurrentPen() != null)
		{
			PointF[] points = new PointF[2] { pointF3, pointF2 };
			Canvas().DrawLines(Surface().CurrentPen(), points);
		}
	}

	private void EndPathRecord(nint record)
	{
		bool result = GdiNative.EndPath(Surface().DeviceContext());
		EmfRecordBase.CheckResult(result);
		// The path itself is kept so that a following clip-path record can still use it.
		Surface().SetPathActive(false);
	}

	private void AbortPathRecord(nint record)
	{
		bool result = GdiNative.AbortPath(Surface().DeviceContext());
		EmfRecordBase.CheckResult(result);
		GraphicsPath graphicsPath = Surface().CurrentPath();
		if (graphicsPath != null)
		{
			// Aborting drops the managed path, so a later clip-path record finds no path and
			// changes only the native clip.
			Surface().SetPath(null);
		}
		Surface().SetPathActive(false);
	}

	private void SelectClipPathRecord(nint record)
	{
		Type typeFromHandle = typeof(IntValueRecord);
		IntValueRecord obj = (IntValueRecord)ReadStructure(record, typeFromHandle);
		bool result = GdiNative.SelectClipPath(Surface().DeviceContext(), obj.uiMode);
		EmfRecordBase.CheckResult(result);
		GraphicsPath graphicsPath = Surface().CurrentPath();
		if (graphicsPath != null)
		{
			COMBINE_RGN combineRgn = (COMBINE_RGN)obj.uiMode;
			// RGN_COPY maps to 0 (CombineMode.Replace). The other modes share their numeric values
			// with CombineMode, so RGN_AND (1) becomes Intersect (1).
			int num = combineRgn == COMBINE_RGN.RGN_COPY ? 0 : (int)combineRgn;
			Canvas().SetClip(graphicsPath, (CombineMode)num);
		}
	}

	private void ReplayPolygon(nint record)
	{
		GraphicsPath graphicsPath = null;
		PolygonRecord obj = default(PolygonRecord);
		obj = (PolygonRecord)ReadStructureFields(record, obj);
		PointF[] polyPoints = ToDevicePoints(obj.ptPolyPoints);
		try
		{
			// When a path is active, the polygon is only added to it; graphicsPath stays null and
			// nothing is drawn.
			if (Surface().IsPathActive())
			{
				Surface().CurrentPath().AddPolygon(polyPoints);
				return;
			}
			graphicsPath = new GraphicsPath(Surface().GetFillMode());
			graphicsPath.AddPolygon(polyPoints);
			if (Surface().CurrentBrush() != null)
			{
				Canvas().FillPath(Surface().CurrentBrush(), graphicsPath);
				// After a fill, the polygon's vertical extent is passed on to the transform.
				ClipToVerticalBounds(polyPoints);
			}
			if (Surface().CurrentPen() != null)
			{
				Color color = Surface().CurrentPen().Color;
				// A pen with alpha 0, such as one from a null pen style, draws no outline.
				if (color.A != 0)
				{
					Canvas().DrawPath(Surface().CurrentPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void ClipToVerticalBounds(PointF[] points)
	{
		if (points == null || points.Length < 2)
		{
			return;
		}
		// The first point sets both the minimum and the maximum Y. For Y values 10, 30 and 20,
		// this gives min 10, max 30 and a span starting at 10 with height 21 (the +1 makes the
		// height inclusive).
		float num = points[0].Y;
		float num2 = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			if (points[i].Y > num2)
			{
				num2 = points[i].Y;
			}
			else if (points[i].Y < num)
			{
				num = points[i].Y;
			}
		}
		LocationSpan value = new LocationSpan(num, num2 - num + 1f);
		Transform().SetVerticalBounds(value);
	}

	private void SetIcmMode(nint record)
	{
		Type typeFromHandle = typeof(IntValueRecord);
		IntValueRecord obj = (IntValueRecord)ReadStructure(record, typeFromHandle);
		// The record's mode value is passed unchanged to the native ICM setting.
		GdiNative.SetICMMode(Surface().DeviceContext(), obj.uiMode);
	}
}
