/*
 * Plays back EMF records onto a GDI device context. CreateEnumerateProc gives EnumerateRecord to
 * the base class as the metafile enumeration callback. EnumerateRecord passes each record type to
 * its own handler, either as the raw record pointer or as a copy of dataSize bytes. The header
 * record sets the mapping mode, the window origin and an initial offset from the metafile bounds,
 * and the end-of-file record calls EndDrawing. Save and restore records call GDI SaveDC and
 * RestoreDC and also pass values between omz() and Device.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class MetafileRenderer : ByteSizes
{
	/// <summary>
	/// Returns the metafileType field. It keeps its default value when the instance was built by
	/// either internal constructor.
	/// </summary>
	public override MetafileType __n6b51d431df5d7f141cbececc()
	{
		return metafileType;
	}

	/// <summary>
	/// Every GDI call in this class gets its handle from Device.abhv(). This is null for instances
	/// built from a GraphicsCanvas, because that constructor creates no DeviceContext.
	/// </summary>
	private DeviceContext Device
	{
		get
		{
			return deviceContext;
		}
	}

	/// <summary>
	/// The as cast yields null instead of throwing when ona() returns something that is not a
	/// PenHandle.
	/// </summary>
	private PenHandle OwnedPen
	{
		get
		{
			return ona() as PenHandle;
		}
	}

	/// <summary>
	/// Like OwnedPen, this gives null when onb() returns an object that is not a BrushHandle.
	/// </summary>
	private BrushHandle OwnedBrush
	{
		get
		{
			return onb() as BrushHandle;
		}
	}

	/// <summary>
	/// Only this constructor records the metafile type. Both SizeF constructors register a fresh
	/// PenHandle and BrushHandle before creating a DeviceContext of the given size.
	/// </summary>
	public MetafileRenderer(MetafileType type, SizeF size)
	{
		metafileType = type;
		base.__n4a44dc15364204a80fe80e90(new PenHandle());
		onc(new BrushHandle());
		deviceContext = new DeviceContext(size);
	}

	internal MetafileRenderer(SizeF size)
	{
		base.__n4a44dc15364204a80fe80e90(new PenHandle());
		onc(new BrushHandle());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Leaves deviceContext unset, so ReleaseResources must tolerate a null device context.
	/// </summary>
	internal MetafileRenderer(GraphicsCanvas canvas)
		: base(canvas)
	{
	}

	/// <summary>
	/// Base resources are released first. Each owned object is then disposed and its field nulled,
	/// so a second call skips what was already freed.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
		if (spareResource != null)
		{
			spareResource.Dispose();
			spareResource = null;
		}
	}

	/// <summary>
	/// Wraps EnumerateRecord in the GDI+ delegate type that Graphics.EnumerateMetafile expects.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Returns true in every case, including after a handler throws, so enumeration always moves on
	/// to the next record. Record types with no case here are skipped without effect.
	/// </summary>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callbackData)
	{
		try
		{
			// Handlers that parse variable-length bodies get a managed copy from
			// ReadBytesFromPointer. The rest read fixed structures directly from the pointer.
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				PlayMetafile(ReadBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				ooo(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				ooq(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				oor(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				oot(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				oov(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The bool arguments of the PolyPoly and PolyDraw calls tell apart the 32-bit
				// point records (true) from their 16-bit variants (false), which share a handler.
				__n4fc82b26aecb47d2868c4efb(ReadBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				__n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				ooa(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				onz(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				ooc(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				oob(data);
				break;
			case EmfPlusRecordType.EmfEof:
				// End-of-file finishes the drawing begun at the header record through omz().
				EndDrawing();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				__n4fc82b26aecb47d2868c4efb(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				ony(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				opd(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				onx(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				ons(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				ope(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				opf(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				opg(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				oox(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				oog(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				__n4a44dc15364204a80fe80e90(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				ooy(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				ooz(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				ood(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				ooe(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				SaveState(ReadBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreState(ReadBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				oph(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				__n4fc82b26aecb47d2868c4efb(ReadBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				opi(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				onw(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				__n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				opj(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				opk(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				opl(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				opm(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				// RoundArc and ArcTo share one handler: RoundArc passes false and ArcTo passes
				// true.
				__n4fc82b26aecb47d2868c4efb(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				opn(data);
				break;
			case EmfPlusRecordType.EmfPie:
				opo(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				ooh(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				__n4fc82b26aecb47d2868c4efb(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				__n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				opa(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				oof(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				ooi(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				opp(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				opq(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				opr(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				zalnenor(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				opb(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				opc(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				ook(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				ooj(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region records pass both the byte copy and the raw pointer to their handlers.
				__n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				__n4fc82b26aecb47d2868c4efb(ReadBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				__n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				onn(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				ono(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				onp(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				opt(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				onr(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				// ANSI and wide-character text records share RenderTextRun, with the flag choosing
				// the character width.
				RenderTextRun(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				RenderTextRun(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				oop(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				ool(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				oos(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				oou(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				oow(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				__n4fc82b26aecb47d2868c4efb(ReadBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				__n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				__n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				RenderBitmapBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				onv(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				oom(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				oon(data);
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
	/// Reads two rectangles in a row from the header, each moving offset forward. Only the first is
	/// kept as bounds; the second is read just to advance past it.
	/// </summary>
	private void PlayMetafile(byte[] A_0)
	{
		int num5 = 9;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u2014˄́҈\u0537ؼ\u05fc࢔̠৮ਖ਼эݸեࡪଂഘͮۜͼݨ\u07bcߌฦাଐೢɌَφڒ҈Ґ\u1cfeౖԢֆԨᣊԐҺ୴ޒа・ڄٲ௄ʤشݼڌౚඬتඪߒ๤Ӣྦྷᥬ᷌᭮ळ١Ԡ⑂ࢄаڤ대", num5));
		}
		int offset = 0;
		RectangleF bounds = MetafileBounds.amqu(ReadRectangleData(A_0, ref offset));
		MetafileBounds.amqu(ReadRectangleData(A_0, ref offset));
		// Sets the device context's mapping mode, then moves the window origin to the bounds
		// corner truncated to whole units.
		GdiNative.SetMapMode(Device.abhv(), 8);
		IntPoint previousOrigin = default(IntPoint);
		GdiNative.SetWindowOrgEx(Device.abhv(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		omz().vjn();
		PointF location = bounds.Location;
		// Absolute values make a corner at (-20, 5) give offsets 21 and 6 after the +1 below, the
		// same as a corner at (20, -5).
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// A bounds corner at the origin adds no translation after omz().vjn().
		if (location != PointF.Empty)
		{
			omz().vij(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void EndDrawing()
	{
		omz().vjo();
	}

	/// <summary>
	/// The record body is checked only for null; its contents are not read. After GDI SaveDC, the
	/// value from omz().vjl() is handed to Device.abhx before Device.abio() runs.
	/// </summary>
	private void SaveState(byte[] A_0)
	{
		int num = 2;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u2014˄́҈\u0537ؼ\u05fc࢔̠৮ਖ਼эݸեࡪଂഘͮۜͼݨ\u07bcߌฦাଐೢɌَφڒ҈Ґ\u1cfeౖԢֆԨᣊԐҺ୴ޒа・ڄٲ௄ʤشݼڌౚඬتඪߒ๤Ӣྦྷᥬ᷌᭮ळ١Ԡ⑂ࢄаڤ대", num));
		}
		GdiNative.SaveDC(Device.abhv());
		Device.abhx(omz().vjl());
		Device.abio();
	}

	/// <summary>
	/// The first four bytes are the saved-state index passed unchanged to GDI RestoreDC. A body
	/// shorter than four bytes makes BitConverter throw, and EnumerateRecord catches that.
	/// </summary>
	private void RestoreState(byte[] A_0)
	{
		int savedState;
		int num = 5;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u2014˄́҈\u0537ؼ\u05fc࢔̠৮ਖ਼эݸեࡪଂഘͮۜͼݨ\u07bcߌฦাଐೢɌَφڒ҈Ґ\u1cfeౖԢֆԨᣊԐҺ୴ޒа・ڄٲ௄ʤشݼڌౚඬتඪߒ๤Ӣྦྷᥬ᷌᭮ळ١Ԡ⑂ࢄаڤ대", num));
		}
		savedState = BitConverter.ToInt32(A_0, 0);
		GdiNative.RestoreDC(Device.abhv(), savedState);
		// Gives Device.abhw() back to omz() after the GDI restore and before the index is stored
		// with abhx.
		omz().vij(Device.abhw());
		Device.abhx(savedState);
	}

	/// <summary>
	/// Marshals the record into MiterLimitParams and applies the limit to the GDI context, passing
	/// GDI's success result to ByteSizes.
	/// </summary>
	private void SetMiterLimit(nint A_0)
	{
		MiterLimitParams parameters = (MiterLimitParams)__n4a44dc15364204a80fe80e90(A_0, typeof(MiterLimitParams));
		bool operationSucceeded = GdiNative.SetMiterLimit(Device.abhv(), parameters.amoz, out var previousLimit);
		ByteSizes.__n4a44dc15364204a80fe80e90(operationSucceeded);
		// The current pen from Device.abia(), if any, also gets the limit, converted with
		// ToDeviceWidth.
		if (Device.abia() != null)
		{
			Device.abia().MiterLimit = ToDeviceWidth((float)parameters.amoz);
		}
	}

	/// <summary>
	/// The managed copy in worldTransform is updated before the GDI call, so it changes even if GDI
	/// refuses the transform.
	/// </summary>
	private void ModifyWorldTransform(nint A_0)
	{
		WorldTransformParams obj = (WorldTransformParams)__n4a44dc15364204a80fe80e90(A_0, typeof(WorldTransformParams));
		worldTransform = __n4a44dc15364204a80fe80e90(obj);
		// GDI accepts ModifyWorldTransform only in advanced graphics mode, so that mode is set
		// first. Otherwise the call would fail and the matrix would not reach the context.
		ApplyAdvancedGraphicsMode();
		// ampa is the matrix passed by reference, and ampb is cast to int as the GDI modify mode.
		bool operationSucceeded = GdiNative.ModifyWorldTransform(Device.abhv(), ref obj.ampa, (int)obj.ampb);
		ByteSizes.__n4a44dc15364204a80fe80e90(operationSucceeded);
	}
}
