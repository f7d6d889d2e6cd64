/*
 * Plays back the records of an enhanced metafile: each record handed over by Graphics metafile
 * enumeration is routed by its type to a handler that updates a native GDI device context, held by
 * the canvas state, and a separate transform object returned by pmi(). Construction registers a
 * text-region and an image-region collection with the base class and creates the canvas state for
 * the given size. GetEnumerateProc supplies PlayRecord as the enumeration callback, so handlers
 * run one at a time in record order. The header record sets up the mapping mode, window origin and
 * transform, and the end-of-file record closes playback through the transform object. Save and
 * restore records keep the native DC stack and the canvas state's stored value in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


internal partial class MetafileRenderer : MetafileRecordBase
{
    /// <summary>
    /// Returns the metafile type stored by the public constructor; the internal constructors never
    /// assign it here, so it keeps whatever value it already had.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return pmt;
    }
    [global::System.Runtime.CompilerServices.SpecialName]
    private spr2407 CanvasState()
    {
        return pms;
    }
    /// <summary>
    /// Uses an as-cast, so the result is null when the base holds a collection of another type
    /// rather than throwing.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    private TextRegionCollection HandleTable()
    {
        return pmj() as TextRegionCollection;
    }
    /// <summary>
    /// Same as-cast pattern as HandleTable, here for the image-region collection registered through
    /// pml.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    private ImageRegionCollection FontTable()
    {
        return pmk() as ImageRegionCollection;
    }
    /// <summary>
    /// Registers both region collections before creating the canvas state, and the canvas state is
    /// sized from the given SizeF.
    /// </summary>
    public MetafileRenderer(MetafileType metafileType, SizeF size)
    {
        pmt = metafileType;
        base.__n4a44dc15364204a80fe80e90(new TextRegionCollection());
        pml(new ImageRegionCollection());
        pms = new spr2407(size);
    }
    /// <summary>
    /// Does the same setup as the public constructor except that pmt is not assigned.
    /// </summary>
    internal MetafileRenderer(SizeF size)
    {
        base.__n4a44dc15364204a80fe80e90(new TextRegionCollection());
        pml(new ImageRegionCollection());
        pms = new spr2407(size);
    }
    /// <summary>
    /// All setup is left to the base constructor; no region collections or canvas state are created
    /// in this body.
    /// </summary>
    internal MetafileRenderer(GraphicsDevice device) : base(device)
    {
    }
    /// <summary>
    /// Base resources are released first; each field is then disposed and set to null, so calling
    /// this a second time skips both.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (pms != null)
        {
            pms.Dispose();
            pms = null;
        }
        if (pmv != null)
        {
            pmv.Dispose();
            pmv = null;
        }
    }
    /// <summary>
    /// Each enumerated record is delivered to PlayRecord through this delegate.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }
    /// <summary>
    /// Handlers take one of three inputs: the raw record pointer, a managed copy of the record made
    /// by ReadUnmanagedBytes with dataSize, or for the region fill, paint and clip records both the
    /// copy and the pointer. On the multi-shape records the bool is true for the 32-bit point types
    /// and false for the 16-bit ones.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // Any exception thrown by a handler is caught and discarded, so a malformed or unhandled
        // record never ends playback; the method still returns true.
        try
        {
            switch (recordType)
            {
            // The header is the first record of an enhanced metafile, so the mapping mode, window
            // origin and transform it sets are in place before any drawing record arrives.
            case EmfPlusRecordType.EmfHeader:
                ApplyMetafileHeader(ReadUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfPolyBezier:
                pnx(data);
                break;
            case EmfPlusRecordType.EmfPolygon:
                pnz(data);
                break;
            case EmfPlusRecordType.EmfPolyline:
                poa(data);
                break;
            case EmfPlusRecordType.EmfPolyBezierTo:
                poc(data);
                break;
            case EmfPlusRecordType.EmfPolyLineTo:
                poe(data);
                break;
            case EmfPlusRecordType.EmfPolyPolyline:
                __n4fc82b26aecb47d2868c4efb(ReadUnmanagedBytes(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfPolyPolygon:
                __n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), true);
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
            // The end-of-file record arrives last, so FinishPlayback runs after every drawing
            // record.
            case EmfPlusRecordType.EmfEof:
                FinishPlayback();
                break;
            case EmfPlusRecordType.EmfSetPixelV:
                DrawPenLine(data);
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
                pog(data);
                break;
            case EmfPlusRecordType.EmfMoveToEx:
                MoveToPoint(data);
                break;
            case EmfPlusRecordType.EmfSetMetaRgn:
                SetMetaRegion(data);
                break;
            case EmfPlusRecordType.EmfExcludeClipRect:
                poh(data);
                break;
            case EmfPlusRecordType.EmfIntersectClipRect:
                poi(data);
                break;
            case EmfPlusRecordType.EmfScaleViewportExtEx:
                ScaleViewportExtent(data);
                break;
            case EmfPlusRecordType.EmfScaleWindowExtEx:
                ScaleWindowExtent(data);
                break;
            case EmfPlusRecordType.EmfSaveDC:
                SaveDeviceState(ReadUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfRestoreDC:
                RestoreDeviceState(ReadUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfSetWorldTransform:
                SetWorldTransform(data);
                break;
            case EmfPlusRecordType.EmfModifyWorldTransform:
                ApplyWorldTransform(data);
                break;
            case EmfPlusRecordType.EmfSelectObject:
                SelectObject(ReadUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfCreatePen:
                DrawWithPen(data);
                break;
            case EmfPlusRecordType.EmfCreateBrushIndirect:
                CreateBrushIndirect(data);
                break;
            case EmfPlusRecordType.EmfDeleteObject:
                DeleteObject(ReadUnmanagedBytes(data, dataSize));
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
                DrawRoundedRectangle(data);
                break;
            case EmfPlusRecordType.EmfRoundArc:
                DrawArcOrPath(data, false);
                break;
            case EmfPlusRecordType.EmfChord:
                DrawArc(data);
                break;
            case EmfPlusRecordType.EmfPie:
                DrawPie(data);
                break;
            case EmfPlusRecordType.EmfLineTo:
                LineToPoint(data);
                break;
            case EmfPlusRecordType.EmfArcTo:
                DrawArcOrPath(data, true);
                break;
            case EmfPlusRecordType.EmfPolyDraw:
                __n4a44dc15364204a80fe80e90(ReadUnmanagedBytes(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfSetArcDirection:
                poj(data);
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
                CloseFigurePath(data);
                break;
            case EmfPlusRecordType.EmfFillPath:
                FillPathRecord(data);
                break;
            case EmfPlusRecordType.EmfStrokeAndFillPath:
                StrokeAndFillPathRecord(data);
                break;
            case EmfPlusRecordType.EmfStrokePath:
                StrokeCurrentPath(data);
                break;
            case EmfPlusRecordType.EmfFlattenPath:
                pok(data);
                break;
            case EmfPlusRecordType.EmfWidenPath:
                pol(data);
                break;
            case EmfPlusRecordType.EmfSelectClipPath:
                SelectClipRegion(data);
                break;
            case EmfPlusRecordType.EmfAbortPath:
                AbortPath(data);
                break;
            case EmfPlusRecordType.EmfFillRgn:
                __n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfPaintRgn:
                __n4fc82b26aecb47d2868c4efb(ReadUnmanagedBytes(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfExtSelectClipRgn:
                ApplyClipRegion(ReadUnmanagedBytes(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfBitBlt:
                RenderBitmapRecord(data);
                break;
            case EmfPlusRecordType.EmfStretchBlt:
                RenderStretchRecord(data);
                break;
            case EmfPlusRecordType.EmfMaskBlt:
                DrawStretchBitsRecord(data);
                break;
            case EmfPlusRecordType.EmfStretchDIBits:
                RenderRasterRecord(data);
                break;
            case EmfPlusRecordType.EmfExtCreateFontIndirect:
                SetFontRecord(data);
                break;
            case EmfPlusRecordType.EmfExtTextOutA:
                DrawTextRecord(data, false);
                break;
            case EmfPlusRecordType.EmfExtTextOutW:
                DrawTextRecord(data, true);
                break;
            case EmfPlusRecordType.EmfPolyBezier16:
                pny(data);
                break;
            case EmfPlusRecordType.EmfPolygon16:
                DrawPolygon(data);
                break;
            case EmfPlusRecordType.EmfPolyline16:
                pob(data);
                break;
            case EmfPlusRecordType.EmfPolyBezierTo16:
                pod(data);
                break;
            case EmfPlusRecordType.EmfPolylineTo16:
                pof(data);
                break;
            case EmfPlusRecordType.EmfPolyPolyline16:
                __n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfPolyPolygon16:
                __n6b51d431df5d7f141cbececc(ReadUnmanagedBytes(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfPolyDraw16:
                __n4a44dc15364204a80fe80e90(ReadUnmanagedBytes(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                FillTextureRecord(data);
                break;
            case EmfPlusRecordType.EmfExtCreatePen:
                CreatePenIndirect(data);
                break;
            case EmfPlusRecordType.EmfSetIcmMode:
                SetColorManagementMode(data);
                break;
            case EmfPlusRecordType.EmfAlphaBlend:
                pnw(data);
                break;
            case EmfPlusRecordType.EmfSetLayout:
                __n6b51d431df5d7f141cbececc(data);
                break;
            // These record types are recognised but not rendered; they fall through to the same
            // empty break as the default case.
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
        // Returning true tells the enumeration to continue with the next record; false would stop
        // it.
        return true;
    }
    /// <summary>
    /// Reads two rectangles in sequence through a shared offset and uses only the first as the
    /// bounds. It then sets the DC mapping mode and window origin and resets the transform. A
    /// translation is passed on only when the bounds do not start at the origin.
    /// </summary>
    private void ApplyMetafileHeader(byte[] headerData)
    {
        if (headerData == null)
        {
            throw new ArgumentNullException(nameof(headerData));
        }
        int offset = 0;
        // The ref offset advances past this rectangle, so the next read starts right after it.
        RectangleF r = RectConverter.aqxz(__n4a44dc15364204a80fe80e90(headerData, ref offset));
        // The result is unused; this read only moves the offset past the second rectangle.
        RectConverter.aqxz(__n4a44dc15364204a80fe80e90(headerData, ref offset));
        // Mode 8 is the GDI anisotropic mapping mode, in which later window and viewport extent
        // records can scale x and y independently.
        GdiNative.SetMapMode(CanvasState().advh(), 8);
        PointConverter spr = default(PointConverter);
        // The cast truncates toward zero, so bounds at (10.7, 20.2) give a window origin of (10,
        // 20); the previous origin written into spr is not used.
        GdiNative.SetWindowOrgEx(CanvasState().advh(), (int)r.X, (int)r.Y, ref spr);
        // The transform is reset before the location is applied, so nothing left from earlier
        // playback is combined with it.
        pmi().xem();
        PointF location = r.Location;
        float x = location.X;
        float y = location.Y;
        // For bounds at (10, 20), xdi receives 10 and 20 with MatrixOrder.Append; for bounds at
        // (0, 0) the call is skipped.
        if (location != PointF.Empty)
        {
            pmi().xdi(x, y, MatrixOrder.Append);
        }
    }
    /// <summary>
    /// Called only for the end-of-file record.
    /// </summary>
    private void FinishPlayback()
    {
        pmi().xen();
    }
    /// <summary>
    /// The record bytes are checked for null but their contents are not read. The native SaveDC
    /// runs first, then the current value from pmi().xek() is stored in the canvas state before
    /// adwa is called, so the GDI stack and the stored value advance together.
    /// </summary>
    private void SaveDeviceState(byte[] recordData)
    {
        if (recordData == null)
        {
            throw new ArgumentNullException(nameof(recordData));
        }
        GdiNative.SaveDC(CanvasState().advh());
        CanvasState().advj(pmi().xek());
        CanvasState().adwa();
    }
    /// <summary>
    /// The first four bytes are read as a little-endian Int32 and passed to RestoreDC, where a
    /// negative value counts back from the most recent save; for example, -1 restores the last
    /// save. A record shorter than four bytes makes ToInt32 throw, and PlayRecord discards that
    /// exception.
    /// </summary>
    private void RestoreDeviceState(byte[] recordData)
    {
        if (recordData == null)
        {
            throw new ArgumentNullException(nameof(recordData));
        }
        int num = System.BitConverter.ToInt32(recordData, 0);
        GdiNative.RestoreDC(CanvasState().advh(), num);
        // The value read back from the canvas state is applied to the transform object after the
        // native restore, and advj then receives the same index that was passed to RestoreDC.
        pmi().xdi(CanvasState().advi());
        CanvasState().advj(num);
    }
    /// <summary>
    /// The limit is applied to the native DC first and the Boolean result is passed to the base
    /// helper. The canvas state's current object is updated only when it is not null, using the
    /// value converted by pmy.
    /// </summary>
    private void ApplyMiterLimit(IntPtr record)
    {
        Type typeFromHandle = typeof(spr2720);
        spr2720 spr2720 = (spr2720)ReadStructure(record, typeFromHandle);
        float num = 0f;
        // The previous limit returned in num is not used.
        bool value = GdiNative.SetMiterLimit(CanvasState().advh(), spr2720.aqwe, out num);
        MetafileRecordBase.__n4a44dc15364204a80fe80e90(value);
        if (CanvasState().advm() != null)
        {
            CanvasState().advm().MiterLimit = pmy((float)spr2720.aqwe);
        }
    }
    /// <summary>
    /// The angle from the record is stored in pmu and pmz runs before the native DC transform is
    /// changed, so pmz sees the new angle while the DC still holds the old transform.
    /// </summary>
    private void ApplyWorldTransform(IntPtr record)
    {
        Type typeFromHandle = typeof(RotationInfo);
        RotationInfo spr = (RotationInfo)ReadStructure(record, typeFromHandle);
        pmu = GetAngleDegrees(spr);
        pmz();
        // The transform field is passed by reference and the mode field is cast to int, because
        // the native call takes an integer mode.
        bool value = GdiNative.ModifyWorldTransform(CanvasState().advh(), ref spr.aqwf, (int)spr.aqwg);
        MetafileRecordBase.__n4a44dc15364204a80fe80e90(value);
    }
}
