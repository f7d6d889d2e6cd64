/*
 * Plays back an enhanced metafile: Graphics.EnumerateMetafile calls PlayRecord once per record
 * through the delegate from CreateRecordCallback, and PlayRecord sends each record type it knows
 * to a handler. Handlers get the record's data either as a managed byte copy from
 * ReadBytesFromHandle or as the raw pointer. They update the native device context held in
 * graphics (exposed as Canvas) through GdiNative, and mirror transform changes on Surface. The
 * header handler must run before drawing records, since it sets the mapping and resets the Surface
 * transform. SaveDC and RestoreDC share the Canvas transform stack and saved objects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfTextRenderer : GraphicsStateBase
{
	/// <summary>
	/// Only the (MetafileType, SizeF) constructor assigns metafileType here; the other two
	/// constructors leave it as it is.
	/// </summary>
	public override MetafileType MetafileType
	{
		get { return metafileType; }
	}

	private DeviceContext Canvas
	{
		get { return graphics; }
	}

	/// <summary>
	/// The as cast yields null when the selected pen is not a PenObject, so callers must allow for
	/// null.
	/// </summary>
	private PenObject CurrentPen
	{
		get { return SelectedPen as PenObject; }
	}

	private BrushObject CurrentBrush
	{
		get { return SelectedBrush as BrushObject; }
	}

	/// <summary>
	/// Seeds a default pen and brush so handlers have a selection before any SelectObject record
	/// arrives, then creates a device context of the given size.
	/// </summary>
	public EmfTextRenderer(MetafileType metafileType, SizeF size)
	{
		this.metafileType = metafileType;
		SelectedPen = new PenObject();
		SelectedBrush = new BrushObject();
		graphics = new DeviceContext(size);
	}

	internal EmfTextRenderer(SizeF size)
	{
		SelectedPen = new PenObject();
		SelectedBrush = new BrushObject();
		graphics = new DeviceContext(size);
	}

	/// <summary>
	/// Creates no pen, brush or device context here, which is one reason Dispose2 checks graphics
	/// for null.
	/// </summary>
	internal EmfTextRenderer(MetafileSource source) : base(source)
	{
	}

	/// <summary>
	/// Each resource is set to null after disposal, so a second call does not dispose it again.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (graphics != null)
		{
			graphics.Dispose();
			graphics = null;
		}
		if (resource != null)
		{
			resource.Dispose();
			resource = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc CreateRecordCallback()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Record types that are not listed fall through the switch and are ignored. Any exception
	/// thrown by a handler is caught and dropped, so one bad record does not end playback.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					PlayHeader(ReadBytesFromHandle(data, dataSize));
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					PlayPolyBezier(data);
					break;
				case EmfPlusRecordType.EmfPolygon:
					PlayPolygon(data);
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
					// The bool argument is true for these 32-bit point records and false for the
					// 16 variants further down.
					PlayPolyPolyline(ReadBytesFromHandle(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					PlayPolyPolygon(ReadBytesFromHandle(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
					PlaySetWindowExtEx(data);
					break;
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					PlaySetWindowOrgEx(data);
					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
					PlaySetViewportExtEx(data);
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
					PlaySetViewportOrgEx(data);
					break;
				case EmfPlusRecordType.EmfEof:
					PlayEof();
					break;
				case EmfPlusRecordType.EmfSetPixelV:
					PlaySetPixelV(data);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					PlaySetMapMode(data);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					PlaySetBkMode(data);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
					PlaySetPolyFillMode(data);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					PlaySetStretchBltMode(data);
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					PlaySetTextAlign(data);
					break;
				case EmfPlusRecordType.EmfSetTextColor:
					PlaySetTextColor(data);
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					PlaySetBkColor(data);
					break;
				case EmfPlusRecordType.EmfOffsetClipRgn:
					PlayOffsetClipRgn(data);
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					PlayMoveToEx(data);
					break;
				case EmfPlusRecordType.EmfSetMetaRgn:
					PlaySetMetaRgn(data);
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					PlayExcludeClipRect(data);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					PlayIntersectClipRect(data);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
					PlayScaleViewportExtEx(data);
					break;
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					PlayScaleWindowExtEx(data);
					break;
				case EmfPlusRecordType.EmfSaveDC:
					PlaySaveDC(ReadBytesFromHandle(data, dataSize));
					break;
				case EmfPlusRecordType.EmfRestoreDC:
					PlayRestoreDC(ReadBytesFromHandle(data, dataSize));
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
					PlaySetWorldTransform(data);
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					PlayModifyWorldTransform(data);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					PlaySelectObject(ReadBytesFromHandle(data, dataSize));
					break;
				case EmfPlusRecordType.EmfCreatePen:
					PlayCreatePen(data);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					PlayCreateBrushIndirect(data);
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					PlayDeleteObject(ReadBytesFromHandle(data, dataSize));
					break;
				case EmfPlusRecordType.EmfAngleArc:
					PlayAngleArc(data);
					break;
				case EmfPlusRecordType.EmfEllipse:
					PlayEllipse(data);
					break;
				case EmfPlusRecordType.EmfRectangle:
					PlayRectangle(data);
					break;
				case EmfPlusRecordType.EmfRoundRect:
					PlayRoundRect(data);
					break;
				case EmfPlusRecordType.EmfRoundArc:
					// PlayArc is shared: false is passed here and true for EmfArcTo below.
					PlayArc(data, false);
					break;
				case EmfPlusRecordType.EmfChord:
					PlayChord(data);
					break;
				case EmfPlusRecordType.EmfPie:
					PlayPie(data);
					break;
				case EmfPlusRecordType.EmfLineTo:
					PlayLineTo(data);
					break;
				case EmfPlusRecordType.EmfArcTo:
					PlayArc(data, true);
					break;
				case EmfPlusRecordType.EmfPolyDraw:
					PlayPolyDraw(ReadBytesFromHandle(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					PlaySetArcDirection(data);
					break;
				case EmfPlusRecordType.EmfSetMiterLimit:
					PlaySetMiterLimit(data);
					break;
				case EmfPlusRecordType.EmfBeginPath:
					PlayBeginPath(data);
					break;
				case EmfPlusRecordType.EmfEndPath:
					PlayEndPath(data);
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					PlayCloseFigure(data);
					break;
				case EmfPlusRecordType.EmfFillPath:
					PlayFillPath(data);
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					PlayStrokeAndFillPath(data);
					break;
				case EmfPlusRecordType.EmfStrokePath:
					PlayStrokePath(data);
					break;
				case EmfPlusRecordType.EmfFlattenPath:
					PlayFlattenPath(data);
					break;
				case EmfPlusRecordType.EmfWidenPath:
					PlayWidenPath(data);
					break;
				case EmfPlusRecordType.EmfSelectClipPath:
					PlaySelectClipPath(data);
					break;
				case EmfPlusRecordType.EmfAbortPath:
					PlayAbortPath(data);
					break;
				case EmfPlusRecordType.EmfFillRgn:
					// The region handlers take both the byte copy and the original pointer.
					PlayFillRgn(ReadBytesFromHandle(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfPaintRgn:
					PlayPaintRgn(ReadBytesFromHandle(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					PlayExtSelectClipRgn(ReadBytesFromHandle(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfBitBlt:
					PlayBitBlt(data);
					break;
				case EmfPlusRecordType.EmfStretchBlt:
					PlayStretchBlt(data);
					break;
				case EmfPlusRecordType.EmfMaskBlt:
					PlayMaskBlt(data);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					PlayStretchDIBits(data);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					PlayExtCreateFontIndirect(data);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					// false for the ANSI A record and true for the wide-character W record.
					PlayExtTextOut(data, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					PlayExtTextOut(data, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					PlayPolyBezier16(data);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					PlayPolygon16(data);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					PlayPolyline16(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					PlayPolyBezierTo16(data);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					PlayPolylineTo16(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					PlayPolyPolygon(ReadBytesFromHandle(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					PlayPolyPolygon(ReadBytesFromHandle(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyDraw16:
					PlayPolyDraw(ReadBytesFromHandle(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					PlayCreateDibPatternBrushPt(data);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					PlayExtCreatePen(data);
					break;
				case EmfPlusRecordType.EmfSetIcmMode:
					PlaySetIcmMode(data);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
					PlayAlphaBlend(data);
					break;
				case EmfPlusRecordType.EmfSetLayout:
					PlaySetLayout(data);
					break;
			}
		}
		catch (Exception)
		{
		}
		// Always returning true keeps the enumeration going until the last record.
		return true;
	}

	/// <summary>
	/// The null check throws, but PlayRecord swallows that, so a missing header only skips this
	/// setup.
	/// </summary>
	private void PlayHeader(byte[] header)
	{
		if (header == null)
		{
			throw new ArgumentNullException();
		}

		int offset = 0;
		// offset starts at 0, so the bounds rectangle is read from the first bytes of the header
		// copy.
		RectangleF bounds = BoundsConverter.ToRectangleF(ReadRectangle(header, ref offset));
		GdiNative.SetMapMode(Canvas.Handle, 8);
		DevicePoint previousOrigin = default(DevicePoint);
		// The window origin is truncated to int, so fractional bounds lose their fraction here.
		GdiNative.SetWindowOrgEx(Canvas.Handle, (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		Surface.ResetTransform();

		// Because Math.Abs is used, the shift is always right and down, whatever the origin's
		// sign. For bounds at (-20, 5) the transform is translated by (21, 6). An origin of
		// exactly (0, 0) adds no translation.
		PointF origin = bounds.Location;
		float offsetX = Math.Abs(origin.X);
		float offsetY = Math.Abs(origin.Y);
		if (origin != PointF.Empty)
		{
			Surface.TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void PlayEof()
	{
		// Flushing at the end-of-file record pushes any pending drawing out to Surface.
		Surface.Flush();
	}

	/// <summary>
	/// Only the null check uses the record's contents. The three saves below must stay paired with
	/// the three restores in PlayRestoreDC: native DC state, the Surface transform, and the Canvas
	/// objects.
	/// </summary>
	private void PlaySaveDC(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException();
		}

		GdiNative.SaveDC(Canvas.Handle);
		Canvas.PushTransform(Surface.GetTransform());
		Canvas.SaveObjects();
	}

	private void PlayRestoreDC(byte[] record)
	{
		if (record == null)
		{
			throw new ArgumentNullException();
		}

		// The level is the first four bytes of the record, and the same value goes to both the
		// native RestoreDC and Canvas.RestoreState.
		int level = BitConverter.ToInt32(record, 0);
		GdiNative.RestoreDC(Canvas.Handle, level);
		// The transform is read with PeekTransform before RestoreState runs, so it comes from the
		// stack as it stands before the level is restored.
		Surface.SetTransform(Canvas.PeekTransform());
		Canvas.RestoreState(level);
	}

	private void PlaySetMiterLimit(IntPtr data)
	{
		// The structure is read directly from the native record pointer rather than from a byte
		// copy.
		MiterLimitParams parameters = (MiterLimitParams)ReadStructure(data, typeof(MiterLimitParams));
		float oldLimit;
		bool result = GdiNative.SetMiterLimit(Canvas.Handle, parameters.MiterLimit, out oldLimit);
		GraphicsStateBase.VerifyResult(result);
		// The native DC always gets the new limit, but the managed pen gets it only if one is
		// active, and its value is passed through ScaleLength first.
		if (Canvas.ActivePen != null)
		{
			Canvas.ActivePen.MiterLimit = ScaleLength((float)parameters.MiterLimit);
		}
	}

	private void PlayModifyWorldTransform(IntPtr data)
	{
		WorldTransformParams parameters = (WorldTransformParams)ReadStructure(data, typeof(WorldTransformParams));
		// The managed copy of the world transform is updated before the native call, so it changes
		// even if ModifyWorldTransform then reports failure.
		worldTransform = CreateWorldTransform(parameters);
		// GDI only applies world transforms in advanced graphics mode, so this must run before
		// ModifyWorldTransform.
		EnsureAdvancedGraphicsMode();
		bool result = GdiNative.ModifyWorldTransform(Canvas.Handle, ref parameters.Transform, (int)parameters.Mode);
		GraphicsStateBase.VerifyResult(result);
	}
}
