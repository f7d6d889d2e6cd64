/*
 * Plays back metafile records by sending each enumerated record to a handler that applies it both
 * to a native GDI device context and to the GDI+ canvas, so the two stay in step. Constructors
 * install a default pen and brush before creating the device context sized to the target, while
 * the source constructor does only base construction. GetEnumerateProc hands HandleRecord to the
 * base enumeration, which calls it once per record. The header record opens a canvas container
 * that the end-of-file record closes. Save and restore records pair a GDI device context snapshot
 * with a saved GDI+ graphics state kept in the device context.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class ImageDrawer : ImageRenderBase2
{


	/// <summary>
	/// Only the (MetafileType, SizeF) constructor assigns metafileType here.
	/// </summary>
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	private DeviceContext GetDeviceContext()
	{
		return deviceContext;
	}

	private PenObject GetPen()
	{
		return GetPenObject() as PenObject;
	}

	private BrushObject GetBrush()
	{
		return GetBrushObject() as BrushObject;
	}

	/// <summary>
	/// The default pen and brush are set before the device context exists, so handlers always find
	/// selected objects.
	/// </summary>
	public ImageDrawer(MetafileType type, SizeF size)
	{
		metafileType = type;
		SetPenObject(new PenObject());
		SetBrushObject(new BrushObject());
		deviceContext = new DeviceContext(size);
	}

	internal ImageDrawer(SizeF size)
	{
		SetPenObject(new PenObject());
		SetBrushObject(new BrushObject());
		deviceContext = new DeviceContext(size);
	}

	/// <summary>
	/// Assigns no pen, brush or device context itself; everything comes from base construction.
	/// </summary>
	internal ImageDrawer(MetafileSource source)
		: base(source)
	{
	}

	/// <summary>
	/// The base is disposed first; deviceContext is then nulled so a second Dispose call skips it.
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

	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		// Wraps HandleRecord so the base enumeration routes every record through the switch below.
		return new Graphics.EnumerateMetafileProc(HandleRecord);
	}

	/// <summary>
	/// Variable-length records are first copied into a byte array by ReadRecordData, while
	/// fixed-layout records pass the raw pointer to handlers that read their own structure; record
	/// types not listed fall through and do nothing.
	/// </summary>
	internal bool HandleRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		// Any exception thrown by a handler is swallowed here, so one malformed record does not
		// stop playback.
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				ApplyPageBounds(ReadRecordData(data, dataSize));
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
				// The boolean is true for the 32-bit point records and false for their 16-bit
				// counterparts further down.
				DrawPolyPolyline(ReadRecordData(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				DrawPolyPolygon(ReadRecordData(data, dataSize), true);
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
				EndRendering();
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
				SetMetaRegion(data);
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
				SaveDeviceState(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				RestoreDcState(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				ApplyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				SelectObject(ReadRecordData(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				CreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				CreateBrush(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				DeleteObject(ReadRecordData(data, dataSize));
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
				// The flag is false for the plain arc record and true for the ArcTo record, which
				// shares the same handler.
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
				DrawPolyDraw(ReadRecordData(data, dataSize), true);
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
			case EmfPlusRecordType.EmfFillRgn:
				// Region records receive both the copied bytes and the original pointer.
				FillRegion(ReadRecordData(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				PaintRegion(ReadRecordData(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				SelectClipRegion(ReadRecordData(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				DrawBitBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				DrawStretchBlt(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				DrawMaskBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				DrawStretchDIBits(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				CreateFont(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				// False for the ANSI text record, true for the wide-character one.
				DrawExtText(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				DrawExtText(data, true);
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
				DrawPolyPolygon(ReadRecordData(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				DrawPolyPolygon(ReadRecordData(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				DrawPolyDraw(ReadRecordData(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				DrawTexturedRegion(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				CreateExtPen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				DrawAlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				SetLayoutRecord(data);
				break;
			}
		}
		catch (Exception)
		{
			
		}
		// Returning true tells the enumeration to continue, including after a swallowed exception.
		return true;
	}

	/// <summary>
	/// Reads the bounds rectangle from the start of the header bytes, sets the map mode and window
	/// origin on the device context, then opens the canvas container that EndRendering closes.
	/// </summary>
	private void ApplyPageBounds(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		RectangleF rectangleF = IntRect.ToRectangleF(ReadIntRect(data, ref offset));
		GdiNative.SetMapMode(GetDeviceContext().GetHandle(), 8);
		NativePoint lpSize = default(NativePoint);
		// The window origin is the bounds' top-left corner truncated to whole units.
		GdiNative.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)rectangleF.X, (int)rectangleF.Y, ref lpSize);
		GetCanvas().BeginContainer();
		PointF location = rectangleF.Location;
		float num = Math.Abs(location.X);
		float num2 = Math.Abs(location.Y);
		// With a location of (-10, -5) the canvas is shifted by (11, 6); with (20, 30) it is
		// shifted by (21, 31), because the absolute values are used. A location of (0, 0) adds no
		// translation.
		if (location != Point.Empty)
		{
			// Appended, so the shift is applied after any transform already on the canvas.
			GetCanvas().TranslateTransform(num + 1f, num2 + 1f, MatrixOrder.Append);
		}
	}

	private void EndRendering()
	{
		// Closes the container opened by ApplyPageBounds; without a matching header record there
		// is no container to end.
		GetCanvas().EndContainer();
	}

	/// <summary>
	/// Only the presence of the data is checked; its contents are not read.
	/// </summary>
	private void SaveDeviceState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Order matters: the native device context is saved first, then the GDI+ state is stored
		// in the device context, then its selected objects are captured.
		GdiNative.SaveDC(GetDeviceContext().GetHandle());
		GetDeviceContext().SetSavedState(GetCanvas().Save());
		GetDeviceContext().SaveObjects();
	}

	private void RestoreDcState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The first four bytes give the index passed to RestoreDC; a record shorter than that
		// throws, and HandleRecord swallows the exception.
		int num = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(GetDeviceContext().GetHandle(), num);
		// The GDI+ state saved by SaveDeviceState is restored to keep the canvas in line with the
		// native context.
		GetCanvas().Restore(GetDeviceContext().GetSavedGraphicsState());
		GetDeviceContext().SetSavedState(num);
	}

	/// <summary>
	/// Sets the limit on the native context, discarding the previous value it reports, and mirrors
	/// it onto the current GDI+ pen if one is selected.
	/// </summary>
	private void ApplyMiterLimit(IntPtr data)
	{
		Type typeFromHandle = typeof(MiterLimitRecord);
		MiterLimitRecord miterLimitRecord = (MiterLimitRecord)ReadStructure(data, typeFromHandle);
		bool b = GdiNative.SetMiterLimit(GetDeviceContext().GetHandle(), miterLimitRecord.Limit, out float _);
		ImageRenderBase2.CheckResult(b);
		if (GetDeviceContext().GetCurrentPen() != null)
		{
			// The record's logical limit is converted with the horizontal width scaling before
			// being given to the pen.
			GetDeviceContext().GetCurrentPen().MiterLimit = LogicalToDeviceWidthX((float)miterLimitRecord.Limit);
		}
	}

	/// <summary>
	/// The matrix built from the record replaces worldTransform and is applied to the canvas before
	/// the native call, so the canvas side changes whatever the native call returns.
	/// </summary>
	private void ApplyWorldTransform(IntPtr data)
	{
		Type typeFromHandle = typeof(AngleInput);
		AngleInput record = (AngleInput)ReadStructure(data, typeFromHandle);
		worldTransform = ToMatrix(record);
		UpdateWorldTransform();
		// The same transform and its mode value are passed to the native context, with the mode
		// cast from the record to an int.
		bool b = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref record.Transform, (int)record.Mode);
		ImageRenderBase2.CheckResult(b);
	}
}
