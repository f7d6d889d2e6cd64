/*
 * Plays back EMF records by drawing them onto a GDI device context while keeping a separate
 * tracked transform in step with it. The constructors register pen and brush state and create a
 * DeviceContext sized to the page. EnumerateRecord is the callback handed to metafile enumeration.
 * It sends each record type to a handler, passing either the raw record pointer or a managed copy
 * of its bytes. The header, SaveDC and RestoreDC handlers change the GDI device context and the
 * tracked transform together, so those records must be played in stream order. Dispose2 releases
 * the device context and ole.
 */
using Spire.License;
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal partial class GdiPageRenderer : MetafilePlayerBase
{
	/// <summary>
	/// Returns olc, which only the first constructor assigns in this code.
	/// </summary>
	public override MetafileType GetMetafileType()
	{
		return olc;
	}

	/// <summary>
	/// Returns olb, which the page-size constructors create and Dispose2 disposes and sets to null.
	/// The MetafileSource constructor does not assign it here.
	/// </summary>
	private DeviceContext DeviceContext()
	{
		return olb;
	}

	/// <summary>
	/// The as cast yields null rather than throwing when the stored object is not a PenState.
	/// </summary>
	private PenState PenState()
	{
		return oks() as PenState;
	}

	private BrushState BrushState()
	{
		return okt() as BrushState;
	}

	/// <summary>
	/// The pen state and brush state are registered before the DeviceContext is created. The device
	/// context gets its size from pageSize.
	/// </summary>
	public GdiPageRenderer(MetafileType metafileType, SizeF pageSize)
	{
		olc = metafileType;
		base.__n4a44dc15364204a80fe80e90(new PenState());
		oku(new BrushState());
		olb = new DeviceContext(pageSize);
	}

	/// <summary>
	/// Does the same setup as the public constructor but leaves olc unassigned.
	/// </summary>
	internal GdiPageRenderer(SizeF pageSize)
	{
		base.__n4a44dc15364204a80fe80e90(new PenState());
		oku(new BrushState());
		olb = new DeviceContext(pageSize);
	}

	internal GdiPageRenderer(MetafileSource source)
		: base(source)
	{
	}

	/// <summary>
	/// The base class is disposed first. Each field is then set to null after disposal, so a
	/// repeated call skips them instead of disposing them twice.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (olb != null)
		{
			olb.Dispose();
			olb = null;
		}
		if (ole != null)
		{
			ole.Dispose();
			ole = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Every record is answered with true, so enumeration always continues. Any exception thrown by
	/// a handler is caught and discarded, which means a malformed record skips only its own
	/// drawing. Record types with an empty case or no case at all are read and ignored.
	/// </summary>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
			// The header is read from a copied byte array because its bounds are parsed by offset.
			case EmfPlusRecordType.EmfHeader:
				PlayImageRecord(ReadUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				omg(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				omi(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				omj(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				oml(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				omn(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The boolean is true for the 32-bit point variants and false for the 16-bit ones
				// (see PolyPolyline16, PolyPolygon16 and PolyDraw16 below).
				__n4fc82b26aecb47d2868c4efb(ReadUnmanagedBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				__n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				ols(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				olr(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				olu(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				olt(data);
				break;
			case EmfPlusRecordType.EmfSetBrushOrgEx:
				break;
			case EmfPlusRecordType.EmfEof:
				EndDocument();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawPenLine(data);
				break;
			case EmfPlusRecordType.EmfSetMapperFlags:
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				olq(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				omv(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				olp(data);
				break;
			case EmfPlusRecordType.EmfSetROP2:
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				ApplyStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				omw(data);
				break;
			case EmfPlusRecordType.EmfSetColorAdjustment:
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				omx(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				omy(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				omp(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				oly(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				RestoreMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				omq(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				omr(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				olv(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				olw(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveDeviceContext(ReadUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreDeviceContext(ReadUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				omz(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransformRecord(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				__n4fc82b26aecb47d2868c4efb(ReadUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				ona(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				olo(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				__n4a44dc15364204a80fe80e90(ReadUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				onb(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				onc(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				ond(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				one(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				__n4fc82b26aecb47d2868c4efb(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				onf(data);
				break;
			case EmfPlusRecordType.EmfPie:
				ong(data);
				break;
			// Palette records are accepted and have no effect on the output.
			case EmfPlusRecordType.EmfSelectPalette:
				break;
			case EmfPlusRecordType.EmfCreatePalette:
				break;
			case EmfPlusRecordType.EmfSetPaletteEntries:
				break;
			case EmfPlusRecordType.EmfResizePalette:
				break;
			case EmfPlusRecordType.EmfRealizePalette:
				break;
			case EmfPlusRecordType.EmfExtFloodFill:
				break;
			case EmfPlusRecordType.EmfLineTo:
				olz(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				__n4fc82b26aecb47d2868c4efb(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				__n4a44dc15364204a80fe80e90(ReadUnmanagedBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				oms(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimitRecord(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				olx(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				oma(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				onh(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				oni(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				onj(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				onk(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				omt(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				omu(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				omc(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				omb(data);
				break;
			case EmfPlusRecordType.EmfReserved069:
				break;
			case EmfPlusRecordType.EmfGdiComment:
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region fill records receive both the copied bytes and the original pointer.
				__n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfFrameRgn:
				break;
			case EmfPlusRecordType.EmfInvertRgn:
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				__n4fc82b26aecb47d2868c4efb(ReadUnmanagedBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				__n4a44dc15364204a80fe80e90(ReadUnmanagedBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				DrawImageRecord(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				DrawTiledImage(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				DrawImageLayer(data);
				break;
			case EmfPlusRecordType.EmfPlgBlt:
				break;
			case EmfPlusRecordType.EmfSetDIBitsToDevice:
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				DrawRasterBitmap(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				ApplyFontRecord(data);
				break;
			// The flag separates ANSI text (false) from wide-character text (true).
			case EmfPlusRecordType.EmfExtTextOutA:
				RenderTextRun(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				RenderTextRun(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				omh(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				omd(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				omk(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				omm(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				omo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				__n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				__n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				__n4a44dc15364204a80fe80e90(ReadUnmanagedBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateMonoBrush:
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				DrawTextureBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				oln(data);
				break;
			case EmfPlusRecordType.EmfPolyTextOutA:
				break;
			case EmfPlusRecordType.EmfPolyTextOutW:
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				ome(data);
				break;
			case EmfPlusRecordType.EmfCreateColorSpace:
				break;
			case EmfPlusRecordType.EmfSetColorSpace:
				break;
			case EmfPlusRecordType.EmfDeleteColorSpace:
				break;
			case EmfPlusRecordType.EmfGlsRecord:
				break;
			case EmfPlusRecordType.EmfGlsBoundedRecord:
				break;
			case EmfPlusRecordType.EmfPixelFormat:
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
			case EmfPlusRecordType.EmfAlphaBlend:
				omf(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				__n6b51d431df5d7f141cbececc(data);
				break;
			}
		}
		catch (Exception)
		{
		}
		// Returning false would stop the enumeration, and this method never does.
		return true;
	}

	private void PlayImageRecord(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		// The reader advances offset by reference as it consumes the bounds.
		int offset = 0;
		RectangleF bounds = MetafileHelper.amji(__n4a44dc15364204a80fe80e90(record, ref offset));
		GdiNative.SetMapMode(DeviceContext().aazd(), 8);
		DevicePoint previousOrigin = default(DevicePoint);
		// Moves the window origin to the top-left corner of the bounds. The int casts truncate
		// toward zero, so 12.7 becomes 12 and -3.5 becomes -3.
		GdiNative.SetWindowOrgEx(DeviceContext().aazd(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		okr().vci();
		PointF location = bounds.Location;
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// A translation is appended only when the origin is not (0,0). For bounds at (-20, 15),
		// the translation is (21, 16): the absolute values plus 1. With MatrixOrder.Append, it
		// applies after the existing transform.
		if (location != PointF.Empty)
		{
			okr().vbe(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void EndDocument()
	{
		okr().vcj();
	}

	/// <summary>
	/// Apart from the null check, the record content is not read.
	/// </summary>
	private void SaveDeviceContext(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		// The GDI state is saved first, then the value from okr().vcg() is handed to the device
		// context, so both sides are saved in the same step.
		GdiNative.SaveDC(DeviceContext().aazd());
		DeviceContext().aazf(okr().vcg());
		DeviceContext().aazw();
	}

	private void RestoreDeviceContext(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		// The first four bytes give the saved-state index, which goes unchanged to RestoreDC. A
		// record shorter than four bytes makes BitConverter throw, and EnumerateRecord swallows
		// that exception.
		int savedIndex = BitConverter.ToInt32(record, 0);
		GdiNative.RestoreDC(DeviceContext().aazd(), savedIndex);
		// After the GDI restore, the tracked transform is reloaded from the device context so the
		// two do not drift apart.
		okr().vbe(DeviceContext().aaze());
		DeviceContext().aazf(savedIndex);
	}

	private void SetMiterLimitRecord(IntPtr data)
	{
		MiterLimitRecord record = (MiterLimitRecord)MarshalStructure(data, typeof(MiterLimitRecord));
		float previousLimit;
		// The result of the native call goes through the base class helper. The previous limit is
		// read out and not used.
		MetafilePlayerBase.__n4a44dc15364204a80fe80e90(GdiNative.SetMiterLimit(DeviceContext().aazd(), record.amhn, out previousLimit));
		// The pen's miter limit is updated only when aazi() returns an object. The value passes
		// through olh before it is stored.
		if (DeviceContext().aazi() != null)
		{
			DeviceContext().aazi().MiterLimit = olh((float)record.amhn);
		}
	}

	private void ModifyWorldTransformRecord(IntPtr data)
	{
		RotationInfo transform = (RotationInfo)MarshalStructure(data, typeof(RotationInfo));
		// The angle is computed from the record before the GDI transform is modified, and then oli
		// runs.
		old = GetAngleDegrees(transform);
		oli();
		// The matrix is passed by reference and the mode field is cast to int for the native call.
		MetafilePlayerBase.__n4a44dc15364204a80fe80e90(GdiNative.ModifyWorldTransform(DeviceContext().aazd(), ref transform.amho, (int)transform.amhp));
	}
}
