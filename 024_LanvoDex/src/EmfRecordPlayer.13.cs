/*
 * Replays metafile records one at a time. GetRecordCallback wraps EnumerateRecord in a
 * Graphics.EnumerateMetafileProc delegate, and EnumerateRecord switches on each record type to
 * call a handler. Each handler gets either the raw data pointer or a managed byte copy made by
 * ReadBytesFromPointer. Handlers work on two targets together: the GDI device context reached
 * through GraphicsContext2.GetHdc and GdiNative, and the renderer from GetRenderer, whose
 * transform is kept in step on header, SaveDC and RestoreDC records. The size constructors create
 * the drawing state, region state and graphics context that the handlers read, and Dispose2
 * releases what this class holds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordPlayer : RenderBase
{
	/// <summary>
	/// Returns the type passed to the public constructor; the other two constructors do not assign
	/// metafileType.
	/// </summary>
	public override MetafileType MetafileType
	{
		get
		{
			return this.metafileType;
		}
	}

	/// <summary>
	/// Returns the context created by the two size constructors; the PlayerState constructor does
	/// not assign it here.
	/// </summary>
	private GraphicsContext2 GetGraphicsContext
	{
		get
		{
			return this.graphicsContext;
		}
	}

	/// <summary>
	/// Uses an "as" cast, so the result is null when the base drawing state is missing or is not a
	/// DrawingObject.
	/// </summary>
	private DrawingObject GetBrushObject
	{
		get
		{
			return base.GetDrawingState() as DrawingObject;
		}
	}

	/// <summary>
	/// Uses an "as" cast on the base region state, so the result is null when that state is not an
	/// ImageRegionCollection.
	/// </summary>
	private ImageRegionCollection GetPenObject
	{
		get
		{
			return base.GetRegionState() as ImageRegionCollection;
		}
	}

	/// <summary>
	/// The drawing and region states are set before the context is created, so handlers reading
	/// GetBrushObject or GetPenObject find fresh, non-null objects.
	/// </summary>
	public EmfRecordPlayer(MetafileType type, SizeF size)
	{
		this.metafileType = type;
		base.SetDrawingState(new DrawingObject());
		base.SetRegionState(new ImageRegionCollection());
		this.graphicsContext = new GraphicsContext2(size);
	}

	internal EmfRecordPlayer(SizeF size)
	{
		base.SetDrawingState(new DrawingObject());
		base.SetRegionState(new ImageRegionCollection());
		this.graphicsContext = new GraphicsContext2(size);
	}

	/// <summary>
	/// Only the base constructor runs, so metafileType, graphicsContext and the states are not set
	/// by this class here.
	/// </summary>
	internal EmfRecordPlayer(PlayerState parent) : base(parent)
	{
	}

	/// <summary>
	/// The base cleanup runs first; each field is nulled after disposal, so a second call skips it
	/// instead of disposing it twice.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (this.graphicsContext != null)
		{
			this.graphicsContext.Dispose();
			this.graphicsContext = null;
		}
		if (this.ownedResource != null)
		{
			this.ownedResource.Dispose();
			this.ownedResource = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc GetRecordCallback()
	{
		return new Graphics.EnumerateMetafileProc(this.EnumerateRecord);
	}

	/// <summary>
	/// Every record ends with a return of true, so enumeration never stops early. Any exception
	/// from a handler, such as a short buffer, is caught and dropped, so one bad record skips only
	/// itself. Record types not named in the switch do nothing.
	/// </summary>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					// The header is copied into a managed array because PlayHeader parses its
					// rectangles by advancing an offset through the bytes.
					this.PlayHeader(this.ReadBytesFromPointer(data, dataSize));
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					this.PlayPolyBezier(data);
					break;
				case EmfPlusRecordType.EmfPolygon:
					this.PlayPolygonRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyline:
					this.PlayPolylineRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
					this.PlayPolyBezierTo(data);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
					this.PlayPolyLineTo(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
					// The boolean is true for these record types and false for the 16-suffixed
					// variants further down.
					this.DrawPolyPolyline(this.ReadBytesFromPointer(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					this.DrawPolyPolygon(this.ReadBytesFromPointer(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
					this.PlaySetWindowExtent(data);
					break;
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					this.PlaySetWindowOrigin(data);
					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
					this.PlaySetViewportExtent(data);
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
					this.PlaySetViewportOrigin(data);
					break;
				// End-of-file calls Finish on the renderer, so records after it would draw onto a
				// finished renderer.
				case EmfPlusRecordType.EmfEof:
					this.ResetWorldTransform();
					break;
				case EmfPlusRecordType.EmfSetPixelV:
					this.DrawPenLine(data);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					this.PlaySetMapMode(data);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					this.PlaySetBkMode(data);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
					this.PlaySetPolyFillMode(data);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					this.SetStretchMode(data);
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
					this.PlayOffsetClipRgn(data);
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					this.PlayMoveTo(data);
					break;
				case EmfPlusRecordType.EmfSetMetaRgn:
					this.ClearMetaRegion(data);
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					this.PlayExcludeClipRect(data);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					this.PlayIntersectClipRect(data);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
					this.PlayScaleViewportExtent(data);
					break;
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					this.PlayScaleWindowExtent(data);
					break;
				case EmfPlusRecordType.EmfSaveDC:
					this.SaveDeviceContext(this.ReadBytesFromPointer(data, dataSize));
					break;
				case EmfPlusRecordType.EmfRestoreDC:
					this.RestoreDeviceContext(this.ReadBytesFromPointer(data, dataSize));
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
					this.PlaySetWorldTransform(data);
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					this.ModifyWorldTransformRecord(data);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					this.SelectGdiObject(this.ReadBytesFromPointer(data, dataSize));
					break;
				case EmfPlusRecordType.EmfCreatePen:
					this.SelectPen(data);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					this.PlayCreateBrush(data);
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					this.DeleteGdiObject(this.ReadBytesFromPointer(data, dataSize));
					break;
				case EmfPlusRecordType.EmfAngleArc:
					this.DrawAngleArc(data);
					break;
				case EmfPlusRecordType.EmfEllipse:
					this.DrawEllipse(data);
					break;
				case EmfPlusRecordType.EmfRectangle:
					this.DrawRectangle(data);
					break;
				case EmfPlusRecordType.EmfRoundRect:
					this.DrawRoundRect(data);
					break;
				case EmfPlusRecordType.EmfRoundArc:
					this.DrawArcSegment(data, false);
					break;
				case EmfPlusRecordType.EmfChord:
					this.DrawChord(data);
					break;
				case EmfPlusRecordType.EmfPie:
					this.DrawPie(data);
					break;
				case EmfPlusRecordType.EmfLineTo:
					this.PlayLineTo(data);
					break;
				case EmfPlusRecordType.EmfArcTo:
					this.DrawArcSegment(data, true);
					break;
				case EmfPlusRecordType.EmfPolyDraw:
					this.PlayPolyDraw(this.ReadBytesFromPointer(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					this.PlaySetArcDirection(data);
					break;
				case EmfPlusRecordType.EmfSetMiterLimit:
					this.SetMiterLimitRecord(data);
					break;
				case EmfPlusRecordType.EmfBeginPath:
					this.PlayBeginPath(data);
					break;
				case EmfPlusRecordType.EmfEndPath:
					this.PlayEndPath(data);
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					this.EndFigure(data);
					break;
				case EmfPlusRecordType.EmfFillPath:
					this.FillPath(data);
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					this.StrokeAndFillPath(data);
					break;
				case EmfPlusRecordType.EmfStrokePath:
					this.StrokePath(data);
					break;
				case EmfPlusRecordType.EmfFlattenPath:
					this.PlayFlattenPath(data);
					break;
				case EmfPlusRecordType.EmfWidenPath:
					this.PlayWidenPath(data);
					break;
				case EmfPlusRecordType.EmfSelectClipPath:
					this.PlaySelectClipPath(data);
					break;
				case EmfPlusRecordType.EmfAbortPath:
					this.PlayAbortPath(data);
					break;
				case EmfPlusRecordType.EmfFillRgn:
					this.FillRegion(this.ReadBytesFromPointer(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfPaintRgn:
					this.PaintRegion(this.ReadBytesFromPointer(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					this.SelectClipRegion(this.ReadBytesFromPointer(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfBitBlt:
					this.PlayStretchBlt(data);
					break;
				case EmfPlusRecordType.EmfStretchBlt:
					this.PlayMaskBlt(data);
					break;
				case EmfPlusRecordType.EmfMaskBlt:
					this.PlayStretchDibits(data);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					this.PlayBitBlt(data);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					this.CreateFont(data);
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
					this.PlayPolygon(data);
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
					this.DrawPolyPolygon(this.ReadBytesFromPointer(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					this.DrawPolyPolygon(this.ReadBytesFromPointer(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyDraw16:
					this.PlayPolyDraw(this.ReadBytesFromPointer(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					this.PlayCreateDibPatternBrush(data);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					this.PlayCreatePen(data);
					break;
				case EmfPlusRecordType.EmfSetIcmMode:
					this.PlaySetIcmMode(data);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
					this.PlayBitmapDraw(data);
					break;
				case EmfPlusRecordType.EmfSetLayout:
					this.PlaySetLayout(data);
					break;
				// Record types in this group are accepted and ignored: the case only breaks, and
				// true is still returned.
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

	private void PlayHeader(byte[] bytes)
	{
		// A null array throws here, but EnumerateRecord catches the exception and goes on to the
		// next record.
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		int offset = 0;
		// ReadRectData advances offset, so the first call reads the rectangle at the start and the
		// next call reads the one after it.
		RectangleF rect = BoundsHelper.ToRectangleF(this.ReadRectData(bytes, ref offset));
		// This second rectangle is read only so that offset moves past it; its value is not used.
		BoundsHelper.ToRectangleF(this.ReadRectData(bytes, ref offset));
		GdiNative.SetMapMode(this.GetGraphicsContext.GetHdc(), 8);
		PointData origin = default(PointData);
		// The window origin becomes the first rectangle's top-left corner, truncated to int.
		GdiNative.SetWindowOrgEx(this.GetGraphicsContext.GetHdc(), (int)rect.X, (int)rect.Y, ref origin);
		// The transform is reset first, so a second header record replaces the earlier translation
		// instead of adding to it.
		this.GetRenderer().ResetTransform();
		PointF location = rect.Location;
		float x = Math.Abs(location.X);
		float y = Math.Abs(location.Y);
		// Absolute values are used and 1 is added to each. For a location of (-10, 5) the
		// translation is (11, 6), and a location of (10, 5) gives the same result. At (0, 0)
		// nothing is translated.
		if (location != PointF.Empty)
		{
			this.GetRenderer().TranslateTransform(x + 1f, y + 1f, MatrixOrder.Append);
		}
	}

	private void ResetWorldTransform()
	{
		this.GetRenderer().Finish();
	}

	/// <summary>
	/// The byte array is only checked for null; its contents are not read.
	/// </summary>
	private void SaveDeviceContext(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		// The GDI save comes first. The token returned by the renderer's Save is then stored with
		// UpdateState before SaveState runs, so both stacks grow together.
		GdiNative.SaveDC(this.GetGraphicsContext.GetHdc());
		this.GetGraphicsContext.UpdateState(this.GetRenderer().Save());
		this.GetGraphicsContext.SaveState();
	}

	private void RestoreDeviceContext(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		// The index comes from the first four bytes in machine byte order. Fewer than four bytes
		// makes BitConverter throw, and EnumerateRecord catches it.
		int index = BitConverter.ToInt32(bytes, 0);
		// GDI treats a negative index as relative to the current saved state, for example -1 for
		// the most recent one.
		GdiNative.RestoreDC(this.GetGraphicsContext.GetHdc(), index);
		// After the GDI restore, the renderer takes the context's transform so drawing matches the
		// restored device state; UpdateState then records the index.
		this.GetRenderer().SetTransform(this.GetGraphicsContext.GetTransform());
		this.GetGraphicsContext.UpdateState(index);
	}

	private void SetMiterLimitRecord(IntPtr data)
	{
		// The record is read as a PenData structure, and only its MiterLimit is used.
		PenData penData = (PenData)this.ReadStructure(data, typeof(PenData));
		float oldLimit;
		// The limit is set on the device context first; the returned success flag goes to
		// RenderBase.CheckResult.
		bool value = GdiNative.SetMiterLimit(this.GetGraphicsContext.GetHdc(), penData.MiterLimit, out oldLimit);
		RenderBase.CheckResult(value);
		// A pen on the context also gets the limit, converted through DeviceX; with no pen, only
		// the GDI state changes.
		if (this.GetGraphicsContext.GetPen() != null)
		{
			this.GetGraphicsContext.GetPen().MiterLimit = this.DeviceX((float)penData.MiterLimit);
		}
	}

	private void ModifyWorldTransformRecord(IntPtr dataIntPtr)
	{
		// The record is read into an AnimationState that holds the transform and the mode used
		// below.
		AnimationState state = (AnimationState)this.ReadStructure(dataIntPtr, typeof(AnimationState));
		// The value derived from the record is stored in worldTransform before any GDI call, so it
		// is updated even if the GDI call below reports failure.
		this.worldTransform = this.ComputeAngleDegrees(state);
		// This runs before ModifyWorldTransform; GDI accepts world-transform changes only in
		// advanced graphics mode.
		this.ApplyAdvancedGraphicsMode();
		// The transform is passed by reference, and the mode enum is cast to the int that GDI
		// expects.
		bool value = GdiNative.ModifyWorldTransform(this.GetGraphicsContext.GetHdc(), ref state.Transform, (int)state.Mode);
		RenderBase.CheckResult(value);
	}
}
