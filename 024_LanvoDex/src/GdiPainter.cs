/*
 * Replays the records of an enhanced metafile onto a GDI device context and a GDI+ Graphics
 * surface. Graphics.EnumerateMetafile obtains PlayRecord through GetEnumerateProc and calls it
 * once per record. PlayRecord chooses a handler by record type. The handlers update two things
 * together: the native device context, through GdiNative calls on its handle, and the managed
 * Graphics transform and pen, so both stay in step. Save and restore records keep a copy of the
 * Graphics transform beside the native state, and the header record resets the transform before
 * any drawing record is replayed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class GdiPainter : GraphicsBase
{
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	/// <summary>
	/// Uses "as", so this returns null if the base class holds a store of another type; the
	/// constructors shown that create a store always create an ObjectCache.
	/// </summary>
	private ObjectCache GetObjectCache()
	{
		return GetObjectStore() as ObjectCache;
	}

	/// <summary>
	/// Like GetObjectCache, this yields null if the palette store is not an ImageRegionCollection.
	/// </summary>
	private ImageRegionCollection GetPaletteCache()
	{
		return GetPaletteStore() as ImageRegionCollection;
	}

	public GdiPainter(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetObjectStore(new ObjectCache());
		SetPaletteStore(new ImageRegionCollection());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Leaves metafileType at its default, so GetMetafileType reports the default value for
	/// painters built this way.
	/// </summary>
	internal GdiPainter(SizeF size)
	{
		SetObjectStore(new ObjectCache());
		SetPaletteStore(new ImageRegionCollection());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Creates no device context or stores of its own, so deviceContext stays null here; Dispose2
	/// and the handlers must allow for that.
	/// </summary>
	internal GdiPainter(SourceRenderer source)
		: base(source)
	{
	}

	/// <summary>
	/// Disposes the base first, then the owned objects. Setting each field to null makes a second
	/// call do nothing more.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
		if (ownedResource != null)
		{
			ownedResource.Dispose();
			ownedResource = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		return PlayRecord;
	}

	/// <summary>
	/// Matches Graphics.EnumerateMetafileProc. Returning true tells the enumerator to continue.
	/// Handlers that parse variable-length records get a managed copy of dataSize bytes, while
	/// fixed-layout records are read straight from the pointer. Region records get both the copy
	/// and the pointer.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callbackData)
	{
		// Any exception from a handler is swallowed and true is still returned, so one record that
		// cannot be parsed or drawn does not stop the rest of the metafile from playing.
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				ApplyBoundsTransform(CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				DrawPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				DrawPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				DrawPolyline(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				DrawPolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				DrawPolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The boolean passed to DrawPolyPolyline, DrawPolyPolygon and DrawPolyDraw is true
				// for the 32-bit point records and false for the 16-bit variants further down.
				DrawPolyPolyline(CopyBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				DrawPolyPolygon(CopyBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrigin(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrigin(data);
				break;
			case EmfPlusRecordType.EmfEof:
				FinishPlayback();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawPenLine(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				SetBackgroundMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				SetStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				SetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				SetTextColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				SetBackgroundColor(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				OffsetClipRegion(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				MoveTo(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				ClearMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				ExcludeClipRect(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				IntersectClipRect(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveDeviceState(CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreDeviceState(CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransformRecord(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrushIndirect(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				DrawAngleArc(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				DrawEllipse(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				DrawRectangle(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				DrawRoundRect(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				// The flag tells DrawArc whether the record is an ArcTo; the plain arc record
				// passes false.
				DrawArc(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				DrawChord(data);
				break;
			case EmfPlusRecordType.EmfPie:
				DrawPie(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineTo(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				DrawArc(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				DrawPolyDraw(CopyBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				SetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimitRecord(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				BeginPath(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				EndPath(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				CloseFigure(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				FillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				StrokeAndFillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				StrokePath(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				FlattenPath(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				WidenPath(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPath(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				AbortPath(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				FillRegion(CopyBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PaintRegion(CopyBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				SelectClipRegion(CopyBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				BitBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				StretchBlt(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				MaskBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				StretchDIBits(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				ApplyFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				DrawText(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				DrawText(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				DrawPolyBezier16(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				DrawPolygon16(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				DrawPolyline16(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				DrawPolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				DrawPolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				DrawPolyPolygon(CopyBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				DrawPolyPolygon(CopyBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				DrawPolyDraw(CopyBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				DrawImageBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				ExtCreatePen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				AlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				SetLayout(data);
				break;
			// These record types are recognised but skipped on purpose, just like any type that
			// reaches the default branch.
			case EmfPlusRecordType.EmfSetBrushOrgEx:
			case EmfPlusRecordType.EmfSetMapperFlags:
			case EmfPlusRecordType.EmfSetROP2:
			case EmfPlusRecordType.EmfSetColorAdjustment:
			case EmfPlusRecordType.EmfSelectPalette:
			case EmfPlusRecordType.EmfCreatePalette:
			case EmfPlusRecordType.EmfSetPaletteEntries:
			case EmfPlusRecordType.EmfResizePalette:
			case EmfPlusRecordType.EmfRealizePalette:
			case EmfPlusRecordType.EmfExtFloodFill:
			case EmfPlusRecordType.EmfReserved069:
			case EmfPlusRecordType.EmfGdiComment:
			case EmfPlusRecordType.EmfFrameRgn:
			case EmfPlusRecordType.EmfInvertRgn:
			case EmfPlusRecordType.EmfPlgBlt:
			case EmfPlusRecordType.EmfSetDIBitsToDevice:
			case EmfPlusRecordType.EmfCreateMonoBrush:
			case EmfPlusRecordType.EmfPolyTextOutA:
			case EmfPlusRecordType.EmfPolyTextOutW:
			case EmfPlusRecordType.EmfCreateColorSpace:
			case EmfPlusRecordType.EmfSetColorSpace:
			case EmfPlusRecordType.EmfDeleteColorSpace:
			case EmfPlusRecordType.EmfGlsRecord:
			case EmfPlusRecordType.EmfGlsBoundedRecord:
			case EmfPlusRecordType.EmfPixelFormat:
			case EmfPlusRecordType.EmfDrawEscape:
			case EmfPlusRecordType.EmfExtEscape:
			case EmfPlusRecordType.EmfStartDoc:
			case EmfPlusRecordType.EmfSmallTextOut:
			case EmfPlusRecordType.EmfForceUfiMapping:
			case EmfPlusRecordType.EmfNamedEscpae:
			case EmfPlusRecordType.EmfColorCorrectPalette:
			case EmfPlusRecordType.EmfSetIcmProfileA:
			case EmfPlusRecordType.EmfSetIcmProfileW:
				break;
			default:
				break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Reads two rectangles one after the other, using a shared offset. Only the first one, the
	/// bounds, is used; the second read only moves past the following field. A null header throws
	/// with an empty parameter name, and PlayRecord swallows that exception.
	/// </summary>
	private void ApplyBoundsTransform(byte[] header)
	{
		if (header == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		RectangleF bounds = BoundsReader.ToRectangleF(ReadClipRectangle(header, ref offset));
		BoundsReader.ToRectangleF(ReadClipRectangle(header, ref offset));
		// Passes map mode 8 to the device context, then moves the window origin to the bounds'
		// top-left. Each coordinate is truncated toward zero by the int cast.
		GdiNative.SetMapMode(GetDeviceContext().GetHandle(), 8);
		DevicePoint previousOrigin = default(DevicePoint);
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		// Discards any transform that is already on the Graphics, so the header's offset replaces
		// earlier state instead of adding to it.
		GetGraphics().ResetTransform();
		PointF location = bounds.Location;
		// Absolute values are used, so the translation is always positive. For example, bounds at
		// (-20, 5) give an appended translation of (21, 6), and bounds at (0, 0) skip the
		// translation altogether.
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		if (location != PointF.Empty)
		{
			GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void FinishPlayback()
	{
		GetGraphics().Flush();
	}

	/// <summary>
	/// The record bytes are only checked for null. The native save comes first, then the current
	/// Graphics transform is stored in the DeviceContext, and then its managed state is pushed.
	/// </summary>
	private void SaveDeviceState(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("");
		}
		GdiNative.SaveDC(GetDeviceContext().GetHandle());
		GetDeviceContext().SetSavedTransform(GetGraphics().GetTransform());
		GetDeviceContext().PushState();
	}

	private void RestoreDeviceState(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("");
		}
		// The first four bytes hold the saved-state index that is passed both to the native
		// RestoreDC and to the managed RestoreState. A record shorter than four bytes makes
		// BitConverter throw, and PlayRecord swallows that exception.
		int num = BitConverter.ToInt32(record, 0);
		GdiNative.RestoreDC(GetDeviceContext().GetHandle(), num);
		// The Graphics transform is taken from the DeviceContext's saved transform before
		// RestoreState runs with the same index.
		GetGraphics().SetTransform(GetDeviceContext().GetSavedTransform());
		GetDeviceContext().RestoreState(num);
	}

	private void SetMiterLimitRecord(nint data)
	{
		Type typeFromHandle = typeof(MiterLimitRecord);
		MiterLimitRecord miterLimitRecord = (MiterLimitRecord)ReadStructure(data, typeFromHandle);
		// The native call gets the limit in logical units. CheckResult receives its success flag
		// before the managed pen is touched.
		bool flag = GdiNative.SetMiterLimit(GetDeviceContext().GetHandle(), miterLimitRecord.MiterLimit, out float previousLimit);
		CheckResult(flag);
		// Only a pen that is already selected is updated. Pens created later do not pick up this
		// limit here.
		if (GetDeviceContext().GetCurrentPen() != null)
		{
			// The logical limit is converted with LogicalToDeviceWidth, so the GDI+ pen works in
			// the same device units as the rest of the drawing.
			GetDeviceContext().GetCurrentPen().MiterLimit = LogicalToDeviceWidth(miterLimitRecord.MiterLimit);
		}
	}

	private void ModifyWorldTransformRecord(nint data)
	{
		Type typeFromHandle = typeof(WorldTransformRecord);
		WorldTransformRecord worldTransformRecord = (WorldTransformRecord)ReadStructure(data, typeFromHandle);
		// The managed matrix is built from the record before the native call, so currentTransform
		// changes even if CheckResult later reports that the native call failed.
		currentTransform = CreateMatrix(worldTransformRecord);
		// GDI accepts world-transform changes only in advanced graphics mode, so this has to run
		// before ModifyWorldTransform.
		EnsureAdvancedGraphicsMode();
		// The record's transform is passed by reference, along with its combine mode cast to int,
		// so the device context combines it with its own current world transform.
		bool flag = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref worldTransformRecord.Transform, (int)worldTransformRecord.Mode);
		CheckResult(flag);
	}
}
