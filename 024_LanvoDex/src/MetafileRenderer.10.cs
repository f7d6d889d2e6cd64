/*
 * Replays the records of an enhanced metafile onto a canvas and a GDI device context that are kept
 * in step. Graphics enumeration calls PlayRecord once per record through the delegate from
 * CreateEnumerateProc. PlayRecord picks a handler by record type: fixed-layout records are read
 * straight from the unmanaged pointer, and variable-length ones are first copied into a byte
 * array. Handlers change both the native device context (map mode, window origin, saved states,
 * miter limit, world transform) and the canvas transform, so the two must be updated together.
 * ReleaseHandles disposes the device context and the owned handle once playback is finished.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class MetafileRenderer : GdiDeviceBase
{
    /// <summary>
    /// Returns the type stored by the public constructor; the other two constructors leave it at
    /// its default value.
    /// </summary>
    public override MetafileType MetafileType => metafileType;

    private DeviceContext GetDeviceContext() => deviceContext;

    /// <summary>
    /// The `as` cast returns null, rather than throwing, when the base holds a pen object of
    /// another type.
    /// </summary>
    private PenHandle GetPen() => GetPenObject() as PenHandle;

    /// <summary>
    /// Like GetPen, this yields null if the stored region object is not an ImageRegionCollection.
    /// </summary>
    private ImageRegionCollection GetRegion() => GetRegionObject() as ImageRegionCollection;

    /// <summary>
    /// Gives the renderer a fresh pen, an empty region collection and a device context sized to the
    /// target, so handlers can rely on these objects from the first record.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size)
    {
        metafileType = type;
        // The pen and region must exist before playback starts, because the record handlers read
        // them through GetPen and GetRegion.
        base.SetPenObject(new PenHandle());
        SetRegionObject(new ImageRegionCollection());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Builds the same pen, region and device context as the public constructor but leaves
    /// metafileType unset.
    /// </summary>
    internal MetafileRenderer(SizeF size)
    {
        base.SetPenObject(new PenHandle());
        SetRegionObject(new ImageRegionCollection());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Unlike the other constructors, this body creates no pen, region or device context itself; it
    /// only passes the canvas to the base constructor.
    /// </summary>
    internal MetafileRenderer(PdfCanvas2 canvas) : base(canvas)
    {
    }

    /// <summary>
    /// Releases base resources first, then the device context and the owned handle. Each field is
    /// null-checked and cleared after disposal, so a second call skips anything already freed.
    /// </summary>
    public override void ReleaseHandles()
    {
        base.ReleaseHandles();
        if (deviceContext != null)
        {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (ownedHandle != null)
        {
            ownedHandle.Dispose();
            ownedHandle = null;
        }
    }

    /// <summary>
    /// The delegate is bound to this instance, so every enumerated record reaches PlayRecord with
    /// access to this renderer's device context and canvas.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Dispatches one record and always returns true, so enumeration continues. Any exception
    /// thrown by a handler is caught and discarded, which means a malformed record is skipped and
    /// later records still play. Record types in the long no-op group, and types with no case at
    /// all, produce no output.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            switch (recordType)
            {
                // The header is copied to managed bytes because ApplyWindowMapping parses bounds
                // from it by offset.
                case EmfPlusRecordType.EmfHeader:
                    ApplyWindowMapping(ReadUnmanagedBytes(data, dataSize));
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
                    // The boolean selects between the 32-bit point form used here and the 16-bit
                    // form used by the ...16 records further down.
                    PlayPolyPolyline(ReadUnmanagedBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(ReadUnmanagedBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    PlaySetWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    PlaySetWindowOrigin(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    PlaySetViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    PlaySetViewportOrigin(data);
                    break;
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
                // At end of file the canvas transform is cleared, so translations added during
                // playback do not carry over to later drawing.
                case EmfPlusRecordType.EmfEof:
                    ResetTransform();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    PlayDrawLine(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    PlaySetMapMode(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    SetBackgroundMode(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    PlaySetPolyFillMode(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    PlaySetStretchBltMode(data);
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
                    PlayOffsetClipRegion(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    PlayMoveTo(data);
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
                    PlayScaleViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    PlayScaleWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    // SaveState and RestoreState take a copied buffer. RestoreState reads the
                    // saved-level argument from its first four bytes.
                    SaveState(ReadUnmanagedBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadUnmanagedBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    PlaySelectObject(ReadUnmanagedBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    ApplyPen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    PlayCreateBrushIndirect(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    PlayDeleteObject(ReadUnmanagedBytes(data, dataSize));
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
                    DrawRoundRect(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    DrawArcRecord(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    DrawArcPath(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    DrawPieSlice(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    PlayLineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    DrawArcRecord(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    PlayPolyDraw(ReadUnmanagedBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    PlaySetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    SetMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    PlayBeginPath(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    PlayEndPath(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    CloseFigure2(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    FillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    StrokeAndFillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    PlayFillPath(data);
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
                    // Region records get both the copied bytes and the raw pointer, so the handler
                    // can read fixed fields as a structure and variable data by offset.
                    PlayFillRegion(ReadUnmanagedBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    PlayPaintRegion(ReadUnmanagedBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    ApplyClipRegion(ReadUnmanagedBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    PlayStretchBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    PlayAlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    PlayDrawImage(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayBitBlt(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    PlaySetFont(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the A variant and true for the W variant of the text
                    // record, telling the handler which character encoding the string uses.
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
                    PlayPolyPolygon(ReadUnmanagedBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(ReadUnmanagedBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayPolyDraw(ReadUnmanagedBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    PlaySetTextureBrush(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    PlayExtCreatePen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    PlaySetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    PlayAlphaBlendRecord(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    PlaySetLayout(data);
                    break;
            }
        }
        catch (Exception)
        {
        }
        return true;
    }

    /// <summary>
    /// Sets up the logical-to-device mapping from the header's first bounds rectangle. The second
    /// bounds are read only to move startIndex past them; their value is discarded.
    /// </summary>
    private void ApplyWindowMapping(byte[] header)
    {
        if (header == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
        int startIndex = 0;
        // ReadBounds advances startIndex past the rectangle it reads, so the two calls must stay
        // in this order.
        RectangleF rectangle = GeometryConverter.ToRectangleF(ReadBounds(header, ref startIndex));
        GeometryConverter.ToRectangleF(ReadBounds(header, ref startIndex));
        // Sets the device context's map mode before the window origin, so the origin set next is
        // interpreted under that mode.
        GdiNative.SetMapMode(GetDeviceContext().GetHandle(), 8);
        PointConverter lpPoint1 = new PointConverter();
        // The origin is truncated to integers, so bounds starting at (10.7, 20.2) give a window
        // origin of (10, 20).
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int) rectangle.X, (int) rectangle.Y, ref lpPoint1);
        // Clears any clip left from earlier drawing before this metafile's own clip records
        // arrive.
        GetCanvas().ResetClip();
        PointF location = rectangle.Location;
        float x = location.X;
        location = rectangle.Location;
        float y = location.Y;
        // The translation is appended only when the bounds do not start at (0, 0). For bounds at
        // (10, 20), the canvas is shifted by (10, 20) after its existing transform.
        if (location != PointF.Empty)
            GetCanvas().TranslateTransform(x, y, System.Drawing.Drawing2D.MatrixOrder.Append);
    }

    private void ResetTransform()
    {
        GetCanvas().ResetTransform();
    }

    /// <summary>
    /// The null check guards the copied record buffer. The function reads nothing from the buffer;
    /// the record only signals that a save is needed.
    /// </summary>
    private void SaveState(byte[] record)
    {
        if (record == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
        // The native state is pushed first. The current canvas transform is then stored in the
        // device context before its own SaveState, so RestoreState can return the canvas to this
        // transform.
        GdiNative.SaveDC(GetDeviceContext().GetHandle());
        GetDeviceContext().SetTransform(GetCanvas().GetTransform());
        GetDeviceContext().SaveState();
    }

    private void RestoreState(byte[] record)
    {
        if (record == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8));
        // Reads a 32-bit level from the start of the record. A buffer shorter than four bytes
        // makes BitConverter throw, and PlayRecord then skips the record.
        int num = BitConverter.ToInt32(record, 0);
        GdiNative.RestoreDC(GetDeviceContext().GetHandle(), num);
        // The canvas takes the transform the device context currently holds, and only then does
        // the device context pop its own saved state with the same level that was passed to
        // RestoreDC.
        GetCanvas().SetTransform(GetDeviceContext().GetTransform());
        GetDeviceContext().RestoreState(num);
    }

    private void SetMiterLimit(IntPtr data)
    {
        MiterLimitRecord miterLimit = (MiterLimitRecord) ReadStructure(data, typeof(MiterLimitRecord));
        // The previous limit returned by GDI is discarded. CheckResult receives the call's success
        // flag.
        bool error = GdiNative.SetMiterLimit(GetDeviceContext().GetHandle(), miterLimit.Limit, out float _);
        GdiDeviceBase.CheckResult(error);
        // A device-context pen may not exist yet. In that case only the native limit changes, and
        // the managed pen is left alone.
        if (GetDeviceContext().GetPen() != null)
        {
            // The limit comes in logical units. It is converted with the horizontal
            // logical-to-device length conversion before being applied to the managed pen.
            GetDeviceContext().GetPen().MiterLimit = LogicalToDeviceLengthX((float) miterLimit.Limit);
        }
    }

    private void ApplyWorldTransform(IntPtr data)
    {
        RotationInfo pXform = (RotationInfo) ReadStructure(data, typeof(RotationInfo));
        // The rotation angle is taken from the record's transform and stored before the native
        // call, so it is updated even if the native call later fails.
        this.worldTransform = GetRotationAngle(pXform);
        // GDI applies world transforms only in advanced graphics mode, so the mode has to be in
        // place before ModifyWorldTransform runs.
        EnsureAdvancedGraphicsMode();
        // The record's mode value tells GDI how to combine the given matrix with the current world
        // transform.
        bool error = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref pXform.Transform, (int) pXform.Mode);
        GdiDeviceBase.CheckResult(error);
    }
}
