using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfRecordPlayer2 : MetafileRenderer2
{
	/// <summary>
	/// Reads an ImageRecord at the record pointer. If aegg on the canvas returns an image, that
	/// image is drawn directly with the record's two rectangles scaled to device units, using the
	/// page unit of aegh's graphics. Otherwise a bitmap is rebuilt from the pixel data stored
	/// inside the record and drawn instead.
	/// </summary>
	private void DrawImageRecord(IntPtr A_0)
	{
		Type typeFromHandle = typeof(ImageRecord);
		ImageRecord obj = (ImageRecord)ReadStructure(A_0, typeFromHandle);
		if (Canvas().aegg() != null)
		{
			// As in the fallback below, the rectangle from arkr/arks/arla/arlb goes to xol as the
			// third argument and the one from arkm/arkn/arko/arkp as the second.
			RectangleF empty = RectangleF.Empty;
			empty.X = ScaleXToDevice(obj.arkr);
			empty.Y = ScaleYToDevice(obj.arks);
			empty.Width = LogicalWidthToDevice(obj.arla);
			empty.Height = LogicalHeightToDevice(obj.arlb);
			RectangleF empty2 = RectangleF.Empty;
			empty2.X = ScaleXToDevice(obj.arkm);
			empty2.Y = ScaleYToDevice(obj.arkn);
			empty2.Width = LogicalWidthToDevice(obj.arko);
			empty2.Height = LogicalHeightToDevice(obj.arkp);
			Context().xol((Image)Canvas().aegg(), empty2, empty, Canvas().aegh().PageUnit);
			return;
		}
		// The bitmap header sits arkw bytes into the record, less two int-sized fields. For
		// example, with IntSize 4 and arkw 100, the header is read 92 bytes past A_0.
		int num = obj.arkw - 2 * IntSize;
		IntPtr headerPtr = new IntPtr(A_0.ToInt64() + num);
		typeFromHandle = typeof(BitmapInfoHeader);
		BitmapInfoHeader header = (BitmapInfoHeader)ReadStructure(headerPtr, typeFromHandle);
		Rectangle sourceRect = new Rectangle(obj.arkr, obj.arks, obj.arla, obj.arlb);
		Rectangle targetRect = new Rectangle(obj.arkm, obj.arkn, obj.arko, obj.arkp);
		// Both rectangles are converted to device space and then truncated to whole pixels, so a
		// device X of 10.7 becomes 10.
		targetRect = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)targetRect));
		sourceRect = Rectangle.Truncate(LogicalToDeviceRectangle((RectangleF)sourceRect));
		Image image = CreateImageFromPixels(obj.arky, obj.arkz, A_0, headerPtr, header, obj.arkv);
		// This Graphics is created only to supply PageUnit to the draw call and is disposed right
		// after it.
		Graphics graphics = Graphics.FromImage(image);
		// The vertical span (top Y, height) reaches the brush cache's tly only for a target with
		// positive height and a nonzero top.
		if (targetRect.Height > 0)
		{
			Point location = targetRect.Location;
			if (location.Y != 0)
			{
				Point start = targetRect.Location;
				FloatRange range = new FloatRange(start.Y, targetRect.Height);
				BrushCache().tly(range);
			}
		}
		Context().xol(image, (RectangleF)targetRect, (RectangleF)sourceRect, graphics.PageUnit);
		graphics.Dispose();
	}

	/// <summary>
	/// While aegj reports true, the points are appended to the path held by aegf. Otherwise they
	/// are drawn with aege through xon. When aege is null the record has no visible effect. The
	/// other point methods below follow the same routing.
	/// </summary>
	private void AddBezierPoints(IntPtr A_0)
	{
		LayoutEntry obj = default(LayoutEntry);
		obj = (LayoutEntry)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = ToPointFArray(obj.arkk);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddBeziers(array);
		}
		else if (Canvas().aege() != null)
		{
			Context().xon(Canvas().aege(), array);
		}
	}

	/// <summary>
	/// The same routing as AddBezierPoints, but the points come from arkh and pass through
	/// LogicalToDevicePoints.
	/// </summary>
	private void AddBezierPathPoints(IntPtr A_0)
	{
		PointTypesRecord obj = default(PointTypesRecord);
		obj = (PointTypesRecord)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = LogicalToDevicePoints(obj.arkh);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddBeziers(array);
		}
		else if (Canvas().aege() != null)
		{
			Context().xon(Canvas().aege(), array);
		}
	}

	/// <summary>
	/// Outside a path bracket, a temporary path using aegp's fill mode holds the polygon. It is
	/// passed to xol with aegd and with aege, each only when that value is non-null. Any exception
	/// is caught and discarded, so the record then produces nothing further.
	/// </summary>
	private void AddPolygonRecord(IntPtr A_0)
	{
		LayoutEntry obj = default(LayoutEntry);
		obj = (LayoutEntry)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = ToPointFArray(obj.arkk);
		try
		{
			if (Canvas().aegj())
			{
				Canvas().aegf().AddPolygon(array);
				return;
			}
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(Canvas().aegp());
			graphicsPath.AddPolygon(array);
			if (Canvas().aegd() != null)
			{
				Context().xol(Canvas().aegd(), graphicsPath);
			}
			if (Canvas().aege() != null)
			{
				Context().xol(Canvas().aege(), graphicsPath);
			}
			graphicsPath.Dispose();
		}
		catch
		{
			return;
		}
	}

	private void AddLinePoints(IntPtr A_0)
	{
		LayoutEntry obj = default(LayoutEntry);
		obj = (LayoutEntry)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = ToPointFArray(obj.arkk);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddLines(array);
		}
		else if (Canvas().aege() != null)
		{
			Context().xoh(Canvas().aege(), array);
		}
	}

	private void AddLinePathPoints(IntPtr A_0)
	{
		PointTypesRecord obj = default(PointTypesRecord);
		obj = (PointTypesRecord)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = LogicalToDevicePoints(obj.arkh);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddLines(array);
		}
		else if (Canvas().aege() != null)
		{
			Context().xoh(Canvas().aege(), array);
		}
	}

	/// <summary>
	/// The native GDI PolyBezierTo receives the raw points with Flags on aefz's device context,
	/// while the managed side gets the converted points with a current point prepended. The
	/// prepended array is built before the native call, which in GDI moves the device context's
	/// current position.
	/// </summary>
	private void PolyBezierToPoints(IntPtr A_0)
	{
		LayoutEntry obj = default(LayoutEntry);
		obj = (LayoutEntry)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = ToPointFArray(obj.arkk);
		System.Drawing.PointF[] array2 = PrependCurrentPoint(array);
		GdiNative.PolyBezierTo(Canvas().aefz(), obj.arkk, obj.Flags);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddBeziers(array2);
		}
		else if (Canvas().aege() != null)
		{
			Context().xon(Canvas().aege(), array2);
		}
	}

	private void PolyBezierToPathPoints(IntPtr A_0)
	{
		PointTypesRecord obj = default(PointTypesRecord);
		obj = (PointTypesRecord)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = LogicalToDevicePoints(obj.arkh);
		System.Drawing.PointF[] array2 = PrependCurrentPoint(array);
		// The same points are converted twice: to PointF for the managed path and to PackedPoint
		// for the native call, which takes arkg as its count argument.
		PackedPoint[] array3 = ToDevicePointArray(obj.arkh);
		GdiNative.PolyBezierTo(Canvas().aefz(), array3, obj.arkg);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddBeziers(array2);
		}
		else if (Canvas().aege() != null)
		{
			Context().xon(Canvas().aege(), array2);
		}
	}

	private void PolylineToPoints(IntPtr A_0)
	{
		LayoutEntry obj = default(LayoutEntry);
		obj = (LayoutEntry)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = ToPointFArray(obj.arkk);
		System.Drawing.PointF[] array2 = PrependCurrentPoint(array);
		// As with PolyBezierToPoints, the prepended array is built before the native PolylineTo
		// call.
		GdiNative.PolylineTo(Canvas().aefz(), obj.arkk, obj.Flags);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddLines(array2);
		}
		else if (Canvas().aege() != null)
		{
			Context().xoh(Canvas().aege(), array2);
		}
	}

	private void PolylineToPathPoints(IntPtr A_0)
	{
		PointTypesRecord obj = default(PointTypesRecord);
		obj = (PointTypesRecord)ReadStructureFields(A_0, obj);
		System.Drawing.PointF[] array = LogicalToDevicePoints(obj.arkh);
		System.Drawing.PointF[] array2 = PrependCurrentPoint(array);
		PackedPoint[] array3 = ToDevicePointArray(obj.arkh);
		GdiNative.PolylineTo(Canvas().aefz(), array3, obj.arkg);
		if (Canvas().aegj())
		{
			Canvas().aegf().AddLines(array2);
		}
		else if (Canvas().aege() != null)
		{
			Context().xoh(Canvas().aege(), array2);
		}
	}

	/// <summary>
	/// Byte layout: a bounding rectangle (read and skipped), the figure count, the point count, one
	/// size per figure, then the points, with A_1 passed through to ReadPointArray.
	/// </summary>
	private void ReadPathFigures(byte[] A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		int offset = 0;
		int intSize = IntSize;
		ReadRect(A_0, ref offset);
		int figureCount = BitConverter.ToInt32(A_0, offset);
		offset += intSize;
		int pointCount = BitConverter.ToInt32(A_0, offset);
		offset += intSize;
		int[] figureSizes = ReadInt32Array(A_0, figureCount, ref offset);
		Point[] points = ReadPointArray(A_0, pointCount, ref offset, A_1);
		int start = 0;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(Canvas().aegp());
		// Points are split among figures consecutively. For example, sizes {3, 2} give figure 0
		// points 0 to 2 and figure 1 points 3 to 4. If the sizes add up to more than the points
		// read, indexing points throws.
		for (int i = 0; i < figureCount; i++)
		{
			int size = figureSizes[i];
			System.Drawing.PointF[] figure = new System.Drawing.PointF[size];
			int count = 0;
			for (int j = start; j < start + size; j++)
			{
				figure[count] = points[j];
				count++;
			}
			start += count;
			// Figures are added as closed line runs only when the aege pen is set.
			if (Canvas().aege() != null)
			{
				graphicsPath.AddLines(figure);
				graphicsPath.CloseFigure();
			}
		}
		// Inside a path bracket, the result is appended to aegf without connecting it to the
		// previous figure and returned early. Otherwise it is drawn with aege and then disposed.
		if (Canvas().aegj())
		{
			Canvas().aegf().AddPath(graphicsPath, false);
			return;
		}
		if (Canvas().aege() != null)
		{
			Context().xol(Canvas().aege(), graphicsPath);
			graphicsPath.Dispose();
		}
	}

	/// <summary>
	/// The offsets in arlg are scaled to device units and passed to the xol(float, float) overload.
	/// </summary>
	private void TranslateRecord(IntPtr A_0)
	{
		System.Type typeFromHandle = typeof(PointRecord);
		PointRecord obj = (PointRecord)ReadStructure(A_0, typeFromHandle);
		float a_ = ScaleXToDevice(obj.arlg.aric);
		float a_2 = ScaleYToDevice(obj.arlg.arid);
		Context().xol(a_, a_2);
	}

	/// <summary>
	/// The target rectangle is converted to device space and truncated before being passed to xol.
	/// </summary>
	private void FillRectangleRecord(IntPtr A_0)
	{
		System.Type typeFromHandle = typeof(TargetHolder);
		TargetHolder obj = (TargetHolder)ReadStructure(A_0, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(IntRect2.ToRectangleF(obj.Target));
		Context().xol(Rectangle.Truncate(rectangleF));
	}

	/// <summary>
	/// Sends the device rectangle twice: as floats to xoh, then with each of Left, Top, Width and
	/// Height cast to int for xol.
	/// </summary>
	private void DrawRectangleRecord(IntPtr A_0)
	{
		System.Type typeFromHandle = typeof(TargetHolder);
		TargetHolder obj = (TargetHolder)ReadStructure(A_0, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(IntRect2.ToRectangleF(obj.Target));
		Context().xoh(rectangleF);
		Context().xol(new Rectangle((int)rectangleF.Left, (int)rectangleF.Top, (int)rectangleF.Width, (int)rectangleF.Height));
	}

	/// <summary>
	/// Byte layout: a bounding rectangle (skipped), the point count, the points, then one GDI
	/// point-type byte per point. The number of type slots is the smaller of the point count and
	/// the bytes left.
	/// </summary>
	private void ReadPathPoints(byte[] A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		int offset = 0;
		int intSize = IntSize;
		ReadRect(A_0, ref offset);
		int pointCount = BitConverter.ToInt32(A_0, offset);
		offset += intSize;
		Point[] points = ReadPointArray(A_0, pointCount, ref offset, A_1);
		int typeCount = Math.Min(points.Length, A_0.Length - offset);
		Canvas().aegi();
		byte[] types = new byte[typeCount];
		for (int i = offset; i < typeCount; i += intSize)
		{
			PT_POINT_TYPE pointType = (PT_POINT_TYPE)A_0[i];
			System.Drawing.Drawing2D.PathPointType pathType = System.Drawing.Drawing2D.PathPointType.Start;
			// Each type byte is rebuilt on top of Start (0): bit 1 adds CloseSubpath, bit 2 adds
			// Line and bit 4 adds Bezier. For example, a byte of 3 gives Line | CloseSubpath,
			// which is 0x81.
			if (((byte)pointType & 1) != 0)
			{
				pathType |= System.Drawing.Drawing2D.PathPointType.CloseSubpath;
			}
			if (((byte)pointType & 2) != 0)
			{
				pathType |= System.Drawing.Drawing2D.PathPointType.Line;
			}
			if (((byte)pointType & 4) != 0)
			{
				pathType |= System.Drawing.Drawing2D.PathPointType.Bezier;
			}
			types[i] = (byte)pathType;
		}
		// The fill mode from aegp is applied after construction, because this constructor takes
		// only points and types.
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(points, types);
		graphicsPath.FillMode = Canvas().aegp();
		if (Canvas().aegj())
		{
			Canvas().aegf().AddPath(graphicsPath, false);
			return;
		}
		if (Canvas().aege() != null)
		{
			Context().xol(Canvas().aege(), graphicsPath);
			graphicsPath.Dispose();
		}
	}

	/// <summary>
	/// The stored arli value is cast to AD_ANGLEDIRECTION and handed to the canvas through aegb.
	/// </summary>
	private void SetArcDirectionRecord(IntPtr A_0)
	{
		System.Type typeFromHandle = typeof(ItemIndex);
		ItemIndex obj = (ItemIndex)ReadStructure(A_0, typeFromHandle);
		AD_ANGLEDIRECTION angleDirection = (AD_ANGLEDIRECTION)obj.arli;
		Canvas().aegb(angleDirection);
	}

	/// <summary>
	/// Only acts when a path exists; GraphicsPath.Flatten replaces its curves with line segments.
	/// </summary>
	private void FlattenPathRecord(IntPtr A_0)
	{
		if (Canvas().aegf() != null)
		{
			Canvas().aegf().Flatten();
		}
	}

	/// <summary>
	/// GraphicsPath.Widen takes a pen, so aege is the pen here. Both the path and the pen must be
	/// present, otherwise the record is ignored.
	/// </summary>
	private void WidenPathRecord(IntPtr A_0)
	{
		if (Canvas().aegf() != null && Canvas().aege() != null)
		{
			Canvas().aegf().Widen(Canvas().aege());
		}
	}

	/// <summary>
	/// The rectangle list starts right after the fixed FillRegionRecord bytes in A_0. The bytes
	/// scanned are arlq × IntSize × 4, capped at what remains. For example, arlq 3 with IntSize 4
	/// gives 48 bytes, which is three iterations if IntRect2 marshals to 16 bytes.
	/// </summary>
	private void FillRegion(byte[] A_0, IntPtr A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		Type typeFromHandle = typeof(FillRegionRecord);
		FillRegionRecord obj = (FillRegionRecord)ReadStructure(A_1, typeFromHandle);
		int num = Marshal.SizeOf(typeFromHandle);
		int num2 = obj.arlm.arln.arlq;
		int offset = num;
		int num3 = Math.Min(num2 * IntSize * 4, A_0.Length - offset);
		int num4 = Marshal.SizeOf(typeof(IntRect2));
		// The region starts empty, and each device-space rectangle is unioned into it.
		Region region = new Region(Rectangle.Empty);
		for (int num5 = 0; num5 < num3; num5 += num4)
		{
			RectangleF rectangleF = IntRect2.ToRectangleF(ReadRect(A_0, ref offset));
			rectangleF = LogicalToDeviceRectangle(rectangleF);
			region.Union(rectangleF);
		}
		// The brush is looked up by arll in the table from aefy().amdu(). A missing or non-Brush
		// entry skips the fill, but the region is still disposed.
		int brushIndex = obj.arll;
		object value = Canvas().aefy().amdu()[brushIndex];
		Brush brush = value as Brush;
		if (brush != null)
		{
			Context().xol(brush, region);
		}
		region.Dispose();
	}

	private void ClipRegion(byte[] A_0, IntPtr A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		// Parses the same rectangle list as FillRegion, but behind a ShapeInfo header with its
		// count in Clip. The union is passed to xol with aegd, and only when aegd is set.
		Type typeFromHandle = typeof(ShapeInfo);
		ShapeInfo obj = (ShapeInfo)ReadStructure(A_1, typeFromHandle);
		int num = Marshal.SizeOf(typeFromHandle);
		int num2 = obj.Clip.arln.arlq;
		int offset = num;
		int num3 = Math.Min(num2 * IntSize * 4, A_0.Length - offset);
		int num4 = Marshal.SizeOf(typeof(IntRect2));
		Region region = new Region(Rectangle.Empty);
		for (int num5 = 0; num5 < num3; num5 += num4)
		{
			RectangleF rectangleF = IntRect2.ToRectangleF(ReadRect(A_0, ref offset));
			rectangleF = LogicalToDeviceRectangle(rectangleF);
			region.Union(rectangleF);
		}
		if (Canvas().aegd() != null)
		{
			Context().xol(Canvas().aegd(), region);
		}
		region.Dispose();
	}
}
