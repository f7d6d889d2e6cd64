internal partial class GdiCoordinateHelper : MetafileSizes {
    public override System.Drawing.Imaging.MetafileType FileType {
        get {
            return fileType;
        }
    }
    private DeviceContextHandle DeviceContext {
        get {
            return deviceContext;
        }
    }
    private PenHolder Pen {
        get {
            return GetPenHolder() as PenHolder;
        }
    }
    private BrushHolder Brush {
        get {
            return GetBrushHolder() as BrushHolder;
        }
    }
    /// <summary>
    /// Stores the metafile type for FileType, then installs a fresh pen holder and brush holder
    /// before the device context is built from the given size; later record handlers reach that
    /// context through DeviceContext.GetHdc.
    /// </summary>
    public GdiCoordinateHelper(System.Drawing.Imaging.MetafileType type, System.Drawing.SizeF size) {
        fileType = type;
        base.SetPenHolder(new PenHolder());
        SetBrushHolder(new BrushHolder());
        deviceContext = new DeviceContextHandle(size);
    }
    /// <summary>
    /// Does the same setup as the public constructor but does not assign fileType here, so FileType
    /// returns whatever that field already holds.
    /// </summary>
    internal GdiCoordinateHelper(System.Drawing.SizeF size) {
        base.SetPenHolder(new PenHolder());
        SetBrushHolder(new BrushHolder());
        deviceContext = new DeviceContextHandle(size);
    }
    /// <summary>
    /// Hands the canvas to the base and creates neither holders nor a device context here, so
    /// deviceContext may stay null; Dispose2 checks for null before disposing it.
    /// </summary>
    internal GdiCoordinateHelper(PdfCanvas2 canvas) : base(canvas) {
    }
    /// <summary>
    /// Base disposal runs first. Each owned object is then disposed and set to null, so a second
    /// call to Dispose2 skips the ones already released instead of disposing them twice.
    /// </summary>
    public override void Dispose2() {
        base.Dispose2();
        if (deviceContext != null) {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (ownedResource != null) {
            ownedResource.Dispose();
            ownedResource = null;
        }
    }
    /// <summary>
    /// The returned delegate wraps PlayRecord, so every record that Graphics.EnumerateMetafile
    /// reports is routed through the switch below.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerationProc() {
        return new System.Drawing.Graphics.EnumerateMetafileProc(PlayRecord);
    }
    /// <summary>
    /// Dispatches one metafile record by its type. Handlers that parse the record as a byte array
    /// get a copy of dataSize bytes made by ReadBytesFromPointer; the others read straight from the
    /// unmanaged pointer, which is only valid during this callback. The flags and callback
    /// arguments are not used.
    /// </summary>
    internal bool PlayRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, nint data, System.Drawing.Imaging.PlayRecordCallback callback) {
        try {
            // Cases that contain only a break are recognised but deliberately not drawn, such as
            // palette, colour-space, escape and several text-out records; they behave the same as
            // the default case.
            switch (recordType) {
                case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                    // The header is copied into a byte array because ApplyImageBounds reads two
                    // rectangles from it sequentially with a moving offset.
                    ApplyImageBounds(ReadBytesFromPointer(data, dataSize));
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
                    // The boolean passed to the poly-poly and PolyDraw handlers is true for these
                    // point records and false for the matching 16 variants further down, so a
                    // single routine serves both record families.
                    DrawPolyPolyline(ReadBytesFromPointer(data, dataSize), true);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
                    DrawPolyPolygon(ReadBytesFromPointer(data, dataSize), true);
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
                // Brush-origin changes have no handler, so the brush origin stays as it was.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBrushOrgEx:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                    EndRecords();
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                    // A single-pixel record is drawn through DrawPenLine, using the current pen
                    // rather than a separate pixel routine.
                    DrawPenLine(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapperFlags:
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
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetROP2:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlign(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorAdjustment:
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
                    ApplyMetaRegion(data);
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
                    // Save and restore receive copies of the record bytes; RestoreState reads the
                    // saved-state index from the first four of them.
                    SaveState(ReadBytesFromPointer(data, dataSize));
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadBytesFromPointer(data, dataSize));
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                    ModifyWorldTransform(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
                    SelectObject(ReadBytesFromPointer(data, dataSize));
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                    CreatePen(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                    CreateBrushIndirect(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
                    DeleteObject(ReadBytesFromPointer(data, dataSize));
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
                    // DrawArc receives false for the round-arc record and true for the arc-to
                    // record, so one routine handles both.
                    DrawArc(data, false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                    DrawChord(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                    DrawPie(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectPalette:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePalette:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPaletteEntries:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfResizePalette:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRealizePalette:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtFloodFill:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                    LineTo(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                    DrawArc(data, true);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                    PolyDraw(ReadBytesFromPointer(data, dataSize), true);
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
                case System.Drawing.Imaging.EmfPlusRecordType.EmfReserved069:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfGdiComment:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                    // Region fills get both the copied bytes and the original pointer, so the
                    // handler can parse the header from the array and still read variable-length
                    // data from the raw record.
                    FillRegion(ReadBytesFromPointer(data, dataSize), data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFrameRgn:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfInvertRgn:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                    PaintRegion(ReadBytesFromPointer(data, dataSize), data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                    ExtSelectClipRegion(ReadBytesFromPointer(data, dataSize), data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                    RenderBitmapRecord(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                    RenderImageRect(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                    RenderRasterImage(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPlgBlt:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetDIBitsToDevice:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                    RenderImageRecord(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                    RenderTextFont(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                    // RenderTextRun receives false for the A text record and true for the W text
                    // record.
                    RenderTextRun(data, false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                    RenderTextRun(data, true);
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
                    // The 16 polyline record is handled by DrawPolyPolygon with false, the same
                    // call used for the 16 polygon record on the next case.
                    DrawPolyPolygon(ReadBytesFromPointer(data, dataSize), false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                    DrawPolyPolygon(ReadBytesFromPointer(data, dataSize), false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                    PolyDraw(ReadBytesFromPointer(data, dataSize), false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateMonoBrush:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    RenderTextureBrush(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                    ExtCreatePen(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutA:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutW:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateColorSpace:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorSpace:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteColorSpace:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsRecord:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsBoundedRecord:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPixelFormat:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDrawEscape:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtEscape:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStartDoc:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSmallTextOut:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfForceUfiMapping:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfNamedEscpae:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfColorCorrectPalette:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileA:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileW:
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                    AlphaBlend(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                    SetLayout(data);
                    break;
                // Record types not listed here fall through silently, so an unfamiliar record
                // never interrupts playback.
                default:
                    break;
            }
        }
        catch (System.Exception) {
        }
        // Any exception thrown by a handler is swallowed by the empty catch, and true is returned
        // in every case, so one malformed or unsupported record never stops enumeration of the
        // records after it.
        return true;
    }
    /// <summary>
    /// Reads the header's first rectangle as the image bounds, moves the native window origin to
    /// that point, and resets the canvas transform. If the bounds do not start at the origin, a
    /// transform built from their absolute offsets is then added.
    /// </summary>
    private void ApplyImageBounds(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.Decrypt("\u7a48믦쪮㎰䢲Ⲵ㮶鮸勺숼೾멀픂㾄䆆", 8));
        }
        // The offset is passed by reference, so each ReadRect call continues where the previous
        // one stopped.
        int offset = 0;
        System.Drawing.RectangleF bounds = ImageConverter.ToRectangleF(ReadRect(data, ref offset));
        // The second rectangle is read only to advance the offset past it; its value is discarded.
        ImageConverter.ToRectangleF(ReadRect(data, ref offset));
        // The map mode is set on the native device context before the window origin, so the origin
        // change applies under that mode.
        GdiNative.SetMapMode(DeviceContext.GetHdc(), 8);
        NativePoint previousOrigin = default(NativePoint);
        // The bounds are truncated to int because the native call takes integer coordinates; for
        // example, an X of 12.7 becomes 12. The previous origin is written into previousOrigin and
        // not used afterwards.
        GdiNative.SetWindowOrgEx(DeviceContext.GetHdc(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // The canvas transform is cleared so that any offset added below starts from identity
        // instead of stacking on an earlier header.
        GetCanvas().ResetTransform();
        System.Drawing.PointF location = bounds.Location;
        float num = System.Math.Abs(location.X);
        float num2 = System.Math.Abs(location.Y);
        // When the bounds start at (0,0) no offset is needed, so the method returns with only the
        // reset transform in place.
        if (!(location != System.Drawing.PointF.Empty)) {
            return;
        }
        // Each offset is the absolute coordinate plus one and is appended after the current
        // transform. For example, bounds located at (-10, 5) give ApplyTransform(11, 6).
        GetCanvas().ApplyTransform(num + 1f, num2 + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
    }
    /// <summary>
    /// The end-of-file record signals the canvas to finish drawing, so no further drawing is
    /// expected from this enumeration.
    /// </summary>
    private void EndRecords() {
        GetCanvas().EndDrawing();
    }
    /// <summary>
    /// Saves state in three places that must stay in step: the native device context, the canvas,
    /// and the DeviceContextHandle stack. The record bytes are only checked for null and not
    /// otherwise read.
    /// </summary>
    private void SaveState(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.Decrypt("\u7348믦쪮㎰䢲Ⲵ㮶鮸勺숼࿀몂프㾆䆈刊", 18));
        }
        // The native save comes first so that the GDI state stack and the canvas state stack grow
        // together.
        GdiNative.SaveDC(DeviceContext.GetHdc());
        // The value returned by the canvas Save call is kept as the current state index. It is
        // stored before PushState, so the pushed entry can include it.
        DeviceContext.SetStateIndex(GetCanvas().Save());
        DeviceContext.PushState();
    }
    /// <summary>
    /// Restores the native device context to the index held in the record's first four bytes. The
    /// canvas then takes the transform that DeviceContextHandle reports as current, and the
    /// record's index becomes the stored state index.
    /// </summary>
    private void RestoreState(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.Decrypt("\u7348믦쪮㎰䢲Ⲵ㮶鮸勺숼࿀몂프㾆䆈刊", 18));
        }
        // Reads a 32-bit little-endian value from offset 0. A record shorter than four bytes
        // throws here, and the exception is swallowed in PlayRecord.
        int num = System.BitConverter.ToInt32(data, 0);
        // The raw record value goes straight to RestoreDC. GDI treats a negative value as relative
        // to the current save depth and a positive one as an absolute saved instance.
        GdiNative.RestoreDC(DeviceContext.GetHdc(), num);
        // After the native restore, the canvas transform is taken from DeviceContextHandle so
        // drawing matches the restored coordinate state.
        GetCanvas().ApplyTransform(DeviceContext.CurrentTransform());
        // The state index is set to the record's value, not to the value the canvas returned when
        // it saved.
        DeviceContext.SetStateIndex(num);
    }
    /// <summary>
    /// Applies the record's miter limit to the native device context and, when a pen is selected,
    /// to that pen as well.
    /// </summary>
    private void SetMiterLimit(nint record) {
        System.Type typeFromHandle = typeof(MiterLimitRecord);
        MiterLimitRecord miterLimit = (MiterLimitRecord)ReadStructure(record, typeFromHandle);
        bool result = GdiNative.SetMiterLimit(DeviceContext.GetHdc(), miterLimit.Limit, out var _);
        // CheckResult receives the native success flag; the previous limit returned by the native
        // call is discarded.
        MetafileSizes.CheckResult(result);
        if (DeviceContext.GetPen() != null) {
            // The record limit is in logical units and is converted with LogicalToDeviceX before
            // it reaches the pen, so the same limit value can produce different pen limits under
            // different window and viewport scaling.
            DeviceContext.GetPen().MiterLimit = LogicalToDeviceX(miterLimit.Limit);
        }
    }
    /// <summary>
    /// Keeps a managed copy derived from the record in worldTransform, then applies the record's
    /// matrix and mode to the native device context so later logical-to-device conversions include
    /// it.
    /// </summary>
    private void ModifyWorldTransform(nint record) {
        System.Type typeFromHandle = typeof(TransformState);
        TransformState transformState = (TransformState)ReadStructure(record, typeFromHandle);
        // worldTransform is updated before the native call, so it changes even if that call later
        // fails.
        worldTransform = ComputeSkewAngle(transformState);
        // GDI world transforms only take effect in advanced graphics mode, so the mode is ensured
        // before the matrix is modified.
        EnsureAdvancedGraphicsMode();
        // The matrix is passed by reference straight from the parsed structure, and the mode enum
        // is cast to the int that the native API expects.
        bool result = GdiNative.ModifyWorldTransform(DeviceContext.GetHdc(), ref transformState.Transform, (int)transformState.Mode);
        MetafileSizes.CheckResult(result);
    }
}
