/*
 * Replays the records of an enhanced metafile onto a drawing target and a GDI device context held
 * by a metafile canvas. The constructors set up that canvas together with the graphics state and
 * context handle. The callback from CreateEnumerateProc then receives each record and routes it to
 * a handler. Handlers for the header, save/restore, miter limit and world transform update both
 * the native device context and the managed target transform, so the two stay aligned while later
 * records are drawn. Dispose2 releases the canvas and the cached object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class GdiTextRenderer : ByteSizes
{
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	private MetafileGraphics Canvas()
	{
		return canvas;
	}

	/// <summary>
	/// The "as" cast yields null when the stored state is not a GraphicsState2, so callers must
	/// handle a null result.
	/// </summary>
	private GraphicsState2 GraphicsStateOf()
	{
		return State() as GraphicsState2;
	}

	/// <summary>
	/// As with GraphicsStateOf, the "as" cast yields null when the stored handle is not a
	/// ContextHandle.
	/// </summary>
	private ContextHandle ContextOf()
	{
		return Handle() as ContextHandle;
	}

	public GdiTextRenderer(MetafileType type, SizeF size)
	{
		metafileType = type;
		base.SetState(new GraphicsState2());
		SetHandle(new ContextHandle());
		canvas = new MetafileGraphics(size);
	}

	/// <summary>
	/// Unlike the public constructor, this one leaves metafileType at its default value.
	/// </summary>
	internal GdiTextRenderer(SizeF size)
	{
		base.SetState(new GraphicsState2());
		SetHandle(new ContextHandle());
		canvas = new MetafileGraphics(size);
	}

	/// <summary>
	/// Only the base is initialised here, so canvas stays null; Dispose2 checks for null before
	/// disposing it.
	/// </summary>
	internal GdiTextRenderer(PdfGraphicsContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Each field is set to null after disposal, so a second call skips it rather than disposing it
	/// again.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (canvas != null)
		{
			canvas.Dispose();
			canvas = null;
		}
		if (cachedObject != null)
		{
			cachedObject.Dispose();
			cachedObject = null;
		}
	}

	/// <summary>
	/// EnumerateRecord's signature matches the delegate, so every record of an enumerated metafile
	/// is routed through it.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Returns true in every case, so enumeration continues to the next record. Record types with
	/// no case, and types listed only with a break, are skipped without drawing. Some handlers
	/// receive the raw pointer; others receive the byte array from ReadRecord, sized by dataSize.
	/// </summary>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		// Any exception thrown by a handler is caught and dropped, so one record that cannot be
		// handled does not stop playback of the rest.
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				DrawBitmapRecord(ReadRecord(data, dataSize));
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
				PolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				PolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The true flag marks the 32-bit point variant; the 16-bit cases further down pass
				// false to the same handlers.
				DrawPolyPolyline(ReadRecord(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				DrawPolyPolygon(ReadRecord(data, dataSize), true);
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
			case EmfPlusRecordType.EmfSetBrushOrgEx:
				break;
			case EmfPlusRecordType.EmfEof:
				Flush();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				DrawLine(data);
				break;
			case EmfPlusRecordType.EmfSetMapperFlags:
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
			case EmfPlusRecordType.EmfSetROP2:
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				ApplyStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				SetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetColorAdjustment:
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
				SaveState(ReadRecord(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreState(ReadRecord(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ApplyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(ReadRecord(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(ReadRecord(data, dataSize));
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
				// The flag passed to DrawArc is false here and true for EmfArcTo.
				DrawArc(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				DrawChord(data);
				break;
			case EmfPlusRecordType.EmfPie:
				DrawPie(data);
				break;
			case EmfPlusRecordType.EmfSelectPalette:
			case EmfPlusRecordType.EmfCreatePalette:
			case EmfPlusRecordType.EmfSetPaletteEntries:
			case EmfPlusRecordType.EmfResizePalette:
			case EmfPlusRecordType.EmfRealizePalette:
			case EmfPlusRecordType.EmfExtFloodFill:
				break;
			case EmfPlusRecordType.EmfLineTo:
				LineTo(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				DrawArc(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				PolyDraw(ReadRecord(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				SetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				ApplyMiterLimit(data);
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
			case EmfPlusRecordType.EmfReserved069:
			case EmfPlusRecordType.EmfGdiComment:
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region handlers receive both the byte copy and the raw pointer to the record.
				FillRegion(ReadRecord(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfFrameRgn:
			case EmfPlusRecordType.EmfInvertRgn:
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PaintRegion(ReadRecord(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				SelectClipRegion(ReadRecord(data, dataSize), data);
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
			case EmfPlusRecordType.EmfPlgBlt:
			case EmfPlusRecordType.EmfSetDIBitsToDevice:
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				StretchDIBits(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				CreateCachedFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				// The flag is false for the A variant and true for the W variant of the text-out
				// record.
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
				PolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				PolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				DrawPolyPolygon(ReadRecord(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				DrawPolyPolygon(ReadRecord(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				PolyDraw(ReadRecord(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateMonoBrush:
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				FillBitmapPattern(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreateExtPen(data);
				break;
			case EmfPlusRecordType.EmfPolyTextOutA:
			case EmfPlusRecordType.EmfPolyTextOutW:
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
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

	/// <summary>
	/// Reads two rectangles in sequence from the record. Only the first is kept; the second read
	/// just moves the offset past it. The first rectangle's location sets the native window origin
	/// and also drives a managed translation.
	/// </summary>
	private void DrawBitmapRecord(byte[] data)
	{
		int num = 3;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		int offset = 0;
		RectangleF rectangleF = BoundsReader.ToRectangle(ReadNativeRect(data, ref offset));
		// The result is discarded; the call only advances offset.
		BoundsReader.ToRectangle(ReadNativeRect(data, ref offset));
		GdiNative.SetMapMode(Canvas().Hdc(), 8);
		NativePoint previousOrigin = default(NativePoint);
		GdiNative.SetWindowOrgEx(Canvas().Hdc(), (int)rectangleF.X, (int)rectangleF.Y, ref previousOrigin);
		// Starts from an identity transform, so the translation below does not stack on one left
		// by an earlier header.
		Target().ResetTransform();
		PointF pointF = rectangleF.Location;
		float num2 = Math.Abs(pointF.X);
		float num3 = Math.Abs(pointF.Y);
		// Example: a location of (-10, 5) translates the target by (11, 6). A location of (0, 0)
		// leaves the identity transform untouched.
		if (pointF != PointF.Empty)
		{
			Target().TranslateTransform(num2 + 1f, num3 + 1f, MatrixOrder.Append);
		}
	}

	private void Flush()
	{
		Target().Flush();
	}

	/// <summary>
	/// The record content is not read; the array is only checked for null.
	/// </summary>
	private void SaveState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// The native context is saved first. Then the target's saved state is stored on the canvas
		// and pushed, which RestoreState later reads back.
		GdiNative.SaveDC(Canvas().Hdc());
		Canvas().SetGraphicsState(Target().Save());
		Canvas().PushState();
	}

	private void RestoreState(byte[] data)
	{
		int num = 11;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		// The first four bytes of the record hold the value passed to RestoreDC, which is also
		// handed to the canvas to choose the state to return to.
		int num2 = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(Canvas().Hdc(), num2);
		// The target transform is reset from the canvas's saved transform, so managed drawing
		// matches the restored native context.
		Target().SetTransform(Canvas().SavedTransform());
		Canvas().SetGraphicsState(num2);
	}

	private void ApplyMiterLimit(IntPtr data)
	{
		MiterLimitData miterLimitData = (MiterLimitData)MarshalStructure(data, typeof(MiterLimitData));
		float previousLimit;
		// CheckResult receives the success flag from the native call. The previous limit is
		// returned by the call but not used.
		bool flag = GdiNative.SetMiterLimit(Canvas().Hdc(), miterLimitData.Limit, out previousLimit);
		ByteSizes.CheckResult(flag);
		// With no pen selected, only the native context receives the new limit.
		if (Canvas().CurrentPen() == null)
		{
			return;
		}
		// The limit is converted with ToDeviceWidth before it is set on the current pen.
		Canvas().CurrentPen().MiterLimit = ToDeviceWidth(miterLimitData.Limit);
	}

	private void ApplyWorldTransform(IntPtr data)
	{
		WorldTransform worldTransform = (WorldTransform)MarshalStructure(data, typeof(WorldTransform));
		// The managed transform is built and applied first. The same matrix and mode are then
		// passed to the native context, so both sides combine it in the same way.
		currentTransform = ToMatrix(worldTransform);
		UpdateTransform();
		// The mode enum is cast to int for the native call, and CheckResult receives the success
		// flag.
		bool flag = GdiNative.ModifyWorldTransform(Canvas().Hdc(), ref worldTransform.Matrix, (int)worldTransform.Mode);
		ByteSizes.CheckResult(flag);
	}
}
