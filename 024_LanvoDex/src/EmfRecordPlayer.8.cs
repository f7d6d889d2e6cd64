/*
 * Replays the records of an enhanced metafile onto a RenderSurface that wraps a GDI device
 * context, while mirroring transform changes into a separate renderer. EnumerateRecord is the
 * single entry point: CreateEnumerateProc hands it out as the enumeration callback, and it routes
 * each record by type to a handler that reads the record data and issues the matching GDI call on
 * the surface's HDC. Handlers share the surface, the clip state and region collection set up in
 * the constructor, and the renderer's transform, so records must be played in metafile order.
 * Dispose2 releases the surface and any cached resource once playback is done.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class EmfRecordPlayer : EmfRecordBase
{
	public override MetafileType GetMetafileType()
	{
		return this.metafileType;
	}

	private RenderSurface Surface()
	{
		return this.surface;
	}

	/// <summary>
	/// The cast uses as, so this returns null when the stored state is not a ClipState.
	/// </summary>
	private ClipState ClipState()
	{
		return this.GetState() as ClipState;
	}

	private ImageRegionCollection Transform()
	{
		return this.GetRegions() as ImageRegionCollection;
	}

	/// <summary>
	/// Sets up a fresh clip state, region collection and a RenderSurface of the given size, so
	/// handlers that call Surface() have a device context to draw on.
	/// </summary>
	public EmfRecordPlayer(MetafileType type, SizeF size)
	{
		this.metafileType = type;
		base.SetState(new ClipState());
		this.SetRegions(new ImageRegionCollection());
		this.surface = new RenderSurface(size);
	}

	/// <summary>
	/// Same setup as the public constructor, but metafileType is not assigned and keeps its default
	/// value.
	/// </summary>
	internal EmfRecordPlayer(SizeF size)
	{
		base.SetState(new ClipState());
		this.SetRegions(new ImageRegionCollection());
		this.surface = new RenderSurface(size);
	}

	/// <summary>
	/// This constructor creates no ClipState, region collection or RenderSurface itself and leaves
	/// that to the base constructor taking the source.
	/// </summary>
	internal EmfRecordPlayer(MetafileSource source) : base(source)
	{
	}

	/// <summary>
	/// The base is disposed first; each field is nulled after disposal so a second call skips it.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (this.surface != null)
		{
			this.surface.Dispose();
			this.surface = null;
		}
		if (this.cachedResource != null)
		{
			this.cachedResource.Dispose();
			this.cachedResource = null;
		}
	}

	/// <summary>
	/// Every record enumerated through this delegate is routed to EnumerateRecord.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(this.EnumerateRecord);
	}

	/// <summary>
	/// Dispatches one record. Handlers for variable-length records get a managed copy made by
	/// ReadBytes over dataSize bytes, while the rest read structures straight from the pointer. The
	/// boolean passed to the poly-poly and PolyDraw handlers is true for the 32-bit point variants
	/// and false for the 16-bit ones. Record types with no case are ignored.
	/// </summary>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				this.PlayEmfHeader(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				this.DrawPolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				this.DrawPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				this.DrawPolyline(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				this.DrawPolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				this.DrawPolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				this.DrawPolyPolyline(this.ReadBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				this.DrawPolyPolygon(this.ReadBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				this.SetWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				this.SetWindowOrg(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				this.SetViewportExt(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				this.SetViewportOrg(data);
				break;
			case EmfPlusRecordType.EmfEof:
				this.PlayEndOfFile();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				this.DrawPenRecord(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				this.SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				this.SetBackgroundMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				this.SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				this.SetStretchModeRecord(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				this.SetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				this.SetBrushColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				this.SetTextColor(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				this.OffsetClipRegion(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				this.MoveToRecord(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				this.ClearMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				this.ExcludeClipRect(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				this.IntersectClipRect(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				this.ScaleViewportExt(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				this.ScaleWindowExt(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				this.PlaySaveDC(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				this.PlayRestoreDC(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				this.SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				this.PlayModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				this.SelectObjectRecord(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				this.SelectPen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				this.ReplayCreateBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				this.DeleteGdiObject(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				this.DrawArcSegment(data);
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
				// The flag tells DrawArc whether the record is ArcTo (true) or a plain arc
				// (false).
				this.DrawArc(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				this.DrawChord(data);
				break;
			case EmfPlusRecordType.EmfPie:
				this.DrawPie(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				this.LineToRecord(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				this.DrawArc(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				this.PlayPolyDraw(this.ReadBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				this.SetArcDirection(data);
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
				this.CloseFigure2(data);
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
				this.FlattenPath(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				this.WidenPath(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				this.SelectClipPathRecord(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				this.AbortPathRecord(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region records pass both the copied bytes and the raw pointer to their handler.
				this.FillRegionRecord(this.ReadBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				this.PaintRegionRecord(this.ReadBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				this.PlayRecord(this.ReadBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				this.DrawImagePartRecord(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				this.DrawBitmapRecord(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				this.DrawImageSection(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				this.DrawImageRecord(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				this.DrawFontRecord(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				// The flag is true for the wide-character text record and false for the
				// single-byte one.
				this.DrawStringRecord(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				this.DrawStringRecord(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				this.DrawPolyBezier16(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				this.ReplayPolygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				this.DrawPolyline16(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				this.DrawPolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				this.DrawPolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				this.DrawPolyPolyline(this.ReadBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				this.DrawPolyPolygon(this.ReadBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				this.PlayPolyDraw(this.ReadBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				this.DrawTextureRecord(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				this.ReplayCreatePen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				this.SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				this.DrawAlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				this.SetLayoutRecord(data);
				break;
			default:
				break;
			}
		}
		catch (Exception)
		{
		}
		// Any exception thrown by a handler is caught above, and true is still returned, so one
		// bad record does not stop enumeration of the rest.
		return true;
	}

	private void PlayEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
		}
		// num is a running byte offset that ReadRect advances, so the second rectangle is read
		// right after the first; that second rectangle's value is dropped.
		int num = 0;
		RectangleF rectangleF = ObjectRef.ToRectangleF(this.ReadRect(data, ref num));
		ObjectRef.ToRectangleF(this.ReadRect(data, ref num));
		GdiNative.SetMapMode(this.Surface().GetHdc(), 8);
		ChildEntry point = default(ChildEntry);
		// The window origin is set from the bounds' top-left, truncated to int; for bounds at
		// (10.7, 20.2) the origin becomes (10, 20).
		GdiNative.SetWindowOrgEx(this.Surface().GetHdc(), (int)rectangleF.X, (int)rectangleF.Y, ref point);
		// The renderer transform is reset before the header translation is appended, so any
		// transform left from earlier playback does not carry over.
		this.Renderer().ResetTransform();
		PointF location = rectangleF.Location;
		// An empty location means bounds at (0, 0), where a translation would change nothing, so
		// it is skipped.
		if (location != PointF.Empty)
		{
			this.Renderer().ApplyTransform(location.X, location.Y, MatrixOrder.Append);
		}
	}

	private void PlayEndOfFile()
	{
		this.Renderer().Finish();
	}

	/// <summary>
	/// The record bytes are only checked for null; the save itself takes no parameters.
	/// </summary>
	private void PlaySaveDC(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 18));
		}
		GdiNative.SaveDC(this.Surface().GetHdc());
		// The renderer's current transform is recorded on the surface before SaveState, so
		// RestoreDC can reapply it.
		this.Surface().UpdateSavedState(this.Renderer().GetTransform());
		this.Surface().SaveState();
	}

	private void PlayRestoreDC(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
		}
		// The first four bytes are the saved-state index passed to GDI RestoreDC, where a negative
		// value counts back from the latest save, for example -1 for the most recent. Fewer than
		// four bytes makes BitConverter throw, which EnumerateRecord swallows.
		int num = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(this.Surface().GetHdc(), num);
		// The transform recorded by PlaySaveDC is reapplied to the renderer so it follows the
		// restored device context.
		this.Renderer().ApplyTransform(this.Surface().GetSavedTransform());
		this.Surface().UpdateSavedState(num);
	}

	private void PlaySetMiterLimit(IntPtr data)
	{
		Type typeFromHandle = typeof(MiterLimitRecord);
		MiterLimitRecord @object = (MiterLimitRecord)this.ReadStructure(data, typeFromHandle);
		float num;
		// The previous limit returned in num is not used; only the success flag is checked.
		bool value = GdiNative.SetMiterLimit(this.Surface().GetHdc(), @object.Limit, out num);
		EmfRecordBase.CheckResult(value);
		// With no current pen, only the device context gets the new limit; otherwise the pen's
		// limit is scaled by ScaleLength to match the surface's coordinate space.
		if (this.Surface().CurrentPen() != null)
		{
			this.Surface().CurrentPen().MiterLimit = this.ScaleLength((float)@object.Limit);
		}
	}

	private void PlayModifyWorldTransform(IntPtr data)
	{
		Type typeFromHandle = typeof(RotationSource);
		RotationSource @object = (RotationSource)this.ReadStructure(data, typeFromHandle);
		// The angle is derived from the record and applied to the renderer before the transform is
		// modified on the HDC, so both views of the transform change on the same record.
		this.rotationAngle = this.GetArcSineDegrees(@object);
		this.ApplyRotation();
		// The record's transform and mode are passed straight to GDI, with the mode cast to int,
		// and a false result goes to CheckResult.
		bool value = GdiNative.ModifyWorldTransform(this.Surface().GetHdc(), ref @object.Xform, (int)@object.Mode);
		EmfRecordBase.CheckResult(value);
	}
}
