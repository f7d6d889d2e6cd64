/*
 * Replays enhanced-metafile records: Graphics.EnumerateMetafile receives PlayRecord as its
 * callback and calls it once per record, and PlayRecord sends each record type to a handler.
 * Handlers drive two targets side by side: the native device context behind Context, used through
 * its handle and GdiNative calls, and the managed canvas from GetCanvas(). The object table and
 * the state stack live in the base class stores that the constructors fill. Several record types
 * have empty cases and are passed over. An exception from any handler is caught, and enumeration
 * goes on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

/// <summary>
/// Plays enhanced metafile records.
/// </summary>
internal partial class EmfRecordPlayer : DrawingBase {
    public override MetafileType MetafileType => type;

    /// <summary>
    /// Wraps metafileGraphics, the DeviceContext created in the first two constructors and released
    /// in Dispose; the handlers read its native handle, saved states and current pen through this
    /// property.
    /// </summary>
    DeviceContext Context
    {
        get { return metafileGraphics; }
    }

    ObjectTable ObjectTable
    {
        // Uses an "as" cast, so the result is null when the base object store holds some other
        // type.
        get { return GetObjectStore() as ObjectTable; }
    }

    ImageRegionCollection StateStack
    {
        // Uses an "as" cast like ObjectTable, so it is null unless the base image store is an
        // ImageRegionCollection.
        get { return GetImageStore() as ImageRegionCollection; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmfRecordPlayer"/> class.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="frameRect">The frame rect.</param>
    public EmfRecordPlayer(MetafileType type, SizeF frameRect){
        this.type = type;

        // Each player gets its own object table and image store, so objects created by one
        // metafile's records are not seen by another player.
        base.SetObjectStore(new ObjectTable());
        SetImageStore(new ImageRegionCollection());

        // The native device context is sized from the frame passed in; every GdiNative call made
        // by the handlers goes through its handle.
        metafileGraphics = new DeviceContext(frameRect);
    }
    /// <summary>
    /// Does the same setup as the public constructor but does not assign the type field.
    /// </summary>
    internal EmfRecordPlayer(SizeF frameRect) {
        base.SetObjectStore(new ObjectTable());
        SetImageStore(new ImageRegionCollection());

        metafileGraphics = new DeviceContext(frameRect);
    }
    /// <summary>
    /// Passes the source to the base constructor and creates neither stores nor a device context
    /// itself.
    /// </summary>
    internal EmfRecordPlayer(MetafileSource graphics): base(graphics) { }

    /// <inheritdoc/>
    public override void Dispose() {
        // The base class is disposed first, then the two graphics objects this class holds;
        // setting each field to null makes a second Dispose call skip them.
        base.Dispose();

        if(metafileGraphics != null) {
            metafileGraphics.Dispose();
            metafileGraphics = null;
        }

        if(mappingGraphics != null) {
            mappingGraphics.Dispose();
            mappingGraphics = null;
        }
    }
    /// <inheritdoc/>
    protected override Graphics.EnumerateMetafileProc EnumerateProc() {
        // The method group converts to the enumeration delegate because PlayRecord's parameter
        // list matches it.
        return PlayRecord;
    }

    /// <summary>
    /// Enumerates metafile records.
    /// </summary>
    /// <param name="emfType">The record type.</param>
    /// <param name="flags">The record flags.</param>
    /// <param name="dataSize">The data size.</param>
    /// <param name="data">The intptr to record data.</param>
    /// <param name="callbackData">The callback data.</param>
    /// <returns>Whether to continue enumeration.</returns>
    internal bool PlayRecord(EmfPlusRecordType emfType, int flags,
        int dataSize, IntPtr data, PlayRecordCallback callbackData) {
        // Every exception a handler throws, including the ArgumentNullException checks below,
        // lands in the empty catch, so one record that cannot be read does not stop the rest of
        // the metafile.
        try {

            // Handlers that take the IntPtr read their own structure from unmanaged memory. Those
            // given ReadRecordData(data, dataSize) work on a managed copy of dataSize bytes. The
            // region handlers receive both.
            switch(emfType) {
                case EmfPlusRecordType.EmfHeader:
                    PlayHeader(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    PlayPolyBezier(data);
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
                    // The bool is true for the plain record types and false for their "16"
                    // counterparts below, so one handler serves both point layouts.
                    PlayPolyPolyline(ReadRecordData(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(ReadRecordData(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    SetWindowExt(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    SetWindowOrg(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    SetViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    SetViewportOrg(data);
                    break;
                // Record types whose case is just a break are consumed with no effect on either
                // target.
                case EmfPlusRecordType.EmfSetBrushOrgEx:
                    break;
                case EmfPlusRecordType.EmfEof:
                    // The end-of-file record is the only place the canvas is flushed.
                    EndFrame();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    // A single-pixel record is drawn as a pen line rather than by setting one
                    // pixel.
                    DrawPenLine(data);
                    break;
                case EmfPlusRecordType.EmfSetMapperFlags:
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
                case EmfPlusRecordType.EmfSetROP2:
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlign(data);
                    break;
                case EmfPlusRecordType.EmfSetColorAdjustment:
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
                    ScaleViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExt(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    SaveState(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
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
                    // The flag is false here and true only for EmfArcTo, so one handler serves
                    // both arc records.
                    DrawArc(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    DrawChord(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    DrawPie(data);
                    break;
                case EmfPlusRecordType.EmfSelectPalette:
                    break;
                case EmfPlusRecordType.EmfCreatePalette:
                    break;
                case EmfPlusRecordType.EmfSetPaletteEntries:
                    break;
                case EmfPlusRecordType.EmfResizePalette:
                    break;
                case EmfPlusRecordType.EmfRealizePalette:
                    break;
                case EmfPlusRecordType.EmfExtFloodFill:
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    LineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    DrawArc(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    PlayPolyDraw(ReadRecordData(data, dataSize), true);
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
                    ExtendClipRegion(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    AbortPath(data);
                    break;
                case EmfPlusRecordType.EmfReserved069:
                    break;
                case EmfPlusRecordType.EmfGdiComment:
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    // The copied bytes and the raw pointer both go to the handler, so it can use
                    // either form of the record.
                    FillRegion(ReadRecordData(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfFrameRgn:
                    break;
                case EmfPlusRecordType.EmfInvertRgn:
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    PaintRegion(ReadRecordData(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    SelectClipRegion(ReadRecordData(data, dataSize), data);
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
                case EmfPlusRecordType.EmfPlgBlt:
                    break;
                case EmfPlusRecordType.EmfSetDIBitsToDevice:
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayStretchDIBits(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    DrawFontRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the ANSI text record and true for the wide-character
                    // one.
                    DrawExtTextOut(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    DrawExtTextOut(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    PlayPolyBezier16(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    PlayPolygon(data);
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
                    PlayPolyPolyline(ReadRecordData(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(ReadRecordData(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayPolyDraw(ReadRecordData(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateMonoBrush:
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    DrawBitmapRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    ApplyPenRecord(data);
                    break;
                case EmfPlusRecordType.EmfPolyTextOutA:
                    break;
                case EmfPlusRecordType.EmfPolyTextOutW:
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfCreateColorSpace:
                    break;
                case EmfPlusRecordType.EmfSetColorSpace:
                    break;
                case EmfPlusRecordType.EmfDeleteColorSpace:
                    break;
                case EmfPlusRecordType.EmfGlsRecord:
                    break;
                case EmfPlusRecordType.EmfGlsBoundedRecord:
                    break;
                case EmfPlusRecordType.EmfPixelFormat:
                    break;
                case EmfPlusRecordType.EmfDrawEscape:
                    break;
                case EmfPlusRecordType.EmfExtEscape:
                    break;
                case EmfPlusRecordType.EmfStartDoc:
                    break;
                case EmfPlusRecordType.EmfSmallTextOut:
                    break;
                case EmfPlusRecordType.EmfForceUfiMapping:
                    break;
                case EmfPlusRecordType.EmfNamedEscpae:
                    break;
                case EmfPlusRecordType.EmfColorCorrectPalette:
                    break;
                case EmfPlusRecordType.EmfSetIcmProfileA:
                    break;
                case EmfPlusRecordType.EmfSetIcmProfileW:
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    // Alpha-blend records go to PlayStretchDib, which is a different handler from
                    // the PlayStretchDIBits used for EmfStretchDIBits.
                    PlayStretchDib(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    SetLayout(data);
                    break;
                // Record types with no case of their own are ignored.
                default:
                    break;
            }
        }
        catch(Exception) {
        }

        // Always true, so this callback never ends enumeration early, even after a caught
        // exception.
        return true;
    }

    #region EMF region
    /// <summary>
    /// Processes the metafile header.
    /// </summary>
    /// <param name="data">The header.</param>
    private void PlayHeader(byte[] data) {
        if(data == null) {
            // Thrown inside PlayRecord's try, so a null header silently skips header setup.
            throw new ArgumentNullException(nameof(data));
        }

        // ReadBounds advances this offset by ref past the bounds it reads from the start of the
        // header.
        int offset = 0;

        RectangleF frame = BoundsRecord.ToRectangleF(ReadBounds(data, ref offset));

        // The mapping mode is set on the native context before the window origin, so the origin is
        // applied under that mode.
        GdiNative.SetMapMode(Context.GetHandle(), 8);
        // SetWindowOrgEx writes the previous window origin into this variable.
        GdiPoint windowOrigin = default(GdiPoint);

        // The origin is the frame's top-left corner truncated to integers, so a frame at (-10.7,
        // 3.2) sets origin (-10, 3).
        GdiNative.SetWindowOrgEx(Context.GetHandle(), (int)frame.X, (int)frame.Y, ref windowOrigin);

        // Clears any earlier canvas transform so that the translation below is the only one in
        // place after the header.
        GetCanvas().ResetTransform();

        PointF location = frame.Location;

        // Absolute values are taken, so a negative and a positive origin shift the drawing the
        // same way. A frame at (-10, 5) appends a translation of (11, 6), including the extra 1 on
        // each axis.
        float translationX = Math.Abs(location.X);
        float translationY = Math.Abs(location.Y);

        // PointF.Empty is (0, 0), so a frame starting at the origin gets no translation at all.
        if(location != PointF.Empty) {
            GetCanvas().TranslateTransform(translationX + 1f, translationY + 1f, MatrixOrder.Append);
        }
    }
    /// <summary>
    /// Specifies the end of an enhanced metafile. This is always the last record in a metafile.
    /// </summary>
    private void EndFrame() {
        // Pushes any pending canvas operations to their target at the end of the metafile.
        GetCanvas().Flush();
    }
    /// <summary>
    /// Saves the current state of the device context.
    /// </summary>
    /// <param name="data">The data.</param>
    private void SaveState(byte[] data) {
        // The record bytes are only checked for null; saving needs no field from them.
        if(data == null) {
            throw new ArgumentNullException(nameof(data));
        }

        // Native and managed state are saved together: SaveDC on the handle, then the
        // GraphicsState from the canvas is stored in the context and committed, keeping both
        // targets on the same save level.
        GdiNative.SaveDC(Context.GetHandle());
        Context.StoreState(GetCanvas().Save());
        Context.CommitState();
    }
    /// <summary>
    /// Restores the device context to a state saved by a preceding save record.
    /// </summary>
    /// <param name="data">The data.</param>
    private void RestoreState(byte[] data) {
        if(data == null) {
            throw new ArgumentNullException(nameof(data));
        }

        // The saved-state index comes from the first four bytes of the record and is passed
        // unchanged to RestoreDC; in GDI a negative value counts back from the most recent save.
        int restoreTo = BitConverter.ToInt32(data, 0);

        GdiNative.RestoreDC(Context.GetHandle(), restoreTo);
        // The canvas is restored from Context.CurrentState() before StoreState receives restoreTo;
        // swapping these two lines would change which state the canvas reads.
        GetCanvas().Restore(Context.CurrentState());
        Context.StoreState(restoreTo);
    }
    /// <summary>
    ///  Sets the miter limit for the design of joints between lines.
    /// </summary>
    /// <param name="record">The record data.</param>
    private void ApplyMiterLimit(IntPtr record) {
        // Copies the miter-limit structure out of the unmanaged record memory.
        MiterLimitRecord miterLimit = (MiterLimitRecord)ReadStructure(record, typeof(MiterLimitRecord));

        float oldLimit;
        // The native limit is set on the device context, and the previous limit returned through
        // oldLimit is not used afterwards.
        bool returns = GdiNative.SetMiterLimit(Context.GetHandle(), miterLimit.Limit, out oldLimit);

        // CheckResult receives the native call's success flag before the managed pen is changed.
        CheckResult(returns);

        // With no pen selected only the native limit changes. Otherwise the pen's limit is
        // converted from logical to device units through the X axis.
        if(Context.GetCurrentPen() != null) {
            Context.GetCurrentPen().MiterLimit = LogicalToDeviceX(miterLimit.Limit);
        }
    }
    /// <summary>
    ///  Modifies the current world-space to page-space transform.
    /// </summary>
    /// <param name="record">The record data.</param>
    private void ApplyWorldTransform(IntPtr record) {
        // The record holds both the matrix and the mode that says how it combines with the current
        // transform.
        TransformState state = (TransformState)ReadStructure(record, typeof(TransformState));

        // A managed matrix is built from the same record before the native call, so worldTransform
        // is updated even when CheckResult reports a failure.
        worldTransform = CreateMatrix(state);

        // Runs before the native call, since GDI accepts world-transform changes only in advanced
        // graphics mode.
        EnableAdvancedGraphicsMode();

        // The record's transform is passed by ref and its mode as an int, so the native context
        // combines the matrix with its own current transform.
        bool returns = GdiNative.ModifyWorldTransform(Context.GetHandle(), ref state.Transform, (int)state.Mode);

        CheckResult(returns);
    }
    #endregion EMF region
}
