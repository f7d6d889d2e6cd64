/*
 * Plays back the records of an enhanced metafile by dispatching each record that metafile
 * enumeration hands to PlayRecord to a dedicated handler. Handlers mirror state on the native
 * handle of a DeviceContext (Surface) and alongside it on the object returned by oha(). The
 * size-taking constructors create the pen table (IntervalList), the brush table (BrushTableItem)
 * and the surface before any record is played. The header record sets the mapping mode, window
 * origin and an offset, and EmfEof ends the frame. SaveDC and RestoreDC records save and restore
 * the native and the managed state together.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Security;
using System.Reflection.Emit;

internal partial class MetafileRenderer : EmfRenderBase
{
	/// <summary>
	/// Returns the type given to the public constructor; the other constructors never assign
	/// metafileType, so it keeps its default there.
	/// </summary>
	public override MetafileType MetafileKind
	{
		get { return metafileType; }
	}
	//
	private DeviceContext Surface
	{
		// Backed by the surface field; it is null when the object was built from an ErrorReporter2
		// alone or after Dispose3 has run.
		get { return surface; }
	}
	//
	private IntervalList PenTable
	{
		// Uses "as", so a stored object of another type yields null rather than an exception.
		get { return ohb() as IntervalList; }
	}
	//
	private BrushTableItem BrushTable
	{
		// Reads back the object stored by ohd in the constructors; a non-BrushTableItem gives
		// null.
		get { return ohc() as BrushTableItem; }
	}
	//
	public MetafileRenderer(MetafileType type, SizeF size)
	{
		metafileType = type;
		// The pen table and the brush table are stored before the surface is built; PenTable and
		// BrushTable read these same objects back.
		__n4a44dc15364204a80fe80e90(new IntervalList());
		ohd(new BrushTableItem());
		surface = new DeviceContext(size);
	}
	//
	internal MetafileRenderer(SizeF size)
	{
		// Same setup as the public constructor except that metafileType is left unassigned.
		__n4a44dc15364204a80fe80e90(new IntervalList());
		ohd(new BrushTableItem());
		surface = new DeviceContext(size);
	}
	//
	internal MetafileRenderer(ErrorReporter2 reporter)
		: base(reporter)
	{
	}
	//
	public override void Dispose3()
	{
		// Base cleanup runs first, and each field is set to null after disposal so a repeated call
		// skips it.
		base.Dispose3();
		if (surface != null)
		{
			surface.Dispose();
			surface = null;
		}
		if (backBuffer != null)
		{
			backBuffer.Dispose();
			backBuffer = null;
		}
	}
	//
	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		// Binds PlayRecord to this instance as the enumeration callback.
		return PlayRecord;
	}
	//
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// Every handler runs inside this try; any exception is swallowed and the method still
		// returns true, so one bad record does not stop playback of the rest.
		try
		{
			// Handlers that need the whole payload get a managed copy from ReadBytes sized by
			// dataSize; the rest read a fixed structure straight from the pointer.
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					BeginFrame(ReadBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					PlayPolyBezier(data);
					break;
				case EmfPlusRecordType.EmfPolygon:
					PlayPolygon2(data);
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
				case EmfPlusRecordType.EmfPolyPolyline:
					// The boolean passed with a byte array is true for the 32-bit record forms and
					// false for the 16-bit ones, as EmfPolyDraw and EmfPolyDraw16 show.
					BuildGraphicsPath(ReadBytes(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					PlayPolyPolygon(ReadBytes(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
					PlaySetWindowExt(data);
					break;
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					PlaySetWindowOrg(data);
					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
					PlaySetViewportExt(data);
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
					PlaySetViewportOrg(data);
					break;
				case EmfPlusRecordType.EmfEof:
					EndFrame();
					break;
				case EmfPlusRecordType.EmfSetPixelV:
					ProcessPen(data);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					PlaySetMapMode(data);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					ApplyBkMode(data);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
					PlaySetPolyFillMode(data);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					ProcessStretchMode(data);
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					ApplyTextAlign(data);
					break;
				case EmfPlusRecordType.EmfSetTextColor:
					ApplyBkColor(data);
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					ApplyTextColor(data);
					break;
				case EmfPlusRecordType.EmfOffsetClipRgn:
					PlayWindowOffset(data);
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					PlayMoveTo(data);
					break;
				case EmfPlusRecordType.EmfSetMetaRgn:
					ClipToMetaRegion(data);
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					PlayRectangleRecord(data);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					PlayRectangleClip(data);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
					PlayScaleViewportExt(data);
					break;
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					PlayScaleWindowExt(data);
					break;
				case EmfPlusRecordType.EmfSaveDC:
					SaveState(ReadBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfRestoreDC:
					RestoreState(ReadBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
					ApplyWorldTransform(data);
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					ModifyTransform(data);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					PlaySelectObject(ReadBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfCreatePen:
					SelectPen(data);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					PlayCreateBrush(data);
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					PlayDeleteObject(ReadBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfAngleArc:
					DrawArc(data);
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
					DrawArcSegment(data, false);
					break;
				case EmfPlusRecordType.EmfChord:
					DrawChord(data);
					break;
				case EmfPlusRecordType.EmfPie:
					DrawPie(data);
					break;
				case EmfPlusRecordType.EmfLineTo:
					PlayLineTo(data);
					break;
				case EmfPlusRecordType.EmfArcTo:
					DrawArcSegment(data, true);
					break;
				case EmfPlusRecordType.EmfPolyDraw:
					BuildPathFromPoints(ReadBytes(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					SetArcDirection(data);
					break;
				case EmfPlusRecordType.EmfSetMiterLimit:
					SetMiterLimit(data);
					break;
				case EmfPlusRecordType.EmfBeginPath:
					PlayBeginPath(data);
					break;
				case EmfPlusRecordType.EmfEndPath:
					PlayEndPath(data);
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					CloseFigure2(data);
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
					FlattenCurrentPath(data);
					break;
				case EmfPlusRecordType.EmfWidenPath:
					WidenCurrentPath(data);
					break;
				case EmfPlusRecordType.EmfSelectClipPath:
					PlaySelectClipPath(data);
					break;
				case EmfPlusRecordType.EmfAbortPath:
					PlayAbortPath(data);
					break;
				case EmfPlusRecordType.EmfFillRgn:
					PlayFillRegion(ReadBytes(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfPaintRgn:
					FillRegionFromData(ReadBytes(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					ReadRecord(ReadBytes(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfBitBlt:
					ProcessStretchBlt(data);
					break;
				case EmfPlusRecordType.EmfStretchBlt:
					ProcessMaskBlt(data);
					break;
				case EmfPlusRecordType.EmfMaskBlt:
					ProcessImageRecord(data);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					DrawBitBlt(data);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					ProcessFontRecord(data);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					ProcessTextOut(data, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					ProcessTextOut(data, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					PlayPolyBezierF(data);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					PlayPolygon(data);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					PlayPolylineF(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					PlayPolyBezierToF(data);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					PlayPolylineToF(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					PlayPolyPolygon(ReadBytes(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					PlayPolyPolygon(ReadBytes(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyDraw16:
					BuildPathFromPoints(ReadBytes(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					ProcessPatternBrush(data);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					PlayCreatePen(data);
					break;
				case EmfPlusRecordType.EmfSetIcmMode:
					PlaySetIcmMode(data);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
					PlayBitmapRecord(data);
					break;
				case EmfPlusRecordType.EmfSetLayout:
					PlaySetLayout(data);
					break;
				// Record types without a case are skipped silently.
				default:
					break;
			}
		}
		catch (Exception)
		{
		}
		// Returning true asks the enumerator to continue with the next record.
		return true;
	}
	//
	private void BeginFrame(byte[] data)
	{
		PointF origin;
		float offsetX,
			offsetY;
		int offset;
		RectangleF bounds;
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\x0042\x0055\x0037\x0034\x0051\x0039\x0030\x0044\x0049\x0050\x0053\x0045\x0028\x0005\x0008\x0016\x0014\x0008\x0013\x0015\x0008\x001b\x0005\x0014\x0008\x000f\x000d\x0001\x0008\x000d\x0008\x0008\x000f\x0015\x0008\x0011\x0011\x0014", 5));
		}
		offset = 0;
		// The bounding rectangle is read from the start of the header; ReadNativeRect advances
		// offset past it.
		bounds = RectangleConverter.amgd(ReadNativeRect(data, ref offset));
		GdiNative.SetMapMode(Surface.DeviceHandle, 8);
		DevicePoint previousOrigin = default(DevicePoint);
		// The window origin becomes the bounds' top-left, truncated to int; the previous origin
		// written into previousOrigin is not used.
		GdiNative.SetWindowOrgEx(Surface.DeviceHandle, (int) bounds.X, (int) bounds.Y, ref previousOrigin);
		oha().uxj();
		origin = bounds.Location;
		// Example: bounds starting at (-10, 5) give offsets 10 and 5, so a translation of (11, 6)
		// is appended; an origin of (0, 0) skips the translation.
		offsetX = Math.Abs(origin.X);
		offsetY = Math.Abs(origin.Y);
		if (origin != PointF.Empty)
		{
			oha().uwf(offsetX + 1.0f, offsetY + 1.0f, MatrixOrder.Append);
		}
	}
	//
	private void EndFrame()
	{
		// Closes the frame opened by BeginFrame through the same oha() object.
		oha().uxk();
	}
	//
	private void SaveState(byte[] data)
	{
		// The payload is only checked for null; SaveState reads nothing from it.
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\x0048\x0046\x004b\x0055\x0045\x0049\x0028\x0005\x0008\x0012\x0010\x0008\x0012\x0008\x0008\x0012\x0015\x0008\x0015\x0010\x0012\x0008\x0015\x0015\x0010", 5));
		}
		// The native save comes first, then the managed snapshot is kept in Surface.SavedState,
		// then the surface records its own save.
		GdiNative.SaveDC(Surface.DeviceHandle);
		Surface.SavedState = oha().uxh();
		Surface.Save();
	}
	//
	private void RestoreState(byte[] data)
	{
		int id;
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\x0055\x000c\x0002\x0019\x000c\x002c\x0028\x0028\x0030\x000c\x0026\x000b\x001e\x0034\x003e\x0042\x0015\x0025\x0026\x001f\x0035\x0019\x0028\x0029\x002a\x003d\x0025\x0011\x002f\x0019\x0016\x0029\x0012\x0027\x001a\x0020\x0028\x0015\x002b\x0014\x000f\x0021\x0024\x0015\x0023\x0025\x0023\x001b\x0000", 11));
		}
		// The first four bytes hold the id; for RestoreDC a negative id such as -1 is relative to
		// the most recent save.
		id = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(Surface.DeviceHandle, id);
		// The snapshot stored by SaveState is re-applied before the surface restores its own state
		// with the same id.
		oha().uwf(Surface.SavedState);
		Surface.Restore(id);
	}
	//
	private void SetMiterLimit(IntPtr data)
	{
		Type
			type;
		IndexHolder
			ml;
		float
			old;
		bool
			res;
		type = typeof(IndexHolder);
		// ReadStructure marshals the record into IndexHolder, whose amei field carries the miter
		// limit.
		ml = (IndexHolder) ReadStructure(data, type);
		// The previous limit returned in old is discarded; only the success flag is passed on to
		// the base helper.
		res = GdiNative.SetMiterLimit(Surface.DeviceHandle, ml.amei, out old);
		EmfRenderBase.__n4a44dc15364204a80fe80e90(res);
		// The managed outline pen is updated only if one exists, with the limit converted by
		// ConvertWidthToDevice.
		if (Surface.OutlinePen != null)
		{
			Surface.OutlinePen.MiterLimit = ConvertWidthToDevice(ml.amei);
		}
	}
	//
	private void ModifyTransform(IntPtr data)
	{
		Type
			type;
		SlopeInfo
			xf;
		bool
			res;
		type = typeof(SlopeInfo);
		xf = (SlopeInfo) ReadStructure(data, type);
		// savedTransform is derived from the record by GetAngleDegrees before the native transform
		// changes.
		savedTransform = GetAngleDegrees(xf);
		// GDI applies world transforms only in advanced graphics mode, so the mode is switched
		// before ModifyWorldTransform is called.
		UseAdvancedGraphicsMode();
		// amej is passed by reference as the transform and amek, cast to int, as the combine mode.
		res = GdiNative.ModifyWorldTransform(Surface.DeviceHandle, ref xf.amej, (int) xf.amek);
		EmfRenderBase.__n4a44dc15364204a80fe80e90(res);
	}
}
