/*
 * Plays back EMF records by sending each one to a handler that keeps a native GDI device context
 * and a GDI+ Graphics in step. The constructors create the pen and font state objects and a
 * DeviceContext of the given size. The delegate from GetEnumerateProc is ProcessRecord, which is
 * called once per record and routes it by record type. State-changing handlers update both sides
 * together: a native save or restore is paired with a Graphics save or restore. Dispose2 releases
 * the device context and any cached font after the base cleanup.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class GdiTextRenderer : GdiRendererBase
{
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	private PenState GetPenState()
	{
		// Because of `as`, this returns null when the current pen object is not a PenState.
		return GetPenObject() as PenState;
	}

	private FontState GetFontState()
	{
		return GetFontObject() as FontState;
	}

	public GdiTextRenderer(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetPenObject(new PenState());
		SetFontObject(new FontState());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Unlike the public constructor, this one does not assign metafileType, so GetMetafileType
	/// returns that field's default.
	/// </summary>
	internal GdiTextRenderer(SizeF size)
	{
		SetPenObject(new PenState());
		SetFontObject(new FontState());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// No pen, font or DeviceContext is created here, so the handlers that call GetDeviceContext()
	/// depend on deviceContext being assigned in some other way.
	/// </summary>
	internal GdiTextRenderer(PdfCanvas2 canvas)
		: base(canvas)
	{
	}

	public override void Dispose2()
	{
		// The base is disposed first, and each field is then set to null so that a repeated call
		// does not dispose the same object twice.
		base.Dispose2();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
		if (cachedFont != null)
		{
			cachedFont.Dispose();
			cachedFont = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		// Graphics.EnumerateMetafile invokes this method group once for every record in the
		// metafile.
		return ProcessRecord;
	}

	internal bool ProcessRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// Any exception thrown by a handler is swallowed and true is still returned, so one
		// unreadable record is skipped and enumeration carries on. Record types with no case below
		// are ignored in the same way.
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				// Handlers that parse variable-length content get a managed copy of dataSize
				// bytes, while fixed-layout handlers read straight from the unmanaged pointer.
				ApplyWindowOrigin(CopyUnmanagedBytes(data, dataSize));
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
				// The bool argument tells the shared poly-poly handlers which point format to
				// read: true for these record types and false for the matching 16-bit record types
				// further down.
				DrawPolyPolyline(CopyUnmanagedBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				DrawPolyPolygon(CopyUnmanagedBytes(data, dataSize), true);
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
				FlushGraphics();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawLine(data);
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
				SaveDeviceContext(CopyUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreDeviceContext(CopyUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(CopyUnmanagedBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(CopyUnmanagedBytes(data, dataSize));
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
				// One DrawArc serves both records: false for this plain arc record, and true for
				// EmfArcTo.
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
				DrawPolyDraw(CopyUnmanagedBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				SetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				SetMiterLimit(data);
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
				// The region handlers get both the copied bytes and the original pointer.
				FillRegion(CopyUnmanagedBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PaintRegion(CopyUnmanagedBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				SelectClipRegion(CopyUnmanagedBytes(data, dataSize), data);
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
				// The font-creation record is handled by DrawText, not by an object-creation
				// handler.
				DrawText(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				DrawTextRun(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				DrawTextRun(data, true);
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
				DrawPolyPolyline(CopyUnmanagedBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				DrawPolyPolygon(CopyUnmanagedBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				DrawPolyDraw(CopyUnmanagedBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				// The DIB pattern brush record is routed to DrawBitmap.
				DrawBitmap(data);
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
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	private void ApplyWindowOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 9));
		}
		// Parsing starts at the first byte of the copied header, and the index is passed by
		// reference to ReadRectBounds.
		int startIndex = 0;
		RectangleF bounds = GeometryHelper.ToRectangleF(ReadRectBounds(data, ref startIndex));
		GdiNative.SetMapMode(GetDeviceContext().GetHandle(), 8);
		DevicePoint previousOrigin = default(DevicePoint);
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		// Any earlier Graphics transform is cleared before the header offset is applied, so the
		// offset is not stacked on an old one.
		GetGraphics().ResetTransform();
		PointF location = bounds.Location;
		// The absolute value is taken, so a negative origin such as (-10, -5) and a positive one
		// such as (10, 5) both give an append translation of (11, 6). An origin of (0, 0) gets no
		// translation at all.
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		if (location != PointF.Empty)
		{
			GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void FlushGraphics()
	{
		GetGraphics().Flush();
	}

	private void SaveDeviceContext(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
		}
		// The native DC save, the Graphics state push and the object snapshot are made together,
		// so that RestoreDeviceContext can undo all three.
		GdiNative.SaveDC(GetDeviceContext().GetHandle());
		GetDeviceContext().PushGraphicsState(GetGraphics().Save());
		GetDeviceContext().SaveObjects();
	}

	private void RestoreDeviceContext(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 15));
		}
		// The saved level is the record's first 32-bit integer, and the same value is passed to
		// both the native restore and the state stack.
		int savedLevel = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(GetDeviceContext().GetHandle(), savedLevel);
		// The Graphics state is read from the device context and restored before PopGraphicsState
		// is called with the level. Reversing this order would restore a different state.
		GetGraphics().Restore(GetDeviceContext().GetSavedGraphicsState());
		GetDeviceContext().PopGraphicsState(savedLevel);
	}

	private void SetMiterLimit(IntPtr record)
	{
		MiterLimitData miterLimitData = (MiterLimitData)ReadStruct(record, typeof(MiterLimitData));
		float previousLimit;
		// The native limit is set first and VerifyResult checks the call's return value.
		bool result = GdiNative.SetMiterLimit(GetDeviceContext().GetHandle(), miterLimitData.Limit, out previousLimit);
		VerifyResult(result);
		// When no pen is selected, only the native DC receives the new limit. Otherwise the
		// current pen also gets the limit, converted with ToDeviceX.
		if (GetDeviceContext().GetCurrentPen() != null)
		{
			GetDeviceContext().GetCurrentPen().MiterLimit = ToDeviceX((float)miterLimitData.Limit);
		}
	}

	private void ModifyWorldTransform(IntPtr record)
	{
		WorldTransformData transformData = (WorldTransformData)ReadStruct(record, typeof(WorldTransformData));
		// The matrix built from the record is kept in worldTransform, so the managed side has the
		// transform as well as the native DC.
		worldTransform = CreateMatrix(transformData);
		// Advanced graphics mode is switched on before the native call, because GDI accepts
		// world-transform changes only in that mode.
		EnableAdvancedGraphicsMode();
		// The struct is copied into a local because passing it by ref needs a variable; the
		// record's Mode is cast to int to give the native modify mode.
		WorldTransformData obj = transformData;
		bool result = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref obj.Transform, (int)transformData.Mode);
		VerifyResult(result);
	}
}
