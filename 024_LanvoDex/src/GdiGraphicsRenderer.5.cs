/*
 * Replays enhanced-metafile records onto a drawing target while mirroring them in a native GDI
 * device context. GetEnumerateMetafileProc hands PlayRecord to Graphics.EnumerateMetafile, and
 * PlayRecord then routes each record by type to a handler: some handlers get the raw record
 * pointer, others a byte array copied out by ReadRecordData. Handlers share the device context
 * wrapper, the current pen and brush state and the captured world transform, so records must be
 * played in file order. Release disposes the device context and any owned resource once playback
 * is over.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class GdiGraphicsRenderer : GraphicsBase
{
	/// <summary>
	/// Passed to GdiNative.SetMapMode when the header record is played, so later window and
	/// viewport extent records scale the mapping.
	/// </summary>
	private const int MappingModeAnisotropic = 8;

	public override MetafileType RecordType
	{
		get { return metafileType; }
	}

	private DeviceContextHandle DeviceContext
	{
		get { return deviceContext; }
	}

	/// <summary>
	/// Yields null, not an exception, when the pen held by the base class is not a PenState.
	/// </summary>
	private PenState CurrentPen
	{
		get { return GetPen() as PenState; }
	}

	/// <summary>
	/// Yields null when the brush held by the base class is not a BrushState.
	/// </summary>
	private BrushState CurrentBrush
	{
		get { return GetBrush() as BrushState; }
	}

	/// <summary>
	/// Sets up default pen and brush state and a device context of the given size, and records the
	/// metafile type that RecordType reports.
	/// </summary>
	public GdiGraphicsRenderer(MetafileType type, SizeF size)
	{
		metafileType = type;
		base.SetPen(new PenState());
		SetBrush(new BrushState());
		deviceContext = new DeviceContextHandle(size);
	}

	/// <summary>
	/// Same setup as the public constructor except that metafileType is not assigned, so RecordType
	/// returns the field's default value.
	/// </summary>
	internal GdiGraphicsRenderer(SizeF size)
	{
		base.SetPen(new PenState());
		SetBrush(new BrushState());
		deviceContext = new DeviceContextHandle(size);
	}

	/// <summary>
	/// Hands the target to the base constructor; this constructor itself creates no pen, brush or
	/// device context.
	/// </summary>
	internal GdiGraphicsRenderer(GdiGraphicsTarget target)
		: base(target)
	{
	}

	/// <summary>
	/// Base cleanup runs first, then each owned object is disposed and its field is nulled, so a
	/// second call skips both.
	/// </summary>
	public override void Release()
	{
		base.Release();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			this.deviceContext = null;
		}
		if (this.ownedResource != null)
		{
			this.ownedResource.Dispose();
			this.ownedResource = null;
		}
	}

	/// <summary>
	/// The returned delegate is what Graphics.EnumerateMetafile calls once per record.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Always returns true, which tells the enumeration to go on to the next record. Any exception
	/// thrown by a handler is caught and dropped, so one record that cannot be played does not end
	/// playback of the rest.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				// Header, poly-poly, poly-draw, region, object selection and save or restore
				// records are parsed from a managed copy of dataSize bytes; the other handlers
				// read straight from the pointer.
				PlayPlaceableMetafile(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRectangle:
				PlayRectangle(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				PlayEllipse(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				PlayRoundRect(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				PlayArc(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				PlayChord(data);
				break;
			case EmfPlusRecordType.EmfPie:
				PlayPie(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				PlayArc(data, true);
				break;
			case EmfPlusRecordType.EmfAngleArc:
				PlayAngleArc(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				PlayStretchBlt(data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				PlayBitBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				PlayStretchDIBits(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				PlayMaskBlt(data);
				break;
			case EmfPlusRecordType.EmfPlgBlt:
				break;
			case EmfPlusRecordType.EmfSetDIBitsToDevice:
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				CreateFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				PlayExtTextOut(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				PlayExtTextOut(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				PlayPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				PlayPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				PlayPolyline(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				PlayPolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				PlayPolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				// The second argument chooses between the 32-bit and the 16-bit point layouts of
				// these records.
				PlayPolyPolygon(ReadRecordData(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				PlayPolyPolyline(ReadRecordData(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				PlayPolyDraw(ReadRecordData(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				PlayPolyBezier16(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				PlayPolygon16(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				PlayPolyline16(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				PlayPolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				PlayPolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				PlayPolyPolygon(ReadRecordData(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				PlayPolyPolygon(ReadRecordData(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				PlayPolyDraw(ReadRecordData(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				// Region handlers receive both the copied bytes and the original pointer.
				SelectClipRegion(ReadRecordData(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				OffsetClipRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				ExcludeClipRect(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				IntersectClipRect(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				FillRegion(ReadRecordData(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreateExtPen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(data);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				CreateDibPatternBrush(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransformRecord(data);
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSetColorAdjustment:
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				SetMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveState(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreState(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExt(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				SetWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				SetWindowOrg(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				SetViewportExt(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				SetViewportOrg(data);
				break;
			case EmfPlusRecordType.EmfSetBrushOrgEx:
				break;
			case EmfPlusRecordType.EmfEof:
				// The end-of-file record closes the document on the target.
				FinishDocument();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				SetPixel(data);
				break;
			case EmfPlusRecordType.EmfSetMapperFlags:
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				SetStretchBltMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				SetBackgroundMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetROP2:
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				SetTextColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				SetBackgroundColor(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				SetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				SetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimitRecord(data);
				break;
			case EmfPlusRecordType.EmfSetColorSpace:
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				MoveTo(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineTo(data);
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
			case EmfPlusRecordType.EmfStrokePath:
				StrokePath(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				StrokeAndFillPath(data);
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
			case EmfPlusRecordType.EmfReserved069:
				break;
			case EmfPlusRecordType.EmfGdiComment:
				break;
			case EmfPlusRecordType.EmfInvertRgn:
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PaintRegion(ReadRecordData(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfFrameRgn:
				break;
			case EmfPlusRecordType.EmfDrawEscape:
				break;
			case EmfPlusRecordType.EmfExtEscape:
				break;
			case EmfPlusRecordType.EmfStartDoc:
				break;
			case EmfPlusRecordType.EmfSmallTextOut:
				break;
			case EmfPlusRecordType.EmfForceUfiMapping:
				break;
			case EmfPlusRecordType.EmfNamedEscpae:
				break;
			case EmfPlusRecordType.EmfColorCorrectPalette:
				break;
			case EmfPlusRecordType.EmfSetIcmProfileA:
				break;
			case EmfPlusRecordType.EmfSetIcmProfileW:
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfCreateColorSpace:
				break;
			case EmfPlusRecordType.EmfDeleteColorSpace:
				break;
			case EmfPlusRecordType.EmfGlsRecord:
				break;
			case EmfPlusRecordType.EmfGlsBoundedRecord:
				break;
			case EmfPlusRecordType.EmfPixelFormat:
				break;
			case EmfPlusRecordType.EmfRealizePalette:
				break;
			case EmfPlusRecordType.EmfSelectPalette:
				break;
			case EmfPlusRecordType.EmfCreatePalette:
				break;
			case EmfPlusRecordType.EmfSetPaletteEntries:
				break;
			case EmfPlusRecordType.EmfResizePalette:
				break;
			case EmfPlusRecordType.EmfExtFloodFill:
				break;
			case EmfPlusRecordType.EmfCreateMonoBrush:
				break;
			case EmfPlusRecordType.EmfPolyTextOutA:
				break;
			case EmfPlusRecordType.EmfPolyTextOutW:
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				PlayAlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				SetLayout(data);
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
	/// Reads the bounds rectangle from the start of the header record and aligns both the device
	/// context and the target with it. A null array throws ArgumentNullException.
	/// </summary>
	private void PlayPlaceableMetafile(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 17));
		}
		int offset = 0;
		// ReadIntRect advances offset, so the next read starts after this rectangle.
		RectangleF bounds = IntRect.ToRectangleF(ReadIntRect(data, ref offset));
		IntRect.ToRectangleF(ReadIntRect(data, ref offset));
		GdiNative.SetMapMode(DeviceContext.GetHandle(), MappingModeAnisotropic);
		NativePoint previousOrigin = default(NativePoint);
		// The window origin is the bounds origin truncated toward zero, for example X of -10.7
		// becomes -10.
		GdiNative.SetWindowOrgEx(DeviceContext.GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		// The target transform is reset before the translation below, so it starts from identity
		// rather than adding to an earlier transform.
		GetTarget().ResetTransform();
		PointF location = bounds.Location;
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// A nonzero origin is offset by its absolute values plus one. For example, bounds at (-10,
		// 5) append a translation of (11, 6); bounds at (0, 0) leave the identity transform.
		if (location != PointF.Empty)
		{
			GetTarget().ApplyTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void FinishDocument()
	{
		GetTarget().EndDocument();
	}

	/// <summary>
	/// The record contents are only checked for null and are not read otherwise.
	/// </summary>
	private void SaveState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 14));
		}
		// The native DC is saved first, then a snapshot of the target's graphics state is stored
		// in the device context wrapper, and then its selected objects are saved, so the two sides
		// can be restored together.
		GdiNative.SaveDC(DeviceContext.GetHandle());
		this.DeviceContext.SetSavedState(GetTarget().SaveGraphicsState());
		this.DeviceContext.SaveObjects();
	}

	private void RestoreState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 7));
		}
		// The first four bytes of the record hold the restore level passed to RestoreDC; fewer
		// than four bytes makes BitConverter throw, and PlayRecord drops that exception.
		int level = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(DeviceContext.GetHandle(), level);
		// The saved state is applied to the target before SetSavedState is called with the
		// record's level.
		GetTarget().ApplyTransform(DeviceContext.GetSavedState());
		DeviceContext.SetSavedState(level);
	}

	private void SetMiterLimitRecord(nint data)
	{
		MiterLimitRecord value = (MiterLimitRecord)ReadStructure(data, typeof(MiterLimitRecord));
		float previousLimit;
		// CheckResult checks the native return value; the previous limit is read but not kept.
		GraphicsBase.CheckResult(GdiNative.SetMiterLimit(DeviceContext.GetHandle(), value.MiterLimit, out previousLimit));
		// The managed pen gets the limit too, converted by ScaleMiterLimit, because strokes are
		// drawn with that pen as well as through the DC.
		if (DeviceContext.GetGdiPen() != null)
		{
			DeviceContext.GetGdiPen().MiterLimit = ScaleMiterLimit(value.MiterLimit);
		}
	}

	private void ModifyWorldTransformRecord(nint data)
	{
		// The record is read as a struct; its Transform field is then passed by reference to the
		// native call below.
		WorldTransformRecord obj = (WorldTransformRecord)ReadStructure(data, typeof(WorldTransformRecord));
		// The transform is captured before the native call, so worldTransform is set even if
		// CheckResult then throws.
		this.worldTransform = CaptureTransform(obj);
		// GDI accepts world transform changes only in the advanced graphics mode, so this call has
		// to come before ModifyWorldTransform or that call fails.
		EnsureAdvancedGraphicsMode();
		// The record's mode value is passed through as an int, and CheckResult checks the native
		// result.
		GraphicsBase.CheckResult(GdiNative.ModifyWorldTransform(DeviceContext.GetHandle(), ref obj.Transform, (int)obj.Mode));
	}
}
