/*
 * Replays one EMF record per method against two targets: the native GDI device context and a
 * managed System.Drawing surface. Pen and brush records become System.Drawing objects that are
 * stored in the device context's handle table under the record's index, and select or delete
 * records later find them by that index. Mapping-mode, window, viewport and ICM records are passed
 * to the native HDC. Path records keep an in-path flag and a managed GraphicsPath in the device
 * context: while the flag is set, line and polygon records add their geometry to that path instead
 * of drawing it, and the clip-path record later clips with it.
 */
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
	private void PlayCreateLogPen(nint A_0)
	{
		// The GDI pen style is one value with bit fields: the masks below pick out the pen type
		// (0xF0000), the dash style (0xF), the end cap (0xF00) and the line join (0xF000).
		LogPenRecord @struct = default(LogPenRecord);
		@struct = (LogPenRecord)ReadStructFields(A_0, @struct);
		PS_PEN_TYPE pS_PEN_TYPE = (PS_PEN_TYPE)(@struct.style & 0xF0000);
		float width = @struct.width;
		// Only geometric pens have their width converted from logical to device units; other pens
		// keep the width stored in the record.
		if (pS_PEN_TYPE == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = LogicalToDeviceWidth(width);
		}
		System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(@struct.color);
		System.Drawing.Pen pen = new System.Drawing.Pen(color, width);
		float miterLimit = 0f;
		// The miter limit is taken from the current native HDC rather than from the record, and it
		// is applied only when that query succeeds.
		bool flag = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit);
		if (flag)
		{
			pen.MiterLimit = miterLimit;
		}
		PS_PEN_STYLE pS_PEN_STYLE = (PS_PEN_STYLE)(@struct.style & 0xF);
		// The GDI dash styles 0 to 4 (solid through dash-dot-dot) have the same numbers as
		// DashStyle Solid through DashDotDot, so a direct cast works. Style 5 is the null pen,
		// which becomes a transparent pen, so PlayPolygon skips its outline.
		if ((int)pS_PEN_STYLE < 5)
		{
			pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)pS_PEN_STYLE;
		}
		else if ((int)pS_PEN_STYLE == 5)
		{
			pen.Color = System.Drawing.Color.Transparent;
		}
		PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE = (PS_PEN_CAP_STYLE)(@struct.style & 0xF00);
		switch (pS_PEN_CAP_STYLE)
		{
		case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			break;
		case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
			break;
		case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
			break;
		}
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE = (PS_PEN_JOIN_STYLE)(@struct.style & 0xF000);
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE2 = pS_PEN_JOIN_STYLE;
		switch (pS_PEN_JOIN_STYLE2)
		{
		case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
			break;
		case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			break;
		case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
			break;
		}
		int num = @struct.index;
		// The pen is stored under the slot index given in the record, so later select and delete
		// records can find it by that number.
		GetDeviceContext().GetHandleTable().AddObject(pen, num);
	}

	private void PlaySelectObject(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("HandleTable. objectIndex");
		}
		// The first four bytes of the record data hold the handle table slot index.
		int index = System.BitConverter.ToInt32(A_0, 0);
		object transforObject = GetDeviceContext().GetHandleTable().GetObject(index);
		GetDeviceContext().SelectObject(transforObject);
		if (transforObject is FontHandle2)
		{
			// A selected font is also kept in selectedFont, so later records can use it without
			// going through the handle table.
			selectedFont = (transforObject as FontHandle2).GetFont();
		}
	}

	private void PlayDeleteObject(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("DeleteObject. objectIndex");
		}
		int index = System.BitConverter.ToInt32(A_0, 0);
		// The object is removed from the handle table before it is passed to DeleteObject, so its
		// slot can be reused by a later create record.
		object transforObject = GetDeviceContext().GetHandleTable().RemoveObject(index);
		GetDeviceContext().DeleteObject(transforObject);
	}

	private void PlayCreateBrushIndirect(nint A_0)
	{
		System.Drawing.Brush brush = null;
		IndexedItem valueType = default(IndexedItem);
		valueType = (IndexedItem)ReadStruct(A_0, typeof(IndexedItem));
		System.Drawing.Color empty = System.Drawing.ColorTranslator.FromWin32(valueType.item.color);
		// Only solid, null and hatched styles make a brush. For any other style, brush stays null
		// and nothing is stored in the handle table at that index.
		switch (valueType.item.style)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new System.Drawing.SolidBrush(empty);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			// The GDI hatch codes are cast straight to HatchStyle. The background color comes from
			// the native HDC's current background color.
			System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)valueType.item.hatch;
			int bkColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
			System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32(bkColor);
			brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, empty, backColor);
			break;
		}
		}
		if (brush != null)
		{
			int num = valueType.count;
			GetDeviceContext().GetHandleTable().AddObject(brush, num);
		}
	}

	private void PlaySetPolyFillMode(nint A_0)
	{
		ModeRecord valueType = default(ModeRecord);
		valueType = (ModeRecord)ReadStruct(A_0, typeof(ModeRecord));
		// GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode has Alternate as 0 and
		// Winding as 1, so subtracting one maps them (2 becomes Winding).
		System.Drawing.Drawing2D.FillMode transforObject = (System.Drawing.Drawing2D.FillMode)(valueType.mode - 1);
		GetDeviceContext().SetFillMode(transforObject);
	}

	private void PlayPolyPolygon(byte[] A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("solidPartAndOutLine.aBitArray");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.IntSize;
		// ReadNativeRect moves startIndex past the bounds rectangle. The two integers after it are
		// the polygon count and the total point count.
		ReadNativeRect(A_0, ref startIndex);
		int startIndex2 = System.BitConverter.ToInt32(A_0, startIndex);
		startIndex += size;
		int startIndex3 = System.BitConverter.ToInt32(A_0, startIndex);
		startIndex += size;
		long remaining = (long)A_0.Length - startIndex;
		// The products are done in long so that huge counts cannot overflow int. Negative counts,
		// or counts that need more bytes than remain after the header, reject the record before
		// any array is read.
		if (startIndex2 < 0 || startIndex3 < 0 || (long)startIndex2 * size > remaining || (long)startIndex3 * 4L > remaining)
		{
			throw new System.ArgumentException("solidPartAndOutLine.aBitArray");
		}
		int[] array = ReadIntArray(A_0, startIndex2, ref startIndex);
		System.Drawing.Point[] array2 = ReadPointArray(A_0, startIndex3, ref startIndex, A_1);
		int num = 0;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());
		// The counts array holds one point count per polygon, and polygons take consecutive runs
		// of the point array. For example, counts [3, 4] with 7 points give points 0 to 2, then 3
		// to 6. The loop stops at a negative count or at a count that runs past the points left.
		for (int i = 0; i < startIndex2 && i < array.Length; i++)
		{
			int num2 = array[i];
			if (num2 < 0 || num2 > array2.Length - num)
			{
				break;
			}
			System.Drawing.PointF[] array3 = new System.Drawing.PointF[num2];
			int num3 = 0;
			bool flag = false;
			int j = num;
			for (int num4 = num + num2; j < num4; j++)
			{
				System.Drawing.PointF point = array2[j];
				array3[num3] = point;
				// flag becomes true only once two neighbouring points differ, so a polygon whose
				// points are all equal is not added to the path.
				if (num3 > 0 && array3[num3 - 1] != point)
				{
					flag = true;
				}
				num3++;
			}
			num += num2;
			if (flag)
			{
				graphicsPath.AddPolygon(array3);
				graphicsPath.CloseFigure();
			}
		}
		bool flag6 = GetDeviceContext().IsInPath();
		if (flag6)
		{
			GetDeviceContext().GetCurrentPath().AddPath(graphicsPath, false);
		}
		else
		{
			bool flag7 = GetDeviceContext().GetCurrentBrush() != null;
			if (flag7)
			{
				// A winding fill is drawn with FillPath. An alternate fill goes through a Region
				// built from the path.
				if (GetDeviceContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Winding)
				{
					GetGraphics().FillPath(GetDeviceContext().GetCurrentBrush(), graphicsPath);
				}
				else if (GetDeviceContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Alternate)
				{
					GetGraphics().FillRegion(GetDeviceContext().GetCurrentBrush(), new System.Drawing.Region(graphicsPath));
				}
			}
			bool flag8 = GetDeviceContext().GetCurrentPen() != null;
			if (flag8)
			{
				GetGraphics().DrawPath(new System.Drawing.Pen(GetDeviceContext().GetCurrentBrush()), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void PlaySetMapMode(nint A_0)
	{
		ModeRecord valueType = default(ModeRecord);
		valueType = (ModeRecord)ReadStruct(A_0, typeof(ModeRecord));
		GdiNative.SetMapMode(GetDeviceContext().GetHdc(), valueType.mode);
	}

	private void PlaySetWindowOrg(nint A_0)
	{
		WindowExtRecord valueType = default(WindowExtRecord);
		valueType = (WindowExtRecord)ReadStruct(A_0, typeof(WindowExtRecord));
		EmfSize extent = valueType.extent;
		NativePoint oldPoint = default(NativePoint);
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), extent.width, extent.height, ref oldPoint);
	}

	private void PlaySetWindowExt(nint A_0)
	{
		WindowExtRecord valueType = default(WindowExtRecord);
		valueType = (WindowExtRecord)ReadStruct(A_0, typeof(WindowExtRecord));
		EmfSize extent = valueType.extent;
		EmfSize oldPoint = default(EmfSize);
		GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.width, extent.height, ref oldPoint);
	}

	private void PlaySetViewportOrg(nint A_0)
	{
		ViewportOrgRecord valueType = default(ViewportOrgRecord);
		valueType = (ViewportOrgRecord)ReadStruct(A_0, typeof(ViewportOrgRecord));
		NativePoint origin = valueType.origin;
		NativePoint oldPoint = default(NativePoint);
		GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.x, origin.y, ref oldPoint);
	}

	private void PlaySetViewportExt(nint A_0)
	{
		WindowExtRecord valueType = default(WindowExtRecord);
		valueType = (WindowExtRecord)ReadStruct(A_0, typeof(WindowExtRecord));
		EmfSize extent = valueType.extent;
		EmfSize oldPoint = default(EmfSize);
		GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.width, extent.height, ref oldPoint);
	}

	private bool IsUnitExtent(EmfSize A_0)
	{
		// Both dimensions must be at most one: (1, 1) and (0, -3) count as unit extents, (1, 2)
		// does not.
		return A_0.width <= 1 && A_0.height <= 1;
	}

	private void PlayScaleViewportExt(nint A_0)
	{
		ScaleExtentRecord valueType = default(ScaleExtentRecord);
		valueType = (ScaleExtentRecord)ReadStruct(A_0, typeof(ScaleExtentRecord));
		int xNum = valueType.xNum;
		int xDenom = valueType.xDenom;
		int yNum = valueType.yNum;
		int yDenom = valueType.yDenom;
		EmfSize oldPoint = default(EmfSize);
		bool flag = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), xNum, xDenom, yNum, yDenom, ref oldPoint);
		EmfPlayerBase.CheckResult(flag);
	}

	private void PlayScaleWindowExt(nint A_0)
	{
		ScaleExtentRecord valueType = default(ScaleExtentRecord);
		valueType = (ScaleExtentRecord)ReadStruct(A_0, typeof(ScaleExtentRecord));
		int xNum = valueType.xNum;
		int xDenom = valueType.xDenom;
		int yNum = valueType.yNum;
		int yDenom = valueType.yDenom;
		EmfSize oldPoint = default(EmfSize);
		bool flag = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), xNum, xDenom, yNum, yDenom, ref oldPoint);
		EmfPlayerBase.CheckResult(flag);
	}

	private void PlayBeginPath(nint A_0)
	{
		bool flag = GdiNative.BeginPath(GetDeviceContext().GetHdc());
		EmfPlayerBase.CheckResult(flag);
		System.Drawing.Drawing2D.FillMode currentFillMode = GetDeviceContext().GetFillMode();
		// The managed path starts with the fill mode in effect when the path begins. It receives
		// the geometry of later line and polygon records until EndPath or AbortPath.
		GetDeviceContext().SetPath(new System.Drawing.Drawing2D.GraphicsPath(currentFillMode));
		GetDeviceContext().SetInPath(true);
	}

	private void PlayMoveTo(nint A_0)
	{
		PointRecord valueType = default(PointRecord);
		valueType = (PointRecord)ReadStruct(A_0, typeof(PointRecord));
		NativePoint target = valueType.point;
		GetDeviceContext().SetCurrentPoint(NativePoint.ToPointF(target));
	}

	private void PlayLineTo(nint A_0)
	{
		PointRecord valueType = default(PointRecord);
		valueType = (PointRecord)ReadStruct(A_0, typeof(PointRecord));
		NativePoint target = valueType.point;
		// The start is the stored current point. Both ends are converted to device units and moved
		// by half the pen width on each axis, so a pen of width 2 moves each end by (1, 1).
		System.Drawing.PointF startPoint = GetDeviceContext().GetCurrentPoint();
		System.Drawing.PointF point = new System.Drawing.PointF(target.x, target.y);
		startPoint = LogicalToDevicePoint(startPoint);
		startPoint.X += GetDeviceContext().GetCurrentPen().Width / 2f;
		startPoint.Y += GetDeviceContext().GetCurrentPen().Width / 2f;
		point = LogicalToDevicePoint(point);
		point.X += GetDeviceContext().GetCurrentPen().Width / 2f;
		point.Y += GetDeviceContext().GetCurrentPen().Width / 2f;
		// The native LineTo gets the untransformed logical coordinates, so the HDC's own current
		// position follows the record.
		bool flag = GdiNative.LineTo(GetDeviceContext().GetHdc(), target.x, target.y);
		EmfPlayerBase.CheckResult(flag);
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetCurrentPath().AddLine(startPoint, point);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null)
		{
			System.Drawing.PointF[] points = new System.Drawing.PointF[2] { startPoint, point };
			GetGraphics().DrawLines(GetDeviceContext().GetCurrentPen(), points);
		}
	}

	private void PlayEndPath(nint A_0)
	{
		bool flag = GdiNative.EndPath(GetDeviceContext().GetHdc());
		EmfPlayerBase.CheckResult(flag);
		// Only the in-path flag is cleared. The managed path is kept so that a later
		// PlaySelectClipPath can still clip with it.
		GetDeviceContext().SetInPath(false);
	}

	private void PlayAbortPath(nint A_0)
	{
		bool flag = GdiNative.AbortPath(GetDeviceContext().GetHdc());
		EmfPlayerBase.CheckResult(flag);
		if (GetDeviceContext().GetCurrentPath() != null)
		{
			// Dropping the managed path also means that a later clip-path record does nothing on
			// the managed surface.
			GetDeviceContext().SetPath(null);
		}
		GetDeviceContext().SetInPath(false);
	}

	private void PlaySelectClipPath(nint A_0)
	{
		ModeRecord valueType = default(ModeRecord);
		valueType = (ModeRecord)ReadStruct(A_0, typeof(ModeRecord));
		bool flag = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), valueType.mode);
		EmfPlayerBase.CheckResult(flag);
		System.Drawing.Drawing2D.GraphicsPath currentPath = GetDeviceContext().GetCurrentPath();
		if (currentPath != null)
		{
			COMBINE_RGN cOMBINE_RGN = (COMBINE_RGN)valueType.mode;
			// GDI numbers RGN_AND through RGN_DIFF as 1 to 4, which equal CombineMode Intersect,
			// Union, Xor and Exclude. RGN_COPY (5) would be Complement, so it is mapped to 0
			// (Replace) instead.
			int value = (cOMBINE_RGN == COMBINE_RGN.RGN_COPY) ? 0 : (int)cOMBINE_RGN;
			System.Drawing.Drawing2D.CombineMode combineMode = (System.Drawing.Drawing2D.CombineMode)value;
			GetGraphics().SetClip(currentPath, combineMode);
		}
	}

	private void PlayPolygon(nint A_0)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = null;
		IntPolyPointsRecord spr = default(IntPolyPointsRecord);
		spr = (IntPolyPointsRecord)ReadStructFields(A_0, spr);
		System.Drawing.PointF[] array = ToPointFArray(spr.points);
		try
		{
			if (!GetDeviceContext().IsInPath())
			{
				graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());
				graphicsPath.AddPolygon(array);
				System.Drawing.Brush brush = GetDeviceContext().GetCurrentBrush();
				// Filling is skipped when there is no brush or when the brush is a fully
				// transparent solid brush, such as the one made for BS_NULL. Only polygons that
				// are actually filled are passed to RecordVerticalRange.
				if (brush != null && (!(brush is System.Drawing.SolidBrush) || ((System.Drawing.SolidBrush)brush).Color.A != 0))
				{
					GetGraphics().FillPath(brush, graphicsPath);
					RecordVerticalRange(array);
				}
				if (GetDeviceContext().GetCurrentPen() != null && GetDeviceContext().GetCurrentPen().Color.A != 0)
				{
					GetGraphics().DrawPath(GetDeviceContext().GetCurrentPen(), graphicsPath);
				}
				graphicsPath.Dispose();
			}
			else
			{
				GetDeviceContext().GetCurrentPath().AddPolygon(array);
			}
		}
		catch (System.Exception)
		{
		}
	}

	private void RecordVerticalRange(System.Drawing.PointF[] A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		// Point lists with fewer than two points do not record a range.
		if (A_0.Length < 2)
		{
			return;
		}
		float num = A_0[0].Y;
		float num2 = A_0[0].Y;
		for (int i = 1; i < A_0.Length; i++)
		{
			if (A_0[i].Y < num)
			{
				num = A_0[i].Y;
			}
			if (A_0[i].Y > num2)
			{
				num2 = A_0[i].Y;
			}
		}
		// The range starts at the smallest Y, and its height counts both end rows. For Y values
		// 10, 20 and 15, that is start 10 and height 20 - 10 + 1 = 11.
		VerticalRange valueType = new VerticalRange(num, num2 - num + 1f);
		GetBrush().AddRange(valueType);
	}

	private void PlaySetIcmMode(nint A_0)
	{
		ModeRecord valueType = default(ModeRecord);
		valueType = (ModeRecord)ReadStruct(A_0, typeof(ModeRecord));
		// The mode is passed to the native HDC with no managed counterpart.
		GdiNative.SetICMMode(GetDeviceContext().GetHdc(), valueType.mode);
	}
}
