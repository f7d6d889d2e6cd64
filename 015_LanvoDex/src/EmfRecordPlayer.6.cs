/*
 * Replays enhanced metafile records by sending each enumerated record to a handler that mirrors it
 * on a native GDI device context and on the managed Graphics context. GetRecordProc hands
 * PlayRecord to metafile enumeration as the callback, and PlayRecord switches on the record type.
 * Handlers that parse the record as a byte array get a copied buffer, and the rest read the raw
 * pointer. Pen and brush state sit in the base class's UserData and SecondaryData slots, while the
 * DeviceContext instance owns the native handle and the saved-transform stack that SaveState and
 * RestoreState keep in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordPlayer : GraphicsRendererBase
{
	/// <summary>
	/// Returns the type passed to the public constructor; the other two constructors leave it at
	/// its default value.
	/// </summary>
	public override MetafileType MetafileType
	{
		get
		{
			return this.metafileType;
		}
	}

	/// <summary>
	/// Returns null after Reset, or when the player was built with the ErrorLogger constructor,
	/// which creates no device context.
	/// </summary>
	private DeviceContext DeviceContext()
	{
		return this.deviceContext;
	}

	/// <summary>
	/// The as cast yields null rather than throwing when UserData is unset or holds another type.
	/// </summary>
	private PenState PenState
	{
		get
		{
			return this.UserData as PenState;
		}
	}

	private BrushState BrushState
	{
		get
		{
			return this.SecondaryData as BrushState;
		}
	}

	/// <summary>
	/// Creates fresh pen and brush state plus a device context sized to the drawing surface, so
	/// handlers can use all three from the first record.
	/// </summary>
	public EmfRecordPlayer(MetafileType type, SizeF size)
	{
		this.metafileType = type;
		base.UserData = new PenState();
		this.SecondaryData = new BrushState();
		this.deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Same setup as the public constructor, except that metafileType keeps its default value.
	/// </summary>
	internal EmfRecordPlayer(SizeF size)
	{
		base.UserData = new PenState();
		this.SecondaryData = new BrushState();
		this.deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Creates no pen state, brush state or device context itself; only the base constructor runs.
	/// </summary>
	internal EmfRecordPlayer(ErrorLogger context) : base(context)
	{
	}

	/// <summary>
	/// The base reset runs first, then the device context is disposed and cleared; the null check
	/// makes a repeated Reset do nothing.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		if (this.deviceContext != null)
		{
			this.deviceContext.Dispose();
			this.deviceContext = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc GetRecordProc()
	{
		return new Graphics.EnumerateMetafileProc(this.PlayRecord);
	}

	/// <summary>
	/// Any exception from a handler is swallowed and true is always returned, so enumeration keeps
	/// going past a malformed or unsupported record instead of stopping.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				// The header is copied into a byte array because SetupViewport reads its bounds
				// rectangle by offset.
				this.SetupViewport(this.CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				this.PlayPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				this.PlayPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				this.PlayPolyline(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				this.PlayPolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				this.PlayPolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// The bool argument is true for the 32-bit-coordinate records here and false for
				// the 16-bit variants further down.
				this.PlayPolyPolyline(this.CopyBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				this.DrawPolyPolygon(this.CopyBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				this.SetWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				this.SetWindowOrigin(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				this.SetViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				this.SetViewportOrigin(data);
				break;
			case EmfPlusRecordType.EmfEof:
				this.FinishPage();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				this.DrawLineSegment(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				this.SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				this.PlaySetBkMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				this.SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				this.ApplyStretchMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				this.PlaySetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				this.PlaySetTextColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				this.PlaySetBkColor(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				this.PlayOffsetClipRegion(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				this.MoveToPoint(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				this.SetMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				this.PlayExcludeClipRect(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				this.PlayIntersectClipRect(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				this.ScaleViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				this.ScaleWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				this.SaveState(this.CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				this.RestoreState(this.CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				this.PlaySetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				this.PlayModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				this.SelectStoredObject(this.CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				this.PlayCreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				this.CreateBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				this.StoreObjectFromRecord(this.CopyBytesFromPointer(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				this.PlayAngleArc(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				this.PlayEllipse(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				this.PlayRectangle(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				this.PlayRoundRect(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				this.PlayArcRecord(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				this.PlayArc(data);
				break;
			case EmfPlusRecordType.EmfPie:
				this.PlayPie(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				this.DrawLineSegment2(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				this.PlayArcRecord(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				this.PlayPolyDraw(this.CopyBytesFromPointer(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				this.PlaySetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				this.PlaySetMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				this.BeginPathRecord(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				this.EndPathRecord(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				this.PlayCloseFigure(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				this.PlayFillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				this.PlayStrokeAndFillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				this.PlayStrokePath(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				this.PlayFlattenPath(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				this.PlayWidenPath(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				this.SelectClipPathRecord(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				this.AbortPathRecord(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				this.PlayFillRegion(this.CopyBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				this.PlayPaintRegion(this.CopyBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				this.PlayClipRegionRecord(this.CopyBytesFromPointer(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				this.DrawPatternBitmap(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				this.DrawStretchedBitmap(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				this.DrawImageRecord(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				this.DrawRasterBitmap(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				this.SelectFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				this.DrawTextRecord(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				this.DrawTextRecord(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				this.PlayPolyBezier16(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				this.PaintPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				this.PlayPolyline16(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				this.PlayPolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				this.PlayPolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				this.DrawPolyPolygon(this.CopyBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				this.DrawPolyPolygon(this.CopyBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				this.PlayPolyDraw(this.CopyBytesFromPointer(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				this.DrawTexturedBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				this.CreatePen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				this.SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				this.PlayAlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				this.ApplyLayout(data);
				break;
			// These record types are accepted and ignored; record types not listed anywhere also
			// leave the switch without action, so this list only documents them.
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
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Maps the header's bounds onto both drawing layers: the native window origin takes the
	/// bounds' top-left, truncated to int, and the managed transform is reset and then shifted. For
	/// bounds starting at (-20, 5) the window origin becomes (-20, 5) and the translation is (21,
	/// 6), because each absolute coordinate gets one added. Appending keeps the shift after any
	/// transform that is already set.
	/// </summary>
	private void SetupViewport(byte[] record)
	{
		if (record == null)
		{
			// A null record is rejected here; PlayRecord then catches the exception, so the header
			// is skipped silently.
			throw new ArgumentNullException("");
		}
		int offset = 0;
		RectangleF bounds = BoundsHelper.ToRectangleF(this.ReadRectangle(record, ref offset));
		GdiNative.SetMapMode(this.DeviceContext().GetHdc(), 8);
		PointConverter point = default(PointConverter);
		GdiNative.SetWindowOrgEx(this.DeviceContext().GetHdc(), (int)bounds.X, (int)bounds.Y, ref point);
		// The reset runs before the translation so that a second header does not stack its offset
		// on an earlier one.
		this.Context.ResetTransform();
		PointF location = bounds.Location;
		// At an origin of (0, 0) no translation is applied at all, so the extra one-unit shift
		// occurs only for non-zero origins.
		if (PointF.Empty != location)
		{
			this.Context.TranslateTransform(Math.Abs(location.X) + 1f, Math.Abs(location.Y) + 1f, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Called on the end-of-file record so that pending managed drawing is pushed out before
	/// enumeration finishes.
	/// </summary>
	private void FinishPage()
	{
		this.Context.Flush();
	}

	/// <summary>
	/// Saves three things together: the native DC state, the current managed transform and the
	/// device context's own state. The record bytes are only checked for null.
	/// </summary>
	private void SaveState(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("");
		}
		GdiNative.SaveDC(this.DeviceContext().GetHdc());
		this.DeviceContext().PushTransform(this.Context.GetTransform());
		this.DeviceContext().PushState();
	}

	/// <summary>
	/// Reads the saved-state index from the record's first four bytes and gives the same value to
	/// both the native RestoreDC and PopTransforms.
	/// </summary>
	private void RestoreState(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("");
		}
		int savedIndex = BitConverter.ToInt32(record, 0);
		GdiNative.RestoreDC(this.DeviceContext().GetHdc(), savedIndex);
		// The saved transform is read and applied before PopTransforms runs, so it is taken from
		// the stack while the entries are still present.
		this.Context.SetTransform(this.DeviceContext().GetSavedTransform());
		this.DeviceContext().PopTransforms(savedIndex);
	}

	/// <summary>
	/// Sets the miter limit natively first, passes the call's result to CheckLastError, and only
	/// then updates the managed pen.
	/// </summary>
	private void PlaySetMiterLimit(IntPtr data)
	{
		Type recordType = typeof(MiterLimitRecord);
		MiterLimitRecord record = (MiterLimitRecord)this.MarshalStructure(data, recordType);
		float oldLimit;
		bool flag = GdiNative.SetMiterLimit(this.DeviceContext().GetHdc(), record.Limit, out oldLimit);
		GraphicsRendererBase.CheckLastError(flag);
		// With no current pen selected, only the native limit changes; the next pen created does
		// not get this value from here.
		if (this.DeviceContext().CurrentPen() != null)
		{
			// The record's limit is cast to float and passed through ConvertMiterLimit rather than
			// being copied directly.
			this.DeviceContext().CurrentPen().MiterLimit = this.ConvertMiterLimit((float)record.Limit);
		}
	}

	/// <summary>
	/// Updates the managed side first: the angle is computed from the record and stored in
	/// worldAngle, and ApplyWorldTransform then applies it. After that, the native world transform
	/// is modified with the record's matrix, using the record's payload as the mode.
	/// </summary>
	private void PlayModifyWorldTransform(IntPtr data)
	{
		Type recordType = typeof(MwtRecord);
		MwtRecord record = (MwtRecord)this.MarshalStructure(data, recordType);
		this.worldAngle = this.ComputeAngleDegrees(record);
		this.ApplyWorldTransform();
		// The transform is passed by ref to the native call, and its boolean result goes to
		// CheckLastError just as in PlaySetMiterLimit.
		bool flag = GdiNative.ModifyWorldTransform(this.DeviceContext().GetHdc(), ref record.Transform, (int)record.Payload);
		GraphicsRendererBase.CheckLastError(flag);
	}
}
