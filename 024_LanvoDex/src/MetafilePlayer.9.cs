/*
 * Turns the records of an enhanced metafile into drawing calls. GetEnumerateProc hands
 * EnumerateRecord to Graphics.EnumerateMetafile, which calls it once per record; it then routes
 * the record to a handler, passing either the raw record pointer or a byte array built from
 * dataSize bytes of it. Two pieces of state move in step through the handlers: a native device
 * context reached through GetDeviceContext().GetHandle(), and the managed canvas from GetCanvas().
 * Saving, restoring, window origin and world transform are applied to both so they stay aligned.
 * ReleaseResources disposes both contexts once playback is done.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

/// <summary>
/// Plays the records of a Windows Enhanced Metafile (EMF) onto a drawing surface.
/// </summary>
internal partial class MetafilePlayer : MetafileRecordBase
{
    /// <summary>
    /// Returns the metafileType field, which only the public constructor assigns here; players
    /// built with the internal constructors keep whatever value it already holds.
    /// </summary>
    public override MetafileType MetafileType
    {
        get { return metafileType; }
    }

    private DeviceContext GetDeviceContext()
    {
        return deviceContext;
    }

    /// <summary>
    /// The as-cast yields null, not an exception, when the state on top of the stack is not a
    /// GraphicsState2.
    /// </summary>
    private GraphicsState2 GetGraphicsState()
    {
        return PeekGraphicsState() as GraphicsState2;
    }

    /// <summary>
    /// Like GetGraphicsState, returns null if the top font context is of another type.
    /// </summary>
    private FontContext GetFontContext()
    {
        return PeekFontContext() as FontContext;
    }

    /// <summary>
    /// Pushes a fresh graphics state and font context so the Get helpers have something to peek at,
    /// then creates the device context sized to the given size.
    /// </summary>
    public MetafilePlayer(MetafileType type, SizeF size)
    {
        this.metafileType = type;
        base.PushGraphicsState(new GraphicsState2());
        PushFontContext(new FontContext());
        this.deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Same setup as the public constructor except that metafileType is not assigned.
    /// </summary>
    internal MetafilePlayer(SizeF size)
    {
        base.PushGraphicsState(new GraphicsState2());
        PushFontContext(new FontContext());
        this.deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// This body pushes no graphics state or font context and creates no device context; any such
    /// setup rests with the base constructor taking the renderer.
    /// </summary>
    internal MetafilePlayer(BaseRenderer renderer)
        : base(renderer)
    {
    }

    /// <summary>
    /// Base resources are released first; then each context is disposed and set to null, so a
    /// second call finds both null and skips them.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();

        if (deviceContext != null)
        {
            deviceContext.Dispose();
            deviceContext = null;
        }

        if (tempContext != null)
        {
            tempContext.Dispose();
            tempContext = null;
        }
    }

    /// <summary>
    /// Wraps EnumerateRecord as the delegate that Graphics.EnumerateMetafile invokes for every
    /// record.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Dispatches a single metafile record to its handler.
    /// </summary>
    /// <returns>Always true, so that the enumeration continues.</returns>
    internal bool EnumerateRecord(
        EmfPlusRecordType recordType,
        int flags,
        int dataSize,
        IntPtr record,
        PlayRecordCallback callbackData)
    {
        // Any exception thrown by a handler is caught and ignored, so a single malformed or
        // unsupported record does not stop the remaining records from being played.
        try
        {
            // Records whose handlers take a byte array carry variable-length or indexed data
            // (arrays of points, regions, object indices); the others are read as structures
            // straight from the record pointer.
            switch (recordType)
            {
                // The header comes first and sets up the window origin and canvas translation that
                // later coordinates depend on.
                case EmfPlusRecordType.EmfHeader:
                    ApplyMetafileBounds(CopyBuffer(record, dataSize));
                    break;

                case EmfPlusRecordType.EmfPolyBezier:
                    PolyBezierRecord(record);
                    break;

                case EmfPlusRecordType.EmfPolygon:
                    PolygonRecord(record);
                    break;

                case EmfPlusRecordType.EmfPolyline:
                    PolylineRecord(record);
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo:
                    PolyBezierToRecord(record);
                    break;

                case EmfPlusRecordType.EmfPolyLineTo:
                    PolylineToRecord(record);
                    break;

                // The boolean passed to PolyPolylineRecord, PolyPolygonRecord and PolyDrawRecord
                // is true for the 32-bit record types and false for their 16-bit counterparts
                // further down.
                case EmfPlusRecordType.EmfPolyPolyline:
                    PolyPolylineRecord(CopyBuffer(record, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfPolyPolygon:
                    PolyPolygonRecord(CopyBuffer(record, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfSetWindowExtEx:
                    SetWindowExtRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    SetWindowOrgRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetViewportExtEx:
                    SetViewportExtRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    SetViewportOrgRecord(record);
                    break;

                // At end of file the canvas transform is reset so that transforms set by this
                // metafile do not carry over to later drawing.
                case EmfPlusRecordType.EmfEof:
                    ResetTransform();
                    break;

                case EmfPlusRecordType.EmfSetPixelV:
                    SetPixelRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetMapMode:
                    SetMapModeRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetBkMode:
                    SetBkModeRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetPolyFillMode:
                    SetPolyFillModeRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchBltModeRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlignRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetTextColor:
                    SetTextColorRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetBkColor:
                    SetBkColorRecord(record);
                    break;

                case EmfPlusRecordType.EmfOffsetClipRgn:
                    OffsetClipRegionRecord(record);
                    break;

                case EmfPlusRecordType.EmfMoveToEx:
                    MoveToRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetMetaRgn:
                    SetMetaRegionRecord(record);
                    break;

                case EmfPlusRecordType.EmfExcludeClipRect:
                    ExcludeClipRectRecord(record);
                    break;

                case EmfPlusRecordType.EmfIntersectClipRect:
                    IntersectClipRectRecord(record);
                    break;

                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    ScaleViewportExtRecord(record);
                    break;

                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExtRecord(record);
                    break;

                #region Save/Restore Graphics State
                // Both save and restore receive the record bytes so that the restore can read the
                // saved-state index.
                case EmfPlusRecordType.EmfSaveDC:
                    SaveState(CopyBuffer(record, dataSize));
                    break;

                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(CopyBuffer(record, dataSize));
                    break;
                #endregion

                case EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransformRecord(record);
                    break;

                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(record);
                    break;

                case EmfPlusRecordType.EmfSelectObject:
                    SelectObjectRecord(CopyBuffer(record, dataSize));
                    break;

                case EmfPlusRecordType.EmfCreatePen:
                    CreatePenRecord(record);
                    break;

                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    ApplyBrushRecord(record);
                    break;

                case EmfPlusRecordType.EmfDeleteObject:
                    DeleteObjectRecord(CopyBuffer(record, dataSize));
                    break;

                #region Shape drawing methods
                case EmfPlusRecordType.EmfAngleArc:
                    AngleArcRecord(record);
                    break;

                case EmfPlusRecordType.EmfEllipse:
                    DrawEllipseRecord(record);
                    break;

                case EmfPlusRecordType.EmfRectangle:
                    DrawRectangleRecord(record);
                    break;

                case EmfPlusRecordType.EmfRoundRect:
                    RoundRectRecord(record);
                    break;

                case EmfPlusRecordType.EmfRoundArc:
                    // ArcRecord is also used for EmfArcTo below, where the flag is true instead of
                    // false.
                    ArcRecord(record, false);
                    break;

                case EmfPlusRecordType.EmfChord:
                    ChordRecord(record);
                    break;

                case EmfPlusRecordType.EmfPie:
                    PieRecord(record);
                    break;
                #endregion

                case EmfPlusRecordType.EmfLineTo:
                    LineToRecord(record);
                    break;

                case EmfPlusRecordType.EmfArcTo:
                    ArcRecord(record, true);
                    break;

                case EmfPlusRecordType.EmfPolyDraw:
                    PolyDrawRecord(CopyBuffer(record, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfSetArcDirection:
                    SetArcDirectionRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetMiterLimit:
                    ApplyMiterLimit(record);
                    break;

                case EmfPlusRecordType.EmfBeginPath:
                    BeginPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfEndPath:
                    EndPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfCloseFigure:
                    CloseFigureRecord(record);
                    break;

                #region User path filling
                case EmfPlusRecordType.EmfFillPath:
                    FillPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    StrokeAndFillPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfStrokePath:
                    StrokePathRecord(record);
                    break;
                #endregion

                case EmfPlusRecordType.EmfFlattenPath:
                    FlattenPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfWidenPath:
                    WidenPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfSelectClipPath:
                    SelectClipPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfAbortPath:
                    AbortPathRecord(record);
                    break;

                case EmfPlusRecordType.EmfFillRgn:
                    // Region records get the byte array and also the original pointer, so the
                    // handler can use either form.
                    FillRegionRecord(CopyBuffer(record, dataSize), record);
                    break;

                case EmfPlusRecordType.EmfPaintRgn:
                    PaintRegionRecord(CopyBuffer(record, dataSize), record);
                    break;

                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    SelectClipRegionRecord(CopyBuffer(record, dataSize), record);
                    break;

                #region Bit Blts
                case EmfPlusRecordType.EmfBitBlt:
                    BitBltRecord(record);
                    break;

                case EmfPlusRecordType.EmfStretchBlt:
                    StretchBltRecord(record);
                    break;

                case EmfPlusRecordType.EmfMaskBlt:
                    MaskBltRecord(record);
                    break;
                #endregion

                case EmfPlusRecordType.EmfStretchDIBits:
                    StretchDIBitsRecord(record);
                    break;

                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    CreateFontRecord(record);
                    break;

                #region Text Out
                // The flag is false for the A record and true for the W record.
                case EmfPlusRecordType.EmfExtTextOutA:
                    ExtTextOutRecord(record, false);
                    break;

                case EmfPlusRecordType.EmfExtTextOutW:
                    ExtTextOutRecord(record, true);
                    break;
                #endregion

                case EmfPlusRecordType.EmfPolyBezier16:
                    PolyBezier16Record(record);
                    break;

                case EmfPlusRecordType.EmfPolygon16:
                    FillPolygonRecord(record);
                    break;

                case EmfPlusRecordType.EmfPolyline16:
                    Polyline16Record(record);
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo16:
                    PolyBezierTo16Record(record);
                    break;

                case EmfPlusRecordType.EmfPolylineTo16:
                    PolylineTo16Record(record);
                    break;

                // Both 16-bit poly-poly records are sent to PolyPolygonRecord with the 16-bit
                // flag.
                case EmfPlusRecordType.EmfPolyPolyline16:
                    PolyPolygonRecord(CopyBuffer(record, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfPolyPolygon16:
                    PolyPolygonRecord(CopyBuffer(record, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfPolyDraw16:
                    PolyDrawRecord(CopyBuffer(record, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    CreateDibPatternBrushRecord(record);
                    break;

                case EmfPlusRecordType.EmfExtCreatePen:
                    ApplyPenRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmModeRecord(record);
                    break;

                case EmfPlusRecordType.EmfAlphaBlend:
                    AlphaBlendRecord(record);
                    break;

                case EmfPlusRecordType.EmfSetLayout:
                    SetLayoutRecord(record);
                    break;

                // These record types are accepted and skipped without changing any state.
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

                // Record types not listed anywhere above are ignored too.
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
    /// Handles the metafile header: it positions the native window origin at the header bounds and
    /// shifts the canvas so content drawn at that origin lands inside the visible area.
    /// </summary>
    private void ApplyMetafileBounds(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        // ReadRectangle advances offset past each rectangle it reads, so the two calls read
        // consecutive rectangles from the start of the data.
        int offset = 0;
        RectangleF bounds = MetafileHelper.ToRectangleF(ReadRectangle(data, ref offset));
        // The second rectangle is read only to move the offset forward; its value is not used.
        MetafileHelper.ToRectangleF(ReadRectangle(data, ref offset));

        // The map mode is set on the native context before its window origin is changed.
        GdiNative.SetMapMode(GetDeviceContext().GetHandle(), 8);

        DevicePointConverter previousOrigin = default(DevicePointConverter);
        // The origin is truncated to whole device units; the previous origin written to
        // previousOrigin is not used afterwards.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);

        // The canvas is reset before the translation below is appended, so the translation is the
        // only offset applied at this point.
        GetCanvas().Reset();

        // The canvas is shifted by the absolute value of each origin coordinate plus one unit, so
        // negative and positive origins both move content right and down; for bounds at (-10, 5)
        // the translation is (11, 6). An origin at exactly (0, 0) adds no translation.
        PointF location = bounds.Location;
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);
        if (location != PointF.Empty)
            GetCanvas().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
    }

    /// <summary>
    /// Run at end of file; clears only the canvas transform, not the native device context.
    /// </summary>
    private void ResetTransform()
    {
        GetCanvas().ResetTransform();
    }

    /// <summary>
    /// The record data is only checked for null and not read otherwise.
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        // The native context, the canvas and the device context's own state are saved together so
        // RestoreState can undo all three at once; the value returned by the canvas save is handed
        // to UpdateState.
        GdiNative.SaveDC(GetDeviceContext().GetHandle());
        GetDeviceContext().UpdateState(GetCanvas().Save());
        GetDeviceContext().Save();
    }

    /// <summary>
    /// Reverses SaveState on the native context and the canvas from the index stored in the record.
    /// </summary>
    private void RestoreState(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        // The saved-state index is read from the first four bytes of the record data and passed
        // unchanged to the native RestoreDC.
        int savedIndex = BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(GetDeviceContext().GetHandle(), savedIndex);
        // The canvas is restored to the state the device context reports as saved, then the device
        // context is told which index was restored.
        GetCanvas().Restore(GetDeviceContext().GetSavedState());
        GetDeviceContext().UpdateState(savedIndex);
    }

    /// <summary>
    /// Updates the miter limit on the native context and, when a pen is selected, on that pen too,
    /// converting the value with ToDeviceWidth first.
    /// </summary>
    private void ApplyMiterLimit(IntPtr record)
    {
        MiterLimitRecord limit = (MiterLimitRecord)ReadStructure(record, typeof(MiterLimitRecord));

        float previousLimit;
        // CheckResult receives the success flag of the native call; the previous limit returned
        // through the out parameter is not used.
        bool result = GdiNative.SetMiterLimit(GetDeviceContext().GetHandle(), limit.Limit, out previousLimit);
        MetafileRecordBase.CheckResult(result);

        if (GetDeviceContext().GetPen() != null)
            GetDeviceContext().GetPen().MiterLimit = ToDeviceWidth(limit.Limit);
    }

    /// <summary>
    /// Updates the managed world transform first and then applies the same matrix and mode to the
    /// native context, so both keep the same transform.
    /// </summary>
    private void ApplyWorldTransform(IntPtr record)
    {
        SkewSource transform = (SkewSource)ReadStructure(record, typeof(SkewSource));
        // ComputeAngle turns the record's matrix and mode into the new worldTransform, which
        // UpdateWorldTransform then applies.
        worldTransform = ComputeAngle(transform);
        UpdateWorldTransform();

        // The matrix is passed by reference straight from the record structure, with the mode cast
        // to the integer the native call expects.
        bool result = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref transform.Matrix, (int)transform.Mode);
        MetafileRecordBase.CheckResult(result);
    }
}
