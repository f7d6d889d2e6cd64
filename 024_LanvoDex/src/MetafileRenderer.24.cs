/*
 * Plays back EMF records onto a GDI device context and a managed graphics context at the same
 * time. EnumerateRecord, handed out through CreateEnumerateProc, switches on each record type and
 * passes the handler either the raw record pointer or a managed byte copy of dataSize bytes.
 * BeginFrame, on the header record, opens a container on the graphics context, and EndFrame, on
 * the end-of-file record, closes it, so those two records must bracket the drawing records. The
 * pen and brush come from the base class's current objects, while the device context is made by
 * two of the constructors and disposed in ReleaseResources.
 */
using System;

internal partial class MetafileRenderer : BaseRenderer
{
	/// <summary>
	/// Only the public constructor assigns metafileType; the other two constructors leave it at its
	/// default value.
	/// </summary>
	public override System.Drawing.Imaging.MetafileType MetafileType
	{
		get { return metafileType; }
	}

	/// <summary>
	/// deviceContext is null after ReleaseResources and is never set by the constructor that takes
	/// a GraphicsContext, so handlers reaching Canvas then fail inside EnumerateRecord's catch.
	/// </summary>
	private DeviceContext Canvas
	{
		get { return deviceContext; }
	}

	/// <summary>
	/// The as cast yields null when the base class's current pen object is not a PenHandle, and
	/// Brush below behaves the same way.
	/// </summary>
	private PenHandle Pen
	{
		get { return base.CurrentPenObject() as PenHandle; }
	}

	private BrushHandle Brush
	{
		get { return base.CurrentBrushObject() as BrushHandle; }
	}

	/// <summary>
	/// Starts with a fresh pen and brush as the current objects and a device context sized to the
	/// target surface.
	/// </summary>
	public MetafileRenderer(System.Drawing.Imaging.MetafileType type, System.Drawing.SizeF size)
	{
		metafileType = type;
		base.SetCurrentPen(new PenHandle());
		SetCurrentBrush(new BrushHandle());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Same setup as the public constructor, but metafileType stays at its default.
	/// </summary>
	internal MetafileRenderer(System.Drawing.SizeF size)
	{
		base.SetCurrentPen(new PenHandle());
		SetCurrentBrush(new BrushHandle());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Creates no device context and sets no pen or brush here; everything comes from the base
	/// constructor given the context.
	/// </summary>
	internal MetafileRenderer(GraphicsContext context) : base(context)
	{
	}

	/// <summary>
	/// The base resources are released first; each field is then disposed and nulled, so a second
	/// call skips both.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
		if (this.resource != null)
		{
			this.resource.Dispose();
			this.resource = null;
		}
	}

	/// <summary>
	/// The delegate wraps EnumerateRecord, so every record the enumeration yields goes through that
	/// switch.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new System.Drawing.Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Handlers that read a fixed structure take the pointer directly, while variable-length
	/// records (header, save/restore, object selection and deletion, poly-poly, poly-draw, regions)
	/// get a copied byte array first. Record types without a case fall to default and are skipped.
	/// </summary>
	internal bool EnumerateRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
				case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
					BeginFrame(CopyBytesFromPointer(data, dataSize));
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
					DrawPolyBezier(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
					DrawPolygon(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
					DrawPolyline(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
					DrawPolyBezierTo(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
					DrawPolylineTo(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
					// The flag is true for the 32-bit point records and false for the 16-bit
					// variants further down, which call the same handler.
					DrawPolyPolyline(CopyBytesFromPointer(data, dataSize), true);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
					DrawPolyPolygon(CopyBytesFromPointer(data, dataSize), true);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
					SetWindowExtent(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
					SetWindowOrigin(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
					SetViewportExtent(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
					SetViewportOrigin(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
					EndFrame();
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
					DrawPenLine(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
					ApplyMapMode(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
					SetBackgroundMode(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
					SetPolyFillMode(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
					ApplyStretchMode(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
					SetTextAlign(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
					SetTextColor(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
					SetBackgroundColor(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
					OffsetClipRegion(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
					MoveTo(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn:
					ClearMetaRegion(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
					ExcludeClipRect(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
					IntersectClipRect(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
					ScaleViewportExtent(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
					ScaleWindowExtent(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
					SaveState(CopyBytesFromPointer(data, dataSize));
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
					RestoreState(CopyBytesFromPointer(data, dataSize));
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
					SetWorldTransform(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
					ModifyWorldTransform(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
					SelectObject(CopyBytesFromPointer(data, dataSize));
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
					CreatePen(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
					CreateBrush(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
					DeleteObject(CopyBytesFromPointer(data, dataSize));
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc:
					DrawAngleArc(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
					DrawEllipse(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
					DrawRectangle(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
					DrawRoundRect(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
					// RoundArc and ArcTo share DrawArc; only ArcTo passes true.
					DrawArc(data, false);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
					DrawChord(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
					DrawPie(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
					LineTo(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
					DrawArc(data, true);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
					DrawPolyDraw(CopyBytesFromPointer(data, dataSize), true);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
					SetArcDirection(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
					SetMiterLimit(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
					BeginPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
					EndPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
					CloseFigure(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
					FillPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
					StrokeAndFillPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
					StrokePath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath:
					FlattenPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath:
					WidenPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
					SelectClipPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath:
					AbortPath(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
					// Region records get both the byte copy and the original pointer.
					FillRegion(CopyBytesFromPointer(data, dataSize), data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
					PaintRegion(CopyBytesFromPointer(data, dataSize), data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
					SelectClipRegion(CopyBytesFromPointer(data, dataSize), data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
					BitBlt(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
					StretchBlt(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
					MaskBlt(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
					StretchDIBits(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
					ApplyFontRecord(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
					DrawTextRun(data, false);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
					DrawTextRun(data, true);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
					DrawPolyBezier16(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
					DrawPolygon16(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
					DrawPolyline16(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
					DrawPolyBezierTo16(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
					DrawPolylineTo16(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
					DrawPolyPolyline(CopyBytesFromPointer(data, dataSize), false);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
					DrawPolyPolygon(CopyBytesFromPointer(data, dataSize), false);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
					DrawPolyDraw(CopyBytesFromPointer(data, dataSize), false);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					DrawImageRecord(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
					CreateExtPen(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
					SetIcmMode(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
					AlphaBlend(data);
					break;
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
					SetLayout(data);
					break;
				default:
					break;
			}
		}
		catch (Exception)
		{
		}
		// Any exception a handler throws is swallowed, and true is returned for every record, so
		// playback always continues to the next record, even past a failing one.
		return true;
	}

	/// <summary>
	/// Puts the device context into a fixed map mode, moves its window origin to the header bounds,
	/// and opens a graphics container that EndFrame closes.
	/// </summary>
	private void BeginFrame(byte[] header)
	{
		if (header == null)
		{
			throw new ArgumentNullException(nameof(header));
		}
		// ReadNativeRect starts at the first byte of the header copy and advances offset past the
		// rectangle it reads.
		int offset = 0;
		System.Drawing.RectangleF bounds = EmfHeaderReader.ToRectangleF(ReadNativeRect(header, ref offset));
		GdiNative.SetMapMode(Canvas.Handle(), 8);
		NativePoint previousOrigin = default(NativePoint);
		// The origin is truncated to int, so a bounds X of 10.7 becomes 10; the previous origin is
		// written into previousOrigin and not used.
		GdiNative.SetWindowOrgEx(Canvas.Handle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		GetContext().BeginContainer();
		System.Drawing.PointF location = bounds.Location;
		float x = System.Math.Abs(location.X);
		float y = System.Math.Abs(location.Y);
		// For bounds at (-10, 5) the values passed are 11 and 6; bounds at (10, 5) give the same
		// pair, because the sign is dropped. A location of exactly (0, 0) applies nothing.
		if (location != System.Drawing.PointF.Empty)
		{
			GetContext().ApplyTransform(x + 1f, y + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
	}

	private void EndFrame()
	{
		// Pairs with the BeginContainer in BeginFrame; the end-of-file record is the only caller
		// in this switch.
		GetContext().EndContainer();
	}

	/// <summary>
	/// The record's bytes are only checked for null; their contents are not read.
	/// </summary>
	private void SaveState(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(nameof(record));
		}
		// The GDI save comes first, then the managed graphics state is stored on the canvas before
		// PushState, so both sides hold matching saved states.
		GdiNative.SaveDC(Canvas.Handle());
		Canvas.SetSavedState(GetContext().Save());
		Canvas.PushState();
	}

	private void RestoreState(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(nameof(record));
		}
		// The first four bytes are the saved-state index; a record shorter than four bytes makes
		// BitConverter throw, which EnumerateRecord swallows. Win32 RestoreDC treats a negative
		// index as relative to the current state, so -1 restores the most recent save.
		int savedIndex = BitConverter.ToInt32(record, 0);
		GdiNative.RestoreDC(Canvas.Handle(), savedIndex);
		// The state stored by SaveState is applied to the graphics context before the canvas's
		// saved state is replaced by the index.
		GetContext().ApplyTransform(Canvas.GetSavedState());
		Canvas.SetSavedState(savedIndex);
	}

	private void SetMiterLimit(nint record)
	{
		System.Type structureType = typeof(MiterLimitData);
		MiterLimitData miterLimit = (MiterLimitData)ReadStructure(record, structureType);
		// GDI receives the limit in logical units, and the previous limit it reports is discarded.
		bool succeeded = GdiNative.SetMiterLimit(Canvas.Handle(), miterLimit.Limit, out var _);
		BaseRenderer.CheckResult(succeeded);
		// The managed pen, when present, gets the same limit scaled through LogicalToDeviceX,
		// keeping it in step with the GDI value.
		if (Canvas.CurrentPen() != null)
		{
			Canvas.CurrentPen().MiterLimit = LogicalToDeviceX(miterLimit.Limit);
		}
	}

	private void ModifyWorldTransform(nint record)
	{
		System.Type structureType = typeof(WorldTransformData);
		WorldTransformData transformData = (WorldTransformData)ReadStructure(record, structureType);
		// worldTransform is updated from the record before the GDI call, so it already holds the
		// new matrix even if CheckResult reports a failure.
		worldTransform = ToMatrix(transformData);
		// Win32 ModifyWorldTransform fails unless the device context is in advanced graphics mode,
		// so that mode must be set first.
		EnsureAdvancedGraphicsMode();
		// The record's own mode value decides how the transform combines with the current one; it
		// is passed through unchanged.
		bool succeeded = GdiNative.ModifyWorldTransform(Canvas.Handle(), ref transformData.Transform, transformData.Mode);
		BaseRenderer.CheckResult(succeeded);
	}
}
