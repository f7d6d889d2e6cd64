/*
 * Replays Windows enhanced-metafile records in two places at once: the native device context
 * behind GetDeviceContext().GetHdc() and a managed System.Drawing canvas. Each Play method reads
 * its record into a struct with ReadRecord, or parses raw bytes. Pens and brushes are converted to
 * GDI+ objects and stored in the device context's object table under the record's index.
 * SelectObject and DeleteObject later look them up by that key. Path records toggle an in-path
 * flag on the device context. While it is set, geometry is added to the shared GraphicsPath
 * instead of being drawn, until clipping or another record uses it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : ByteSizes {
	private void PlayCreatePen(nint record)
	{
		// Style packs four fields, each isolated by its own mask: pen type in 0xF0000, join in
		// 0xF000, end cap in 0xF00 and line style in 0xF.
		LogPen sPStruct = default(LogPen);
		sPStruct = (LogPen)ReadRecord(record, sPStruct);
		PS_PEN_TYPE penType = (PS_PEN_TYPE)(sPStruct.Style & 0xF0000);
		float width = sPStruct.Width;
		// Only geometric pens are scaled by the current transform; cosmetic pens keep their
		// logical width.
		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = TransformWidth(width);
		}
		// FromWin32 reads the COLORREF layout, with red in the low byte.
		Color color = ColorTranslator.FromWin32(sPStruct.Color);
		Pen pen = new Pen(color, width);
		float miterLimit;
		// The miter limit comes from the live native DC rather than from the record, so it
		// reflects whatever earlier records set there.
		bool hasMiterLimit = GdiFunctions.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit);
		PS_PEN_STYLE stylePen = (PS_PEN_STYLE)(sPStruct.Style & 0xF);
		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(sPStruct.Style & 0xF000);
		// Joins or caps outside the three handled values leave the Pen's GDI+ defaults in place.
		if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
		{
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
		{
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
		{
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
		}
		PS_PEN_CAP_STYLE endCap = (PS_PEN_CAP_STYLE)(sPStruct.Style & 0xF00);
		if (endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
		{
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
		}
		else if (endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
		{
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
		}
		else if (endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
		{
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
		}
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		// GDI line styles 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) share numeric values
		// with DashStyle, so a direct cast works. Style 5 is the null pen, which is kept but made
		// transparent. Higher values leave the pen solid.
		if ((int)stylePen < 5)
		{
			pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)stylePen;
		}
		else if ((int)stylePen == 5)
		{
			pen.Color = Color.Transparent;
		}
		// The pen is stored under the record's object index, replacing nothing else. It is drawn
		// with only after a later select record picks that index.
		GetDeviceContext().GetObjectTable().Add(pen, sPStruct.ObjectIndex);
	}

	/// <summary>
	/// The first four bytes of data are the object-table key. A key with no entry passes whatever
	/// Get returns straight to the device context.
	/// </summary>
	private void SelectObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		int key = BitConverter.ToInt32(data, 0);
		object obj = GetDeviceContext().GetObjectTable().Get(key);
		GetDeviceContext().SelectObject(obj);
		// selectedColor changes only for GdiObject entries, so selecting a plain Pen or Brush
		// leaves the previous color in effect.
		if (obj is GdiObject)
		{
			selectedColor = ((GdiObject)obj).GetColor();
		}
	}

	private void DeleteObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		int key = BitConverter.ToInt32(data, 0);
		// The entry leaves the table first and is then handed to the device context, which may
		// still hold it as the selected object.
		object element = GetDeviceContext().GetObjectTable().Remove(key);
		GetDeviceContext().ReleaseObject(element);
	}

	private void PlayCreateBrush(nint record)
	{
		Type recordType = typeof(LogBrushRecord);
		LogBrushRecord sPStruct = (LogBrushRecord)ReadRecord(record, recordType);
		Brush brush = null;
		System.Drawing.Color color = ColorTranslator.FromWin32(sPStruct.LogBrush.Color);
		BS_BRUSH_STYLE styleBrush = sPStruct.LogBrush.Style;
		// Styles other than solid, null and hatched produce no brush, and nothing is added to the
		// table for that index.
		if (styleBrush == BS_BRUSH_STYLE.BS_SOLID)
		{
			brush = new System.Drawing.SolidBrush(color);
		}
		else if (styleBrush == BS_BRUSH_STYLE.BS_NULL)
		{
			// The null brush is still stored as an object, so GetBrush() can return it and fills
			// still run, painting with Color.Empty.
			brush = new System.Drawing.SolidBrush(Color.Empty);
		}
		else if (styleBrush == BS_BRUSH_STYLE.BS_HATCHED)
		{
			// GDI hatch codes 0 to 5 line up numerically with the first six HatchStyle values. The
			// background comes from the native DC's current background color.
			System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)sPStruct.LogBrush.Hatch;
			int bkColor = GdiFunctions.GetBkColor(GetDeviceContext().GetHdc());
			System.Drawing.Color backColor = ColorTranslator.FromWin32(bkColor);
			brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, backColor);
		}
		if (brush != null)
		{
			int objectIndex = sPStruct.ObjectIndex;
			GetDeviceContext().GetObjectTable().Add(brush, objectIndex);
		}
	}

	private void PlaySetPolyFillMode(nint record)
	{
		Type recordType = typeof(ValueRecord);
		ValueRecord sPStruct = (ValueRecord)ReadRecord(record, recordType);
		// GDI uses ALTERNATE = 1 and WINDING = 2, and FillMode uses Alternate = 0 and Winding = 1.
		// A record value of 2 therefore becomes 1, which is Winding.
		System.Drawing.Drawing2D.FillMode fillMode = (System.Drawing.Drawing2D.FillMode)(sPStruct.Value - 1);
		GetDeviceContext().SetPolyFillMode(fillMode);
	}

	private void PlayPolyPolygon(byte[] data, bool compact)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		int offset = 0;
		int intSize = ByteSizes.Int32Size;
		// The record starts with a bounds rectangle, then the polygon count, the point count, one
		// Int32 per polygon and finally the points.
		ReadBounds(data, ref offset);
		int polygonCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		// Compact records store each point as two 16-bit values (4 bytes); the others use two
		// 32-bit values (8 bytes).
		long pointSize = compact ? 2L * sizeof(short) : 2L * intSize;
		// The size test is done in long arithmetic so large counts cannot overflow. For example, 2
		// polygons and 6 full-size points need 2*4 + 6*8 = 56 bytes after the header.
		if (polygonCount < 0 || pointCount < 0 || (long)polygonCount * intSize + (long)pointCount * pointSize > (long)data.Length - offset)
		{
			throw new ArgumentException("Polygon or point count exceeds the record data.", nameof(data));
		}
		int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
		System.Drawing.Point[] points = ReadPoints(data, pointCount, ref offset, compact);
		int start = 0;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetPolyFillMode());
		for (int j = 0; j < polygonCount; j++)
		{
			int count = polygonPointCounts[j];
			// Each polygon takes the next count points in sequence. The running start must never
			// pass the end of the shared point array.
			if (count < 0 || count > points.Length - start)
			{
				throw new ArgumentException("Polygon point count exceeds the total point count.", nameof(data));
			}
			System.Drawing.PointF[] polygon = new System.Drawing.PointF[count];
			int filled = 0;
			bool hasDistinctPoints = false;
			int end = start + count;
			for (int i = start; i < end; i++)
			{
				PointF point = (PointF)points[i];
				polygon[filled] = point;
				// Polygons whose points are all identical are skipped, since they have no area or
				// outline to add. An empty polygon (count 0) is skipped the same way.
				if (filled > 0 && polygon[filled - 1] != point)
				{
					hasDistinctPoints = true;
				}
				filled++;
			}
			start += filled;
			if (hasDistinctPoints)
			{
				graphicsPath.AddPolygon(polygon);
				graphicsPath.CloseFigure();
			}
		}
		// Inside a path bracket the figures are only collected. They become visible when a later
		// record fills, strokes or clips with the path.
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddPath(graphicsPath, connect: false);
		}
		else
		{
			if (GetDeviceContext().GetBrush() != null)
			{
				System.Drawing.Drawing2D.FillMode fillMode = GetDeviceContext().GetPolyFillMode();
				if (fillMode == System.Drawing.Drawing2D.FillMode.Winding)
				{
					GetCanvas().FillPath(GetDeviceContext().GetBrush(), graphicsPath);
				}
				else if (fillMode == System.Drawing.Drawing2D.FillMode.Alternate)
				{
					GetCanvas().FillRegion(GetDeviceContext().GetBrush(), new System.Drawing.Region(graphicsPath));
				}
			}
			if (GetDeviceContext().GetPen() != null)
			{
				GetCanvas().DrawPath(new System.Drawing.Pen(GetDeviceContext().GetBrush()), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void PlaySetMapMode(nint record)
	{
		Type recordType = typeof(ValueRecord);
		ValueRecord sPStruct = (ValueRecord)ReadRecord(record, recordType);
		GdiFunctions.SetMapMode(GetDeviceContext().GetHdc(), sPStruct.Value);
	}

	private void PlaySetWindowOrg(nint record)
	{
		Type recordType = typeof(ExtentRecord);
		ExtentRecord sPStruct = (ExtentRecord)ReadRecord(record, recordType);
		SizeRecord extent = sPStruct.Extent;
		NativePoint previous = default(NativePoint);
		// The native call reports the previous origin through previous, which is then ignored.
		GdiFunctions.SetWindowOrgEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
	}

	private void PlaySetWindowExt(nint record)
	{
		Type recordType = typeof(ExtentRecord);
		ExtentRecord sPStruct = (ExtentRecord)ReadRecord(record, recordType);
		SizeRecord extent = sPStruct.Extent;
		SizeRecord previous = default(SizeRecord);
		GdiFunctions.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
	}

	private void PlaySetViewportOrg(nint record)
	{
		Type recordType = typeof(OriginRecord);
		OriginRecord sPStruct = (OriginRecord)ReadRecord(record, recordType);
		NativePoint origin = sPStruct.Origin;
		NativePoint previous = default(NativePoint);
		GdiFunctions.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
	}

	private void PlaySetViewportExt(nint record)
	{
		Type recordType = typeof(ExtentRecord);
		ExtentRecord sPStruct = (ExtentRecord)ReadRecord(record, recordType);
		SizeRecord extent = sPStruct.Extent;
		SizeRecord previous = default(SizeRecord);
		GdiFunctions.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
	}

	/// <summary>
	/// Returns true only when both extents are at most 1. For example, (1, 0) gives true and (2, 1)
	/// gives false.
	/// </summary>
	private bool IsUnitExtent(SizeRecord extent)
	{
		if (extent.Cx <= 1)
		{
			return extent.Cy <= 1;
		}
		return false;
	}

	private void PlayScaleViewportExt(nint record)
	{
		Type recordType = typeof(ScaleRecord);
		ScaleRecord sPStruct = (ScaleRecord)ReadRecord(record, recordType);
		SizeRecord previous = default(SizeRecord);
		// Each axis extent is multiplied by Num/Denom on the native side. CheckResult handles a
		// false return.
		bool result = GdiFunctions.ScaleViewportExtEx(GetDeviceContext().GetHdc(), sPStruct.XNum, sPStruct.XDenom, sPStruct.YNum, sPStruct.YDenom, ref previous);
		ByteSizes.CheckResult(result);
	}

	private void PlayScaleWindowExt(nint record)
	{
		Type recordType = typeof(ScaleRecord);
		ScaleRecord sPStruct = (ScaleRecord)ReadRecord(record, recordType);
		SizeRecord previous = default(SizeRecord);
		bool result = GdiFunctions.ScaleWindowExtEx(GetDeviceContext().GetHdc(), sPStruct.XNum, sPStruct.XDenom, sPStruct.YNum, sPStruct.YDenom, ref previous);
		ByteSizes.CheckResult(result);
	}

	private void PlayBeginPath(nint record)
	{
		// The native DC and the managed side both begin a path. The fill mode is captured now, so
		// later SetPolyFillMode records don't change this path.
		bool result = GdiFunctions.BeginPath(GetDeviceContext().GetHdc());
		ByteSizes.CheckResult(result);
		System.Drawing.Drawing2D.FillMode fillMode = GetDeviceContext().GetPolyFillMode();
		GetDeviceContext().SetPath(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
		GetDeviceContext().SetInPath(true);
	}

	private void PlayMoveTo(nint record)
	{
		Type recordType = typeof(PointPayload);
		PointPayload sPStruct = (PointPayload)ReadRecord(record, recordType);
		NativePoint target = sPStruct.Point;
		// Only the managed current position is updated; no MoveTo is sent to the native DC.
		GetDeviceContext().SetCurrentPosition(NativePoint.ToPointF(target));
	}

	private void PlayLineTo(nint record)
	{
		Type recordType = typeof(PointPayload);
		PointPayload sPStruct = (PointPayload)ReadRecord(record, recordType);
		NativePoint target = sPStruct.Point;
		PointF start = GetDeviceContext().GetCurrentPosition();
		PointF end = new PointF(target.X, target.Y);
		// Both endpoints are transformed to device space and then shifted by half the pen width. A
		// 2-unit pen moves each point by 1 on both axes.
		start = TransformPoint(start);
		start.X += (float)GetDeviceContext().GetPen().Width / 2f;
		start.Y += (float)GetDeviceContext().GetPen().Width / 2f;
		end = TransformPoint(end);
		end.X += (float)GetDeviceContext().GetPen().Width / 2f;
		end.Y += (float)GetDeviceContext().GetPen().Width / 2f;
		// The native LineTo takes the untransformed logical coordinates and updates the native
		// current position.
		bool result = GdiFunctions.LineTo(GetDeviceContext().GetHdc(), target.X, target.Y);
		ByteSizes.CheckResult(result);
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddLine(start, end);
			return;
		}
		if (GetDeviceContext().GetPen() != null)
		{
			GetCanvas().DrawLines(GetDeviceContext().GetPen(), new PointF[2] { start, end });
		}
	}

	private void PlayEndPath(nint record)
	{
		bool result = GdiFunctions.EndPath(GetDeviceContext().GetHdc());
		ByteSizes.CheckResult(result);
		// The collected GraphicsPath stays on the device context after the path is closed, so a
		// following clip-path record can still use it.
		GetDeviceContext().SetInPath(false);
	}

	private void PlayAbortPath(nint record)
	{
		bool result = GdiFunctions.AbortPath(GetDeviceContext().GetHdc());
		ByteSizes.CheckResult(result);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = GetDeviceContext().GetPath();
		if (graphicsPath != null)
		{
			// Aborting discards the managed path as well, so later path-dependent records find
			// none.
			GetDeviceContext().SetPath((System.Drawing.Drawing2D.GraphicsPath)null);
		}
		GetDeviceContext().SetInPath(false);
	}

	private void PlaySelectClipPath(nint record)
	{
		Type recordType = typeof(ValueRecord);
		ValueRecord sPStruct = (ValueRecord)ReadRecord(record, recordType);
		bool result = GdiFunctions.SelectClipPath(GetDeviceContext().GetHdc(), sPStruct.Value);
		ByteSizes.CheckResult(result);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = GetDeviceContext().GetPath();
		if (graphicsPath != null)
		{
			COMBINE_RGN combineRegion = (COMBINE_RGN)sPStruct.Value;
			// RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF (1 to 4) equal Intersect, Union, Xor and
			// Exclude in CombineMode. RGN_COPY (5) would mean Complement, so it is mapped to 0,
			// which is Replace.
			int mode = ((combineRegion != COMBINE_RGN.RGN_COPY) ? ((int)combineRegion) : 0);
			System.Drawing.Drawing2D.CombineMode combineMode = (System.Drawing.Drawing2D.CombineMode)mode;
			GetCanvas().SetClip(graphicsPath, combineMode);
		}
	}

	private void PlayPolygon(nint record)
	{
		PolygonRecord sPStruct = default(PolygonRecord);
		sPStruct = (PolygonRecord)ReadRecord(record, sPStruct);
		// Points are transformed before the path check, so the shared path also receives device
		// coordinates.
		System.Drawing.PointF[] points = TransformPoints(sPStruct.Points);
		try
		{
			if (GetDeviceContext().IsInPath())
			{
				GetDeviceContext().GetPath().AddPolygon(points);
				return;
			}
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetPolyFillMode());
			graphicsPath.AddPolygon(points);
			if (GetDeviceContext().GetBrush() != null)
			{
				GetCanvas().FillPath(GetDeviceContext().GetBrush(), graphicsPath);
				// Bounds are recorded only for filled polygons; outline-only polygons add no
				// entry.
				UpdateBounds(points);
			}
			if (GetDeviceContext().GetPen() != null)
			{
				System.Drawing.Color color = GetDeviceContext().GetPen().Color;
				// A transparent pen (alpha 0), such as a converted null pen, skips the stroke
				// entirely.
				if (color.A != 0)
				{
					GetCanvas().DrawPath(GetDeviceContext().GetPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void UpdateBounds(System.Drawing.PointF[] points)
	{
		if (points == null)
		{
			return;
		}
		// Fewer than two points add nothing. For y values 10, 30 and 20, the entry is
		// BoundsRect(10, 21), because the height counts both end rows: 30 - 10 + 1.
		if (points.Length >= 2)
		{
			float minY = points[0].Y;
			float maxY = points[0].Y;
			for (int i = 1; i < points.Length; i++)
			{
				if (points[i].Y < minY)
				{
					minY = points[i].Y;
				}
				if (points[i].Y > maxY)
				{
					maxY = points[i].Y;
				}
			}
			BoundsRect bounds = new BoundsRect(minY, maxY - minY + 1f);
			GetPenTable().Add(bounds);
		}
	}

	private void PlaySetIcmMode(nint record)
	{
		Type recordType = typeof(ValueRecord);
		ValueRecord sPStruct = (ValueRecord)ReadRecord(record, recordType);
		GdiFunctions.SetICMMode(GetDeviceContext().GetHdc(), sPStruct.Value);
	}
}
