internal partial class EmfRecordPlayer : EmfPlayerBase {
	/// <summary>
	/// Draws a bitmap record in one of two ways. If the device context has a selected image, that
	/// image is drawn from the source rectangle into the destination rectangle, with each
	/// coordinate converted from logical to device units, and the method returns. Otherwise the
	/// bitmap embedded in the record is decoded and drawn.
	/// </summary>
	private void DrawImageRecord(System.IntPtr recordPtr) {
		ImageRecord record = (ImageRecord)ReadStructure(recordPtr, typeof(ImageRecord));
		if (GetDeviceContext().GetSelectedImage() != null) {
			System.Drawing.RectangleF source = System.Drawing.RectangleF.Empty;
			source.X = LogicalToDeviceX(record.SourceX);
			source.Y = LogicalToDeviceY(record.SourceY);
			source.Width = LogicalToDeviceWidth(record.SourceWidth);
			source.Height = LogicalToDeviceHeight(record.SourceHeight);
			System.Drawing.RectangleF destination = System.Drawing.RectangleF.Empty;
			destination.X = LogicalToDeviceX(record.DestX);
			destination.Y = LogicalToDeviceY(record.DestY);
			destination.Width = LogicalToDeviceWidth(record.DestWidth);
			destination.Height = LogicalToDeviceHeight(record.DestHeight);
			GetRenderer().DrawImage((System.Drawing.Image)GetDeviceContext().GetSelectedImage(), destination, source, GetDeviceContext().GetGraphics().PageUnit);
			return;
		}
		// The header position is the record's BitmapInfoOffset minus two int fields. For example,
		// with IntSize 4, a stored offset of 76 reads the header 68 bytes past recordPtr.
		int headerOffset = record.BitmapInfoOffset;
		headerOffset -= 2 * EmfPlayerBase.IntSize;
		System.IntPtr headerPtr = new System.IntPtr(recordPtr.ToInt64() + headerOffset);
		BitmapInfoHeader header = (BitmapInfoHeader)ReadStructure(headerPtr, typeof(BitmapInfoHeader));
		int bitsOffset = record.BitsOffset;
		uint bitsSize = record.BitsSize;
		// These rectangles are built from the record's integer fields, converted to device space
		// and then truncated toward zero, so a converted edge of 10.7 becomes 10.
		System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(record.SourceX, record.SourceY, record.SourceWidth, record.SourceHeight);
		System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
		destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
		sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
		System.Drawing.Image image = CreateImageFromDib(bitsOffset, bitsSize, recordPtr, headerPtr, header, record.ColorUsage);
		// The Graphics object serves only to supply a PageUnit for the draw call below, and it is
		// disposed afterwards.
		System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
		// The brush's vertical range is set only for a positive height and a nonzero top. A
		// destination at Y = 0, or one with a height of 0 or less, leaves the brush untouched.
		if (destRect.Height > 0 && destRect.Location.Y != 0) {
			VerticalRange range = new VerticalRange(destRect.Location.Y, destRect.Height);
			GetBrush().SetVerticalRange(range);
		}
		GetRenderer().DrawImage(image, destRect, sourceRect, graphics.PageUnit);
		graphics.Dispose();
	}

	/// <summary>
	/// Converts the record's points with ToLogicalPointFArray. While a path is open the curves are
	/// appended to the current path and nothing is drawn. Otherwise they are stroked with the
	/// current pen, and nothing happens when there is no pen. GDI+ expects 1 + 3n points for
	/// AddBeziers and DrawBeziers, such as 4 or 7.
	/// </summary>
	private void PlayBezierCoords(System.IntPtr recordPtr) {
		PolyPointsRecord record = (PolyPointsRecord)ReadStructFields(recordPtr, default(PolyPointsRecord));
		System.Drawing.PointF[] points = ToLogicalPointFArray(record.Points);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddBeziers(points);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawBeziers(GetDeviceContext().GetCurrentPen(), points);
		}
	}

	/// <summary>
	/// Same flow as the other Bezier handler, except that this integer-point record goes through
	/// ToPointFArray instead of the logical conversion.
	/// </summary>
	private void PlayBezierRecordPoints(System.IntPtr recordPtr) {
		IntPolyPointsRecord record = (IntPolyPointsRecord)ReadStructFields(recordPtr, default(IntPolyPointsRecord));
		System.Drawing.PointF[] points = ToPointFArray(record.Points);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddBeziers(points);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawBeziers(GetDeviceContext().GetCurrentPen(), points);
		}
	}

	/// <summary>
	/// The polygon goes into a temporary path that uses the device context's fill mode. The fill is
	/// done before the stroke, so the outline lies on top. Any exception inside the block is
	/// swallowed, and the record then draws nothing further.
	/// </summary>
	private void PlayPolygonPath(System.IntPtr recordPtr) {
		PolyPointsRecord record = (PolyPointsRecord)ReadStructFields(recordPtr, default(PolyPointsRecord));
		System.Drawing.PointF[] points = ToLogicalPointFArray(record.Points);
		try {
			if (GetDeviceContext().IsPathOpen()) {
				GetDeviceContext().GetCurrentPath().AddPolygon(points);
				return;
			}
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());
			path.AddPolygon(points);
			if (GetDeviceContext().GetCurrentBrush() != null) {
				GetRenderer().FillPath(GetDeviceContext().GetCurrentBrush(), path);
			}
			if (GetDeviceContext().GetCurrentPen() != null) {
				GetRenderer().DrawPath(GetDeviceContext().GetCurrentPen(), path);
			}
			path.Dispose();
		} catch {
			return;
		}
	}

	/// <summary>
	/// A polyline is appended as connected lines to an open path, or else stroked with the current
	/// pen if one exists.
	/// </summary>
	private void PlayPolyline(System.IntPtr recordPtr) {
		PolyPointsRecord record = (PolyPointsRecord)ReadStructFields(recordPtr, default(PolyPointsRecord));
		System.Drawing.PointF[] points = ToLogicalPointFArray(record.Points);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddLines(points);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawLines(GetDeviceContext().GetCurrentPen(), points);
		}
	}

	/// <summary>
	/// This integer-point variant of the polyline handler converts its points with ToPointFArray
	/// and then branches the same way.
	/// </summary>
	private void PlayPolylineRecord(System.IntPtr recordPtr) {
		IntPolyPointsRecord record = (IntPolyPointsRecord)ReadStructFields(recordPtr, default(IntPolyPointsRecord));
		System.Drawing.PointF[] points = ToPointFArray(record.Points);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddLines(points);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawLines(GetDeviceContext().GetCurrentPen(), points);
		}
	}

	/// <summary>
	/// PrependCurrentPoint puts the current position in front of the record's points, so the curves
	/// start where the last drawing ended. The raw points and count are also replayed on the native
	/// device context through GdiNative, whether or not a path is open.
	/// </summary>
	private void PlayPolyBezierTo(System.IntPtr recordPtr) {
		PolyPointsRecord record = (PolyPointsRecord)ReadStructFields(recordPtr, default(PolyPointsRecord));
		System.Drawing.PointF[] points = ToLogicalPointFArray(record.Points);
		System.Drawing.PointF[] pathPoints = PrependCurrentPoint(points);
		GdiNative.PolyBezierTo(GetDeviceContext().GetHdc(), record.Points, record.Count);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddBeziers(pathPoints);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawBeziers(GetDeviceContext().GetCurrentPen(), pathPoints);
		}
	}

	/// <summary>
	/// Same as the logical-point version of this curve handler, except that the integer points must
	/// first be converted to a NativePoint array for the native call.
	/// </summary>
	private void PlayPolyBezierToRecord(System.IntPtr recordPtr) {
		IntPolyPointsRecord record = (IntPolyPointsRecord)ReadStructFields(recordPtr, default(IntPolyPointsRecord));
		System.Drawing.PointF[] points = ToPointFArray(record.Points);
		System.Drawing.PointF[] pathPoints = PrependCurrentPoint(points);
		NativePoint[] nativePoints = ToNativePointArray(record.Points);
		GdiNative.PolyBezierTo(GetDeviceContext().GetHdc(), nativePoints, record.Count);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddBeziers(pathPoints);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawBeziers(GetDeviceContext().GetCurrentPen(), pathPoints);
		}
	}

	/// <summary>
	/// Same shape as the curve-to handler: the current position is prepended, the call is replayed
	/// natively, and the lines are then appended to the open path or stroked.
	/// </summary>
	private void PlayPolylineTo(System.IntPtr recordPtr) {
		PolyPointsRecord record = (PolyPointsRecord)ReadStructFields(recordPtr, default(PolyPointsRecord));
		System.Drawing.PointF[] points = ToLogicalPointFArray(record.Points);
		System.Drawing.PointF[] pathPoints = PrependCurrentPoint(points);
		GdiNative.PolylineTo(GetDeviceContext().GetHdc(), record.Points, record.Count);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddLines(pathPoints);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawLines(GetDeviceContext().GetCurrentPen(), pathPoints);
		}
	}

	/// <summary>
	/// This integer-point line-to variant converts its points to NativePoint for the native call
	/// before branching.
	/// </summary>
	private void PlayPolylineToRecord(System.IntPtr recordPtr) {
		IntPolyPointsRecord record = (IntPolyPointsRecord)ReadStructFields(recordPtr, default(IntPolyPointsRecord));
		System.Drawing.PointF[] points = ToPointFArray(record.Points);
		System.Drawing.PointF[] pathPoints = PrependCurrentPoint(points);
		NativePoint[] nativePoints = ToNativePointArray(record.Points);
		GdiNative.PolylineTo(GetDeviceContext().GetHdc(), nativePoints, record.Count);
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddLines(pathPoints);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawLines(GetDeviceContext().GetCurrentPen(), pathPoints);
		}
	}

	/// <summary>
	/// Parses the data as a bounds rectangle (read past and ignored), a polygon count, a total
	/// point count, one point count per polygon, and then the points. The compactPoints flag
	/// selects the point format used by ReadPointArray.
	/// </summary>
	private void PlayPathRecord(byte[] data, bool compactPoints) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		int offset = 0;
		int intSize = EmfPlayerBase.IntSize;
		ReadNativeRect(data, ref offset);
		int polygonCount = System.BitConverter.ToInt32(data, offset);
		offset += intSize;
		int pointCount = System.BitConverter.ToInt32(data, offset);
		offset += intSize;
		int[] polygonPointCounts = ReadIntArray(data, polygonCount, ref offset);
		System.Drawing.Point[] points = ReadPointArray(data, pointCount, ref offset, compactPoints);
		// Points are sliced into polygons in order. For example, counts {3, 4} take points 0–2 for
		// the first polygon and points 3–6 for the second.
		int start = 0;
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());
		for (int i = 0; i < polygonCount; i++) {
			int count = polygonPointCounts[i];
			System.Drawing.PointF[] polygon = new System.Drawing.PointF[count];
			int copied = 0;
			for (int j = start; j < start + count; j++) {
				polygon[copied] = points[j];
				copied++;
			}
			start += copied;
			// Polygons are added as closed figures only while a pen is selected. With no pen the
			// path stays empty, even when it is appended to an open path below.
			if (GetDeviceContext().GetCurrentPen() != null) {
				path.AddLines(polygon);
				path.CloseFigure();
			}
		}
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddPath(path, false);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawPath(GetDeviceContext().GetCurrentPen(), path);
			path.Dispose();
		}
	}

	/// <summary>
	/// The record's offset is converted to device units and applied to the renderer's transform.
	/// </summary>
	private void PlayTranslate(System.IntPtr recordPtr) {
		TranslateRecord record = (TranslateRecord)ReadStructure(recordPtr, typeof(TranslateRecord));
		float x = LogicalToDeviceX(record.Offset.X);
		float y = LogicalToDeviceY(record.Offset.Y);
		GetRenderer().TranslateTransform(x, y);
	}

	/// <summary>
	/// The bounds are converted to device space and truncated to whole pixels before filling.
	/// </summary>
	private void PlayFillRectangle(System.IntPtr recordPtr) {
		RectangleRecord record = (RectangleRecord)ReadStructure(recordPtr, typeof(RectangleRecord));
		System.Drawing.RectangleF bounds = LogicalToDeviceRect(EmfGeometry.ToRectangleF(record.Bounds));
		GetRenderer().FillRectangle(System.Drawing.Rectangle.Truncate(bounds));
	}

	/// <summary>
	/// The device-space rectangle is added to the renderer, then filled using bounds cast to int.
	/// The casts truncate toward zero, just as Rectangle.Truncate does.
	/// </summary>
	private void PlayRectangleRecord(System.IntPtr recordPtr) {
		RectangleRecord record = (RectangleRecord)ReadStructure(recordPtr, typeof(RectangleRecord));
		System.Drawing.RectangleF bounds = LogicalToDeviceRect(EmfGeometry.ToRectangleF(record.Bounds));
		GetRenderer().AddRectangle(bounds);
		GetRenderer().FillRectangle(new System.Drawing.Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height));
	}

	/// <summary>
	/// Parses the data as a bounds rectangle (ignored), a point count, the points, and then one
	/// type byte per point.
	/// </summary>
	private void PlayPathWithPointTypes(byte[] data, bool compactPoints) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		int offset = 0;
		int intSize = EmfPlayerBase.IntSize;
		ReadNativeRect(data, ref offset);
		int pointCount = System.BitConverter.ToInt32(data, offset);
		offset += intSize;
		System.Drawing.Point[] points = ReadPointArray(data, pointCount, ref offset, compactPoints);
		// The type count is clamped to the bytes left. For example, 10 points followed by only 6
		// bytes gives 6 types.
		int typeCount = System.Math.Min(points.Length, data.Length - offset);
		GetDeviceContext().Prepare();
		byte[] types = new byte[typeCount];
		for (int index = 0; index < typeCount; index++) {
			LanvoDex.Native.PT_POINT_TYPE pointType = (LanvoDex.Native.PT_POINT_TYPE)data[offset + index];
			// Each type starts as Start (0), and bits 1, 2 and 4 add CloseSubpath, Line and
			// Bezier. A byte of 0 stays Start. A byte of 3 becomes Line plus CloseSubpath. A byte
			// of 6 becomes Line | Bezier, which equals Bezier because Line is 1 and Bezier is 3.
			System.Drawing.Drawing2D.PathPointType type = System.Drawing.Drawing2D.PathPointType.Start;
			if (((byte)pointType & 1) > 0) {
				type |= System.Drawing.Drawing2D.PathPointType.CloseSubpath;
			}
			if (((byte)pointType & 2) > 0) {
				type |= System.Drawing.Drawing2D.PathPointType.Line;
			}
			if (((byte)pointType & 4) > 0) {
				type |= System.Drawing.Drawing2D.PathPointType.Bezier;
			}
			types[index] = (byte)type;
		}
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(points, types);
		// The new path takes the device context's fill mode before it is appended or stroked.
		path.FillMode = GetDeviceContext().GetFillMode();
		if (GetDeviceContext().IsPathOpen()) {
			GetDeviceContext().GetCurrentPath().AddPath(path, false);
			return;
		}
		if (GetDeviceContext().GetCurrentPen() != null) {
			GetRenderer().DrawPath(GetDeviceContext().GetCurrentPen(), path);
			path.Dispose();
		}
	}

	/// <summary>
	/// The direction value is cast to the native angle-direction enum and stored in the device
	/// context.
	/// </summary>
	private void PlaySetAngleDirection(System.IntPtr recordPtr) {
		AngleDirectionRecord record = (AngleDirectionRecord)ReadStructure(recordPtr, typeof(AngleDirectionRecord));
		LanvoDex.Native.AD_ANGLEDIRECTION direction = (LanvoDex.Native.AD_ANGLEDIRECTION)record.Direction;
		GetDeviceContext().SetArcDirection(direction);
	}

	/// <summary>
	/// Flatten replaces the curves in the current path with line segments in place. Without a
	/// current path the record is ignored.
	/// </summary>
	private void PlayFlattenPath(System.IntPtr recordPtr) {
		if (GetDeviceContext().GetCurrentPath() != null) {
			GetDeviceContext().GetCurrentPath().Flatten();
		}
	}

	/// <summary>
	/// Widen replaces the current path with the outline that the current pen would stroke, so both
	/// a path and a pen are required.
	/// </summary>
	private void PlayWidenPath(System.IntPtr recordPtr) {
		if (GetDeviceContext().GetCurrentPath() != null && GetDeviceContext().GetCurrentPen() != null) {
			GetDeviceContext().GetCurrentPath().Widen(GetDeviceContext().GetCurrentPen());
		}
	}

	/// <summary>
	/// Builds the region the same way as the fill-region record: the rectangle list starts right
	/// after the fixed record, is clamped to the bytes left in data, and each rectangle is
	/// converted and unioned into a region that starts empty. For example, 3 rectangles with
	/// IntSize 4 span 3 × 4 × 4 = 48 bytes. The brush is then looked up in the device context's
	/// object table at the record's BrushIndex. The region is filled only when that entry is a
	/// System.Drawing.Brush; any other object leaves it unpainted.
	/// </summary>
	private void PlayFillRegion(byte[] data, System.IntPtr recordPtr) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		System.Type recordType = typeof(FillRegionRecord);
		FillRegionRecord record = (FillRegionRecord)ReadStructure(recordPtr, recordType);
		int recordSize = System.Runtime.InteropServices.Marshal.SizeOf(recordType);
		int rectCount = record.RegionData.Header.RectCount;
		int offset = recordSize;
		int length = System.Math.Min(rectCount * EmfPlayerBase.IntSize * 4, data.Length - offset);
		int rectSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(EmfGeometry));
		System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
		for (int i = 0; i < length; i += rectSize) {
			System.Drawing.RectangleF rect = EmfGeometry.ToRectangleF(ReadNativeRect(data, ref offset));
			rect = LogicalToDeviceRect(rect);
			region.Union(rect);
		}
		int brushIndex = record.BrushIndex;
		object brushObject = GetDeviceContext().GetObjectTable().GetObjects()[brushIndex];
		System.Drawing.Brush brush = brushObject as System.Drawing.Brush;
		if (brush != null) {
			GetRenderer().FillRegion(brush, region);
		}
		region.Dispose();
	}

	/// <summary>
	/// Accumulates rectangles into a region exactly as the fill-region record does. The result is
	/// then filled with the device context's current brush, not a brush from the object table, and
	/// is left unpainted when there is no brush.
	/// </summary>
	private void PlayClipRegion(byte[] data, System.IntPtr recordPtr) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		System.Type recordType = typeof(ClipRegionRecord);
		ClipRegionRecord record = (ClipRegionRecord)ReadStructure(recordPtr, recordType);
		int recordSize = System.Runtime.InteropServices.Marshal.SizeOf(recordType);
		int rectCount = record.RegionData.Header.RectCount;
		int offset = recordSize;
		int length = System.Math.Min(rectCount * EmfPlayerBase.IntSize * 4, data.Length - offset);
		int rectSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(EmfGeometry));
		System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
		for (int i = 0; i < length; i += rectSize) {
			System.Drawing.RectangleF rect = EmfGeometry.ToRectangleF(ReadNativeRect(data, ref offset));
			rect = LogicalToDeviceRect(rect);
			region.Union(rect);
		}
		if (GetDeviceContext().GetCurrentBrush() != null) {
			GetRenderer().FillRegion(GetDeviceContext().GetCurrentBrush(), region);
		}
		region.Dispose();
	}
}
