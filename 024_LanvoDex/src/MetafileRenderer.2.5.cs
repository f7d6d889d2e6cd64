/*
 * Translates Windows enhanced-metafile records into GDI+ objects and drawing calls. Pen and brush
 * records build GDI+ objects and store them in the device context's object table under the
 * record's index, so that later select and delete records can find them by that number. Path
 * records keep a managed GraphicsPath and an active flag in step with the native path. While that
 * flag is set, line and polygon records add to the path instead of drawing. Mapping-mode, window,
 * viewport and ICM records go straight to the native HDC.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class MetafileRenderer : MetafileRecordBase
{
	private void ExtCreatePen(IntPtr hrecord)
	{
		LogPen penObject = default(LogPen);
		penObject = (LogPen)ReadStructure(hrecord, penObject);
		// The masks split PenStyle into its Win32 fields: pen type in 0xF0000, end cap in 0xF00,
		// line join in 0xF000 and dash style in the low 0xF bits.
		PS_PEN_TYPE pS_PEN_TYPE = (PS_PEN_TYPE)(penObject.PenStyle & 0xF0000);
		float num = penObject.PenWidth;
		PS_PEN_STYLE pS_PEN_STYLE = (PS_PEN_STYLE)(penObject.PenStyle & 0xF);
		PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE = (PS_PEN_CAP_STYLE)(penObject.PenStyle & 0xF00);
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE = (PS_PEN_JOIN_STYLE)(penObject.PenStyle & 0xF000);
		if (pS_PEN_TYPE == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			// Only geometric pens have their width scaled; cosmetic pens keep the stored width.
			num = AdjustFor96DPIScaling(num);
		}
		Color color = ColorTranslator.FromWin32(penObject.LogicPenColor);
		Pen pen = new Pen(color, num);
		// The miter limit is read from the native DC's current setting; if that call fails, the
		// GDI+ default stays.
		if (GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out var miterLimit))
		{
			pen.MiterLimit = miterLimit;
		}
		// Join values other than miter, round or bevel leave the Pen's default LineJoin.
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE2 = pS_PEN_JOIN_STYLE;
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE3 = pS_PEN_JOIN_STYLE2;
		if (pS_PEN_JOIN_STYLE3 != PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
		{
			if (pS_PEN_JOIN_STYLE3 != PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
			{
				if (pS_PEN_JOIN_STYLE3 == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
				{
					pen.LineJoin = LineJoin.Bevel;
				}
			}
			else
			{
				pen.LineJoin = LineJoin.Round;
			}
		}
		else
		{
			pen.LineJoin = LineJoin.Miter;
		}
		// Cap values other than round, flat or square leave the Pen's default EndCap.
		PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE2 = pS_PEN_CAP_STYLE;
		PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE3 = pS_PEN_CAP_STYLE2;
		if (pS_PEN_CAP_STYLE3 != PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
		{
			if (pS_PEN_CAP_STYLE3 != PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
			{
				if (pS_PEN_CAP_STYLE3 == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
				{
					pen.EndCap = LineCap.Square;
				}
			}
			else
			{
				pen.EndCap = LineCap.Flat;
			}
		}
		else
		{
			pen.EndCap = LineCap.Round;
		}
		// Win32 styles 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) have the same numbers as
		// DashStyle, so they are cast directly. Style 5 is the null pen: it is kept as a pen with
		// a transparent color, and FillPolygonPath skips stroking when the alpha is zero. Higher
		// styles keep a solid dash.
		if ((int)pS_PEN_STYLE < 5)
		{
			pen.DashStyle = (DashStyle)pS_PEN_STYLE;
		}
		else if ((int)pS_PEN_STYLE == 5)
		{
			pen.Color = Color.Transparent;
		}
		int styleIndex = penObject.StyleIndex;
		// Storing the pen under StyleIndex lets a later SelectObject record with that index fetch
		// it.
		GetDeviceContext().GetObjectTable().SetObject(pen, styleIndex);
	}

	private void SelectObject(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		// The first four bytes of the record hold the object-table index.
		int index = BitConverter.ToInt32(record, 0);
		object target = GetDeviceContext().GetObjectTable().GetObject(index);
		GetDeviceContext().SelectObject(target);
		// Fonts are also cached in currentFont, besides being selected into the device context.
		if (target is FontHolder)
		{
			currentFont = (target as FontHolder).GetFont();
		}
	}

	private void DeleteObject(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		int index = BitConverter.ToInt32(record, 0);
		// The object is taken out of the table first, so its index no longer resolves, and is then
		// handed to the device context.
		object target = GetDeviceContext().GetObjectTable().RemoveObject(index);
		GetDeviceContext().DeleteObject(target);
	}

	private void CreateBrushIndirect(IntPtr hrecord)
	{
		LogBrush logBrush = (LogBrush)ReadStructure(hrecord, typeof(LogBrush));
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(logBrush.BrushInfo.Color);
		// Styles other than solid, null and hatched create no brush, so the table slot at
		// StyleIndex is left as it was.
		switch (logBrush.BrushInfo.Style)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			// Color.Empty has zero alpha, so fills with this brush leave the target unchanged.
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			// The first six Win32 hatch indexes (horizontal through diagonal cross) have the same
			// numbers as HatchStyle, so the value is cast directly.
			HatchStyle hatchStyle = (HatchStyle)(int)logBrush.BrushInfo.Hatch;
			// The hatch background is the DC's background color at the time the brush is created,
			// not when it is used.
			int backColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
			Color background = ColorTranslator.FromWin32(backColor);
			brush = new HatchBrush(hatchStyle, color, background);
			break;
		}
		}
		if (brush != null)
		{
			int styleIndex = logBrush.StyleIndex;
			GetDeviceContext().GetObjectTable().SetObject(brush, styleIndex);
		}
	}

	private void SetPolyFillMode(IntPtr hrecord)
	{
		IntValueRecord setPolyFillMode = (IntValueRecord)ReadStructure(hrecord, typeof(IntValueRecord));
		// Win32 numbers ALTERNATE as 1 and WINDING as 2, while FillMode numbers them 0 and 1. For
		// example, 2 becomes 1 (Winding).
		FillMode nMode = (FillMode)(setPolyFillMode.Value - 1);
		GetDeviceContext().SetPolyFillMode(nMode);
	}

	private void PolyPolygon(byte[] record, bool RotatePts90)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		// Record layout after the bounds: polygon count, total point count, one count per polygon,
		// then the points.
		int num = 0;
		int valueSize = MetafileRecordBase.ValueSize;
		SkipBounds(record, ref num);
		int num2 = BitConverter.ToInt32(record, num);
		num += valueSize;
		int num3 = BitConverter.ToInt32(record, num);
		num += valueSize;
		// Rejects a negative count, or one larger than the number of ValueSize-sized values left
		// in the record, before any array is allocated.
		if (num2 < 0 || num2 > (record.Length - num) / valueSize)
		{
			throw new ArgumentException("Invalid polygon count.", "record");
		}
		int[] array = ReadInt32Array(record, num2, ref num);
		if (num3 < 0 || num3 > (record.Length - num) / valueSize)
		{
			throw new ArgumentException("Invalid point count.", "record");
		}
		Point[] array2 = ReadPoints(record, num3, ref num, RotatePts90);
		int num4 = 0;
		// The path takes the fill mode that is current when this record is played.
		GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().GetPolyFillMode());
		for (int num5 = 0; num5 < num2; num5++)
		{
			// num4 is the running start of the current polygon in the flat point array. With
			// counts {3,4} and 7 points, polygon 0 takes points 0–2 and polygon 1 takes points
			// 3–6.
			int num6 = array[num5];
			// Stops a polygon's count from reaching past the points that are left.
			if (num6 < 0 || num6 > array2.Length - num4)
			{
				throw new ArgumentException("Invalid polygon point count.", "record");
			}
			PointF[] array3 = new PointF[num6];
			int i = 0;
			bool flag = false;
			int num7 = num4;
			for (int j = num4 + num6; num7 < j; num7++, i++)
			{
				PointF pointF = array2[num7];
				array3[i] = pointF;
				// flag is set only when some point differs from the one before it. Polygons with
				// zero or one point, or with all points equal, are skipped.
				if (i > 0 && array3[i - 1] != pointF)
				{
					flag = true;
				}
			}
			num4 += i;
			if (flag)
			{
				graphicsPath.AddPolygon(array3);
				graphicsPath.CloseFigure();
			}
		}
		// Inside a BeginPath/EndPath bracket the figures are added to the current path without
		// connecting, and nothing is drawn yet.
		if (GetDeviceContext().IsPathActive())
		{
			GetDeviceContext().GetCurrentPath().AddPath(graphicsPath, connect: false);
		}
		else
		{
			// Winding fills the path directly, while Alternate fills it through a Region built
			// from the path. With no brush selected, nothing is filled.
			if (GetDeviceContext().GetSelectedBrush() != null && GetDeviceContext().GetPolyFillMode() == FillMode.Winding)
			{
				GetGraphics().FillPath(GetDeviceContext().GetSelectedBrush(), graphicsPath);
			}
			else if (GetDeviceContext().GetSelectedBrush() != null && GetDeviceContext().GetPolyFillMode() == FillMode.Alternate)
			{
				GetGraphics().FillRegion(GetDeviceContext().GetSelectedBrush(), new Region(graphicsPath));
			}
			// The outline is drawn only if a pen is selected, and it uses a new Pen built from the
			// selected brush.
			if (GetDeviceContext().GetSelectedPen() != null)
			{
				GetGraphics().DrawPath(new Pen(GetDeviceContext().GetSelectedBrush()), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void SetMapMode(IntPtr hrecord)
	{
		IntValueRecord setMapMode = (IntValueRecord)ReadStructure(hrecord, typeof(IntValueRecord));
		GdiNative.SetMapMode(GetDeviceContext().GetHdc(), setMapMode.Value);
	}

	private void SetWindowOrgEx(IntPtr hrecord)
	{
		PointRecord setWindowOrgEx = (PointRecord)ReadStructure(hrecord, typeof(PointRecord));
		PointL org = setWindowOrgEx.Point;
		EmfPoint previous = default(EmfPoint);
		// Only the native DC is changed; the previous origin is discarded and the GDI+ Graphics is
		// not touched here.
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), org.X, org.Y, ref previous);
	}

	private void SetWindowExtEx(IntPtr hrecord)
	{
		PointRecord setWindowExtEx = (PointRecord)ReadStructure(hrecord, typeof(PointRecord));
		PointL extent = setWindowExtEx.Point;
		PointL previous = default(PointL);
		GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.X, extent.Y, ref previous);
	}

	private void SetViewportOrgEx(IntPtr hrecord)
	{
		ViewportOriginRecord setViewportOrgEx = (ViewportOriginRecord)ReadStructure(hrecord, typeof(ViewportOriginRecord));
		EmfPoint org = setViewportOrgEx.Org;
		EmfPoint previous = default(EmfPoint);
		GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), org.X, org.Y, ref previous);
	}

	private void SetViewportExtEx(IntPtr hrecord)
	{
		PointRecord setViewportExtEx = (PointRecord)ReadStructure(hrecord, typeof(PointRecord));
		PointL extent = setViewportExtEx.Point;
		PointL previous = default(PointL);
		GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.X, extent.Y, ref previous);
	}

	private bool IsUnitPoint(PointL sizee)
	{
		// True when both coordinates are at most 1. For example, (1, 0) gives true and (2, 0)
		// gives false.
		if (sizee.X <= 1)
		{
			return sizee.Y <= 1;
		}
		return false;
	}

	private void ScaleViewportExtEx(IntPtr hrecord)
	{
		ScaleRecord scaleViewportExtEx = (ScaleRecord)ReadStructure(hrecord, typeof(ScaleRecord));
		PointL previous = default(PointL);
		// The numerator/denominator pairs go to the native DC unchanged, and the success flag is
		// passed to VerifyResult.
		bool success = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), scaleViewportExtEx.Xnum, scaleViewportExtEx.Xdenom, scaleViewportExtEx.Ynum, scaleViewportExtEx.Ydenom, ref previous);
		MetafileRecordBase.VerifyResult(success);
	}

	private void ScaleWindowExtEx(IntPtr hrecord)
	{
		ScaleRecord scaleWindowExtEx = (ScaleRecord)ReadStructure(hrecord, typeof(ScaleRecord));
		PointL previous = default(PointL);
		bool success = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), scaleWindowExtEx.Xnum, scaleWindowExtEx.Xdenom, scaleWindowExtEx.Ynum, scaleWindowExtEx.Ydenom, ref previous);
		MetafileRecordBase.VerifyResult(success);
	}

	private void BeginPath(IntPtr hrecord)
	{
		bool success = GdiNative.BeginPath(GetDeviceContext().GetHdc());
		MetafileRecordBase.VerifyResult(success);
		// The managed path takes the current fill mode, so a later SetPolyFillMode does not change
		// a path that is already open.
		FillMode nMode = GetDeviceContext().GetPolyFillMode();
		GetDeviceContext().SetCurrentPath(new GraphicsPath(nMode));
		GetDeviceContext().SetPathActive(true);
	}

	private void MoveToEx(IntPtr hrecord)
	{
		LineToRecord moveTo = (LineToRecord)ReadStructure(hrecord, typeof(LineToRecord));
		EmfPoint point = moveTo.Point;
		// Only the managed current position is updated; no native move is made.
		GetDeviceContext().SetCurrentPosition(EmfPoint.ToPointF(point));
	}

	private void LineTo(IntPtr hrecord)
	{
		LineToRecord lineTo = (LineToRecord)ReadStructure(hrecord, typeof(LineToRecord));
		EmfPoint point = lineTo.Point;
		PointF pointF = GetDeviceContext().GetCurrentPosition();
		PointF pointF2 = new PointF(point.X, point.Y);
		// Both endpoints are scaled and then shifted right and down by half the pen width. For a
		// 2-unit pen, each point moves by (1, 1). The native LineTo below still receives the raw
		// record point.
		pointF = AdjustFor96DPIScaling(pointF);
		pointF.X += GetDeviceContext().GetSelectedPen().Width / 2f;
		pointF.Y += GetDeviceContext().GetSelectedPen().Width / 2f;
		pointF2 = AdjustFor96DPIScaling(pointF2);
		pointF2.X += GetDeviceContext().GetSelectedPen().Width / 2f;
		pointF2.Y += GetDeviceContext().GetSelectedPen().Width / 2f;
		bool success = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
		MetafileRecordBase.VerifyResult(success);
		// While a path is open, the segment goes into the path and nothing is drawn.
		if (GetDeviceContext().IsPathActive())
		{
			GetDeviceContext().GetCurrentPath().AddLine(pointF, pointF2);
			return;
		}
		if (GetDeviceContext().GetSelectedPen() != null)
		{
			PointF[] points = new PointF[2] { pointF, pointF2 };
			GetGraphics().DrawLines(GetDeviceContext().GetSelectedPen(), points);
		}
	}

	private void EndPath(IntPtr hrecord)
	{
		bool success = GdiNative.EndPath(GetDeviceContext().GetHdc());
		MetafileRecordBase.VerifyResult(success);
		// The path is closed, but it stays as the current path so that SelectClipPath can still
		// use it.
		GetDeviceContext().SetPathActive(false);
	}

	private void AbortPath(IntPtr hrecord)
	{
		bool success = GdiNative.AbortPath(GetDeviceContext().GetHdc());
		MetafileRecordBase.VerifyResult(success);
		GraphicsPath graphicsPath = GetDeviceContext().GetCurrentPath();
		if (graphicsPath != null)
		{
			// The path is dropped, so a later SelectClipPath has no managed path to apply.
			GetDeviceContext().SetCurrentPath(null);
		}
		GetDeviceContext().SetPathActive(false);
	}

	private void SelectClipPath(IntPtr hrecord)
	{
		IntValueRecord selectClipPath = (IntValueRecord)ReadStructure(hrecord, typeof(IntValueRecord));
		bool success = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), selectClipPath.Value);
		MetafileRecordBase.VerifyResult(success);
		GraphicsPath currentPath = GetDeviceContext().GetCurrentPath();
		if (currentPath != null)
		{
			COMBINE_RGN cOMBINE_RGN = (COMBINE_RGN)selectClipPath.Value;
			// Win32 region modes AND, OR, XOR and DIFF (1–4) have the same numbers as CombineMode
			// Intersect, Union, Xor and Exclude. RGN_COPY (5) is mapped to 0, which is Replace.
			int num = ((cOMBINE_RGN != COMBINE_RGN.RGN_COPY) ? ((int)cOMBINE_RGN) : 0);
			CombineMode combineMode = (CombineMode)num;
			GetGraphics().SetClip(currentPath, combineMode);
		}
	}

	private void FillPolygonPath(IntPtr hrecord)
	{
		GraphicsPath graphicsPath = null;
		Color penColor = default(Color);
		PolygonRecord polygon = default(PolygonRecord);
		polygon = (PolygonRecord)ReadStructure(hrecord, polygon);
		// The record's points are rotated 90 degrees clockwise before any use.
		PointF[] array = RotatePointsArrayClockwise90(polygon.aPoint);
		try
		{
			if (GetDeviceContext().IsPathActive())
			{
				GetDeviceContext().GetCurrentPath().AddPolygon(array);
				return;
			}
			graphicsPath = new GraphicsPath(GetDeviceContext().GetPolyFillMode());
			graphicsPath.AddPolygon(array);
			if (GetDeviceContext().GetSelectedBrush() != null)
			{
				GetGraphics().FillPath(GetDeviceContext().GetSelectedBrush(), graphicsPath);
				// The vertical span is recorded only when a fill actually took place.
				ComputeVerticalSpan(array);
			}
			if (GetDeviceContext().GetSelectedPen() != null)
			{
				penColor = GetDeviceContext().GetSelectedPen().Color;
				if (penColor.A != 0)
				{
					GetGraphics().DrawPath(GetDeviceContext().GetSelectedPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void ComputeVerticalSpan(PointF[] points)
	{
		if (points == null || points.Length < 2)
		{
			return;
		}
		// Top and bottom start at the first point's Y. Height is bottom minus top plus one, so Ys
		// of 10, 30 and 20 give top 10 and height 21. Fewer than two points leave the brush
		// unchanged.
		float top = points[0].Y;
		float bottom = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			if (points[i].Y > bottom)
			{
				bottom = points[i].Y;
			}
			else if (points[i].Y < top)
			{
				top = points[i].Y;
			}
		}
		VerticalSpan span = new VerticalSpan(top, bottom - top + 1f);
		GetBrush().SetVerticalSpan(span);
	}

	private void SetICMMode(IntPtr hrecord)
	{
		IntValueRecord setICMMode = (IntValueRecord)ReadStructure(hrecord, typeof(IntValueRecord));
		// The ICM mode value goes straight to the native DC.
		GdiNative.SetICMMode(GetDeviceContext().GetHdc(), setICMMode.Value);
	}
}
