/*
 * Replays enhanced-metafile records against a native GDI device context and mirrors their effect
 * into GDI+ objects. Each handler reads its record from a pointer or byte array and forwards state
 * changes to the handle from DeviceContext().smu(). Handlers that create objects build a Pen or
 * Brush and store it in the table from smt() under the record's index, for the select and store
 * handlers to look up later. Drawing handlers check sne(): when it is true they add to the
 * GraphicsPath from sna() instead of drawing through Context.nsw. BeginPathRecord, EndPathRecord
 * and AbortPathRecord set and clear that path state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : GraphicsRendererBase
{

	private void CreatePen(IntPtr A_0)
	{
		PS_PEN_TYPE pS_PEN_TYPE;
		float num;
		PenRecord record = default(PenRecord);
		record = (PenRecord)MarshalStructureFields(A_0, record);
		// The 0xF0000 mask keeps only the pen-type bits; the style, cap and join bits are masked
		// out separately below.
		pS_PEN_TYPE = (PS_PEN_TYPE)(record.acby & 983040);
		num = record.acbz;
		// Only geometric pens have their width passed through jcr; any other pen keeps the
		// record's raw width.
		if (pS_PEN_TYPE == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			num = jcr(num);
		}
		Pen pen = new Pen(ColorTranslator.FromWin32(record.accb), num);
		float num2;
		// The miter limit comes from the current DC and is copied only when GetMiterLimit
		// succeeds; otherwise the GDI+ default stays.
		bool miterLimit = GdiNative.GetMiterLimit(DeviceContext().smu(), out num2);
		if (miterLimit)
		{
			pen.MiterLimit = num2;
		}
		PS_PEN_STYLE pS_PEN_STYLE = (PS_PEN_STYLE)(record.acby & 0xF);
		// Styles below PS_NULL are cast straight to DashStyle, so their numeric values must match.
		// Styles above PS_NULL leave the pen solid.
		if (pS_PEN_STYLE < PS_PEN_STYLE.PS_NULL)
		{
			pen.DashStyle = (DashStyle)pS_PEN_STYLE;
		}
		else if (pS_PEN_STYLE == PS_PEN_STYLE.PS_NULL)
		{
			// A null pen is still stored, but as transparent. PaintPolygon skips stroking with a
			// zero-alpha pen.
			pen.Color = Color.Transparent;
		}
		PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE = (PS_PEN_CAP_STYLE)(record.acby & 0xF00);
		// Only EndCap is set. Cap values not listed leave the GDI+ default.
		switch (pS_PEN_CAP_STYLE)
		{
		case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
			pen.EndCap = LineCap.Round;
			break;
		case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
			pen.EndCap = LineCap.Square;
			break;
		case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
			pen.EndCap = LineCap.Flat;
			break;
		}
		PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE = (PS_PEN_JOIN_STYLE)(record.acby & 0xF000);
		switch (pS_PEN_JOIN_STYLE)
		{
		case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
			pen.LineJoin = LineJoin.Round;
			break;
		case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
			pen.LineJoin = LineJoin.Bevel;
			break;
		case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
			pen.LineJoin = LineJoin.Miter;
			break;
		}
		int num3 = record.acbt;
		// The pen is stored under the record's object index, so a later select record with that
		// index finds it.
		DeviceContext().smt().ylr(pen, num3);
	}

	private void SelectStoredObject(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u885c\u65a3\u4b38\u54c1\u5566\u6dce囄봅愇\u30c9㻋ࣉ\u2ffcྍỏ\u2dfb≽㢍㇏ᕃ㷒㥐㶑⥓塕䥗星Ꭱ", '\t'));
		}
		// The first four bytes hold the object-table index. A null array throws above, and an
		// array shorter than four bytes throws from BitConverter.
		int index = BitConverter.ToInt32(A_0, 0);
		object o = DeviceContext().smt().ylq(index);
		DeviceContext().smw(o);
		// Selecting a font also refreshes jcn from the selection's snq().
		if (o is FontSelection)
		{
			jcn = (o as FontSelection).snq();
		}
	}

	private void StoreObjectFromRecord(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u885c\u65a3\u4b38\u54c1\u5566\u6dce囄봅愇\u30c9㻋ࣉ\u2ffcྍỏ\u2dfb≽㢍㇏ᕃ㷒㥐㶑⥓塕䥗星Ꭱ", '\u0006'));
		}
		int index = BitConverter.ToInt32(A_0, 0);
		// Same index layout as SelectStoredObject, but the looked-up object is passed to sni
		// instead of being selected.
		object o = DeviceContext().smt().yls(index);
		DeviceContext().sni(o);
	}

	private void CreateBrush(IntPtr A_0)
	{
		IndexedEntry record = (IndexedEntry)MarshalStructure(A_0, typeof(IndexedEntry));
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(record.accy.accv);
		BS_BRUSH_STYLE style = record.accy.accu;
		BS_BRUSH_STYLE bS_BRUSH_STYLE = style;
		switch (bS_BRUSH_STYLE)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
			{
				// The hatch index is cast straight to HatchStyle. The background color is read
				// from the DC when the brush is created, so later background changes do not alter
				// this brush.
				HatchStyle hatchstyle = (HatchStyle)record.accy.accw;
				int bkColor = GdiNative.GetBkColor(DeviceContext().smu());
				Color backColor = ColorTranslator.FromWin32(bkColor);
				brush = new HatchBrush(hatchstyle, color, backColor);
				break;
			}
		}
		// Brush styles not handled above leave brush null, and nothing is stored under that index.
		if (brush != null)
		{
			int index = record.Index;
			DeviceContext().smt().ylr(brush, index);
		}
	}

	private void SetPolyFillMode(IntPtr A_0)
	{
		ModeRecord record = (ModeRecord)MarshalStructure(A_0, typeof(ModeRecord));
		// GDI numbers fill modes from one and FillMode from zero. For example, a record mode of 2
		// becomes FillMode 1 (Winding).
		FillMode f = (FillMode)(record.Mode - 1);
		DeviceContext().smw(f);
	}

	private void DrawPolyPolygon(byte[] A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u885c\u65a3\u4b38\u54c1\u5566\u6dce囄봅愇\u30c9㻋ࣉ\u2ffcྍỏ\u2dfb≽㢍㇏ᕃ㷒㥐㶑⥓塕䥗星Ꭱ", '\u000b'));
		}
		int num = 0;
		// Advances the offset past data that comes before the polygon count and the total point
		// count.
		__n4a44dc15364204a80fe80e90(A_0, ref num);
		int num2 = BitConverter.ToInt32(A_0, num);
		num += IntSize;
		int num3 = BitConverter.ToInt32(A_0, num);
		num += IntSize;
		// Counts how many IntSize-sized values remain after the two counts. Both counts must fit
		// in that space, or the record is dropped without drawing. The check is written as a
		// subtraction, so adding the counts cannot overflow. For example, with 10 values left, 2
		// polygons and 8 points pass, but 2 polygons and 9 points return.
		int remaining = (A_0.Length - num) / IntSize;
		if (num2 < 0 || num3 < 0 || num2 > remaining || num3 > remaining - num2)
		{
			return;
		}
		int[] point_counts = __n4a44dc15364204a80fe80e90(A_0, num2, ref num);
		Point[] points = __n4a44dc15364204a80fe80e90(A_0, num3, ref num, A_1);
		int num4 = 0;
		GraphicsPath graphicsPath = new GraphicsPath(DeviceContext().snk());
		for (int i = 0; i < num2; i++)
		{
			int num5 = point_counts[i];
			// A negative count, or one that would read past the points array, stops processing of
			// this and all later polygons.
			if (num5 < 0 || num5 > points.Length - num4)
			{
				break;
			}
			PointF[] array = new PointF[num5];
			int num6 = 0;
			bool flag = false;
			int num7 = num4;
			int num8 = num4 + num5;
			while (num7 < num8)
			{
				array[num6] = points[num7];
				// The flag turns true once any point differs from the one before it. Polygons
				// whose points are all equal are skipped.
				if (num6 > 0 && array[num6] != array[num6 - 1])
				{
					flag = true;
				}
				num6++;
				num7++;
			}
			num4 += num6;
			if (flag)
			{
				graphicsPath.AddPolygon(array);
				graphicsPath.CloseFigure();
			}
		}
		if (DeviceContext().sne())
		{
			DeviceContext().sna().AddPath(graphicsPath, false);
		}
		else
		{
			// In Winding mode the path is filled directly. In Alternate mode it is filled as a
			// Region built from the path.
			if (DeviceContext().smy() != null && DeviceContext().snk() == FillMode.Winding)
			{
				Context.nsw(DeviceContext().smy(), graphicsPath);
			}
			else if (DeviceContext().smy() != null && DeviceContext().snk() == FillMode.Alternate)
			{
				Context.nsw(DeviceContext().smy(), new Region(graphicsPath));
			}
			if (DeviceContext().smz() != null)
			{
				Context.nsw(new Pen(DeviceContext().smy()), graphicsPath);
			}
		}
		// AddPath copies the figures, so the temporary path can be disposed even after it was
		// added to the open path.
		graphicsPath.Dispose();
	}

	private void SetMapMode(IntPtr A_0)
	{
		ModeRecord record = (ModeRecord)MarshalStructure(A_0, typeof(ModeRecord));
		GdiNative.SetMapMode(DeviceContext().smu(), record.Mode);
	}

	private void SetWindowOrigin(IntPtr A_0)
	{
		ExtentRecord2 extentRecord = (ExtentRecord2)MarshalStructure(A_0, typeof(ExtentRecord2));
		IntSize size = extentRecord.Extent;
		PointConverter previous = default(PointConverter);
		// Origin records share the extent layout, so Width and Height carry x and y here.
		GdiNative.SetWindowOrgEx(DeviceContext().smu(), size.Width, size.Height, ref previous);
	}

	private void SetWindowExtent(IntPtr A_0)
	{
		ExtentRecord2 extentRecord = (ExtentRecord2)MarshalStructure(A_0, typeof(ExtentRecord2));
		IntSize size = extentRecord.Extent;
		IntSize previous = default(IntSize);
		GdiNative.SetWindowExtEx(DeviceContext().smu(), size.Width, size.Height, ref previous);
	}

	private void SetViewportOrigin(IntPtr A_0)
	{
		ViewportOriginRecord originRecord = (ViewportOriginRecord)MarshalStructure(A_0, typeof(ViewportOriginRecord));
		PointConverter origin = originRecord.Origin;
		PointConverter previous = default(PointConverter);
		GdiNative.SetViewportOrgEx(DeviceContext().smu(), origin.X, origin.Y, ref previous);
	}

	private void SetViewportExtent(IntPtr A_0)
	{
		ExtentRecord2 extentRecord = (ExtentRecord2)MarshalStructure(A_0, typeof(ExtentRecord2));
		IntSize size = extentRecord.Extent;
		IntSize previous = default(IntSize);
		GdiNative.SetViewportExtEx(DeviceContext().smu(), size.Width, size.Height, ref previous);
	}

	private bool IsUnitExtent(IntSize A_0)
	{
		// True only when both sides are at most one. For example, (1, 0) gives true and (2, 1)
		// gives false.
		if (A_0.Width <= 1)
		{
			return A_0.Height <= 1;
		}
		return false;
	}

	private void ScaleViewportExtent(IntPtr A_0)
	{
		ScaleRecord scaleRecord = (ScaleRecord)MarshalStructure(A_0, typeof(ScaleRecord));
		IntSize previous = default(IntSize);
		bool result = GdiNative.ScaleViewportExtEx(DeviceContext().smu(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref previous);
		// CheckLastError receives the native call's result, so a failed scale is reported there.
		CheckLastError(result);
	}

	private void ScaleWindowExtent(IntPtr A_0)
	{
		ScaleRecord scaleRecord = (ScaleRecord)MarshalStructure(A_0, typeof(ScaleRecord));
		IntSize previous = default(IntSize);
		bool result = GdiNative.ScaleWindowExtEx(DeviceContext().smu(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref previous);
		CheckLastError(result);
	}

	private void BeginPathRecord(IntPtr A_0)
	{
		bool result = GdiNative.BeginPath(DeviceContext().smu());
		CheckLastError(result);
		// The new path takes the fill mode that is current when the path begins.
		FillMode fillMode = DeviceContext().snk();
		DeviceContext().smw(new GraphicsPath(fillMode));
		DeviceContext().smw(true);
	}

	private void MoveToPoint(IntPtr A_0)
	{
		MoveToRecord moveToRecord = (MoveToRecord)MarshalStructure(A_0, typeof(MoveToRecord));
		PointConverter point = moveToRecord.Point;
		// Stores the current position in logical coordinates. DrawLineSegment2 reads it back as
		// the line's start.
		DeviceContext().smw(PointConverter.ToPointF(point));
	}

	private void DrawLineSegment2(IntPtr A_0)
	{
		MoveToRecord record = (MoveToRecord)MarshalStructure(A_0, typeof(MoveToRecord));
		PointConverter point = record.Point;
		PointF pointF = DeviceContext().snd();
		PointF pointF2 = new PointF(point.X, point.Y);
		// Both endpoints are converted to device space and then shifted by half the pen width on
		// each axis.
		pointF = TransformPointToDevice(pointF);
		if (DeviceContext().smz() != null)
		{
			pointF.X += (float)DeviceContext().smz().Width / 2f;
			pointF.Y += (float)DeviceContext().smz().Width / 2f;
		}
		pointF2 = TransformPointToDevice(pointF2);
		if (DeviceContext().smz() != null)
		{
			pointF2.X += (float)DeviceContext().smz().Width / 2f;
			pointF2.Y += (float)DeviceContext().smz().Width / 2f;
		}
		// LineTo gets the untransformed logical point, so the native DC's current position moves
		// as well.
		bool num = GdiNative.LineTo(DeviceContext().smu(), point.X, point.Y);
		CheckLastError(num);
		if (DeviceContext().sne())
		{
			DeviceContext().sna().AddLine(pointF, pointF2);
		}
		else if (DeviceContext().smz() != null)
		{
			PointF[] points = new PointF[2] { pointF, pointF2 };
			Context.nsw(DeviceContext().smz(), points);
		}
	}

	private void EndPathRecord(IntPtr A_0)
	{
		bool result = GdiNative.EndPath(DeviceContext().smu());
		CheckLastError(result);
		// Only the flag is cleared. The GraphicsPath stays in place for a later clip-path record.
		DeviceContext().smw(false);
	}

	private void AbortPathRecord(IntPtr A_0)
	{
		bool result = GdiNative.AbortPath(DeviceContext().smu());
		CheckLastError(result);
		GraphicsPath graphicsPath = DeviceContext().sna();
		if (graphicsPath != null)
		{
			// Aborting discards the recorded path.
			DeviceContext().smw((GraphicsPath)null);
		}
		DeviceContext().smw(false);
	}

	private void SelectClipPathRecord(IntPtr A_0)
	{
		ModeRecord record = (ModeRecord)MarshalStructure(A_0, typeof(ModeRecord));
		bool result = GdiNative.SelectClipPath(DeviceContext().smu(), record.Mode);
		CheckLastError(result);
		GraphicsPath path = DeviceContext().sna();
		if (path == null)
		{
			// Without a recorded path, only the native clip is changed.
			return;
		}
		COMBINE_RGN combine = (COMBINE_RGN)record.Mode;
		// RGN_COPY maps to 0 (CombineMode.Replace). The other modes are cast directly, which
		// relies on RGN_AND through RGN_DIFF matching Intersect through Exclude.
		int num = ((combine != COMBINE_RGN.RGN_COPY) ? ((int)combine) : 0);
		CombineMode combineMode = (CombineMode)num;
		Context.nsw(path, combineMode);
	}

	private void PaintPolygon(IntPtr A_0)
	{
		PolygonRecord record = default(PolygonRecord);
		record = (PolygonRecord)MarshalStructureFields(A_0, record);
		PointF[] array = __n4fc82b26aecb47d2868c4efb(record.acer);
		// Any exception while drawing is swallowed, and the polygon is skipped.
		try
		{
			if (DeviceContext().sne())
			{
				DeviceContext().sna().AddPolygon(array);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(DeviceContext().snk());
			graphicsPath.AddPolygon(array);
			if (DeviceContext().smy() != null)
			{
				Context.nsw(DeviceContext().smy(), graphicsPath);
				// Only a filled polygon widens the invalid region. A stroke alone does not.
				ExpandInvalidRegion(array);
			}
			if (DeviceContext().smz() != null)
			{
				Color color = DeviceContext().smz().Color;
				if (color.A != 0)
				{
					Context.nsw(DeviceContext().smz(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void ExpandInvalidRegion(PointF[] A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		// With fewer than two points, no span is recorded.
		if (A_0.Length < 2)
		{
			return;
		}
		float num = A_0[0].Y;
		float val = A_0[0].Y;
		for (int i = 1; i < A_0.Length; i++)
		{
			if (A_0[i].Y > val)
			{
				val = A_0[i].Y;
			}
			else if (A_0[i].Y < num)
			{
				num = A_0[i].Y;
			}
		}
		// The span is inclusive, hence the added one. For example, Y values 10, 25 and 18 give a
		// span starting at 10 with height 16.
		VerticalSpan span = new VerticalSpan(num, val - num + 1f);
		BrushState.kvi(span);
	}

	private void SetIcmMode(IntPtr A_0)
	{
		ModeRecord record = (ModeRecord)MarshalStructure(A_0, typeof(ModeRecord));
		// Like the map-mode handler, this only updates the native DC and creates no GDI+ state.
		GdiNative.SetICMMode(DeviceContext().smu(), record.Mode);
	}
}
