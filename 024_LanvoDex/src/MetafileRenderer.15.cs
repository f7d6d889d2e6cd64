internal partial class MetafileRenderer : MetafileRendererBase {
    /// <summary>
    /// Returns the metafileType field, which only the public constructor assigns; renderers built
    /// through the other two constructors report that field's default value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.Imaging.MetafileType GetMetafileType() {
        return metafileType;
    }

    /// <summary>
    /// Hands back the deviceContext field itself; ReleaseResources sets this field to null, so
    /// handlers that dereference it after release fail inside PlayRecord's catch.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private DeviceContext GetDeviceContext() {
        return deviceContext;
    }

    /// <summary>
    /// The `as` cast yields null rather than throwing when the primary object is not a GdiObject,
    /// so callers must be ready for null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private GdiObject GetStretchSource() {
        return GetPrimaryObject() as GdiObject;
    }

    /// <summary>
    /// Same pattern as GetStretchSource: the secondary object is returned only if it is a
    /// GraphicsHandle, otherwise null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private GraphicsHandle GetMaskSource() {
        return GetSecondaryObject() as GraphicsHandle;
    }

    /// <summary>
    /// Records the metafile type, installs a fresh GdiObject as primary and a GraphicsHandle as
    /// secondary so that GetStretchSource and GetMaskSource return non-null, and creates the device
    /// context at the given size.
    /// </summary>
    public MetafileRenderer(System.Drawing.Imaging.MetafileType type, System.Drawing.SizeF size) {
        metafileType = type;
        base.SetPrimaryObject(new GdiObject());
        SetSecondaryObject(new GraphicsHandle());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Identical setup to the public constructor except that no metafile type is stored.
    /// </summary>
    internal MetafileRenderer(System.Drawing.SizeF size) {
        base.SetPrimaryObject(new GdiObject());
        SetSecondaryObject(new GraphicsHandle());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// This constructor assigns neither the device context nor the primary and secondary objects
    /// itself, which is one reason ReleaseResources null-checks each field before disposing it.
    /// </summary>
    internal MetafileRenderer(GraphicsContext context) : base(context) {
    }

    /// <summary>
    /// The base class releases its resources first, then the device context and any pending
    /// resource are disposed. Each field is set to null after disposal, so a second call skips them
    /// instead of disposing twice.
    /// </summary>
    public override void ReleaseResources() {
        base.ReleaseResources();
        if (deviceContext != null) {
            deviceContext.Dispose();
            deviceContext = null;
        }

        if (pendingResource != null) {
            pendingResource.Dispose();
            pendingResource = null;
        }
    }

    /// <summary>
    /// The returned delegate is what Graphics.EnumerateMetafile invokes once per record, routing
    /// every record into PlayRecord.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc() {
        return new System.Drawing.Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Dispatches one metafile record to its handler by record type; record types with no case are
    /// ignored. Some handlers read the unmanaged record directly through the pointer, while others
    /// first get a managed copy of dataSize bytes from ReadBuffer; region records receive both.
    /// </summary>
    internal bool PlayRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, nint data, System.Drawing.Imaging.PlayRecordCallback callbackData) {
        // Any exception from a handler, including the ArgumentNullException thrown for a missing
        // buffer, is swallowed here, so one bad record does not abort playback of the rest.
        try {
            switch (recordType) {
                // The header copy supplies the bounds that set up the window origin and the
                // translation for the whole playback.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                    DrawEmbeddedBitmap(ReadBuffer(data, dataSize));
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
                    // The boolean passed to DrawPolyPolyline, DrawPolyPolygon and DrawPolyDraw is
                    // true at the 32-bit record types and false at their 16-bit counterparts
                    // further down.
                    DrawPolyPolyline(ReadBuffer(data, dataSize), true);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
                    DrawPolyPolygon(ReadBuffer(data, dataSize), true);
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
                // End-of-file only flushes the managed graphics context so that pending drawing is
                // pushed out.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                    FlushGraphics();
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                    DrawPenLine(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
                    SetMapMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
                    SetBackgroundMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
                    SetPolyFillMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlign(data);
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
                    ClipToMetaRegion(data);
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
                // Save and restore get a byte copy because RestoreState reads its index out of the
                // buffer with BitConverter.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
                    SaveState(ReadBuffer(data, dataSize));
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadBuffer(data, dataSize));
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                // Object selection and deletion work on copied bytes rather than the raw pointer.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
                    SelectGdiObject(ReadBuffer(data, dataSize));
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                    CreatePen(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                    SelectBrush(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
                    DeleteGdiObject(ReadBuffer(data, dataSize));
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
                // The same DrawArc handler serves this record and EmfArcTo; the second argument is
                // false here and true for ArcTo.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
                    DrawArc(data, false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                    DrawChord(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                    DrawPie(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                    LineTo(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                    DrawArc(data, true);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                    DrawPolyDraw(ReadBuffer(data, dataSize), true);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
                    SetArcDirection(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
                    ApplyMiterLimit(data);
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
                    DrawFilledPath(data);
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
                // Region records are given both the copied bytes and the original pointer, so the
                // handler can use either form.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                    FillRegion(ReadBuffer(data, dataSize), data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                    PaintRegion(ReadBuffer(data, dataSize), data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                    SelectClipRegion(ReadBuffer(data, dataSize), data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                    DrawBitmapRect(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                    DrawImagePoints(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                    DrawImageRegion(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                    DrawImageRect(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                    SelectFontRecord(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                    DrawTextRecord(data, false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                    DrawTextRecord(data, true);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
                    DrawPolyBezier16(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
                    PlayPolygon(data);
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
                    // Both 16-bit poly-poly record types go to DrawPolyPolygon with false, unlike
                    // the 32-bit pair, which splits between DrawPolyPolyline and DrawPolyPolygon.
                    DrawPolyPolygon(ReadBuffer(data, dataSize), false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                    DrawPolyPolygon(ReadBuffer(data, dataSize), false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                    DrawPolyDraw(ReadBuffer(data, dataSize), false);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    FillWithTextureBrush(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                    SelectPen(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                    DrawAlphaBlend(data);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                    SetLayout(data);
                    break;
            }
        } catch (System.Exception) {
        }

        // Returning true on every path, even after a swallowed exception, tells the enumerator to
        // keep delivering records.
        return true;
    }

    /// <summary>
    /// A null header throws, but PlayRecord catches the exception, so in practice the header record
    /// is simply skipped.
    /// </summary>
    private void DrawEmbeddedBitmap(byte[] header) {
        if (header == null) {
            throw new System.ArgumentNullException("");
        }

        // ReadRectL advances offset past each rectangle it reads, so the two calls consume
        // consecutive rectangles from the start of the header.
        int offset = 0;
        System.Drawing.RectangleF bounds = MetafileBoundsReader.ToRectangle(ReadRectL(header, ref offset));
        MetafileBoundsReader.ToRectangle(ReadRectL(header, ref offset));
        // The map mode is set on the native device context before the window origin, so the origin
        // is applied under that mode.
        GdiNative.SetMapMode(GetDeviceContext().GetHandle(), 8);
        PointRecord previousOrigin = new PointRecord();
        // The window origin becomes the bounds' top-left corner truncated to integers; the
        // previous origin written into previousOrigin is not used.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // Resetting first means the translation below replaces any earlier transform instead of
        // stacking on it.
        GetGraphicsContext().ResetTransform();
        System.Drawing.PointF location = bounds.Location;
        // Absolute values make the shift always non-negative. For bounds at (-10, 5), offsetX = 10
        // and offsetY = 5, giving a translation of (11, 6) after the +1 below.
        float offsetX = System.Math.Abs(location.X);
        float offsetY = System.Math.Abs(location.Y);
        // When the origin is exactly (0, 0), no translation is applied at all, not even the
        // one-unit shift.
        if (location != System.Drawing.PointF.Empty) {
            GetGraphicsContext().TranslateTransform(offsetX + 1f, offsetY + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }

    private void FlushGraphics() {
        GetGraphicsContext().Flush();
    }

    /// <summary>
    /// The record's contents are not read; it is only checked for null, which throws into
    /// PlayRecord's catch.
    /// </summary>
    private void SaveState(byte[] record) {
        if (record == null) {
            throw new System.ArgumentNullException("");
        }

        // Native and managed state are saved together: the device context keeps the Graphics.Save
        // result so RestoreState can hand it back to Graphics.Restore.
        GdiNative.SaveDC(GetDeviceContext().GetHandle());
        GetDeviceContext().SetSavedState(GetGraphicsContext().Save());
        GetDeviceContext().SaveState();
    }

    private void RestoreState(byte[] record) {
        if (record == null) {
            throw new System.ArgumentNullException("");
        }

        // The saved-state index is the first four bytes of the record; a record shorter than four
        // bytes makes BitConverter throw, and PlayRecord swallows it.
        int savedIndex = System.BitConverter.ToInt32(record, 0);
        // The native device context is restored with the index exactly as read, while the managed
        // side restores from the state stored on the device context.
        GdiNative.RestoreDC(GetDeviceContext().GetHandle(), savedIndex);
        GetGraphicsContext().Restore(GetDeviceContext().GetSavedState());
        // After the restore, SetSavedState receives the integer index, whereas SaveState passes it
        // the value returned by Graphics.Save.
        GetDeviceContext().SetSavedState(savedIndex);
    }

    /// <summary>
    /// The record struct is read directly from unmanaged memory at the pointer.
    /// </summary>
    private void ApplyMiterLimit(nint data) {
        MiterLimitRecord record = (MiterLimitRecord)ReadRecordStruct(data, typeof(MiterLimitRecord));
        // The native call receives the unscaled miter limit; the previous limit it reports is
        // discarded.
        bool result = GdiNative.SetMiterLimit(GetDeviceContext().GetHandle(), record.MiterLimit, out float previousLimit);
        MetafileRendererBase.CheckResult(result);
        // The managed pen, if one is selected, gets the limit passed through ScaleValue rather
        // than the raw value sent to the native context.
        if (GetDeviceContext().GetPen() != null) {
            GetDeviceContext().GetPen().MiterLimit = ScaleValue(record.MiterLimit);
        }
    }

    /// <summary>
    /// Reads the transform record from unmanaged memory and keeps both the managed and the native
    /// transforms in step with it.
    /// </summary>
    private void ApplyWorldTransform(nint data) {
        TextMatrix record = (TextMatrix)ReadRecordStruct(data, typeof(TextMatrix));
        // The rotation in degrees is derived from the record and stored before UpdateTransform
        // runs, so the rebuilt managed transform reflects it.
        rotationAngle = ComputeRotationDegrees(record);
        UpdateTransform();
        // The managed rotation and transform are already updated when this native call runs, so
        // they stay changed even if its result then fails CheckResult.
        bool result = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref record.Transform, (int)record.Mode);
        MetafileRendererBase.CheckResult(result);
    }
}
