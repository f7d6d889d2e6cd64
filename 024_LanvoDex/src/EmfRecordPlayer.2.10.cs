/*
 * Replays enhanced-metafile records onto a GDI+ canvas while keeping a native device context in
 * step with them. Each handler reads its record, either as a marshalled structure behind a record
 * pointer or as a raw byte array, and turns it into GDI+ objects or canvas calls. Pens and brushes
 * are stored in the device context's object table under the record's index, and later select and
 * delete records find them by that index. Mapping, window, viewport, path and clip records are
 * also passed to the native HDC through GdiInterop. Drawing records append to the pending path
 * while one is open (after BeginPath); otherwise they paint on the canvas with the selected brush
 * and pen.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Native;

internal partial class EmfRecordPlayer : GdiRecordBase
{
	#region Metafile Records

	#region Create And Select Objects Records

	//tagENHMETARECORD.EMR_CREATEPEN
	private void CreatePen(IntPtr lpEMFR)
	{
		Pen pen;
		float penWidth;
		bool fInfinitSpike;
		float miterLimit;

		LogPen logPen = new LogPen();
		logPen = (LogPen)this.ReadStructureFields(lpEMFR, logPen);

		// lopnStyle packs several fields: 0xF0000 masks the pen type, 0x0F the basic line style,
		// 0xF00 the end cap and 0xF000 the line join.
		PS_PEN_TYPE ps_type = (PS_PEN_TYPE)(logPen.lopnStyle & 0xF0000);

		penWidth = logPen.lopnWidth;
		// Only geometric pens have their width converted to device units; any other pen type keeps
		// the raw lopnWidth.
		if (ps_type == PS_PEN_TYPE.PS_GEOMETRIC)
			penWidth = ToDeviceWidth(penWidth);

		// FromWin32 reads a COLORREF, which holds red in the low byte, so 0x000000FF becomes pure
		// red.
		Color color = ColorTranslator.FromWin32((int)logPen.lopnColor);
		pen = new Pen(color, penWidth);

		PS_PEN_STYLE physicalPenStyle = (PS_PEN_STYLE)(logPen.lopnStyle & 0x0F);

		// Styles up to PS_DASHDOTDOT are cast straight to DashStyle because both enumerations
		// number Solid, Dash, Dot, DashDot and DashDotDot 0 to 4. PS_NULL keeps a solid pen but
		// makes it fully transparent.
		if (physicalPenStyle <= PS_PEN_STYLE.PS_DASHDOTDOT)
			pen.DashStyle = (DashStyle)physicalPenStyle;
		else if (physicalPenStyle == PS_PEN_STYLE.PS_NULL)
			pen.Color = Color.Transparent;

		// Cap values that match none of the three checks leave the Pen's default end cap.
		PS_PEN_CAP_STYLE pen_Cap_Style = (PS_PEN_CAP_STYLE)(logPen.lopnStyle & 0xF00);
		if (pen_Cap_Style == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
			pen.EndCap = LineCap.Round;

		if (pen_Cap_Style == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
			pen.EndCap = LineCap.Square;

		if (pen_Cap_Style == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
			pen.EndCap = LineCap.Flat;

		PS_PEN_JOIN_STYLE pen_Join_Style = (PS_PEN_JOIN_STYLE)(logPen.lopnStyle & 0xF000);

		if (pen_Join_Style == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
			pen.LineJoin = LineJoin.Round;

		if (pen_Join_Style == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
			pen.LineJoin = LineJoin.Miter;

		if (pen_Join_Style == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
			pen.LineJoin = LineJoin.Bevel;

		// The miter limit is copied from the native DC's current setting, and only when
		// GetMiterLimit returns true.
		fInfinitSpike = GdiInterop.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit);
		if (fInfinitSpike)
			pen.MiterLimit = miterLimit;

		// The pen is stored under the record's object index, the same index that later select and
		// delete records pass.
		GetDeviceContext().GetObjectTable().Add(pen, (int)logPen.lopnIndex);
	}

	//tagENHMETARECORD.EMR_SELECTOBJECT
	private void SelectObject(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		// The first four bytes of the record data are the object-table index.
		int i = BitConverter.ToInt32(data, 0);
		object gdiObject = GetDeviceContext().GetObjectTable().Get(i);
		GetDeviceContext().SelectObject(gdiObject);
		// Selecting a font object also replaces the player's brush field with that font's brush.
		if (gdiObject is FontObject)
			brush = (gdiObject as FontObject).GetBrush();
	}

	private void DeleteObject(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		int i = BitConverter.ToInt32(data, 0);
		// The entry is taken out of the table first, and the removed object is then handed to the
		// device context.
		object gdiObject = GetDeviceContext().GetObjectTable().Remove(i);
		GetDeviceContext().DeleteObject(gdiObject);
	}

	//tagENHMETARECORD.EMR_CREATEBRUSHINDIRECT
	private void CreateBrush(IntPtr lpEMFR)
	{
		LogBrushRecord logBrush = (LogBrushRecord)this.ReadStructure(lpEMFR, typeof(LogBrushRecord));

		Brush brush = null;
		Color color = ColorTranslator.FromWin32(logBrush.lb.lbColor);

		BS_BRUSH_STYLE lbStyle = logBrush.lb.lbStyle;
		switch (lbStyle)
		{
			case BS_BRUSH_STYLE.BS_SOLID:
				brush = new SolidBrush(color);
				break;

			case BS_BRUSH_STYLE.BS_HATCHED:
				// The hatch index is cast directly because GDI's HS_ values 0 to 5 line up with
				// HatchStyle Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal, Cross and
				// DiagonalCross.
				HatchStyle hatchStyle = (HatchStyle)logBrush.lb.lbHatch;
				// The hatch background is the native DC's background colour at the moment the
				// brush is created, so later background changes do not affect this brush.
				int i = GdiInterop.GetBkColor(GetDeviceContext().GetHdc());
				Color backColor = ColorTranslator.FromWin32(i);
				brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, backColor);
				break;

			case BS_BRUSH_STYLE.BS_NULL:
				// Color.Empty has zero alpha, so the null brush is a real object that paints
				// nothing.
				brush = new SolidBrush(Color.Empty);
				break;

			// Other brush styles produce no brush, and nothing is stored under their index.
			default:
				break;
		}

		if (brush != null)
			GetDeviceContext().GetObjectTable().Add(brush, logBrush.lbIndex);
	}

	//tagENHMETARECORD.EMR_SETPOLYFILLMODE
	private void SetPolyFillMode(IntPtr lpEMFR)
	{
		ModeRecord emrUint_A = (ModeRecord)this.ReadStructure(lpEMFR, typeof(ModeRecord));

		// GDI numbers ALTERNATE as 1 and WINDING as 2, while GDI+ uses Alternate 0 and Winding 1.
		// Record mode 2 therefore becomes 1, which is FillMode.Winding.
		FillMode fillMode = (FillMode)(emrUint_A.uiMode - 1);
		GetDeviceContext().SetFillMode(fillMode);
	}

	#endregion

	#region Polygon Records

	//tagENHMETARECORD.EMR_POLYPOLYGON16
	private void PlayPolyPolygon(byte[] data, bool bLargeType)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		int startIndex = 0;
		int size = TYPE_LEN;
		// Record layout: a bounding rectangle that is skipped, the polygon count, the total point
		// count, one point count per polygon, then all the points. bLargeType is passed to the
		// point reader.
		ReadRectRecord(data, ref startIndex);
		int numOfPolygons = BitConverter.ToInt32(data, startIndex);
		startIndex = startIndex + size;
		int numOfPoints = BitConverter.ToInt32(data, startIndex);
		startIndex = startIndex + size;
		int[] intArray = ReadIntArray(data, numOfPolygons, ref startIndex);
		Point[] pointArray = ReadPointArray(data, numOfPoints, ref startIndex, bLargeType);
		int startPointIndex = 0;
		GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
		// Each polygon takes intArray[i] consecutive points starting at startPointIndex. With
		// counts {4,3}, polygon 0 uses points 0 to 3 and polygon 1 uses points 4 to 6.
		for (int i = 0; i < numOfPolygons; i++)
		{
			int j = intArray[i];
			PointF[] points = new PointF[j];
			int n = 0;
			// enclose becomes true only when some point differs from the one before it. A polygon
			// whose points all coincide, or that has fewer than two points, is skipped but still
			// advances startPointIndex.
			bool enclose = false;
			int point2Index = startPointIndex + j;
			for (int divider = startPointIndex; divider < point2Index; divider++)
			{
				PointF point = pointArray[divider];
				points[n] = point;
				if (n > 0)
				{
					PointF point2 = points[n - 1];
					if (point2 != point)
						enclose = true;
				}
				n++;
			}
			startPointIndex = startPointIndex + n;
			if (enclose)
			{
				path.AddPolygon(points);
				path.CloseFigure();
			}
		}
		// While a path bracket is open, the figures go into the pending path instead of onto the
		// canvas. AddPath appends the figures' data, so disposing the local path afterwards is
		// fine.
		if (GetDeviceContext().IsPathOpen())
		{
			GetDeviceContext().GetNewPath().AddPath(path, false);
		}
		else
		{
			Brush fillBrush = GetDeviceContext().GetBrush();
			FillMode fillMode = GetDeviceContext().GetFillMode();
			// Winding fill uses FillPath, while Alternate fill goes through a Region built from
			// the path.
			if (fillBrush != null && fillMode == FillMode.Winding)
			{
				GetCanvas().FillPath(fillBrush, path);
			}
			else if (fillBrush != null && fillMode == FillMode.Alternate)
			{
				GetCanvas().FillRegion(fillBrush, new Region(path));
			}

			if (GetDeviceContext().GetPen() != null)
				GetCanvas().DrawPath(new Pen(GetDeviceContext().GetBrush()), path);
		}
		path.Dispose();
	}

	//tagENHMETARECORD.EMR_SETMAPMODE
	private void SetMapMode(IntPtr lpEMFR)
	{
		ModeRecord emrUint_A = (ModeRecord)this.ReadStructure(lpEMFR, typeof(ModeRecord));

		// Only the native DC receives the map mode; the GDI+ canvas is not changed here.
		GdiInterop.SetMapMode(GetDeviceContext().GetHdc(), emrUint_A.uiMode);
	}

	//tagENHMETARECORD.EMR_SETWINDOWORGEX
	private void SetWindowOrg(IntPtr lpEMFR)
	{
		ExtentRecord emrExtent = (ExtentRecord)this.ReadStructure(lpEMFR, typeof(ExtentRecord));
		SizeValue extent = emrExtent.szlExtent;

		NativePoint pOld = new NativePoint();

		// The new window origin is taken from the record's szlExtent, with cx used as x and cy as
		// y. The previous origin returned in pOld is not used.
		GdiInterop.SetWindowOrgEx(GetDeviceContext().GetHdc(), extent.cx, extent.cy, ref pOld);
	}

	//tagENHMETARECORD.EMR_SETWINDOWEXTEX
	private void SetWindowExt(IntPtr lpEMFR)
	{
		ExtentRecord emrExtent = (ExtentRecord)this.ReadStructure(lpEMFR, typeof(ExtentRecord));
		SizeValue extent = emrExtent.szlExtent;

		SizeValue pOld = new SizeValue();

		GdiInterop.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.cx, extent.cy, ref pOld);
	}

	//tagENHMETARECORD.EMR_SETVIEWPORTORGEX
	private void SetViewportOrg(IntPtr lpEMFR)
	{
		ViewportPointRecord emrSetViewportorgEx = (ViewportPointRecord)this.ReadStructure(lpEMFR, typeof(ViewportPointRecord));
		NativePoint origin = emrSetViewportorgEx.ptlOrigin;

		NativePoint pOld = new NativePoint();

		GdiInterop.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.x, origin.y, ref pOld);
	}

	//tagENHMETARECORD.EMR_SETVIEWPORTEXTEX
	private void SetViewportExt(IntPtr lpEMFR)
	{
		ExtentRecord emrExtent = (ExtentRecord)this.ReadStructure(lpEMFR, typeof(ExtentRecord));
		SizeValue extent = emrExtent.szlExtent;

		SizeValue pOld = new SizeValue();

		GdiInterop.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.cx, extent.cy, ref pOld);
	}

	private bool IsUnitExtent(SizeValue extent)
	{
		// True when neither extent exceeds 1, for example (1,1) or (0,-5).
		if (extent.cx <= 1 && extent.cy <= 1)
			return true;

		return false;
	}

	//tagENHMETARECORD.EMR_SCALEVIEWPORTEXTEX
	private void ScaleViewportExt(IntPtr lpEMFR)
	{
		ScaleExtentRecord scalingInfo = (ScaleExtentRecord)this.ReadStructure(lpEMFR, typeof(ScaleExtentRecord));

		SizeValue pzRet = new SizeValue();

		// The ratios are passed unchanged to the native DC, and the resulting extent in pzRet is
		// discarded. Only the success flag goes to Check.
		bool result = GdiInterop.ScaleViewportExtEx(GetDeviceContext().GetHdc(), scalingInfo.xNum, scalingInfo.xDenom,
			scalingInfo.yNum, scalingInfo.yDenom, ref pzRet);
		Check(result);
	}

	//tagENHMETARECORD.EMR_SCALEWINDOWEXTEX
	private void ScaleWindowExt(IntPtr lpEMFR)
	{
		ScaleExtentRecord scalingInfo = (ScaleExtentRecord)this.ReadStructure(lpEMFR, typeof(ScaleExtentRecord));

		SizeValue pzRet = new SizeValue();

		bool result = GdiInterop.ScaleWindowExtEx(GetDeviceContext().GetHdc(), scalingInfo.xNum, scalingInfo.xDenom,
			scalingInfo.yNum, scalingInfo.yDenom, ref pzRet);
		Check(result);
	}

	//tagENHMETARECORD.EMR_BEGINPATH
	private void BeginPath(IntPtr lpEMFR)
	{
		bool result = GdiInterop.BeginPath(GetDeviceContext().GetHdc());
		Check(result);

		// The path takes the fill mode in effect when BeginPath runs. A SetPolyFillMode record
		// inside the bracket does not change this path's FillMode.
		FillMode savedFillMode = GetDeviceContext().GetFillMode();
		GetDeviceContext().SetNewPath(new GraphicsPath(savedFillMode));
		GetDeviceContext().SetPathBrackets(true);
	}

	//tagENHMETARECORD.EMR_MOVETOEX
	private void MoveToEx(IntPtr lpEMFR)
	{
		MovePointRecord emrPointL = (MovePointRecord)this.ReadStructure(lpEMFR, typeof(MovePointRecord));
		NativePoint point = emrPointL.ptl;

		GetDeviceContext().MoveTo(NativePoint.ToPointF(point));
	}

	//tagENHMETARECORD.EMR_LINETO
	private void LineTo(IntPtr lpEMFR)
	{
		MovePointRecord emrPointL = (MovePointRecord)this.ReadStructure(lpEMFR, typeof(MovePointRecord));
		NativePoint target = emrPointL.ptl;

		PointF start = GetDeviceContext().GetCurrentPoint();
		PointF end = new PointF(target.x, target.y);

		// Both endpoints are converted to device space and then shifted by half the pen width on
		// each axis; a 2-unit pen moves each point by (1,1).
		start = ToDevicePoint(start);
		start.X += GetDeviceContext().GetPen().Width / 2f;
		start.Y += GetDeviceContext().GetPen().Width / 2f;
		end = ToDevicePoint(end);
		end.X += GetDeviceContext().GetPen().Width / 2f;
		end.Y += GetDeviceContext().GetPen().Width / 2f;

		// The native LineTo uses the untransformed record coordinates, while the GDI+ line uses
		// the converted ones.
		bool result = GdiInterop.LineTo(GetDeviceContext().GetHdc(), target.x, target.y);
		Check(result);

		// Inside a path bracket the line only extends the pending path and is not drawn.
		if (GetDeviceContext().IsPathOpen())
		{
			GetDeviceContext().GetNewPath().AddLine(start, end);
			return;
		}

		if (GetDeviceContext().GetPen() != null)
		{
			PointF[] points = new PointF[] { start, end };
			GetCanvas().DrawLines(GetDeviceContext().GetPen(), points);
		}
	}

	//tagENHMETARECORD.EMR_ENDPATH
	private void EndPath(IntPtr lpEMFR)
	{
		bool result = GdiInterop.EndPath(GetDeviceContext().GetHdc());
		Check(result);

		// Only the bracket flag is cleared, so the collected path stays available to a later
		// SelectClipPath.
		GetDeviceContext().SetPathBrackets(false);
	}

	//tagENHMETARECORD.EMR_ABORTPATH
	private void AbortPath(IntPtr lpEMFR)
	{
		bool result = GdiInterop.AbortPath(GetDeviceContext().GetHdc());
		Check(result);

		GraphicsPath savedPath = GetDeviceContext().GetNewPath();

		// Aborting discards the pending path, so a later SelectClipPath finds no path and sets no
		// GDI+ clip.
		if (savedPath != null)
			GetDeviceContext().SetNewPath(null);
		GetDeviceContext().SetPathBrackets(false);
	}

	//tagENHMETARECORD.EMR_SELECTCLIPPATH
	private void SelectClipPath(IntPtr lpEMFR)
	{
		ModeRecord emrUint_A = (ModeRecord)this.ReadStructure(lpEMFR, typeof(ModeRecord));

		bool result = GdiInterop.SelectClipPath(GetDeviceContext().GetHdc(), emrUint_A.uiMode);
		Check(result);

		GraphicsPath savedGraphicsPath = GetDeviceContext().GetNewPath();
		// With no pending path, only the native clip is updated.
		if (savedGraphicsPath == null)
			return;

		// RGN_AND 1, RGN_OR 2, RGN_XOR 3 and RGN_DIFF 4 cast directly to CombineMode Intersect,
		// Union, Xor and Exclude. RGN_COPY (5) would map to Complement, so it is remapped to 0,
		// which is Replace.
		COMBINE_RGN ps = (COMBINE_RGN)emrUint_A.uiMode;
		int iMode;
		if (ps == COMBINE_RGN.RGN_COPY)
			iMode = 0;
		else
			iMode = (int)ps;

		CombineMode cm = (CombineMode)iMode;
		GetCanvas().SetClip(savedGraphicsPath, cm);
	}

	private void PlayPolygonPath(IntPtr lpEMFR)
	{
		PolygonRecord emrPolygon = new PolygonRecord();
		emrPolygon = (PolygonRecord)this.ReadStructureFields(lpEMFR, emrPolygon);

		PointF[] pointFarray = ConvertToPointFs(emrPolygon.points);
		try
		{
			if (GetDeviceContext().IsPathOpen())
			{
				GetDeviceContext().GetNewPath().AddPolygon(pointFarray);
				return;
			}

			GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
			path.AddPolygon(pointFarray);

			if (GetDeviceContext().GetBrush() != null)
			{
				GetCanvas().FillPath(GetDeviceContext().GetBrush(), path);
				// After filling, the polygon's vertical extent is also recorded through
				// FillVerticalSpan.
				FillVerticalSpan(pointFarray);
			}

			if (GetDeviceContext().GetPen() != null)
			{
				Color penColor = GetDeviceContext().GetPen().Color;
				// A pen with zero alpha, such as one created from PS_NULL, is skipped instead of
				// drawn.
				if (penColor.A != 0)
					GetCanvas().DrawPath(GetDeviceContext().GetPen(), path);
			}

			path.Dispose();
		}
		catch
		{
			return;
		}
	}

	private void FillVerticalSpan(PointF[] points)
	{
		if (points == null || points.Length < 2)
			return;

		float top = points[0].Y;
		float bottom = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			if (points[i].Y > bottom)
				bottom = points[i].Y;
			else if (points[i].Y < top)
				top = points[i].Y;
		}

		// The height counts both the top and bottom rows, so Y values from 10 to 14 give
		// VerticalRange(10, 5).
		VerticalRange line = new VerticalRange(top, bottom - top + 1f);
		GetPen().AddLine(line);
	}

	//tagENHMETARECORD.EMR_SETICMMODE
	private void SetICMMode(IntPtr lpEMFR)
	{
		ModeRecord emrUint_A = (ModeRecord)this.ReadStructure(lpEMFR, typeof(ModeRecord));
		GdiInterop.SetICMMode(GetDeviceContext().GetHdc(), emrUint_A.uiMode);
	}

	private void PlayBitmapBlt(IntPtr lpEMFR)
	{
		BitmapRecord emrBitmap = (BitmapRecord)this.ReadStructure(lpEMFR, typeof(BitmapRecord));

		// When the device context holds an image, that image is drawn using the record's
		// rectangles in device units, and the embedded bitmap is ignored.
		if (GetDeviceContext().GetImage() != null)
		{
			RectangleF srcRect = RectangleF.Empty;
			srcRect.X = ToDeviceX(emrBitmap.xSrc);
			srcRect.Y = ToDeviceY(emrBitmap.ySrc);
			srcRect.Width = ToDeviceWidth(emrBitmap.cxSrc);
			srcRect.Height = ToDeviceHeight(emrBitmap.cySrc);

			RectangleF destRect = RectangleF.Empty;
			destRect.X = ToDeviceX(emrBitmap.xDest);
			destRect.Y = ToDeviceY(emrBitmap.yDest);
			destRect.Width = ToDeviceWidth(emrBitmap.cxDest);
			destRect.Height = ToDeviceHeight(emrBitmap.cyDest);

			GetCanvas().DrawImage((Image)GetDeviceContext().GetImage(), destRect, srcRect, GetDeviceContext().GetGraphics().PageUnit);
			return;
		}

		int bmiSrcOffset = emrBitmap.offBmiSrc;
		// The bitmap-info offset is reduced by two TYPE_LEN fields before being added to lpEMFR.
		// The arithmetic therefore treats lpEMFR as lying that far past the point the offset is
		// counted from.
		bmiSrcOffset -= 2 * TYPE_LEN;
		IntPtr lpBmi = new IntPtr(lpEMFR.ToInt64() + bmiSrcOffset);
		BitmapInfo bitmapInfo = (BitmapInfo)this.ReadStructure(lpBmi, typeof(BitmapInfo));

		int offBitsSrc = emrBitmap.offBitsSrc;
		uint cbBitsSrc = emrBitmap.cbBitsSrc;

		Rectangle source = new Rectangle(emrBitmap.xSrc, emrBitmap.ySrc, emrBitmap.cxSrc, emrBitmap.cySrc);
		Rectangle destination = new Rectangle(emrBitmap.xDest, emrBitmap.yDest, emrBitmap.cxDest, emrBitmap.cyDest);

		// Both rectangles are converted to device coordinates and truncated toward zero.
		destination = Rectangle.Truncate(ToDeviceRect((RectangleF)destination));
		source = Rectangle.Truncate(ToDeviceRect((RectangleF)source));
		Image image = CreateImageFromDib(offBitsSrc, cbBitsSrc, lpEMFR, lpBmi, bitmapInfo, emrBitmap.iUsageSrc);

		// This Graphics is used only to supply the image's PageUnit to DrawImage.
		Graphics graphics = Graphics.FromImage(image);

		// The destination's vertical span is recorded only when its height is positive and its top
		// is not 0.
		if (destination.Height > 0)
		{
			Point location = destination.Location;
			if (location.Y != 0)
			{
				VerticalRange line = new VerticalRange(location.Y, destination.Height);
				GetPen().AddLine(line);
			}
		}

		GetCanvas().DrawImage(image, (RectangleF)destination, (RectangleF)source, graphics.PageUnit);

		graphics.Dispose();
	}

	private void PlayPolyBezier(IntPtr lpEMFR)
	{
		BezierRecord emrBezier = new BezierRecord();
		emrBezier = (BezierRecord)this.ReadStructureFields(lpEMFR, emrBezier);

		// Inside a path bracket the curve is appended to the pending path; otherwise it is drawn
		// only when a pen is selected.
		PointF[] points = ToNativePoints(emrBezier.points);

		if (GetDeviceContext().IsPathOpen())
		{
			GetDeviceContext().GetNewPath().AddBeziers(points);
			return;
		}

		if (GetDeviceContext().GetPen() != null)
			GetCanvas().DrawBeziers(GetDeviceContext().GetPen(), points);
	}

	#endregion

	#endregion
}
