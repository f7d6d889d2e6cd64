/*
 * Replays the records of an enhanced metafile onto a Graphics surface while keeping a GDI device
 * context in step with it. GetEnumerateMetafileProc hands PlayRecord to metafile enumeration, and
 * PlayRecord sends each record type to its handler. Handlers either read the record through the
 * raw pointer or first copy it into a byte array with ReadRecordData. The device context field
 * holds state shared across records: saved Graphics states, the current pen and the handle that
 * mirrored GDI calls act on. Handlers that change transforms or saved states update both the
 * Graphics object and the device context, so the two stay aligned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class ImageSliceDrawer : ByteSizes
{
	/// <summary>
	/// Returns the type stored by the public constructor; the other two constructors leave the
	/// field at whatever value it already has.
	/// </summary>
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	/// <summary>
	/// Uses an 'as' cast, so this returns null when the current pen is some other pen type rather
	/// than a PenSource.
	/// </summary>
	private PenSource GetPenSource()
	{
		return GetPen() as PenSource;
	}

	private BrushSource GetBrushSource()
	{
		return GetBrush() as BrushSource;
	}

	/// <summary>
	/// Sets up a fresh pen, brush and device context sized to the target, and records the metafile
	/// type.
	/// </summary>
	public ImageSliceDrawer(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetPen(new PenSource());
		SetBrush(new BrushSource());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Same setup as the public constructor but without assigning the metafile type.
	/// </summary>
	internal ImageSliceDrawer(SizeF size)
	{
		SetPen(new PenSource());
		SetBrush(new BrushSource());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Hands the context to the base class and creates no pen, brush or device context here, so
	/// deviceContext may still be null when Dispose runs.
	/// </summary>
	internal ImageSliceDrawer(PdfGraphicsContext context)
		: base(context)
	{
	}

	/// <summary>
	/// The base class is disposed first; the null check and reset let Dispose run a second time
	/// without touching a released device context.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (deviceContext != null)
		{
			deviceContext.Dispose();
			deviceContext = null;
		}
	}

	/// <summary>
	/// Binds PlayRecord as the per-record callback that metafile enumeration invokes.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
	{
		return new Graphics.EnumerateMetafileProc(this.PlayRecord);
	}

	/// <summary>
	/// Returns true for every record, including ones whose handler threw, so a single bad record
	/// does not stop enumeration of the rest. Handlers take either the raw pointer or a managed
	/// copy of dataSize bytes, and the region records receive both.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					DrawMetafile(ReadRecordData(data, dataSize));
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					PolyBezierRecord(data);
					break;
				case EmfPlusRecordType.EmfPolygon:
					PolygonRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyline:
					PolylineRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
					PolyBezierToRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
					PolylineToRecord(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
					DrawPolyPolyline(ReadRecordData(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					DrawPolyPolygon(ReadRecordData(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetWindowExtEx:
					SetWindowExtRecord(data);
					break;
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					SetWindowOrgRecord(data);
					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
					SetViewportExtRecord(data);
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
					SetViewportOrgRecord(data);
					break;
				case EmfPlusRecordType.EmfEof:
					EndRender();
					break;
				case EmfPlusRecordType.EmfSetPixelV:
					SetPixelRecord(data);
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					SetMapModeRecord(data);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					SetBackgroundModeRecord(data);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
					SetPolyFillModeRecord(data);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					SetStretchBltModeRecord(data);
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					SetTextAlignRecord(data);
					break;
				case EmfPlusRecordType.EmfSetTextColor:
					SetTextColorRecord(data);
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					SetBackgroundColorRecord(data);
					break;
				case EmfPlusRecordType.EmfOffsetClipRgn:
					OffsetClipRegionRecord(data);
					break;
				case EmfPlusRecordType.EmfMoveToEx:
					MoveToRecord(data);
					break;
				case EmfPlusRecordType.EmfSetMetaRgn:
					SetMetaRegion(data);
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					ExcludeClipRectRecord(data);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					IntersectClipRectRecord(data);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
					ScaleViewportExtRecord(data);
					break;
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					ScaleWindowExtRecord(data);
					break;
				case EmfPlusRecordType.EmfSaveDC:
					SaveState(ReadRecordData(data, dataSize));
					break;
				case EmfPlusRecordType.EmfRestoreDC:
					RestoreState(ReadRecordData(data, dataSize));
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
					SetWorldTransformRecord(data);
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					ModifyWorldTransformRecord(data);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					SelectObjectRecord(ReadRecordData(data, dataSize));
					break;
				case EmfPlusRecordType.EmfCreatePen:
					CreatePenRecord(data);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					CreateBrushRecord(data);
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					DeleteObjectRecord(ReadRecordData(data, dataSize));
					break;
				case EmfPlusRecordType.EmfAngleArc:
					StrokeArcOutline(data);
					break;
				case EmfPlusRecordType.EmfEllipse:
					PathEllipse(data);
					break;
				case EmfPlusRecordType.EmfRectangle:
					PathRectangle(data);
					break;
				case EmfPlusRecordType.EmfRoundRect:
					PathRoundedRect(data);
					break;
				case EmfPlusRecordType.EmfRoundArc:
					PathArc(data, false);
					break;
				case EmfPlusRecordType.EmfChord:
					PathArcClosed(data);
					break;
				case EmfPlusRecordType.EmfPie:
					PathPie(data);
					break;
				case EmfPlusRecordType.EmfLineTo:
					LineToRecord(data);
					break;
				case EmfPlusRecordType.EmfArcTo:
					PathArc(data, true);
					break;
				case EmfPlusRecordType.EmfPolyDraw:
					PolyDrawRecord(ReadRecordData(data, dataSize), true);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					SetArcDirectionRecord(data);
					break;
				case EmfPlusRecordType.EmfSetMiterLimit:
					SetMiterLimitRecord(data);
					break;
				case EmfPlusRecordType.EmfBeginPath:
					BeginPathRecord(data);
					break;
				case EmfPlusRecordType.EmfEndPath:
					EndPathRecord(data);
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					ClosePath(data);
					break;
				case EmfPlusRecordType.EmfFillPath:
					FillCurrentPath(data);
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					StrokeAndFillCurrentPath(data);
					break;
				case EmfPlusRecordType.EmfStrokePath:
					StrokeCurrentPath(data);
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
					FillRegion(ReadRecordData(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfPaintRgn:
					PaintRegion(ReadRecordData(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					SelectClipRegion(ReadRecordData(data, dataSize), data);
					break;
				case EmfPlusRecordType.EmfBitBlt:
					DrawBitmapRecord(data);
					break;
				case EmfPlusRecordType.EmfStretchBlt:
					DrawPatternRecord(data);
					break;
				case EmfPlusRecordType.EmfMaskBlt:
					DrawBitmapClipRecord(data);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					DrawImageRecord(data);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					CreateFontRecord(data);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					DrawTextRecord(data, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					DrawTextRecord(data, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					PolyBezier16Record(data);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					Polygon16Record(data);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					Polyline16Record(data);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					PolyBezierTo16Record(data);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					PolylineTo16Record(data);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					DrawPolyPolygon(ReadRecordData(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					DrawPolyPolygon(ReadRecordData(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfPolyDraw16:
					PolyDrawRecord(ReadRecordData(data, dataSize), false);
					break;
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
					DrawBitmapPattern(data);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					CreateExtPenRecord(data);
					break;
				case EmfPlusRecordType.EmfSetIcmMode:
					SetIcmModeRecord(data);
					break;
				case EmfPlusRecordType.EmfAlphaBlend:
					AlphaBlendRecord(data);
					break;
				case EmfPlusRecordType.EmfSetLayout:
					SetLayoutRecord(data);
					break;
				// These record types are accepted and skipped with no drawing and no state change,
				// just like any type not listed.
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
				default:
					break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	/// <summary>
	/// Handles the header record: reads the bounds rectangle at the start of the data, moves the
	/// GDI window origin to its corner and resets the Graphics transform before any drawing record
	/// is played.
	/// </summary>
	private void DrawMetafile(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
		}
		int offset = 0;
		RectangleF rectangleF = IntRect.ToRectangleF(ReadIntRect(data, ref offset));
		// Sets the device context's map mode before the window origin is moved, so the later
		// origin and extent records act on this mode.
		GdiMethods.SetMapMode(this.GetDeviceContext().GetHandle(), 8);
		DevicePoint oldOrigin = default(DevicePoint);
		GdiMethods.SetWindowOrgEx(this.GetDeviceContext().GetHandle(), (int)rectangleF.X, (int)rectangleF.Y, ref oldOrigin);
		this.GetGraphics().ResetTransform();
		PointF pointF = rectangleF.Location;
		float num = Math.Abs(pointF.X);
		float num2 = Math.Abs(pointF.Y);
		// A bounds origin of (0,0) adds no translation. For an origin of (-10, 5) the absolute
		// values give a translation of (11, 6); taking Abs means a negative origin also shifts the
		// drawing in the positive direction.
		if (pointF != PointF.Empty)
		{
			this.GetGraphics().TranslateTransform(num + 1f, num2 + 1f, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Runs on the end-of-file record and flushes pending Graphics operations so the output is
	/// complete once playback ends.
	/// </summary>
	private void EndRender()
	{
		this.GetGraphics().Flush();
	}

	/// <summary>
	/// The record's contents are not read; the null check only makes sure the record data is
	/// present.
	/// </summary>
	private void SaveState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
		}
		// Saves GDI state first, then stores the Graphics save token on the device context and
		// pushes it. This lets RestoreState undo both layers together.
		GdiMethods.SaveDC(this.GetDeviceContext().GetHandle());
		this.GetDeviceContext().SetState(this.GetGraphics().Save());
		this.GetDeviceContext().PushState();
	}

	/// <summary>
	/// Reads the first 4 bytes of the record as a signed level and gives it to RestoreDC as is.
	/// </summary>
	private void RestoreState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 15));
		}
		int num = BitConverter.ToInt32(data, 0);
		GdiMethods.RestoreDC(this.GetDeviceContext().GetHandle(), num);
		// The stored Graphics state is fetched before SetState overwrites it with the level
		// number. Reversing these two lines would restore from the wrong value.
		this.GetGraphics().Restore(this.GetDeviceContext().GetState());
		this.GetDeviceContext().SetState(num);
	}

	/// <summary>
	/// Sets the miter limit in GDI and then copies it onto the current pen, so strokes drawn
	/// through Graphics use the same limit.
	/// </summary>
	private void SetMiterLimitRecord(IntPtr data)
	{
		Type type = typeof(MiterLimitRecord);
		MiterLimitRecord record = (MiterLimitRecord)this.ReadStructure(data, type);
		float oldLimit;
		bool flag = GdiMethods.SetMiterLimit(this.GetDeviceContext().GetHandle(), record.MiterLimit, out oldLimit);
		// Sends the boolean GDI result through the shared result check before the pen is changed.
		ByteSizes.CheckResult(flag);
		if (this.GetDeviceContext().GetCurrentPen() != null)
		{
			// The limit is stored in logical units and converted along the X axis into device
			// units. When no pen is selected, only the GDI side changes.
			this.GetDeviceContext().GetCurrentPen().MiterLimit = this.LogicalToDeviceX((float)record.MiterLimit);
		}
	}

	/// <summary>
	/// Builds a new world transform from the record, applies it to Graphics, and then passes the
	/// same matrix and mode to GDI so both sides agree.
	/// </summary>
	private void ModifyWorldTransformRecord(IntPtr data)
	{
		Type type = typeof(RotationInfo);
		RotationInfo record = (RotationInfo)this.ReadStructure(data, type);
		this.worldTransform = this.CreateTransform(record);
		this.ApplyWorldTransform();
		// The transform is passed by reference straight from the record, and the mode integer
		// comes from the record's own Mode field.
		bool flag = GdiMethods.ModifyWorldTransform(this.GetDeviceContext().GetHandle(), ref record.Transform, (int)record.Mode);
		ByteSizes.CheckResult(flag);
	}
}
