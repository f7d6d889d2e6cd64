/*
 * Plays back an enhanced metafile by sending each enumerated record to a handler that updates a
 * native GDI device context and the state kept by the base class. The constructors give the base a
 * fresh Brush3 and ImageRegionCollection and create a DeviceContext sized to the picture.
 * CreateRecordProc passes EnumerateRecord to Graphics metafile enumeration, which calls it once
 * per record. The header, save/restore and transform handlers keep the native device context and
 * the object returned by oiq() in step, so the header record must be played first and RestoreDC
 * depends on the indices saved by SaveDC. Dispose2 releases the device context and the brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class EmfRecordPlayer : GdiRecordBase
{
	/// <summary>
	/// Returns the type given to the public constructor; the other constructors leave metafileType
	/// at its default value.
	/// </summary>
	public override MetafileType __n6b51d431df5d7f141cbececc()
	{
		return metafileType;
	}

	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	/// <summary>
	/// The as-cast yields null when the object stored in the base is not a Brush3, so callers must
	/// allow for a null brush.
	/// </summary>
	private Brush3 GetBrush()
	{
		return oir() as Brush3;
	}

	/// <summary>
	/// Like GetBrush, this yields null when the stored object is not an ImageRegionCollection.
	/// </summary>
	private ImageRegionCollection GetPen()
	{
		return ois() as ImageRegionCollection;
	}

	public EmfRecordPlayer(MetafileType type, SizeF size)
	{
		metafileType = type;
		base.__n4a44dc15364204a80fe80e90(new Brush3());
		oit(new ImageRegionCollection());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Does the same setup as the public constructor but does not set metafileType.
	/// </summary>
	internal EmfRecordPlayer(SizeF size)
	{
		base.__n4a44dc15364204a80fe80e90(new Brush3());
		oit(new ImageRegionCollection());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// This constructor creates no device context, brush or pen itself; all setup is left to the
	/// base constructor that takes the context.
	/// </summary>
	internal EmfRecordPlayer(PdfGraphicsContext context)
		: base(context)
	{
	}

	/// <summary>
	/// The base is disposed first; each field is then set to null so that a repeated call skips it.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
		if (brush != null)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Each call returns a new delegate bound to this instance, so enumeration reaches
	/// EnumerateRecord and the per-instance state.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateRecordProc()
	{
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Record types with no case are ignored. Some handlers read the raw pointer, others a byte
	/// copy of dataSize bytes made by ReadBytesFromHandle, and the region records get both. Any
	/// exception from a handler is caught and true is still returned, so one bad record never stops
	/// the enumeration of later records.
	/// </summary>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				PlayEmfHeader(ReadBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				PlayPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				okh(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				oki(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				okk(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				okm(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The long-named methods are overloads that differ only in argument types:
				// (byte[], bool), (IntPtr, bool), (byte[], IntPtr) and (IntPtr).
				__n4fc82b26aecb47d2868c4efb(ReadBytesFromHandle(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				__n6b51d431df5d7f141cbececc(ReadBytesFromHandle(data, dataSize), true);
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
			case EmfPlusRecordType.EmfEof:
				PlayEof();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawPenLine(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				oku(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				SetStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				okv(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				okw(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				okx(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				oko(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				MoveToEx(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				ClearMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				okp(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				okq(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ScaleViewportExt(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ScaleWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				PlaySaveDC(ReadBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				PlayRestoreDC(ReadBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				oky(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				PlayModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(ReadBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				okz(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(ReadBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				ola(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				olb(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				olc(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				old(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				__n4fc82b26aecb47d2868c4efb(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				ole(data);
				break;
			case EmfPlusRecordType.EmfPie:
				olf(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineTo(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				__n4fc82b26aecb47d2868c4efb(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				__n4a44dc15364204a80fe80e90(ReadBytesFromHandle(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				okr(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				PlaySetMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				BeginPath(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				EndPath(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				olg(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				olh(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				oli(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				olj(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				oks(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				okt(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				SelectClipPath(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				AbortPath(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				__n6b51d431df5d7f141cbececc(ReadBytesFromHandle(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				__n4fc82b26aecb47d2868c4efb(ReadBytesFromHandle(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				__n4a44dc15364204a80fe80e90(ReadBytesFromHandle(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				oje(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				ojf(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				ojg(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				olk(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				DrawFontRecord(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				DrawTextRecord(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				DrawTextRecord(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				okg(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				PlayPolygonPath(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				okj(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				okl(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				okn(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				__n6b51d431df5d7f141cbececc(ReadBytesFromHandle(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				__n6b51d431df5d7f141cbececc(ReadBytesFromHandle(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				__n4a44dc15364204a80fe80e90(ReadBytesFromHandle(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				DrawImageRecord(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetICMMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				PlayBitmapBlt(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				__n6b51d431df5d7f141cbececc(data);
				break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Two rectangles are read in sequence through the shared offset. Only the first is used; the
	/// second is read so that the offset moves past it.
	/// </summary>
	private void PlayEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int offset = 0;
		RectangleF bounds = RectRecord.amhw(ReadRectRecord(data, ref offset));
		RectRecord.amhw(ReadRectRecord(data, ref offset));
		GdiInterop.SetMapMode(GetDeviceContext().aaxm(), 8);
		NativePoint previousOrigin = default(NativePoint);
		// The window origin is set to the top-left of the bounds, truncated to integers; for
		// example, bounds at (-20.5, 10) give an origin of (-20, 10).
		GdiInterop.SetWindowOrgEx(GetDeviceContext().aaxm(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		oiq().vae();
		PointF origin = bounds.Location;
		// Absolute values are used, so negative and positive origins give the same shift. Bounds
		// at (-20.5, 10) lead to uza(21.5, 11), appended after the existing matrix. An origin at
		// (0, 0) skips this call.
		float offsetX = Math.Abs(origin.X);
		float offsetY = Math.Abs(origin.Y);
		if (origin != PointF.Empty)
		{
			oiq().uza(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// End-of-file only calls vaf() on the object returned by oiq(); no native call is made here.
	/// </summary>
	private void PlayEof()
	{
		oiq().vaf();
	}

	/// <summary>
	/// The record's content is not read; only a null array is rejected. After the native save, the
	/// value from oiq().vac() is stored in the device context so that RestoreDC can apply it again.
	/// </summary>
	private void PlaySaveDC(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		GdiInterop.SaveDC(GetDeviceContext().aaxm());
		GetDeviceContext().aaxo(oiq().vac());
		GetDeviceContext().aayf();
	}

	private void PlayRestoreDC(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		// The first four bytes hold the saved-state index. The index is passed to RestoreDC
		// without change, and BitConverter throws if the record is shorter than four bytes.
		int savedIndex = BitConverter.ToInt32(data, 0);
		GdiInterop.RestoreDC(GetDeviceContext().aaxm(), savedIndex);
		// After the native restore, the value held by the device context is passed to oiq().uza.
		// The index is then stored so that the two sides of the state stay matched.
		oiq().uza(GetDeviceContext().aaxn());
		GetDeviceContext().aaxo(savedIndex);
	}

	private void PlaySetMiterLimit(IntPtr data)
	{
		MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, typeof(MiterLimitRecord));
		float previousLimit;
		// The previous limit returned by GDI is not used; the success flag goes to the base
		// helper.
		bool result = GdiInterop.SetMiterLimit(GetDeviceContext().aaxm(), record.amgb, out previousLimit);
		GdiRecordBase.__n4a44dc15364204a80fe80e90(result);
		if (GetDeviceContext().aaxr() != null)
		{
			// The limit is converted with ToDeviceX before it is set on the object returned by
			// aaxr(), but only when that object exists.
			GetDeviceContext().aaxr().MiterLimit = ToDeviceX((float)record.amgb);
		}
	}

	private void PlayModifyWorldTransform(IntPtr data)
	{
		Type typeFromHandle = typeof(ArcInput);
		ArcInput record = (ArcInput)ReadStructure(data, typeFromHandle);
		// savedTransform is computed from the record before the native call, so it is updated even
		// if ModifyWorldTransform then fails.
		savedTransform = ArcSineDegrees(record);
		// GDI's ModifyWorldTransform works only in the advanced graphics mode, so that mode is
		// ensured first.
		EnsureAdvancedGraphicsMode();
		// The transform field is passed by reference as the native API requires, and the mode
		// field is cast to int for the call.
		bool result = GdiInterop.ModifyWorldTransform(GetDeviceContext().aaxm(), ref record.amgc, (int)record.amgd);
		GdiRecordBase.__n4a44dc15364204a80fe80e90(result);
	}
}
