/*
 * Replays individual EMF records against a shared device-context state reached through
 * GetDeviceContext(). Each method reads a record structure from the native pointer or a byte
 * buffer, converts its points or rectangles to floating-point device coordinates, and then sends
 * the geometry one of two ways. When adus() is true, the geometry is appended to the path from
 * aduo(). Otherwise it is handed to plh() together with adun() or adum(), and only when those are
 * non-null. The "To" variants also call GdiNative on the handle from adui(), so the native
 * context's current position follows the record. The region and state records change text, color,
 * mode and transform settings, or build a Region from the rectangle lists that follow the record
 * header.
 */
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

internal partial class EmfPlusRenderer : EmfRecordBase
{
	private void PlayPathBezier(IntPtr recordPtr)
	{
		Poly16Record record = default(Poly16Record);
		record = (Poly16Record)ReadFieldsInto(recordPtr, record);
		// The record's 16-bit points are widened to PointF. When adus() is false and adun() is
		// null, the record has no effect.
		PointF[] points = ConvertToPointFs(record.aqyi);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddBeziers(points);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcs(GetDeviceContext().adun(), points);
		}
	}

	/// <summary>
	/// Polygon points arrive as 32-bit integers. The fill mode from aduy() is set when the
	/// temporary path is built, so self-overlapping outlines follow the current polygon fill mode.
	/// </summary>
	private void PlayFilledPolygon(IntPtr recordPtr)
	{
		Poly32Record record = default(Poly32Record);
		record = (Poly32Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertIntPointsToPointFs(record.aqyl);
		try
		{
			if (GetDeviceContext().adus())
			{
				GetDeviceContext().aduo().AddPolygon(points);
			}
			else
			{
				GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().aduy());
				graphicsPath.AddPolygon(points);
				// The same path goes to plh().xcm twice: first with adum(), then with adun(). Each
				// call is skipped when its argument is null.
				if (GetDeviceContext().adum() != null)
				{
					plh().xcm(GetDeviceContext().adum(), graphicsPath);
				}
				if (GetDeviceContext().adun() != null)
				{
					plh().xcm(GetDeviceContext().adun(), graphicsPath);
				}
				graphicsPath.Dispose();
			}
		}
		catch
		{
		}
	}

	private void PlayPathLines(IntPtr recordPtr)
	{
		Poly32Record record = default(Poly32Record);
		record = (Poly32Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertIntPointsToPointFs(record.aqyl);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddLines(points);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcm(GetDeviceContext().adun(), points);
		}
	}

	private void PlayStrokedLines(IntPtr recordPtr)
	{
		Poly16Record record = default(Poly16Record);
		record = (Poly16Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertToPointFs(record.aqyi);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddLines(points);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcm(GetDeviceContext().adun(), points);
		}
	}

	private void PlayPolyBezierTo(IntPtr recordPtr)
	{
		Poly32Record record = default(Poly32Record);
		record = (Poly32Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertIntPointsToPointFs(record.aqyl);
		// The path receives the array from PrependCurrentPoint rather than the raw record points.
		// The native PolyBezierTo call gets the raw 32-bit points.
		PointF[] pathPoints = PrependCurrentPoint(points);
		// This Win32 call moves the GDI context's current position to the last point. Later "To"
		// records depend on that position being current.
		GdiNative.PolyBezierTo(GetDeviceContext().adui(), record.aqyl, record.aqyk);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddBeziers(pathPoints);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcs(GetDeviceContext().adun(), pathPoints);
		}
	}

	private void PlayStrokedBezierTo(IntPtr recordPtr)
	{
		Poly16Record record = default(Poly16Record);
		record = (Poly16Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertToPointFs(record.aqyi);
		PointF[] pathPoints = PrependCurrentPoint(points);
		// The native call takes 32-bit points, so the 16-bit record points are converted
		// separately for it. The path still uses the PointF copy.
		IntPoint[] intPoints = ToIntPoints(record.aqyi);
		GdiNative.PolyBezierTo(GetDeviceContext().adui(), intPoints, record.aqyh);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddBeziers(pathPoints);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcs(GetDeviceContext().adun(), pathPoints);
		}
	}

	private void PlayPolylineTo(IntPtr recordPtr)
	{
		Poly32Record record = default(Poly32Record);
		record = (Poly32Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertIntPointsToPointFs(record.aqyl);
		PointF[] pathPoints = PrependCurrentPoint(points);
		// This is the same pattern as PlayPolyBezierTo, but with straight segments. The native
		// PolylineTo keeps the current position in step with the path.
		GdiNative.PolylineTo(GetDeviceContext().adui(), record.aqyl, record.aqyk);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddLines(pathPoints);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcm(GetDeviceContext().adun(), pathPoints);
		}
	}

	private void PlayStrokedPolylineTo(IntPtr recordPtr)
	{
		Poly16Record record = default(Poly16Record);
		record = (Poly16Record)ReadFieldsInto(recordPtr, record);
		PointF[] points = ConvertToPointFs(record.aqyi);
		PointF[] pathPoints = PrependCurrentPoint(points);
		IntPoint[] intPoints = ToIntPoints(record.aqyi);
		GdiNative.PolylineTo(GetDeviceContext().adui(), intPoints, record.aqyh);
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddLines(pathPoints);
		}
		else if (GetDeviceContext().adun() != null)
		{
			plh().xcm(GetDeviceContext().adun(), pathPoints);
		}
	}

	/// <summary>
	/// The buffer layout is a bounds rectangle (skipped), the polygon count, the total point count,
	/// one int count per polygon, and then all points packed back to back.
	/// </summary>
	private void BuildPolyPolygonPath(byte[] data, bool use16BitPoints)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		int offset = 0;
		int fieldSize = EmfRecordBase.pkw;
		ReadRectangle(data, ref offset);
		int polygonCount = BitConverter.ToInt32(data, offset);
		offset += fieldSize;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += fieldSize;
		int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
		Point[] allPoints = ReadPointArray(data, pointCount, ref offset, use16BitPoints);
		int start = 0;
		GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().aduy());
		// The loop is capped by the number of counts actually read. It stops at the first count
		// that is negative or would run past the remaining points. Example: counts {3,4} with 6
		// points gives one figure from points 0–2, then stops because only 3 points remain for the
		// second polygon.
		int polygonTotal = Math.Min(polygonCount, polygonPointCounts.Length);
		for (int i = 0; i < polygonTotal; i++)
		{
			int count = polygonPointCounts[i];
			if (count < 0 || count > allPoints.Length - start)
			{
				break;
			}
			PointF[] pts = new PointF[count];
			int index = 0;
			for (int j = start; j < start + count; j++)
			{
				pts[index] = allPoints[j];
				index++;
			}
			start += index;
			// Figures are added only when adun() is non-null. With a null adun(), the path that
			// goes to aduo() below is empty.
			if (GetDeviceContext().adun() != null)
			{
				graphicsPath.AddLines(pts);
				graphicsPath.CloseFigure();
			}
		}
		if (GetDeviceContext().adus())
		{
			// This branch returns without disposing, because graphicsPath has been passed to
			// AddPath.
			GetDeviceContext().aduo().AddPath(graphicsPath, false);
			return;
		}
		if (GetDeviceContext().adun() != null)
		{
			plh().xcm(GetDeviceContext().adun(), graphicsPath);
			graphicsPath.Dispose();
		}
	}

	private void PlayMoveToPoint(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(WindowOriginRecord);
		WindowOriginRecord record = (WindowOriginRecord)ReadStructure(recordPtr, typeFromHandle);
		// The point is converted from logical to device space before it is passed on, so the next
		// "To" record starts from device coordinates.
		float x = LogicalToDeviceX((float)record.aqzh.aqwd);
		float y = LogicalToDeviceY((float)record.aqzh.aqwe);
		plh().xcm(x, y);
	}

	private void PlayDrawRectangle(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(RectRecord);
		RectRecord record = (RectRecord)ReadStructure(recordPtr, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(MetafileBounds.aqww(record.aqzi));
		// Rectangle.Truncate drops the fractional parts. For example, (1.7, 2.9, 10.4, 5.6)
		// becomes (1, 2, 10, 5).
		plh().xcm(Rectangle.Truncate(rectangleF));
	}

	private void PlayClipRectangle(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(RectRecord);
		RectRecord record = (RectRecord)ReadStructure(recordPtr, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(MetafileBounds.aqww(record.aqzi));
		// The float rectangle goes to xdp, and an int rectangle truncated by casts goes to xcm. A
		// (int) cast truncates toward zero, the same as Rectangle.Truncate.
		plh().xdp(rectangleF);
		plh().xcm(new Rectangle((int)rectangleF.Left, (int)rectangleF.Top, (int)rectangleF.Width, (int)rectangleF.Height));
	}

	private void BuildPathFromPoints(byte[] data, bool use16BitPoints)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		int offset = 0;
		int fieldSize = EmfRecordBase.pkw;
		ReadRectangle(data, ref offset);
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += fieldSize;
		Point[] points = ReadPointArray(data, pointCount, ref offset, use16BitPoints);
		// There is one type byte per point, following the point array. The count is capped at the
		// bytes left in the buffer. Example: 5 points with only 3 bytes remaining gives 3 types.
		int typeCount = Math.Min(points.Length, data.Length - offset);
		// adur() is called before the type bytes are converted.
		GetDeviceContext().adur();
		byte[] types = new byte[typeCount];
		for (int j = 0; j < typeCount; j++)
		{
			PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[offset + j];
			PathPointType pathType = PathPointType.Start;
			// Each Win32 point-type bit is mapped onto the GDI+ PathPointType flags. Example: a
			// byte of 0x03 becomes CloseSubpath|Line, which is 0x81.
			if (((byte)pointType & 1) > 0)
			{
				pathType |= PathPointType.CloseSubpath;
			}
			if (((byte)pointType & 2) > 0)
			{
				pathType |= PathPointType.Line;
			}
			if (((byte)pointType & 4) > 0)
			{
				pathType |= PathPointType.Bezier;
			}
			types[j] = (byte)pathType;
		}
		GraphicsPath graphicsPath = new GraphicsPath(points, types);
		// GraphicsPath(points, types) has no fill-mode parameter, so the current mode from aduy()
		// is assigned afterwards.
		graphicsPath.FillMode = GetDeviceContext().aduy();
		if (GetDeviceContext().adus())
		{
			GetDeviceContext().aduo().AddPath(graphicsPath, false);
			return;
		}
		if (GetDeviceContext().adun() != null)
		{
			plh().xcm(GetDeviceContext().adun(), graphicsPath);
			graphicsPath.Dispose();
		}
	}

	private void PlayAngleDirection(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(AngleDirectionRecord);
		AngleDirectionRecord record = (AngleDirectionRecord)ReadStructure(recordPtr, typeFromHandle);
		AD_ANGLEDIRECTION arcDirection = (AD_ANGLEDIRECTION)record.aqzj;
		GetDeviceContext().aduk(arcDirection);
	}

	/// <summary>
	/// Flatten turns curves in the path from aduo() into line segments in place. Nothing happens
	/// when aduo() is null.
	/// </summary>
	private void PlayFlattenPath(IntPtr recordPtr)
	{
		if (GetDeviceContext().aduo() != null)
		{
			GetDeviceContext().aduo().Flatten();
		}
	}

	private void PlayWidenPath(IntPtr recordPtr)
	{
		if (GetDeviceContext().aduo() != null && GetDeviceContext().adun() != null)
		{
			// Widen replaces the path outline with the area covered when it is drawn with adun().
			// The call is skipped unless both objects exist.
			GetDeviceContext().aduo().Widen(GetDeviceContext().adun());
		}
	}

	private void FillPolyPolygonRegion(byte[] data, IntPtr recordPtr)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		Type type = typeof(PolyPolygonRecord16);
		PolyPolygonRecord16 record = (PolyPolygonRecord16)ReadStructure(recordPtr, type);
		// The rectangle list begins right after the fixed record structure, so the structure's
		// marshalled size is the starting offset.
		int headerSize = Marshal.SizeOf(type);
		int rectCount = record.aqzn.aqzo.aqzr;
		int offset = headerSize;
		// The byte budget is rectCount rectangles of four pkw-sized fields each, capped at the
		// bytes remaining in the buffer. ReadRectangle advances offset, and position advances by
		// the marshalled rectangle size.
		int dataLength = Math.Min(rectCount * EmfRecordBase.pkw * 4, data.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(MetafileBounds));
		Region region = new Region(Rectangle.Empty);
		int position = 0;
		while (position < dataLength)
		{
			RectangleF rectangleF = MetafileBounds.aqww(ReadRectangle(data, ref offset));
			rectangleF = LogicalToDeviceRectangle(rectangleF);
			region.Union(rectangleF);
			position += rectSize;
		}
		int objectIndex = record.aqzm;
		// The brush is taken from the object table by the record's index. Table entries that are
		// not Brush instances are skipped without drawing.
		object obj = GetDeviceContext().aduh().alsc()[objectIndex];
		Brush brush = obj as Brush;
		if (brush != null)
		{
			plh().xcm(brush, region);
		}
		region.Dispose();
	}

	private void PaintPolyPolygonRegion(byte[] data, IntPtr recordPtr)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		Type type = typeof(PolyPolygonRecord32);
		PolyPolygonRecord32 record = (PolyPolygonRecord32)ReadStructure(recordPtr, type);
		int headerSize = Marshal.SizeOf(type);
		int rectCount = record.aqzw.aqzo.aqzr;
		int offset = headerSize;
		int dataLength = Math.Min(rectCount * EmfRecordBase.pkw * 4, data.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(MetafileBounds));
		Region region = new Region(Rectangle.Empty);
		int position = 0;
		while (position < dataLength)
		{
			RectangleF rectangleF = MetafileBounds.aqww(ReadRectangle(data, ref offset));
			rectangleF = LogicalToDeviceRectangle(rectangleF);
			region.Union(rectangleF);
			position += rectSize;
		}
		// This is the same rectangle-union loop as FillPolyPolygonRegion. The region is then
		// passed with adum() instead of a brush from the table, and nothing is drawn when adum()
		// is null.
		if (GetDeviceContext().adum() != null)
		{
			plh().xcm(GetDeviceContext().adum(), region);
		}
		region.Dispose();
	}

	private void BuildCombinedRegion(byte[] data, IntPtr recordPtr)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}
		Type type = typeof(CombineRegionRecord);
		CombineRegionRecord record = (CombineRegionRecord)ReadStructure(recordPtr, type);
		int headerSize = Marshal.SizeOf(type);
		// A non-positive value in aqzx makes the record a no-op, and no region is passed on.
		if (record.aqzx <= 0)
		{
			return;
		}
		int rectCount = record.aqzz.aqzo.aqzr;
		int offset = headerSize;
		int dataLength = Math.Min(rectCount * EmfRecordBase.pkw * 4, data.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(MetafileBounds));
		Region region = new Region(Rectangle.Empty);
		int position = 0;
		while (position < dataLength)
		{
			RectangleF rect = MetafileBounds.aqww(ReadRectangle(data, ref offset));
			// Each rectangle is combined into the accumulated region with the record's mode.
			// Unlike the other region readers, these rectangles are not converted to device
			// coordinates.
			switch ((COMBINE_RGN)record.aqzy)
			{
			case COMBINE_RGN.RGN_AND:
				region.Intersect(rect);
				break;
			case COMBINE_RGN.RGN_OR:
				region.Union(rect);
				break;
			case COMBINE_RGN.RGN_XOR:
				region.Xor(rect);
				break;
			case COMBINE_RGN.RGN_DIFF:
				region.Exclude(rect);
				break;
			case COMBINE_RGN.RGN_COPY:
				// RGN_COPY resets the accumulated region to empty for each rectangle instead of
				// combining it.
				region = new Region(Rectangle.Empty);
				break;
			}
			position += rectSize;
		}
		COMBINE_RGN combineRgn = (COMBINE_RGN)record.aqzy;
		// The other modes are cast straight to CombineMode, so the cast relies on them sharing
		// numeric values with it. RGN_COPY is mapped explicitly to Replace.
		CombineMode combineMode = combineRgn == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)combineRgn;
		plh().xcm(region, combineMode);
		region.Dispose();
	}

	private void PlayBkMode(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(LayoutRecord);
		LayoutRecord record = (LayoutRecord)ReadStructure(recordPtr, typeFromHandle);
		// The record value is passed to SetBkMode unchanged, and only the native context is
		// updated.
		GdiNative.SetBkMode(GetDeviceContext().adui(), record.aqwq);
	}

	private void PlayTextAlign(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(LayoutRecord);
		LayoutRecord record = (LayoutRecord)ReadStructure(recordPtr, typeFromHandle);
		TA_TEXT_ALIGN ta_TEXT_ALIGN = (TA_TEXT_ALIGN)record.aqwq;
		GetDeviceContext().aduk(ta_TEXT_ALIGN);
	}

	private void PlayBackgroundColor(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(ColorRecord2);
		ColorRecord2 record = (ColorRecord2)ReadStructure(recordPtr, typeFromHandle);
		// FromWin32 reads a COLORREF laid out as 0x00BBGGRR. For example, 0x000000FF becomes red.
		Color bkColor = ColorTranslator.FromWin32(record.araa);
		GetDeviceContext().aduw(bkColor);
	}

	private void PlayTextColor(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(ColorRecord2);
		ColorRecord2 record = (ColorRecord2)ReadStructure(recordPtr, typeFromHandle);
		Color textColor = ColorTranslator.FromWin32(record.araa);
		GetDeviceContext().aduk(textColor);
	}

	private void PlayWorldTransform(IntPtr recordPtr)
	{
		Type typeFromHandle = typeof(WorldTransformRecord);
		WorldTransformRecord record = (WorldTransformRecord)ReadStructure(recordPtr, typeFromHandle);
		// Win32 SetWorldTransform fails unless the context is in advanced graphics mode, so that
		// mode is ensured first. The matrix is passed by reference straight from the record.
		EnsureAdvancedGraphicsMode();
		bool result = GdiNative.SetWorldTransform(GetDeviceContext().adui(), ref record.arab);
		EmfRecordBase.__n4a44dc15364204a80fe80e90(result);
	}
}
