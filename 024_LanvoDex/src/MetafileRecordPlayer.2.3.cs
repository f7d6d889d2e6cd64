/*
 * Plays back individual metafile records, each read from a native record pointer or a byte array.
 * Setup records (mapping mode, window/viewport, ICM) go to the native device context through
 * GdiNative. Pens, brushes and selections live in the managed device context's object table and
 * state, and drawing records read that state to paint through GetGraphics(). Path records work as
 * a bracket: BeginPath installs a fresh GraphicsPath and sets the in-path flag, LineTo and the
 * polygon handlers append to that path instead of painting, EndPath clears the flag but keeps the
 * path, and SelectClipPath turns the kept path into a clip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRecordPlayer : DataSizes
{
	private void ApplyPen(IntPtr recordPtr)
	{
		PenRecordData record = default(PenRecordData);
		record = (PenRecordData)ReadStructureFields(recordPtr, record);
		// The pen style is one packed bitfield: 0xF0000 holds the pen type, 0xF the line style,
		// 0xF00 the end cap and 0xF000 the join.
		PS_PEN_TYPE penType = (PS_PEN_TYPE)(record.PenStyle & 0xF0000);
		float width = record.Width;
		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			// Only geometric pens have their width converted from logical units; cosmetic pens
			// keep the record's width as is.
			width = TransformWidth(width);
		}
		Color color = ColorTranslator.FromWin32(record.Color);
		Pen pen = new Pen(color, width);
		float miterLimit;
		// The miter limit comes from the native DC's current setting, not from the record; if the
		// call fails, the Pen keeps its default.
		bool hasMiterLimit = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit);
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(record.PenStyle & 0xF);
		if (penStyle < PS_PEN_STYLE.PS_NULL)
		{
			// The style is cast by number, so each style below PS_NULL becomes the DashStyle with
			// the same value; styles above PS_NULL leave the Pen solid.
			pen.DashStyle = (DashStyle)penStyle;
		}
		else if (penStyle == PS_PEN_STYLE.PS_NULL)
		{
			// A null pen is still stored, but as fully transparent, so DrawPolygon's alpha check
			// skips outlining with it.
			pen.Color = Color.Transparent;
		}
		// Cap or join values not matched below leave the Pen's defaults in place.
		PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(record.PenStyle & 0xF00);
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
		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(record.PenStyle & 0xF000);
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
		// Stored at the record's own index, which later select records use to look the pen up.
		GetDeviceContext().GetObjectTable().AddObject(pen, objectIndex);
	}

	private void SelectObjectHandle(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		// The first four bytes are the object index; a shorter array makes BitConverter throw.
		int index = BitConverter.ToInt32(data, 0);
		object obj = GetDeviceContext().GetObjectTable().GetObject(index);
		// The object is handed over whatever its type, but currentFont changes only when it is a
		// FontHolder.
		GetDeviceContext().SetFontObject(obj);
		if (obj is FontHolder)
		{
			currentFont = (obj as FontHolder).GetFont();
		}
	}

	private void SelectObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int index = BitConverter.ToInt32(data, 0);
		object value = GetDeviceContext().GetObjectTable().FindObject(index);
		// The found object goes to the SetState overload taking object, which selects it into the
		// managed context.
		GetDeviceContext().SetState(value);
	}

	/// <summary>
	/// Only solid, null and hatched styles produce a brush; for any other style the method returns
	/// and nothing is added at the record's index.
	/// </summary>
	private void CreateBrush(IntPtr recordPtr)
	{
		Type recordType = typeof(LogBrushRecord);
		LogBrushRecord record = (LogBrushRecord)ReadStructure(recordPtr, recordType);
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(record.LogBrush.Color);
		switch (record.LogBrush.Style)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			// Color.Empty has alpha 0, so DrawPolygon treats this brush as transparent and skips
			// the fill.
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			HatchStyle hatchStyle = (HatchStyle)(int)record.LogBrush.Hatch;
			// The hatch background is the native DC's background color at the moment the brush is
			// created, so a later background change does not alter this brush.
			int bkColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
			Color backgroundColor = ColorTranslator.FromWin32(bkColor);
			brush = new HatchBrush(hatchStyle, color, backgroundColor);
			break;
		}
		}
		if (brush == null)
		{
			return;
		}
		int objectIndex = record.ObjectIndex;
		GetDeviceContext().GetObjectTable().AddObject(brush, objectIndex);
	}

	private void SetPolyFillMode(IntPtr recordPtr)
	{
		Type recordType = typeof(IntValueRecord);
		IntValueRecord record = (IntValueRecord)ReadStructure(recordPtr, recordType);
		// GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode numbers Alternate 0 and
		// Winding 1; for example, a record value of 2 becomes FillMode.Winding.
		FillMode fillMode = (FillMode)(record.Value - 1);
		GetDeviceContext().SetState(fillMode);
	}

	/// <summary>
	/// The data holds bounds, the polygon count, the total point count, one int per polygon with
	/// its point count, then the points, each intSize bytes when compact and two ints otherwise.
	/// </summary>
	private void PlayPolyPolygon(byte[] data, bool compact)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		int intSize = DataSizes.IntSize;
		SkipBounds(data, ref offset);
		int polygonCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int remaining = data.Length - offset;
		// Both counts are checked against the bytes left before any array is read. For example,
		// with 40 bytes left and intSize 4, at most 10 polygons pass; with 3 polygons, 28 bytes
		// remain and at most 3 non-compact points fit.
		if (polygonCount < 0 || polygonCount > remaining / intSize)
		{
			throw new ArgumentException();
		}
		remaining -= polygonCount * intSize;
		int pointSize = compact ? intSize : intSize * 2;
		if (pointCount < 0 || pointCount > remaining / pointSize)
		{
			throw new ArgumentException();
		}
		int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
		Point[] points = ReadPoints(data, pointCount, ref offset, compact);
		int start = 0;
		GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
		for (int i = 0; i < polygonCount; i++)
		{
			int count = polygonPointCounts[i];
			// Each polygon's count must fit within the points not yet used by earlier polygons.
			if (count < 0 || count > points.Length - start)
			{
				throw new ArgumentException();
			}
			PointF[] polygon = new PointF[count];
			int added = 0;
			bool hasDistinctPoints = false;
			int index = start;
			int end = start + count;
			while (index < end)
			{
				PointF point = points[index];
				polygon[added] = point;
				if (added > 0)
				{
					PointF previous = polygon[added - 1];
					if (previous != point)
					{
						hasDistinctPoints = true;
					}
				}
				added++;
				index++;
			}
			start += added;
			// Polygons whose points all equal their predecessor, including empty and one-point
			// ones, are skipped. Their points still count toward start.
			if (hasDistinctPoints)
			{
				path.AddPolygon(polygon);
				path.CloseFigure();
			}
		}
		if (GetDeviceContext().IsInPath())
		{
			// Inside a path bracket the shape is only appended, unconnected, to the recorded path
			// and nothing is painted.
			GetDeviceContext().GetPath().AddPath(path, false);
			path.Dispose();
			return;
		}
		if (GetDeviceContext().GetBrush() != null)
		{
			if (GetDeviceContext().GetFillMode() == FillMode.Winding)
			{
				GetGraphics().Paint(GetDeviceContext().GetBrush(), path);
			}
			else if (GetDeviceContext().GetFillMode() == FillMode.Alternate)
			{
				// Alternate filling is painted through a Region built from the path, and winding
				// filling through the path itself.
				GetGraphics().Paint(GetDeviceContext().GetBrush(), new Region(path));
			}
		}
		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().Paint(GetDeviceContext().GetPen(), path);
		}
		path.Dispose();
	}

	private void SetMapMode(IntPtr recordPtr)
	{
		Type recordType = typeof(IntValueRecord);
		IntValueRecord record = (IntValueRecord)ReadStructure(recordPtr, recordType);
		// The mapping mode and the window/viewport settings below are applied only to the native
		// DC. Their previous values are discarded and their results are not checked.
		GdiNative.SetMapMode(GetDeviceContext().GetHdc(), record.Value);
	}

	private void SetWindowOrg(IntPtr recordPtr)
	{
		Type recordType = typeof(SizeRecord);
		SizeRecord record = (SizeRecord)ReadStructure(recordPtr, recordType);
		SizeValue2 size = record.Size;
		EmfPointConverter previous = default(EmfPointConverter);
		// The record's Cx and Cy are used as the x and y of the window origin.
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
	}

	private void SetWindowExt(IntPtr recordPtr)
	{
		Type recordType = typeof(SizeRecord);
		SizeRecord record = (SizeRecord)ReadStructure(recordPtr, recordType);
		SizeValue2 size = record.Size;
		SizeValue2 previous = default(SizeValue2);
		GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
	}

	private void SetViewportOrg(IntPtr recordPtr)
	{
		Type recordType = typeof(OriginRecord);
		OriginRecord record = (OriginRecord)ReadStructure(recordPtr, recordType);
		EmfPointConverter origin = record.Origin;
		EmfPointConverter previous = default(EmfPointConverter);
		GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
	}

	private void SetViewportExt(IntPtr recordPtr)
	{
		Type recordType = typeof(SizeRecord);
		SizeRecord record = (SizeRecord)ReadStructure(recordPtr, recordType);
		SizeValue2 size = record.Size;
		SizeValue2 previous = default(SizeValue2);
		GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
	}

	/// <summary>
	/// True only when both extents are at most 1; for example, (1,1) and (0,-5) give true, but
	/// (2,0) gives false.
	/// </summary>
	private bool IsUnitExtent(SizeValue2 size)
	{
		if (size.Cx > 1)
		{
			return false;
		}
		return size.Cy <= 1;
	}

	private void ScaleViewportExt(IntPtr recordPtr)
	{
		Type recordType = typeof(Rectangle4);
		Rectangle4 record = (Rectangle4)ReadStructure(recordPtr, recordType);
		SizeValue2 previous = default(SizeValue2);
		// Left, Top, Right and Bottom are passed in the order of the x numerator, x denominator, y
		// numerator and y denominator parameters.
		bool flag = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), record.Left, record.Top, record.Right, record.Bottom, ref previous);
		DataSizes.CheckResult(flag);
	}

	private void ScaleWindowExt(IntPtr recordPtr)
	{
		Type recordType = typeof(Rectangle4);
		Rectangle4 record = (Rectangle4)ReadStructure(recordPtr, recordType);
		SizeValue2 previous = default(SizeValue2);
		bool flag = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), record.Left, record.Top, record.Right, record.Bottom, ref previous);
		DataSizes.CheckResult(flag);
	}

	private void BeginPath(IntPtr recordPtr)
	{
		bool flag = GdiNative.BeginPath(GetDeviceContext().GetHdc());
		DataSizes.CheckResult(flag);
		FillMode fillMode = GetDeviceContext().GetFillMode();
		// The new path takes the fill mode in effect now; the bool overload afterwards marks the
		// context as inside a path.
		GetDeviceContext().SetState(new GraphicsPath(fillMode));
		GetDeviceContext().SetState(true);
	}

	private void MoveToPoint(IntPtr recordPtr)
	{
		Type recordType = typeof(PointRecord);
		PointRecord record = (PointRecord)ReadStructure(recordPtr, recordType);
		EmfPointConverter point = record.Point;
		// Only the managed current position is set, in logical units; the native DC's position is
		// not moved here.
		GetDeviceContext().SetState(EmfPointConverter.ToPointF(point));
	}

	private void LineTo(IntPtr recordPtr)
	{
		Type recordType = typeof(PointRecord);
		PointRecord record = (PointRecord)ReadStructure(recordPtr, recordType);
		EmfPointConverter point = record.Point;
		PointF from = GetDeviceContext().GetCurrentPosition();
		PointF to = new PointF(point.X, point.Y);
		// Both endpoints are converted to device space and then shifted by half the pen width on
		// each axis; for example, a 2-unit pen moves (10,10) to (11,11).
		from = TransformPointToDevice(from);
		from.X += GetDeviceContext().GetPen().Width / 2f;
		from.Y += GetDeviceContext().GetPen().Width / 2f;
		to = TransformPointToDevice(to);
		to.X += GetDeviceContext().GetPen().Width / 2f;
		to.Y += GetDeviceContext().GetPen().Width / 2f;
		// The native call gets the untransformed logical point.
		bool flag = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
		DataSizes.CheckResult(flag);
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddLine(from, to);
			return;
		}
		if (GetDeviceContext().GetPen() != null)
		{
			PointF[] points = new PointF[2] { from, to };
			GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
		}
	}

	private void EndPath(IntPtr recordPtr)
	{
		bool flag = GdiNative.EndPath(GetDeviceContext().GetHdc());
		DataSizes.CheckResult(flag);
		// The recorded path is kept so SelectClipPath can still use it; only the in-path flag is
		// cleared.
		GetDeviceContext().SetState(false);
	}

	private void AbortPath(IntPtr recordPtr)
	{
		bool flag = GdiNative.AbortPath(GetDeviceContext().GetHdc());
		DataSizes.CheckResult(flag);
		GraphicsPath graphicsPath = GetDeviceContext().GetPath();
		if (graphicsPath != null)
		{
			// Aborting drops the recorded path as well as the flag.
			GetDeviceContext().SetState((GraphicsPath)null);
		}
		GetDeviceContext().SetState(false);
	}

	private void SelectClipPath(IntPtr recordPtr)
	{
		Type recordType = typeof(IntValueRecord);
		IntValueRecord record = (IntValueRecord)ReadStructure(recordPtr, recordType);
		bool flag = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), record.Value);
		DataSizes.CheckResult(flag);
		GraphicsPath clippingPath = GetDeviceContext().GetPath();
		if (clippingPath == null)
		{
			return;
		}
		COMBINE_RGN combineRegion = (COMBINE_RGN)record.Value;
		// GDI combine modes AND, OR, XOR and DIFF (1 to 4) match Intersect, Union, Xor and Exclude
		// by number; COPY (5) would land on Complement, so it is mapped to Replace instead.
		CombineMode combine = (combineRegion == COMBINE_RGN.RGN_COPY) ? CombineMode.Replace : (CombineMode)combineRegion;
		GetGraphics().Paint(clippingPath, combine);
	}

	private void DrawPolygon(IntPtr recordPtr)
	{
		PolygonRecord record = default(PolygonRecord);
		record = (PolygonRecord)ReadStructureFields(recordPtr, record);
		// The points are transformed before use, so a path built here holds transformed
		// coordinates.
		PointF[] points = TransformPoints(record.Points);
		try
		{
			if (GetDeviceContext().IsInPath())
			{
				GetDeviceContext().GetPath().AddPolygon(points);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().GetFillMode());
			graphicsPath.AddPolygon(points);
			if (GetDeviceContext().GetBrush() != null)
			{
				bool transparent = false;
				// Only a SolidBrush with alpha 0 counts as transparent; any other brush type is
				// always painted.
				if (GetDeviceContext().GetBrush() is SolidBrush)
				{
					Color fillColor = (GetDeviceContext().GetBrush() as SolidBrush).Color;
					transparent = fillColor.A == 0;
				}
				if (!transparent)
				{
					GetGraphics().Paint(GetDeviceContext().GetBrush(), graphicsPath);
					// Vertical bounds are recorded only when a fill is actually painted.
					InvalidatePointBounds(points);
				}
			}
			if (GetDeviceContext().GetPen() != null)
			{
				Color penColor = GetDeviceContext().GetPen().Color;
				if (penColor.A != 0)
				{
					GetGraphics().Paint(GetDeviceContext().GetPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Reports the polygon's vertical extent to the brush store as a start and a height. For
	/// example, Y values 10, 30 and 20 give start 10 and height 30 − 10 + 1 = 21. Null input or
	/// fewer than two points are ignored.
	/// </summary>
	private void InvalidatePointBounds(PointF[] points)
	{
		if (points == null)
		{
			return;
		}
		if (points.Length < 2)
		{
			return;
		}
		float minY = points[0].Y;
		float maxY = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			if (points[i].Y > maxY)
			{
				maxY = points[i].Y;
			}
			else if (points[i].Y < minY)
			{
				minY = points[i].Y;
			}
		}
		PointSizeF range = new PointSizeF(minY, maxY - minY + 1f);
		GetBrushStore().AddVerticalRange(range);
	}

	private void SetIcmMode(IntPtr recordPtr)
	{
		Type recordType = typeof(IntValueRecord);
		IntValueRecord record = (IntValueRecord)ReadStructure(recordPtr, recordType);
		// Only the native DC's ICM mode is changed; no managed state follows it.
		GdiNative.SetICMMode(GetDeviceContext().GetHdc(), record.Value);
	}
}
