/*
 * Turns enhanced-metafile records into GDI+ drawing: pens and brushes are built from record fields
 * and stored in the device context's object table, and later records select or remove them by
 * index. Mapping-mode, window, viewport, ICM and path records are forwarded to the native HDC so
 * its state tracks the metafile. Drawing records either append geometry to the context's managed
 * path while a path is open, or paint through the painter with the current brush and pen.
 * BeginPath must come before EndPath or SelectClipPath for a managed path to exist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Native;

internal partial class EmfPlusRenderer : EmfRecordBase
{
	/// <summary>
	/// Builds a pen from the record's style bit fields and stores it in the object table at the
	/// record's index; it is not selected here. Each field is isolated by its own mask: type, dash
	/// style, end cap and join.
	/// </summary>
	private void CreateAndSelectPen(nint recordPtr)
	{
		PenObject row = new PenObject();
		row = (PenObject)this.ReadFieldsInto(recordPtr, row);
		PS_PEN_TYPE penType = (PS_PEN_TYPE)(row.PenStyle & 983040);
		float width = row.Width;
		// Only geometric pens have their width converted from logical to device units; cosmetic
		// pens keep the raw width.
		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = this.LogicalToDeviceWidth(width);
		}
		Color color = ColorTranslator.FromWin32(row.Color);
		Pen pen = new Pen(color, width);
		float miterLimit;
		// The miter limit comes from the live HDC, not from the record, and is applied only when
		// the native query succeeds.
		bool hasMiterLimit = GdiNative.GetMiterLimit(this.GetDeviceContext().GetHdc(), out miterLimit);
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(row.PenStyle & 15);
		// Values 0 to 4 map straight onto DashStyle because the GDI and GDI+ numbering matches.
		// Value 5 is the null pen, drawn as transparent. Any higher value leaves the default solid
		// style.
		if ((int)penStyle < 5)
		{
			pen.DashStyle = (DashStyle)penStyle;
		}
		else if ((int)penStyle == 5)
		{
			pen.Color = Color.Transparent;
		}
		PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(row.PenStyle & 3840);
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
		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(row.PenStyle & 61440);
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
		int index = row.ObjectIndex;
		this.GetDeviceContext().GetObjectTable().SetObject(pen, index);
	}

	/// <summary>
	/// The first four bytes of data hold the object-table index. A handle-backed object also has
	/// its native handle remembered in selectedHandle.
	/// </summary>
	private void SelectStoredObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("lpbInput");
		}
		int index = BitConverter.ToInt32(data, 0);
		object obj = this.GetDeviceContext().GetObjectTable().GetObject(index);
		this.GetDeviceContext().SelectObject(obj);
		if (obj is GdiObjectHandle)
		{
			this.selectedHandle = (obj as GdiObjectHandle).GetHandle();
		}
	}

	/// <summary>
	/// Takes the indexed object out of the table, then has the context deselect it, so a later
	/// select of that index finds nothing.
	/// </summary>
	private void ApplyRecordObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("lpbInput");
		}
		int index = BitConverter.ToInt32(data, 0);
		object obj = this.GetDeviceContext().GetObjectTable().RemoveObject(index);
		this.GetDeviceContext().DeselectObject(obj);
	}

	/// <summary>
	/// Only solid, null and hatched styles produce a brush. For any other style the brush stays
	/// null and the table slot is left untouched.
	/// </summary>
	private void CreateAndSelectBrush(nint recordPtr)
	{
		BrushObject2 row = (BrushObject2)this.ReadStructure(recordPtr, typeof(BrushObject2));
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(row.LogBrush.Color);
		BS_BRUSH_STYLE brushStyle = row.LogBrush.Style;
		switch (brushStyle)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			// A null brush becomes a solid brush of Color.Empty, whose alpha is zero, so fills
			// paint nothing.
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			// The hatch value is cast directly to HatchStyle. The hatch background is the HDC's
			// current background colour, read when the brush is created.
			HatchStyle hatchStyle = (HatchStyle)(int)row.LogBrush.Hatch;
			int bkColor = GdiNative.GetBkColor(this.GetDeviceContext().GetHdc());
			Color backgroundColor = ColorTranslator.FromWin32(bkColor);
			brush = new HatchBrush(hatchStyle, color, backgroundColor);
			break;
		}
		}
		if (brush != null)
		{
			int index = row.ObjectIndex;
			this.GetDeviceContext().GetObjectTable().SetObject(brush, index);
		}
	}

	private void SetPolyFillMode(nint recordPtr)
	{
		LayoutRecord row = (LayoutRecord)this.ReadStructure(recordPtr, typeof(LayoutRecord));
		// GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode uses 0 and 1, hence the
		// subtraction.
		FillMode mode = (FillMode)(row.Mode - 1);
		this.GetDeviceContext().SetFillMode(mode);
	}

	/// <summary>
	/// The layout is a bounding rectangle, a polygon count, a total point count, one vertex count
	/// per polygon, then the points. Compact records store each coordinate as a short, so a point
	/// takes 4 bytes instead of 8.
	/// </summary>
	private void DrawPolyPolygon(byte[] data, bool compact)
	{
		if (data == null)
		{
			throw new ArgumentNullException("lpbInput");
		}
		int offset = 0;
		int size = EmfRecordBase.IntSize;
		// The bounds are read only to advance the offset past them.
		this.ReadRectangle(data, ref offset);
		int polygonCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int pointSize = compact ? 2 * sizeof(short) : 2 * size;
		// Rejects counts that could not fit in the remaining bytes. For example, 40 bytes left
		// with 16-bit points allows at most 10 polygons, and with 2 polygons at most (40 - 8) / 4
		// = 8 points. Failing records are skipped silently.
		if (polygonCount < 0 || pointCount < 0 || polygonCount > (data.Length - offset) / size || pointCount > (data.Length - offset - polygonCount * size) / pointSize)
		{
			return;
		}
		int[] counts = this.ReadInt32Array(data, polygonCount, ref offset);
		Point[] points = this.ReadPointArray(data, pointCount, ref offset, compact);
		int start = 0;
		GraphicsPath graphicsPath = new GraphicsPath(this.GetDeviceContext().GetFillMode());
		for (int i = 0; i < polygonCount; i++)
		{
			int count = counts[i];
			// A negative count, or one that runs past the points read, stops the loop; polygons
			// built so far are still drawn.
			if (count < 0 || count > points.Length - start)
			{
				break;
			}
			PointF[] polygon = new PointF[count];
			int filled = 0;
			bool hasDistinctPoints = false;
			for (int j = start; j < start + count; j++)
			{
				PointF point = (PointF)points[j];
				polygon[filled] = point;
				if (filled > 0)
				{
					PointF previous = polygon[filled - 1];
					if (previous != point)
					{
						hasDistinctPoints = true;
					}
				}
				filled++;
			}
			// Points of a skipped degenerate polygon, where every point equals the one before or
			// there is at most one point, are still consumed so the next polygon starts correctly.
			start += filled;
			if (hasDistinctPoints)
			{
				graphicsPath.AddPolygon(polygon);
				graphicsPath.CloseFigure();
			}
		}
		if (this.GetDeviceContext().IsInPath())
		{
			this.GetDeviceContext().GetPath().AddPath(graphicsPath, false);
		}
		else
		{
			Brush brush = this.GetDeviceContext().GetBrush();
			// Winding fills go through FillPath, alternate fills through a Region built from the
			// path. The outline is drawn afterwards when a pen is set.
			if (brush != null && this.GetDeviceContext().GetFillMode() == FillMode.Winding)
			{
				this.GetPainter().FillPath(brush, graphicsPath);
			}
			else if (brush != null && this.GetDeviceContext().GetFillMode() == FillMode.Alternate)
			{
				this.GetPainter().FillRegion(brush, new Region(graphicsPath));
			}
			if (this.GetDeviceContext().GetPen() != null)
			{
				this.GetPainter().DrawPath(this.GetDeviceContext().GetPen(), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void SetMapMode(nint recordPtr)
	{
		LayoutRecord row = (LayoutRecord)this.ReadStructure(recordPtr, typeof(LayoutRecord));
		GdiNative.SetMapMode(this.GetDeviceContext().GetHdc(), row.Mode);
	}

	private void SetWindowOrg(nint recordPtr)
	{
		SizeRecord row = (SizeRecord)this.ReadStructure(recordPtr, typeof(SizeRecord));
		SizeStruct row2 = row.Value;
		IntPoint previous = default(IntPoint);
		GdiNative.SetWindowOrgEx(this.GetDeviceContext().GetHdc(), row2.Cx, row2.Cy, ref previous);
	}

	private void SetWindowExt(nint recordPtr)
	{
		SizeRecord row = (SizeRecord)this.ReadStructure(recordPtr, typeof(SizeRecord));
		SizeStruct row2 = row.Value;
		SizeStruct previous = default(SizeStruct);
		GdiNative.SetWindowExtEx(this.GetDeviceContext().GetHdc(), row2.Cx, row2.Cy, ref previous);
	}

	private void SetViewportOrg(nint recordPtr)
	{
		ViewportOriginRecord row = (ViewportOriginRecord)this.ReadStructure(recordPtr, typeof(ViewportOriginRecord));
		IntPoint row2 = row.Origin;
		IntPoint previous = default(IntPoint);
		GdiNative.SetViewportOrgEx(this.GetDeviceContext().GetHdc(), row2.X, row2.Y, ref previous);
	}

	private void SetViewportExt(nint recordPtr)
	{
		SizeRecord row = (SizeRecord)this.ReadStructure(recordPtr, typeof(SizeRecord));
		SizeStruct row2 = row.Value;
		SizeStruct previous = default(SizeStruct);
		GdiNative.SetViewportExtEx(this.GetDeviceContext().GetHdc(), row2.Cx, row2.Cy, ref previous);
	}

	/// <summary>
	/// True whenever both extents are at most 1, including zero and negative sizes.
	/// </summary>
	private bool IsSingleUnitSize(SizeStruct size)
	{
		return size.Cx <= 1 && size.Cy <= 1;
	}

	/// <summary>
	/// The scaling is applied to the native HDC only. CheckResult receives the native success flag.
	/// </summary>
	private void ScaleViewportExt(nint recordPtr)
	{
		ScaleRecord row = (ScaleRecord)this.ReadStructure(recordPtr, typeof(ScaleRecord));
		SizeStruct previous = default(SizeStruct);
		bool ok = GdiNative.ScaleViewportExtEx(this.GetDeviceContext().GetHdc(), row.XNum, row.XDenom, row.YNum, row.YDenom, ref previous);
		EmfRecordBase.CheckResult(ok);
	}

	private void ScaleWindowExt(nint recordPtr)
	{
		ScaleRecord row = (ScaleRecord)this.ReadStructure(recordPtr, typeof(ScaleRecord));
		SizeStruct previous = default(SizeStruct);
		bool ok = GdiNative.ScaleWindowExtEx(this.GetDeviceContext().GetHdc(), row.XNum, row.XDenom, row.YNum, row.YDenom, ref previous);
		EmfRecordBase.CheckResult(ok);
	}

	/// <summary>
	/// Opens a native path and a managed one that uses the current fill mode. While the in-path
	/// flag is set, drawing methods append geometry instead of painting.
	/// </summary>
	private void BeginPath(nint recordPtr)
	{
		bool ok = GdiNative.BeginPath(this.GetDeviceContext().GetHdc());
		EmfRecordBase.CheckResult(ok);
		FillMode mode = this.GetDeviceContext().GetFillMode();
		this.GetDeviceContext().SetPath(new GraphicsPath(mode));
		this.GetDeviceContext().SetInPath(true);
	}

	private void MoveTo(nint recordPtr)
	{
		PointRecord row = (PointRecord)this.ReadStructure(recordPtr, typeof(PointRecord));
		IntPoint row2 = row.Point;
		this.GetDeviceContext().SetCurrentPosition(IntPoint.ToPointF(row2));
	}

	/// <summary>
	/// Both endpoints are converted to device space and shifted by half the pen width on each axis.
	/// The native LineTo, however, receives the untransformed logical coordinates.
	/// </summary>
	private void LineTo(nint recordPtr)
	{
		PointRecord row = (PointRecord)this.ReadStructure(recordPtr, typeof(PointRecord));
		IntPoint row2 = row.Point;
		PointF currentPos = this.GetDeviceContext().GetCurrentPosition();
		PointF pointF = new PointF((float)row2.X, (float)row2.Y);
		currentPos = this.LogicalToDevicePoint(currentPos);
		currentPos.X += this.GetDeviceContext().GetPen().Width / 2f;
		currentPos.Y += this.GetDeviceContext().GetPen().Width / 2f;
		pointF = this.LogicalToDevicePoint(pointF);
		pointF.X += this.GetDeviceContext().GetPen().Width / 2f;
		pointF.Y += this.GetDeviceContext().GetPen().Width / 2f;
		bool ok = GdiNative.LineTo(this.GetDeviceContext().GetHdc(), row2.X, row2.Y);
		EmfRecordBase.CheckResult(ok);
		if (this.GetDeviceContext().IsInPath())
		{
			this.GetDeviceContext().GetPath().AddLine(currentPos, pointF);
			return;
		}
		if (this.GetDeviceContext().GetPen() == null)
		{
			return;
		}
		PointF[] points = new PointF[]
		{
			currentPos,
			pointF
		};
		this.GetPainter().DrawLines(this.GetDeviceContext().GetPen(), points);
	}

	/// <summary>
	/// Only the flag is cleared; the managed path is kept for a following SelectClipPath.
	/// </summary>
	private void EndPath(nint recordPtr)
	{
		bool ok = GdiNative.EndPath(this.GetDeviceContext().GetHdc());
		EmfRecordBase.CheckResult(ok);
		this.GetDeviceContext().SetInPath(false);
	}

	private void AbortPath(nint recordPtr)
	{
		bool ok = GdiNative.AbortPath(this.GetDeviceContext().GetHdc());
		EmfRecordBase.CheckResult(ok);
		GraphicsPath path = this.GetDeviceContext().GetPath();
		if (path != null)
		{
			this.GetDeviceContext().SetPath(null);
		}
		this.GetDeviceContext().SetInPath(false);
	}

	private void SelectClipPath(nint recordPtr)
	{
		LayoutRecord row = (LayoutRecord)this.ReadStructure(recordPtr, typeof(LayoutRecord));
		bool ok = GdiNative.SelectClipPath(this.GetDeviceContext().GetHdc(), row.Mode);
		EmfRecordBase.CheckResult(ok);
		GraphicsPath path = this.GetDeviceContext().GetPath();
		if (path == null)
		{
			return;
		}
		// RGN_AND to RGN_DIFF (1 to 4) match Intersect, Union, Xor and Exclude numerically.
		// RGN_COPY (5) would land on Complement, so it is mapped to 0, Replace.
		COMBINE_RGN combineRgn = (COMBINE_RGN)row.Mode;
		int num = combineRgn == COMBINE_RGN.RGN_COPY ? 0 : (int)combineRgn;
		CombineMode mode = (CombineMode)num;
		this.GetPainter().SetClip(path, mode);
	}

	/// <summary>
	/// Reads a polygon with 16-bit points. Any exception while adding or painting is swallowed, so
	/// one bad polygon does not stop playback.
	/// </summary>
	private void DrawPolygon(nint recordPtr)
	{
		Poly16Record polygonPoint = new Poly16Record();
		polygonPoint = (Poly16Record)this.ReadFieldsInto(recordPtr, polygonPoint);
		PointF[] points = this.ConvertToPointFs(polygonPoint.Points);
		try
		{
			if (this.GetDeviceContext().IsInPath())
			{
				this.GetDeviceContext().GetPath().AddPolygon(points);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(this.GetDeviceContext().GetFillMode());
			graphicsPath.AddPolygon(points);
			if (this.GetDeviceContext().GetBrush() != null)
			{
				this.GetPainter().FillPath(this.GetDeviceContext().GetBrush(), graphicsPath);
				// After a fill, the polygon's vertical extent is recorded on the brush object.
				this.ClipToVerticalRange(points);
			}
			if (this.GetDeviceContext().GetPen() != null)
			{
				Color color = this.GetDeviceContext().GetPen().Color;
				// Outlines are skipped for fully transparent pens, such as the null pen built by
				// CreateAndSelectPen.
				if (color.A != 0)
				{
					this.GetPainter().DrawPath(this.GetDeviceContext().GetPen(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Records the span from the lowest to the highest Y, inclusive of both ends. For Ys 10, 30 and
	/// 20 the range starts at 10 with height 30 - 10 + 1 = 21. Null arrays and arrays with fewer
	/// than two points add nothing.
	/// </summary>
	private void ClipToVerticalRange(PointF[] points)
	{
		if (points == null)
		{
			return;
		}
		if (points.Length < 2)
		{
			return;
		}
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
		VerticalRange row = new VerticalRange(num, num2 - num + 1f);
		this.GetBrushObject().AddRange(row);
	}

	private void SetIcmMode(nint recordPtr)
	{
		LayoutRecord row = (LayoutRecord)this.ReadStructure(recordPtr, typeof(LayoutRecord));
		GdiNative.SetICMMode(this.GetDeviceContext().GetHdc(), row.Mode);
	}

	private void StretchDibBits(IntPtr recordPtr)
	{
		StretchBitsRecord row = (StretchBitsRecord)this.ReadStructure(recordPtr, typeof(StretchBitsRecord));
		// When the context already holds an image, that image is drawn with the record's source
		// and destination rectangles converted to device units, and the DIB data is ignored.
		if (this.GetDeviceContext().GetImage() != null)
		{
			RectangleF rect = RectangleF.Empty;
			rect.X = this.LogicalToDeviceX((float)row.SourceX);
			rect.Y = this.LogicalToDeviceY((float)row.SourceY);
			rect.Width = this.LogicalToDeviceWidth((float)row.SourceWidth);
			rect.Height = this.LogicalToDeviceHeight((float)row.SourceHeight);
			RectangleF destRect = RectangleF.Empty;
			destRect.X = this.LogicalToDeviceX((float)row.DestX);
			destRect.Y = this.LogicalToDeviceY((float)row.DestY);
			destRect.Width = this.LogicalToDeviceWidth((float)row.DestWidth);
			destRect.Height = this.LogicalToDeviceHeight((float)row.DestHeight);
			this.GetPainter().DrawImage((Image)this.GetDeviceContext().GetImage(), destRect, rect, this.GetDeviceContext().GetGraphics().PageUnit);
			return;
		}
		int bitmapInfoOffset = row.BitmapInfoOffset;
		// The stored offset counts from the record start, while recordPtr sits two ints further
		// on. An offset of 80, for example, lands 72 bytes past recordPtr. Offsets that would
		// point before recordPtr abort the record.
		bitmapInfoOffset -= 2 * EmfRecordBase.IntSize;
		if (bitmapInfoOffset < 0)
		{
			return;
		}
		nint bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + bitmapInfoOffset);
		BitmapInfoRecord bitmapInfo = (BitmapInfoRecord)this.ReadStructure(bitmapInfoPtr, typeof(BitmapInfoRecord));
		int usage = row.Usage;
		uint rasterOperation = row.RasterOperation;
		Rectangle sourceRectangle = new Rectangle(row.SourceX, row.SourceY, row.SourceWidth, row.SourceHeight);
		Rectangle rectangle = new Rectangle(row.DestX, row.DestY, row.DestWidth, row.DestHeight);
		rectangle = Rectangle.Truncate(this.LogicalToDeviceRectangle((RectangleF)rectangle));
		sourceRectangle = Rectangle.Truncate(this.LogicalToDeviceRectangle((RectangleF)sourceRectangle));
		Image image = this.CreateImageFromDib(usage, rasterOperation, recordPtr, bitmapInfoPtr, bitmapInfo, row.BitsOffset);
		// This Graphics is used only to read the image's page unit for DrawImage and is disposed
		// afterwards.
		Graphics graphics = Graphics.FromImage(image);
		// A vertical range is recorded only for destinations with positive height that do not
		// start at Y 0.
		if (rectangle.Height > 0)
		{
			Point location = rectangle.Location;
			if (location.Y != 0)
			{
				Point point = rectangle.Location;
				this.GetBrushObject().AddRange(new VerticalRange((float)point.Y, (float)rectangle.Height));
			}
		}
		this.GetPainter().DrawImage(image, (RectangleF)rectangle, (RectangleF)sourceRectangle, graphics.PageUnit);
		graphics.Dispose();
	}

	/// <summary>
	/// Reads 32-bit Bezier points. They are appended to the open path, or drawn when a pen is set;
	/// without a pen and outside a path nothing happens.
	/// </summary>
	private void DrawPolyBezier(nint recordPtr)
	{
		Poly32Record polyBezierTo = new Poly32Record();
		polyBezierTo = (Poly32Record)this.ReadFieldsInto(recordPtr, polyBezierTo);
		PointF[] array = this.ConvertIntPointsToPointFs(polyBezierTo.Points);
		if (this.GetDeviceContext().IsInPath())
		{
			this.GetDeviceContext().GetPath().AddBeziers(array);
			return;
		}
		if (this.GetDeviceContext().GetPen() != null)
		{
			this.GetPainter().DrawBeziers(this.GetDeviceContext().GetPen(), array);
		}
	}
}
