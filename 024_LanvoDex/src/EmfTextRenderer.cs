/*
 * Replays enhanced-metafile records onto a GDI+ Graphics surface. Each record arrives through the
 * enumeration callback and is routed to a handler, getting either its raw pointer or a copied byte
 * array. Mapping, clipping, save/restore and transform changes are also applied to the GDI handle
 * held by the DeviceContextHandle, so the GDI state and the Graphics state move together. The
 * header handler sets the anisotropic map mode, the window origin and the initial translation that
 * later drawing builds on. The selected pen and brush, the device context and the world transform
 * are shared by all handlers.
 */
using System;
using Spire.License;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Web.Security;
using System.Web;
using mshtml;
using System.Data;
using Microsoft.Win32;
using LanvoDex;
using LanvoDex.Actions;
#pragma warning disable 1591,0693

internal partial class EmfTextRenderer : EmfRenderBase
{
	/// <summary>
	/// Returns the type given to the first constructor; the other constructors leave the field at
	/// its default.
	/// </summary>
	public override MetafileType MetafileType { get { return fileType; } }
	private DeviceContextHandle DeviceContext { get { return deviceContext; } }
	/// <summary>
	/// Yields null when the selected object is not a PenObject, because of the `as` cast.
	/// </summary>
	private PenObject Pen { get { return GetSelectedPen() as PenObject; } }
	private BrushObject Brush { get { return GetSelectedBrush() as BrushObject; } }
	/// <summary>
	/// Selects a default pen and brush before any record is played, so handlers that use the
	/// current pen or brush have an object even if the metafile never selects one.
	/// </summary>
	public EmfTextRenderer(MetafileType type, SizeF size) { fileType = type; base.SelectPen(new PenObject()); SelectBrush(new BrushObject()); deviceContext = new DeviceContextHandle(size); }
	internal EmfTextRenderer(SizeF size) { base.SelectPen(new PenObject()); SelectBrush(new BrushObject()); deviceContext = new DeviceContextHandle(size); }
	/// <summary>
	/// Hands the context to the base class and creates no pen, brush or device context here, unlike
	/// the two constructors above.
	/// </summary>
	internal EmfTextRenderer(GraphicsContext context) : base(context) { }
	/// <summary>
	/// Nulls each field after disposing it, so calling this a second time skips those objects.
	/// </summary>
	public override void Dispose2() { base.Dispose2(); if (deviceContext != null) { deviceContext.Dispose(); deviceContext = null; } if (pen != null) { pen.Dispose(); pen = null; } }
	/// <summary>
	/// Wraps EnumerateRecord in the delegate type that Graphics.EnumerateMetafile calls once per
	/// record.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc() { return new Graphics.EnumerateMetafileProc(EnumerateRecord); }
	/// <summary>
	/// Callback method for the Graphics.EnumerateMetafile method.
	/// </summary>
	/// <param name="recordType"></param>
	/// <param name="flags"></param>
	/// <param name="dataSize"></param>
	/// <param name="data"></param>
	/// <param name="callbackData"></param>
	/// <returns></returns>
	internal bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// Never set to false, so enumeration is not stopped by any record this method sees.
		bool ret = true;
		try {
			switch (recordType) {
				// The header is played first and sets up mapping and translation for all later
				// records.
				case EmfPlusRecordType.EmfHeader: { PlayBounds(ReadRecordData(data, dataSize)); break; }
				case EmfPlusRecordType.EmfPolyBezier:{DrawPolyBezier(data); break;}
				case EmfPlusRecordType.EmfPolygon:{DrawPolygon(data); break;}
				case EmfPlusRecordType.EmfPolyline:{DrawPolyline(data); break;}
				case EmfPlusRecordType.EmfPolyBezierTo:{DrawPolyBezierTo(data); break;}
				case EmfPlusRecordType.EmfPolyLineTo:{DrawPolylineTo(data); break;}
				// The boolean is true for the 32-bit point records and false for their 16-bit
				// twins, as in the 16 cases below.
				case EmfPlusRecordType.EmfPolyPolyline:{DrawPolyPolyline(ReadRecordData(data, dataSize), true); break;}
				case EmfPlusRecordType.EmfPolyPolygon:{DrawPolyPolygon(ReadRecordData(data, dataSize), true); break;}
				case EmfPlusRecordType.EmfSetWindowExtEx:{SetWindowExtent(data); break;}
				case EmfPlusRecordType.EmfSetWindowOrgEx:{SetWindowOrigin(data); break;}
				case EmfPlusRecordType.EmfSetViewportExtEx:{SetViewportExtent(data); break;}
				case EmfPlusRecordType.EmfSetViewportOrgEx:{SetViewportOrigin(data); break;}
				case EmfPlusRecordType.EmfEof:{FlushDeviceContext(); break;}
				case EmfPlusRecordType.EmfSetPixelV:{DrawPenLine(data); break;}
				case EmfPlusRecordType.EmfSetMapMode:{ApplyMapMode(data); break;}
				case EmfPlusRecordType.EmfSetBkMode:{ApplyBackgroundMode(data); break;}
				case EmfPlusRecordType.EmfSetPolyFillMode:{ApplyPolyFillMode(data); break;}
				case EmfPlusRecordType.EmfSetStretchBltMode:{SetStretchMode(data); break;}
				case EmfPlusRecordType.EmfSetTextAlign:{ApplyTextAlign(data); break;}
				case EmfPlusRecordType.EmfSetTextColor:{ApplyTextColor(data); break;}
				case EmfPlusRecordType.EmfSetBkColor:{ApplyBackgroundColor(data); break;}
				case EmfPlusRecordType.EmfOffsetClipRgn:{OffsetClipRegion(data); break;}
				case EmfPlusRecordType.EmfMoveToEx:{MoveTo(data); break;}
				case EmfPlusRecordType.EmfSetMetaRgn: { ClearMetaRegion(data); break; }
				case EmfPlusRecordType.EmfExcludeClipRect:{ExcludeClipRect(data); break;}
				case EmfPlusRecordType.EmfIntersectClipRect:{IntersectClipRect(data); break;}
				case EmfPlusRecordType.EmfScaleViewportExtEx:{ScaleViewportExtent(data); break;}
				case EmfPlusRecordType.EmfScaleWindowExtEx:{ScaleWindowExtent(data); break;}
				case EmfPlusRecordType.EmfSaveDC:{SaveDeviceContext(ReadRecordData(data, dataSize)); break;}
				case EmfPlusRecordType.EmfRestoreDC:{RestoreDeviceContext(ReadRecordData(data, dataSize)); break;}
				case EmfPlusRecordType.EmfSetWorldTransform:{SetWorldTransform(data); break;}
				case EmfPlusRecordType.EmfModifyWorldTransform:{ApplyWorldTransform(data); break;}
				case EmfPlusRecordType.EmfSelectObject:{SelectObject(ReadRecordData(data, dataSize)); break;}
				case EmfPlusRecordType.EmfCreatePen:{CreatePen(data); break;}
				case EmfPlusRecordType.EmfCreateBrushIndirect:{CreateBrush(data); break;}
				case EmfPlusRecordType.EmfDeleteObject:{DeleteObject(ReadRecordData(data, dataSize)); break;}
				case EmfPlusRecordType.EmfAngleArc:{DrawAngleArc(data); break;}
				case EmfPlusRecordType.EmfEllipse:{DrawEllipse(data); break;}
				case EmfPlusRecordType.EmfRectangle:{DrawRectangle(data); break;}
				case EmfPlusRecordType.EmfRoundRect:{DrawRoundRect(data); break;}
				// The flag is false for RoundArc and true for ArcTo.
				case EmfPlusRecordType.EmfRoundArc:{DrawArc(data, false); break;}
				case EmfPlusRecordType.EmfChord:{DrawChord(data); break;}
				case EmfPlusRecordType.EmfPie:{DrawPie(data); break;}
				case EmfPlusRecordType.EmfLineTo:{LineTo(data); break;}
				case EmfPlusRecordType.EmfArcTo:{DrawArc(data, true); break;}
				case EmfPlusRecordType.EmfPolyDraw:{PolyDraw(ReadRecordData(data, dataSize), true); break;}
				case EmfPlusRecordType.EmfSetArcDirection: { ApplyArcDirection(data); break; }
				case EmfPlusRecordType.EmfSetMiterLimit:{SetMiterLimit(data); break;}
				case EmfPlusRecordType.EmfBeginPath:{BeginPath(data); break;}
				case EmfPlusRecordType.EmfEndPath:{EndPath(data); break;}
				case EmfPlusRecordType.EmfCloseFigure:{CloseFigure(data); break;}
				case EmfPlusRecordType.EmfFillPath:{FillPath(data); break;}
				case EmfPlusRecordType.EmfStrokeAndFillPath:{StrokeAndFillPath(data); break;}
				case EmfPlusRecordType.EmfStrokePath:{StrokePath(data); break;}
				case EmfPlusRecordType.EmfFlattenPath:{FlattenPath(data); break;}
				case EmfPlusRecordType.EmfWidenPath:{WidenPath(data); break;}
				case EmfPlusRecordType.EmfSelectClipPath:{SelectClipPath(data); break;}
				case EmfPlusRecordType.EmfAbortPath:{AbortPath(data); break;}
				// Region records get both the copied bytes and the raw pointer.
				case EmfPlusRecordType.EmfFillRgn:{FillRegion(ReadRecordData(data, dataSize), data); break;}
				case EmfPlusRecordType.EmfPaintRgn:{PaintRegion(ReadRecordData(data, dataSize), data); break;}
				case EmfPlusRecordType.EmfExtSelectClipRgn:{SelectClipRegion(ReadRecordData(data, dataSize), data); break;}
				case EmfPlusRecordType.EmfBitBlt:{DrawBitBlt(data); break;}
				case EmfPlusRecordType.EmfStretchBlt:{DrawStretchBlt(data); break;}
				case EmfPlusRecordType.EmfMaskBlt:{DrawMaskBlt(data); break;}
				case EmfPlusRecordType.EmfStretchDIBits:{DrawStretchDIBits(data); break;}
				case EmfPlusRecordType.EmfExtCreateFontIndirect:{CreateFontFromRecord(data); break;}
				case EmfPlusRecordType.EmfExtTextOutA:{DrawGlyphRun(data, false); break;}
				case EmfPlusRecordType.EmfExtTextOutW:{DrawGlyphRun(data, true); break;}
				case EmfPlusRecordType.EmfPolyBezier16:{DrawPolyBezier16(data); break;}
				case EmfPlusRecordType.EmfPolygon16:{DrawPolygon16(data); break;}
				case EmfPlusRecordType.EmfPolyline16:{DrawPolyline16(data); break;}
				case EmfPlusRecordType.EmfPolyBezierTo16:{DrawPolyBezierTo16(data); break;}
				case EmfPlusRecordType.EmfPolylineTo16:{DrawPolylineTo16(data); break;}
				case EmfPlusRecordType.EmfPolyPolyline16:{DrawPolyPolyline(ReadRecordData(data, dataSize), false); break;}
				case EmfPlusRecordType.EmfPolyPolygon16:{DrawPolyPolygon(ReadRecordData(data, dataSize), false); break;}
				case EmfPlusRecordType.EmfPolyDraw16:{PolyDraw(ReadRecordData(data, dataSize), false); break;}
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:{DrawBitmapRecord(data); break;}
				case EmfPlusRecordType.EmfExtCreatePen:{CreateExtPen(data); break;}
				case EmfPlusRecordType.EmfSetIcmMode: { SetIcmMode(data); break; }
				case EmfPlusRecordType.EmfAlphaBlend:{DrawAlphaBlend(data); break;}
				case EmfPlusRecordType.EmfSetLayout:{SetLayout(data); break;}
				// Record types in this group, and any type with no case at all, are read and
				// ignored, so playback goes on past them.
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
				case EmfPlusRecordType.EmfSetIcmProfileW:{ break; }
			} //switch
		} catch { }
		return ret;
	}
	/// <summary>
	/// Process a header record.
	/// </summary>
	private void PlayBounds(byte[] recordData)
	{
		// Unlike most handlers, this one works on the copied record bytes, not on the raw pointer.
		PointF location = PointF.Empty;
		float offsetX = 0, offsetY = 0; // offset margins of surface
		if (recordData == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 10));
		int index = 0;
		// Reads the first rectangle of the header at index 0; ReadRawRectangle moves index past
		// it.
		RectangleF bounds = MetafileStream.ToRectangleF(ReadRawRectangle(recordData, ref index));
		MetafileStream.ToRectangleF(ReadRawRectangle(recordData, ref index));
		//SetMapMode MM_ANISOTROPIC(8)
		GdiNative.SetMapMode(DeviceContext.GetHdc(), 8);
		// Receives the previous window origin from SetWindowOrgEx, which is not read again.
		PointRect origin = default(PointRect);
		//SetWindowOrgEx sets the x-coordinate and y-coordinate of the window origin for the specified device context.
		GdiNative.SetWindowOrgEx(DeviceContext.GetHdc(), (int)bounds.X, (int)bounds.Y, ref origin);
		// Clears any earlier transform, so the translation below starts from identity.
		GetGraphics().ResetTransform();
		location = bounds.Location;
		offsetX = Math.Abs(location.X);
		offsetY = Math.Abs(location.Y);
		// Absolute values are used for both signs: bounds at (-20, 5) give a shift of (21, 6), and
		// bounds at (20, 5) also give (21, 6). With a zero location no shift is added at all, not
		// even the extra 1.
		if (location != PointF.Empty)
			GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
	}
	/// <summary>
	/// Runs on the end-of-file record, so pending GDI+ drawing is pushed out once playback ends.
	/// </summary>
	private void FlushDeviceContext()
	{
		GetGraphics().Flush();
	}
	private void SaveDeviceContext(byte[] recordData)
	{
		// Only checks that the bytes exist; their contents are not read.
		if (recordData == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 4));
		// GDI is saved first, then the GDI+ state is stored in the device context, and then the
		// selected objects, so a later restore finds all three.
		GdiNative.SaveDC(DeviceContext.GetHdc());
		DeviceContext.UpdateState(GetGraphics().SaveState());
		DeviceContext.SaveObjects();
	}
	private void RestoreDeviceContext(byte[] recordData)
	{
		int savedIndex;
		if (recordData == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 13));
		// The index to restore to is the first 32-bit integer of the record body.
		savedIndex = BitConverter.ToInt32(recordData, 0);
		// GDI gets the index as read, with no change of sign or range.
		GdiNative.RestoreDC(DeviceContext.GetHdc(), savedIndex);
		// The saved Graphics state is fetched before UpdateState gets the index; changing this
		// order could fetch state for the wrong level.
		GetGraphics().RestoreState(DeviceContext.GetSavedGraphicsState());
		DeviceContext.UpdateState(savedIndex);
	}
	private void SetMiterLimit(IntPtr data)
	{
		// The limit is copied out of the record and sent to both GDI and the current pen.
		MiterLimitData miterLimit = (MiterLimitData)ReadStructure(data, typeof(MiterLimitData));
		float previousLimit;
		bool result = GdiNative.SetMiterLimit(DeviceContext.GetHdc(), miterLimit.Limit, out previousLimit);
		// CheckResult is given the GDI return value; SetMiterLimit returns false when it fails.
		EmfRenderBase.CheckResult(result);
		// When no pen is selected, only the GDI limit changes.
		if (DeviceContext.GetCurrentPen() != null)
			DeviceContext.GetCurrentPen().MiterLimit = ToDeviceX((float)miterLimit.Limit);
	}
	private void ApplyWorldTransform(IntPtr data)
	{
		// The structure holds both the transform matrix and the mode that tells how it combines
		// with the current one.
		SlopeSource transform = (SlopeSource)ReadStructure(data, typeof(SlopeSource));
		// The GDI+ side is computed and refreshed first, then the same matrix and mode go to the
		// GDI handle, so both keep the same transform.
		worldTransform = ComputeArcDegrees(transform);
		RefreshWorldTransform();
		// The mode is cast to int for the native call.
		bool result = GdiNative.ModifyWorldTransform(DeviceContext.GetHdc(), ref transform.Transform, (int)transform.Mode);
		EmfRenderBase.CheckResult(result);
	}
}
#pragma warning restore 1591,0693
