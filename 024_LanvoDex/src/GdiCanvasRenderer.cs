/*
 * Replays enhanced-metafile records onto a native GDI device context. GetEnumerateProc hands out
 * PlayRecord as the enumeration callback, and PlayRecord sends each record type to its own
 * handler. Some handlers read the raw record pointer, while others get a managed byte copy made by
 * CopyBytesFromHandle. The handlers shown push header mapping, save and restore, miter limit and
 * world-transform changes into the device context held in omp, and mirror them on the object
 * returned by omf. PlayRecord swallows any exception from a handler and always returns true, so a
 * failing record is skipped and playback continues.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

internal partial class GdiCanvasRenderer : GdiGraphicsBase
{
	[SpecialName]
	public override MetafileType GetMetafileType()
	{
		// Only the public constructor assigns omq, so instances built through the internal
		// constructors return whatever omq already holds.
		return omq;
	}

	[SpecialName]
	private DeviceContext DeviceContext()
	{
		return omp;
	}

	[SpecialName]
	private BrushState BrushState()
	{
		// The as-cast yields null instead of throwing when the object stored in the base is not a
		// BrushState.
		return omg() as BrushState;
	}

	[SpecialName]
	private ImageRegionCollection PenState()
	{
		// Returns the ImageRegionCollection installed through omi, or null if a different type was
		// stored there.
		return omh() as ImageRegionCollection;
	}

	/// <summary>
	/// The brush state and image collection are installed before the device context is created for
	/// the given page size.
	/// </summary>
	public GdiCanvasRenderer(MetafileType metafileType, SizeF pageSize)
	{
		omq = metafileType;
		base.__n4a44dc15364204a80fe80e90(new BrushState());
		omi(new ImageRegionCollection());
		omp = new DeviceContext(pageSize);
	}

	internal GdiCanvasRenderer(SizeF pageSize)
	{
		base.__n4a44dc15364204a80fe80e90(new BrushState());
		omi(new ImageRegionCollection());
		omp = new DeviceContext(pageSize);
	}

	/// <summary>
	/// Neither omp nor omq is assigned here, so DeviceContext() returns whatever omp already holds.
	/// </summary>
	internal GdiCanvasRenderer(MetafileSource source)
		: base(source)
	{
	}

	public override void Dispose2()
	{
		// The base is disposed first. Each field is then nulled after release, so a second
		// Dispose2 call skips objects that are already released.
		base.Dispose2();
		if (omp != null)
		{
			omp.Dispose();
			omp = null;
		}
		if (oms != null)
		{
			oms.Dispose();
			oms = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		// Converts the method group to the callback; PlayRecord's parameter list matches
		// EnumerateMetafileProc.
		return PlayRecord;
	}

	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			// Record types without a case do nothing and still report success.
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				// The header, SaveDC, RestoreDC, poly-poly, PolyDraw, SelectObject, DeleteObject
				// and region records get a managed copy of dataSize bytes; the other cases pass
				// the pointer straight through.
				ApplyHeader(CopyBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				onu(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				onw(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				onx(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				onz(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				oob(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The flag is true for the 32-bit poly-poly and PolyDraw records and false for
				// their 16-bit counterparts further down.
				__n4fc82b26aecb47d2868c4efb(CopyBytesFromHandle(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				__n6b51d431df5d7f141cbececc(CopyBytesFromHandle(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				ong(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				onf(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				oni(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				onh(data);
				break;
			case EmfPlusRecordType.EmfEof:
				FinishPlayback();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				__n4fc82b26aecb47d2868c4efb(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				one(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				ooj(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				ond(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				omy(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				ook(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				ool(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				oom(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				ood(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				onm(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				__n4a44dc15364204a80fe80e90(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				ooe(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				oof(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				onj(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				onk(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveState(CopyBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreState(CopyBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				oon(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ApplyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				__n4fc82b26aecb47d2868c4efb(CopyBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				ooo(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				onc(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				__n4a44dc15364204a80fe80e90(CopyBytesFromHandle(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				oop(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				ooq(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				oor(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				oos(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				__n4fc82b26aecb47d2868c4efb(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				oot(data);
				break;
			case EmfPlusRecordType.EmfPie:
				oou(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				onn(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				__n4fc82b26aecb47d2868c4efb(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				__n4a44dc15364204a80fe80e90(CopyBytesFromHandle(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				oog(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				ApplyMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				onl(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				ono(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				oov(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				oow(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				oox(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				ooy(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				ooh(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				ooi(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				onq(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				onp(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region records receive both the copied bytes and the original pointer.
				__n6b51d431df5d7f141cbececc(CopyBytesFromHandle(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				__n4fc82b26aecb47d2868c4efb(CopyBytesFromHandle(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				__n4a44dc15364204a80fe80e90(CopyBytesFromHandle(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				omt(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				omu(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				omv(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				ooz(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				omx(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				__n4a44dc15364204a80fe80e90(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				__n4a44dc15364204a80fe80e90(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				onv(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				onr(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				ony(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				ooa(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				ooc(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				__n6b51d431df5d7f141cbececc(CopyBytesFromHandle(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				__n6b51d431df5d7f141cbececc(CopyBytesFromHandle(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				__n4a44dc15364204a80fe80e90(CopyBytesFromHandle(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				omw(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				onb(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				ons(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				ont(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				__n6b51d431df5d7f141cbececc(data);
				break;
			}
		}
		catch (Exception)
		{
		}
		// Returning true even after a swallowed exception keeps enumeration going through the
		// remaining records.
		return true;
	}

	private void ApplyHeader(byte[] buffer)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		// The offset advances with each read. The first rectangle becomes the bounds, and the
		// second is read only to move past it.
		int offset = 0;
		RectangleF bounds = HeaderReader.ammb(__n4a44dc15364204a80fe80e90(buffer, ref offset));
		HeaderReader.ammb(__n4a44dc15364204a80fe80e90(buffer, ref offset));
		// Map mode 8 is set before the window origin, so the origin applies under that mode.
		GdiNative.SetMapMode(DeviceContext().abbl(), 8);
		NativePoint previousOrigin = default(NativePoint);
		// The int casts truncate toward zero, so an origin of (10.7, -3.5) becomes (10, -3).
		GdiNative.SetWindowOrgEx(DeviceContext().abbl(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		omf().veb();
		// The size is read and then discarded.
		_ = omf().vdf().Size;
		PointF location = bounds.Location;
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// A non-empty origin passes the absolute value of each coordinate plus one to vcx,
		// appended. For example, a location of (-20, 5) becomes vcx(21, 6, Append). An origin of
		// (0, 0) skips the call.
		if (location != PointF.Empty)
		{
			omf().vcx(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void FinishPlayback()
	{
		omf().vec();
	}

	private void SaveState(byte[] buffer)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		// The native DC is saved first; then omf().vdz() is stored on the device context through
		// abbn, and abce runs afterwards.
		GdiNative.SaveDC(DeviceContext().abbl());
		DeviceContext().abbn(omf().vdz());
		DeviceContext().abce();
	}

	private void RestoreState(byte[] buffer)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		// The first four bytes of the record give the SaveDC index. A buffer shorter than four
		// bytes makes BitConverter throw, and PlayRecord swallows that exception.
		int num = BitConverter.ToInt32(buffer, 0);
		GdiNative.RestoreDC(DeviceContext().abbl(), num);
		// After the native restore, the value returned by the device context's abbm is handed to
		// omf().vcx, and only then is num recorded through abbn.
		omf().vcx(DeviceContext().abbm());
		DeviceContext().abbn(num);
	}

	private void ApplyMiterLimit(IntPtr data)
	{
		MiterLimitData miterLimit = (MiterLimitData)__n4a44dc15364204a80fe80e90(data, typeof(MiterLimitData));
		// The previous limit is discarded, and the success flag goes to the base class's result
		// check.
		bool result = GdiNative.SetMiterLimit(DeviceContext().abbl(), miterLimit.amkg, out float previousLimit);
		GdiGraphicsBase.__n4a44dc15364204a80fe80e90(result);
		// abbq can be null. Only when it is set is its MiterLimit updated with the record value
		// cast to float and passed through omv.
		if (DeviceContext().abbq() != null)
		{
			DeviceContext().abbq().MiterLimit = omv((float)miterLimit.amkg);
		}
	}

	private void ApplyWorldTransform(IntPtr data)
	{
		SineSource transform = (SineSource)__n4a44dc15364204a80fe80e90(data, typeof(SineSource));
		// omr is recomputed from the record before the native transform is changed.
		omr = ComputeArcSineDegrees(transform);
		// ModifyWorldTransform only works on a device context in advanced graphics mode, so that
		// mode is ensured before the call.
		EnsureAdvancedGraphicsMode();
		// The matrix field of the marshaled struct goes by reference, and amki is cast to int to
		// serve as the mode argument.
		bool result = GdiNative.ModifyWorldTransform(DeviceContext().abbl(), ref transform.amkh, (int)transform.amki);
		GdiGraphicsBase.__n4a44dc15364204a80fe80e90(result);
	}
}
