/*
 * Replays metafile records for pens, brushes, object selection, polygons, coordinate mapping,
 * paths and clipping against both the native device context and a GDI+ Graphics surface. Most
 * handlers read a record structure from a pointer or byte array, then update the shared
 * device-context state (object table, fill mode, current point, path and in-path flag) or draw
 * with it. Pens and brushes are stored in the object table under the record's index, and later
 * select and delete records find them by that index. Path records depend on order: BeginPath
 * starts a path, drawing handlers append to it instead of drawing while it is open, and EndPath
 * stops collecting but keeps the path for clipping.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class GdiPageRenderer : MetafilePlayerBase
{
	private void SelectPen(nint recordPtr)
	{
		PenRecord2 record = default(PenRecord2);
		record = (PenRecord2)ReadStructureFields(recordPtr, record);
		// The style word packs four fields; the masks 0xF0000, 0xF, 0xF00 and 0xF000 pick out pen
		// type, dash style, end cap and line join.
		PS_PEN_TYPE penType = (PS_PEN_TYPE)(record.Style & 0xF0000);
		float width = record.Width;
		// Only geometric pens have their width mapped to device units; cosmetic pens keep the raw
		// width.
		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = TransformWidth(width);
		}
		Color color = ColorTranslator.FromWin32(record.ColorRef);
		Pen pen = new Pen(color, width);
		float miterLimit;
		// The miter limit comes from the live native DC rather than the record, so it reflects
		// whatever limit is current there.
		bool hasMiterLimit = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit);
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(record.Style & 0xF);
		// Styles 0 to 4 line up numerically with DashStyle Solid, Dash, Dot, DashDot and
		// DashDotDot. Style 5 becomes an invisible pen, and higher values keep the default solid
		// style.
		if ((int)penStyle < 5)
		{
			pen.DashStyle = (DashStyle)penStyle;
		}
		else if ((int)penStyle == 5)
		{
			pen.Color = Color.Transparent;
		}
		PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(record.Style & 0xF00);
		if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
		{
			pen.EndCap = LineCap.Round;
		}
		else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
		{
			pen.EndCap = LineCap.Square;
		}
		else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
		{
			pen.EndCap = LineCap.Flat;
		}
		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(record.Style & 0xF000);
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
		int objectIndex = record.ObjectIndex;
		// The pen is only registered here; a later select record with the same index makes it
		// current.
		GetDeviceContext().GetObjectTable().Add(pen, objectIndex);
	}

	private void SelectGdiObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("queryHead");
		}
		int gdiObj = BitConverter.ToInt32(data, 0);
		// The index comes from the first four bytes of the record data and is looked up in the
		// table filled by the create handlers.
		object gdiObj2 = GetDeviceContext().GetObjectTable().Get(gdiObj);
		GetDeviceContext().SelectObject(gdiObj2);
		// Selecting a font also updates CurrentFont so text handlers use it.
		if (gdiObj2 is FontEntry fontEntry)
		{
			CurrentFont = fontEntry.GetFont();
		}
	}

	private void DeleteObjectRecord(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("queryHead");
		}
		int gdiObj = BitConverter.ToInt32(data, 0);
		// The entry is taken out of the table before the DC deletes it, so the index can be reused
		// by a later create record.
		object gdiObj2 = GetDeviceContext().GetObjectTable().Remove(gdiObj);
		GetDeviceContext().DeleteObject(gdiObj2);
	}

	private void SelectBrush(nint recordPtr)
	{
		BrushRecord obj = (BrushRecord)ReadStructure(recordPtr, typeof(BrushRecord));
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(obj.LogBrush.ColorRef);
		// Only solid, null and hatched styles produce a brush; for any other style brush stays
		// null and nothing is added to the table.
		switch (obj.LogBrush.Style)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
			{
				// The hatch value is cast straight to HatchStyle, so the GDI hatch codes map by
				// number: 0 is Horizontal, 1 is Vertical, and so on.
				HatchStyle hatchStyle = (HatchStyle)obj.LogBrush.Hatch;
				// The hatch background uses the DC's current background colour at creation time,
				// not at draw time.
				int bkColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
				Color backColor = ColorTranslator.FromWin32(bkColor);
				brush = new HatchBrush(hatchStyle, color, backColor);
				break;
			}
		}
		if (brush != null)
		{
			int objectIndex = obj.ObjectIndex;
			GetDeviceContext().GetObjectTable().Add(brush, objectIndex);
		}
	}

	private void SetPolyFillMode(nint recordPtr)
	{
		BkModeRecord obj = (BkModeRecord)ReadStructure(recordPtr, typeof(BkModeRecord));
		// GDI uses 1 for alternate and 2 for winding, one above FillMode's 0 and 1. For example,
		// mode 2 gives 2 - 1 = 1, which is Winding.
		FillMode fillMode = (FillMode)(obj.Mode - 1);
		GetDeviceContext().SetFillMode(fillMode);
	}

	private void DrawPolyPolygon(byte[] data, bool isShortPoints)
	{
		if (data == null)
		{
			throw new ArgumentNullException("queryHead");
		}
		int lastPos = 0;
		int intSize = MetafilePlayerBase.Int32Size;
		ReadBounds(data, ref lastPos);
		int polygonCount = BitConverter.ToInt32(data, lastPos);
		lastPos += intSize;
		int pointCount = BitConverter.ToInt32(data, lastPos);
		lastPos += intSize;
		long pointSize = isShortPoints ? intSize : 2L * intSize;
		// Checks in long arithmetic that the counts plus the points fit in the remaining bytes.
		// For example, 2 polygons and 7 short points need 2*4 + 7*4 = 36 bytes after the header.
		if (polygonCount < 0 || pointCount < 0 || (long)polygonCount * intSize + (long)pointCount * pointSize > data.Length - lastPos)
		{
			throw new ArgumentException("Invalid polygon or point count.", "queryHead");
		}
		int[] array = ReadInt32Array(data, polygonCount, ref lastPos);
		Point[] array2 = ReadPoints(data, pointCount, ref lastPos, isShortPoints);
		int num = 0;
		using (GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().GetFillMode()))
		{
			for (int i = 0; i < polygonCount; i++)
			{
				int num2 = array[i];
				// Each polygon's count must fit in the points still unused; num is the offset of
				// the current polygon's first point in array2.
				if (num2 < 0 || num2 > array2.Length - num)
				{
					throw new ArgumentException("Invalid polygon point count.", "queryHead");
				}
				PointF[] array3 = new PointF[num2];
				int num3 = 0;
				bool flag = false;
				int num5 = num + num2;
				for (int num4 = num; num4 < num5; num4++)
				{
					PointF point = array2[num4];
					array3[num3] = point;
					// flag turns true once two consecutive points differ, so polygons whose points
					// all coincide (including empty or one-point ones) are skipped.
					if (num3 > 0 && array3[num3 - 1] != point)
					{
						flag = true;
					}
					num3++;
				}
				num += num3;
				if (flag)
				{
					graphicsPath.AddPolygon(array3);
					graphicsPath.CloseFigure();
				}
			}
			// While a path is open, the figures are appended to it and nothing is drawn.
			if (GetDeviceContext().IsInPath())
			{
				GetDeviceContext().GetPath().AddPath(graphicsPath, false);
				return;
			}
			if (GetDeviceContext().GetBrush() != null)
			{
				if (GetDeviceContext().GetFillMode() == FillMode.Winding)
				{
					GetGraphics().FillPath(GetDeviceContext().GetBrush(), graphicsPath);
				}
				else if (GetDeviceContext().GetFillMode() == FillMode.Alternate)
				{
					// Alternate-mode fills go through a Region built from the path.
					GetGraphics().FillRegion(GetDeviceContext().GetBrush(), new Region(graphicsPath));
				}
			}
			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().DrawPath(new Pen(GetDeviceContext().GetBrush()), graphicsPath);
			}
		}
	}

	private void SetMapModeRecord(nint recordPtr)
	{
		BkModeRecord obj = (BkModeRecord)ReadStructure(recordPtr, typeof(BkModeRecord));
		// The mode is passed only to the native DC; no GDI+ state changes here.
		GdiNative.SetMapMode(GetDeviceContext().GetHdc(), obj.Mode);
	}

	private void SetWindowOrigin(nint recordPtr)
	{
		PointSizeRecord obj = (PointSizeRecord)ReadStructure(recordPtr, typeof(PointSizeRecord));
		SizeRecord size = obj.Size;
		NativePoint previous = default(NativePoint);
		// The record's Size fields carry the new window origin, which is applied to the native DC.
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
	}

	private void SetWindowExtent(nint recordPtr)
	{
		PointSizeRecord obj = (PointSizeRecord)ReadStructure(recordPtr, typeof(PointSizeRecord));
		SizeRecord size = obj.Size;
		SizeRecord previous = default(SizeRecord);
		GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
	}

	private void SetViewportOrigin(nint recordPtr)
	{
		ViewportOriginRecord obj = (ViewportOriginRecord)ReadStructure(recordPtr, typeof(ViewportOriginRecord));
		NativePoint origin = obj.Origin;
		NativePoint previous = default(NativePoint);
		GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
	}

	private void SetViewportExtent(nint recordPtr)
	{
		PointSizeRecord obj = (PointSizeRecord)ReadStructure(recordPtr, typeof(PointSizeRecord));
		SizeRecord size = obj.Size;
		SizeRecord previous = default(SizeRecord);
		GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
	}

	/// <summary>
	/// True when neither dimension exceeds 1, for example (1, 0) or (-3, 1); (2, 1) returns false.
	/// </summary>
	private bool IsUnitSize(SizeRecord size)
	{
		if (size.Cx > 1)
		{
			return false;
		}
		return size.Cy <= 1;
	}

	private void ScaleViewportExtent(nint recordPtr)
	{
		ScaleExtentRecord obj = (ScaleExtentRecord)ReadStructure(recordPtr, typeof(ScaleExtentRecord));
		SizeRecord previous = default(SizeRecord);
		// CheckResult receives the native call's success flag.
		bool param = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), obj.XNum, obj.XDenom, obj.YNum, obj.YDenom, ref previous);
		MetafilePlayerBase.CheckResult(param);
	}

	private void ScaleWindowExtent(nint recordPtr)
	{
		ScaleExtentRecord obj = (ScaleExtentRecord)ReadStructure(recordPtr, typeof(ScaleExtentRecord));
		SizeRecord previous = default(SizeRecord);
		bool param = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), obj.XNum, obj.XDenom, obj.YNum, obj.YDenom, ref previous);
		MetafilePlayerBase.CheckResult(param);
	}

	private void BeginPathRecord(nint recordPtr)
	{
		bool param = GdiNative.BeginPath(GetDeviceContext().GetHdc());
		MetafilePlayerBase.CheckResult(param);
		FillMode fillMode = GetDeviceContext().GetFillMode();
		// A fresh GDI+ path is created with the current fill mode, and later drawing handlers
		// append to it while the in-path flag is set.
		GetDeviceContext().SetPath(new GraphicsPath(fillMode));
		GetDeviceContext().SetInPath(true);
	}

	private void MoveToPoint(nint recordPtr)
	{
		LinePointRecord obj = (LinePointRecord)ReadStructure(recordPtr, typeof(LinePointRecord));
		NativePoint point = obj.Point;
		GetDeviceContext().SetCurrentPoint(NativePoint.ToPointF(point));
	}

	private void LineToPoint(nint recordPtr)
	{
		LinePointRecord obj = (LinePointRecord)ReadStructure(recordPtr, typeof(LinePointRecord));
		NativePoint point = obj.Point;
		// The line starts at the DC's current point, as stored by MoveToPoint.
		PointF start = GetDeviceContext().GetCurrentPoint();
		PointF end = new PointF(point.X, point.Y);
		start = TransformPoint(start);
		// Both endpoints are mapped to device space and shifted by half the pen width on each
		// axis.
		start.X += GetDeviceContext().GetPen().Width / 2f;
		start.Y += GetDeviceContext().GetPen().Width / 2f;
		end = TransformPoint(end);
		end.X += GetDeviceContext().GetPen().Width / 2f;
		end.Y += GetDeviceContext().GetPen().Width / 2f;
		// The native DC receives the untransformed record coordinates, while GDI+ uses the
		// transformed ones.
		bool param = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
		MetafilePlayerBase.CheckResult(param);
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddLine(start, end);
			return;
		}
		if (GetDeviceContext().GetPen() == null)
		{
			return;
		}
		PointF[] points = new PointF[2] { start, end };
		GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
	}

	private void EndPathRecord(nint recordPtr)
	{
		bool param = GdiNative.EndPath(GetDeviceContext().GetHdc());
		MetafilePlayerBase.CheckResult(param);
		// The collected path stays on the DC so a later clip record can use it.
		GetDeviceContext().SetInPath(false);
	}

	private void AbortPathRecord(nint recordPtr)
	{
		bool param = GdiNative.AbortPath(GetDeviceContext().GetHdc());
		MetafilePlayerBase.CheckResult(param);
		GraphicsPath path = GetDeviceContext().GetPath();
		if (path != null)
		{
			// Abort drops the collected path as well as clearing the flag.
			GetDeviceContext().SetPath(null);
		}
		GetDeviceContext().SetInPath(false);
	}

	private void SelectClipRegion(nint recordPtr)
	{
		BkModeRecord obj = (BkModeRecord)ReadStructure(recordPtr, typeof(BkModeRecord));
		bool result = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), obj.Mode);
		MetafilePlayerBase.CheckResult(result);
		GraphicsPath path = GetDeviceContext().GetPath();
		if (path == null)
		{
			return;
		}
		COMBINE_RGN combine = (COMBINE_RGN)obj.Mode;
		CombineMode combineMode;
		// RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF (1 to 4) match CombineMode Intersect, Union, Xor
		// and Exclude by number. RGN_COPY is 5, which would be Complement, so it is mapped to
		// Replace.
		if (combine == COMBINE_RGN.RGN_COPY)
		{
			combineMode = CombineMode.Replace;
		}
		else
		{
			combineMode = (CombineMode)combine;
		}
		GetGraphics().SetClip(path, combineMode);
	}

	private void FillPolygonRecord(nint recordPtr)
	{
		PolyPolygonRecord obj = default(PolyPolygonRecord);
		obj = (PolyPolygonRecord)ReadStructureFields(recordPtr, obj);
		// The record's points are mapped to device space before use.
		PointF[] array = TransformPoints(obj.Points);
		try
		{
			if (GetDeviceContext().IsInPath())
			{
				GetDeviceContext().GetPath().AddPolygon(array);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().GetFillMode());
			graphicsPath.AddPolygon(array);
			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().FillPath(GetDeviceContext().GetBrush(), graphicsPath);
				// The vertical extent is recorded only when the polygon is filled.
				IncludePointsVerticalSpan(array);
			}
			if (GetDeviceContext().GetPen() != null)
			{
				Color color = GetDeviceContext().GetPen().Color;
				// A fully transparent pen, such as the one made for a null pen style, draws no
				// outline.
				if (color.A != 0)
				{
					GetGraphics().DrawPath(GetDeviceContext().GetPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void IncludePointsVerticalSpan(PointF[] points)
	{
		if (points == null)
		{
			return;
		}
		if (points.Length < 2)
		{
			return;
		}
		float top = points[0].Y;
		float bottom = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			// Because top and bottom both start at the first point's Y, the else-if cannot miss a
			// new minimum.
			if (points[i].Y > bottom)
			{
				bottom = points[i].Y;
			}
			else if (points[i].Y < top)
			{
				top = points[i].Y;
			}
		}
		// The height includes both end rows: Y values 10 and 14 give a span at 10 with height 5.
		VerticalSpan span = new VerticalSpan(top, bottom - top + 1f);
		GetPenObject().AddSpan(span);
	}

	private void SetIcmModeRecord(nint recordPtr)
	{
		BkModeRecord obj = (BkModeRecord)ReadStructure(recordPtr, typeof(BkModeRecord));
		// The ICM mode is only forwarded to the native DC.
		GdiNative.SetICMMode(GetDeviceContext().GetHdc(), obj.Mode);
	}
}
