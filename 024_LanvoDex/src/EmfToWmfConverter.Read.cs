/*
 * Replays the records of an enhanced metafile onto a native GDI device context while mirroring
 * state into the renderer's drawing context. GDI+ enumeration calls PlayRecord once per record,
 * and PlayRecord hands each known record type to a handler. The header record begins drawing and
 * the end-of-file record ends it, so these two bracket every other handler's output. The device
 * context created by the size-taking constructors is shared by all handlers, and the save and
 * restore handlers keep its saved-state stack and the renderer's state stack in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class EmfRecordPlayer2 : MetafileRenderer2
{
	public override MetafileType MetafileKind
	{
		get { return metafileType; }
	}

	private DeviceContextHandle Canvas
	{
		get { return deviceContext; }
	}

	/// <summary>
	/// Returns null whenever Tag holds nothing or holds an object of another type, because of the
	/// as cast.
	/// </summary>
	private ImageResource2 PenCache
	{
		get { return Tag as ImageResource2; }
	}

	private BrushHolder BrushCache
	{
		get { return State as BrushHolder; }
	}

	/// <summary>
	/// Builds a fresh pen cache, brush holder and device context of the given size; unlike the
	/// internal size constructor it also records the metafile type that MetafileKind reports.
	/// </summary>
	public EmfRecordPlayer2(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetTag(new ImageResource2());
		SetState(new BrushHolder());
		deviceContext = new DeviceContextHandle(size);
	}

	internal EmfRecordPlayer2(SizeF size)
	{
		SetTag(new ImageResource2());
		SetState(new BrushHolder());
		deviceContext = new DeviceContextHandle(size);
	}

	/// <summary>
	/// Sets no tag, state or device context here, so Canvas, PenCache and BrushCache depend on what
	/// the base constructor provides.
	/// </summary>
	internal EmfRecordPlayer2(FontResolver3 context)
		: base(context)
	{ }

	/// <summary>
	/// The base is disposed first; each owned field is then nulled so that a second Dispose call
	/// skips it.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}

		if (ownedResource != null)
		{
			ownedResource.Dispose();
			ownedResource = null;
		}
	}

	/// <summary>
	/// GDI+ receives PlayRecord as the callback and invokes it for each record in the metafile.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Handlers that need the whole record body receive a managed copy from CopyBytes, while the
	/// rest read straight from the native pointer.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					DrawMetafile(CopyBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					AddBezierPoints(data);
					break;
				case EmfPlusRecordType.EmfPolygon:
					AddPolygonRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyline:
					AddLinePoints(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
					PolyBezierToPoints(data);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
					PolylineToPoints(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
					// For the poly-poly and poly-draw records the flag is true for the 32-bit
					// variants and false for the 16-bit ones.
					ReadPathFigures(CopyBytes(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					DrawPolyPolygon(CopyBytes(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
					SetWindowExtentRecord(data);
					break;
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					SetWindowOriginRecord(data);
					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
					SetViewportExtentRecord(data);
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
					SetViewportOriginRecord(data);
					break;
				case EmfPlusRecordType.EmfEof:
					EndPage();
					break;
				case EmfPlusRecordType.EmfSetPixelV:
					DrawLine(data);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					SetMapModeRecord(data);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					ApplyBackgroundMode(data);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
					SetPolyFillModeRecord(data);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					ApplyStretchMode(data);
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					ApplyTextAlign(data);
					break;
				case EmfPlusRecordType.EmfSetTextColor:
					ApplyTextColor(data);
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					ApplyFillColor(data);
					break;
				case EmfPlusRecordType.EmfOffsetClipRgn:
					TranslateRecord(data);
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					MoveToRecord(data);
					break;
				case EmfPlusRecordType.EmfSetMetaRgn:
					ResetMetaRegion(data);
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					FillRectangleRecord(data);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					DrawRectangleRecord(data);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
					ScaleViewportExtentRecord(data);
					break;
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					ScaleWindowExtentRecord(data);
					break;
				case EmfPlusRecordType.EmfSaveDC:
					SaveState(CopyBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfRestoreDC:
					RestoreState(CopyBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
					ApplyWorldTransform(data);
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					ModifyWorldTransform(data);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					SelectObjectRecord(CopyBytes(data, dataSize));
					break;
				case EmfPlusRecordType.EmfCreatePen:
					ApplyPen(data);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					CreateBrushRecord(data);
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					DeleteObjectRecord(CopyBytes(data, dataSize));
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
					DrawRoundRectangle(data);
					break;
				case EmfPlusRecordType.EmfRoundArc:
					// The flag is false for the round-arc record and true for the arc-to record,
					// which share one handler.
					DrawArcSegment(data, false);
					break;
				case EmfPlusRecordType.EmfChord:
					DrawArcSector(data);
					break;
				case EmfPlusRecordType.EmfPie:
					DrawPieShape(data);
					break;
				case EmfPlusRecordType.EmfLineTo:
					LineToRecord(data);
					break;
				case EmfPlusRecordType.EmfArcTo:
					DrawArcSegment(data, true);
					break;
				case EmfPlusRecordType.EmfPolyDraw:
					ReadPathPoints(CopyBytes(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					SetArcDirectionRecord(data);
					break;
				case EmfPlusRecordType.EmfSetMiterLimit:
					SetMiterLimit(data);
					break;
				case EmfPlusRecordType.EmfBeginPath:
					BeginPathRecord(data);
					break;
				case EmfPlusRecordType.EmfEndPath:
					EndPathRecord(data);
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					CloseFigureRecord(data);
					break;
				case EmfPlusRecordType.EmfFillPath:
					FillPathRecord(data);
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					StrokeAndFillPathRecord(data);
					break;
				case EmfPlusRecordType.EmfStrokePath:
					StrokePathRecord(data);
					break;
				case EmfPlusRecordType.EmfFlattenPath:
					FlattenPathRecord(data);
					break;
				case EmfPlusRecordType.EmfWidenPath:
					WidenPathRecord(data);
					break;
				case EmfPlusRecordType.EmfSelectClipPath:
					SelectClipPathRecord(data);
					break;
				case EmfPlusRecordType.EmfAbortPath:
					AbortPathRecord(data);
					break;
				case EmfPlusRecordType.EmfFillRgn:
					FillRegionRecord(CopyBytes(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfPaintRgn:
					ClipRegion(CopyBytes(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					DeserializeRecord(CopyBytes(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfBitBlt:
					PlayStretchRecord(data);
					break;
				case EmfPlusRecordType.EmfStretchBlt:
					PlayDibRecord(data);
					break;
				case EmfPlusRecordType.EmfMaskBlt:
					PlayDrawImageRecord(data);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					PlayBitmapRecord(data);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					PlayFontRecord(data);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					// The flag is false for the ANSI text record and true for the wide-character
					// one.
					DrawText(data, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					DrawText(data, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					AddBezierPathPoints(data);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					AddPolygon16Record(data);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					AddLinePathPoints(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					PolyBezierToPathPoints(data);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					PolylineToPathPoints(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					DrawPolyPolygon(CopyBytes(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					DrawPolyPolygon(CopyBytes(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyDraw16:
					ReadPathPoints(CopyBytes(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					PlayTextureBrushRecord(data);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					CreateExtPenRecord(data);
					break;
				case EmfPlusRecordType.EmfSetIcmMode:
					SetIcmModeRecord(data);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
					DrawImageRecord(data);
					break;
				case EmfPlusRecordType.EmfSetLayout:
					SetLayoutRecord(data);
					break;
				// Record types not listed here are skipped silently.
				default:
					break;
			}
		}
		catch (Exception)
		{
		}

		// Any exception thrown by a handler is swallowed above, and returning true asks GDI+ to
		// keep enumerating, so a single bad record never stops playback.
		return true;
	}

	/// <summary>
	/// Handles the header record, which must arrive before any drawing record because it calls
	/// BeginDrawing.
	/// </summary>
	void DrawMetafile(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}

		int offset = 0;
		// Both rectangles are read in sequence through the shared offset, and only the first
		// becomes the bounds.
		RectangleF bounds = IntRect2.ToRectangleF(ReadRect(data, ref offset));
		IntRect2.ToRectangleF(ReadRect(data, ref offset));
		GdiNative.SetMapMode(Canvas.GetHandle(), 8);
		PackedPoint previousOrigin = default(PackedPoint);
		// The window origin is cast to int, which truncates toward zero, so a bounds X of 10.7
		// sets an origin of 10.
		GdiNative.SetWindowOrgEx(Canvas.GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		Context.BeginDrawing();
		PointF location = bounds.Location;
		// The translation is appended only for a non-zero origin; for bounds starting at (25, 40)
		// the context is shifted by 25 and 40 after its existing transform.
		if (location != PointF.Empty)
		{
			Context.TranslateTransform2(location.X, location.Y, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Pairs with the BeginDrawing call made for the header record.
	/// </summary>
	void EndPage()
	{
		Context.EndDrawing();
	}

	/// <summary>
	/// The record body is only checked for null; the native DC state, the renderer state and the
	/// current selection are saved in that order.
	/// </summary>
	void SaveState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}

		GdiNative.SaveDC(Canvas.GetHandle());
		Canvas.PushState(Context.SaveState());
		Canvas.SaveSelection();
	}

	void RestoreState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}

		// The first four bytes of the record hold the saved level, which goes unchanged to
		// RestoreDC and to PopState.
		int savedLevel = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(Canvas.GetHandle(), savedLevel);
		// The renderer state is taken with PeekState before PopState runs, so the entry being
		// restored is still on the stack when it is read.
		Context.RestoreState(Canvas.PeekState());
		Canvas.PopState(savedLevel);
	}

	void SetMiterLimit(IntPtr data)
	{
		MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, typeof(MiterLimitRecord));
		float previousLimit;
		// The previous limit returned by GDI is discarded; only the success flag is checked.
		bool result = GdiNative.SetMiterLimit(Canvas.GetHandle(), record.Limit, out previousLimit);
		MetafileRenderer2.CheckResult(result);
		// The selected pen, when there is one, gets the limit converted through ScaleXToDevice, so
		// the rendered stroke matches the native setting.
		if (Canvas.CurrentPen != null)
		{
			Canvas.CurrentPen.MiterLimit = ScaleXToDevice(record.Limit);
		}
	}

	void ModifyWorldTransform(IntPtr data)
	{
		MwtEntry record = (MwtEntry)ReadStructure(data, typeof(MwtEntry));
		// The angle is taken from the record before the native call, so it is stored even if that
		// call then fails the check.
		worldAngle = GetAngleDegrees(record);
		// GDI applies ModifyWorldTransform only in the advanced graphics mode, so the mode is
		// switched on first.
		EnableAdvancedGraphicsMode();
		// The record's Region field is passed by reference as the transform, and its Data field is
		// cast to int and used as the mode argument.
		bool result = GdiNative.ModifyWorldTransform(Canvas.GetHandle(), ref record.Region, (int)record.Data);
		MetafileRenderer2.CheckResult(result);
	}
}
