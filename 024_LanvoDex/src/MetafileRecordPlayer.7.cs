/*
 * Replays the records of an enhanced metafile onto a PDF graphics adapter and mirrors each state
 * change into a native GDI device context. CreateEnumProc hands PlayRecord to GDI+ enumeration,
 * and PlayRecord sends each record to a handler. Some handlers read straight from the record
 * pointer, and others get a copy made by ReadBytes. The handlers share the device context, which
 * holds the HDC, the current pen and the saved states, plus the pen and brush stores and the
 * graphics object kept by the base class. The header record opens the canvas and sets the window
 * origin, the end-of-file record closes it, and save and restore records push and pop state in
 * pairs.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

internal partial class MetafileRecordPlayer : DataSizes {
    [SpecialName]
    public override MetafileType RecordType() {
        return metafileType;
    }

    /// <summary>
    /// Returns the context built by the size-taking constructors; it stays null when the adapter
    /// constructor is used.
    /// </summary>
    [SpecialName]
    private DeviceContext GetDeviceContext() {
        return deviceContext;
    }

    /// <summary>
    /// The `as` cast yields null, not an exception, if the base holds an object that is not a
    /// PenStore.
    /// </summary>
    [SpecialName]
    private PenStore GetPenStore() {
        return base.GetPenStoreObject() as PenStore;
    }

    [SpecialName]
    private BrushStore GetBrushStore() {
        return base.GetBrushStoreObject() as BrushStore;
    }

    /// <summary>
    /// Creates fresh pen and brush stores and a device context of the given size, and records the
    /// metafile type reported by RecordType.
    /// </summary>
    public MetafileRecordPlayer(MetafileType type, SizeF size)
      : base() {
        metafileType = type;
        SetPenStore(new PenStore());
        SetBrushStore(new BrushStore());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Same setup as the constructor above, but metafileType keeps its default value.
    /// </summary>
    internal MetafileRecordPlayer(SizeF size)
      : base() {
        SetPenStore(new PenStore());
        SetBrushStore(new BrushStore());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Hands the adapter to the base and creates no stores or device context here.
    /// </summary>
    internal MetafileRecordPlayer(PdfGraphicsAdapter graphics)
      : base(graphics) {
    }

    /// <summary>
    /// The base is disposed first, then the local resources. Each field is set to null after
    /// disposal, so a second Dispose call skips both.
    /// </summary>
    public override void Dispose() {
        base.Dispose();
        if (deviceContext != null) {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (cachedResource != null) {
            cachedResource.Dispose();
            cachedResource = null;
        }
    }

    /// <summary>
    /// GDI+ calls the returned delegate once per record while the metafile is enumerated.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumProc() {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Record types with no case are ignored. The return value of true tells enumeration to go on
    /// to the next record.
    /// </summary>
    internal bool PlayRecord(
      EmfPlusRecordType recordType,
      int flags,
      int dataSize,
      IntPtr data,
      PlayRecordCallback callbackData) {
        // An exception from any handler is caught below and discarded, so a bad record is skipped
        // and playback continues.
        try {
            switch (recordType) {
                // The header record sets up the canvas and origin that later drawing records rely
                // on.
                case EmfPlusRecordType.EmfHeader:
                    PlayDrawImage(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    DrawBezierRecord(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    FillPolygonRecord(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    DrawPolyLineRecord(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    DrawPolyBezierToRecord(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    DrawPolylineToRecord(data);
                    break;
                // The boolean passed to the poly-poly and poly-draw handlers is true for the
                // 32-bit record types and false for their 16-bit counterparts.
                case EmfPlusRecordType.EmfPolyPolyline:
                    ReadPathRecord(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    DrawPolyPolygon(ReadBytes(data, dataSize), true);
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
                // Closes the canvas opened when the header record was played.
                case EmfPlusRecordType.EmfEof:
                    PlayEndOfFile();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    RenderDrawLine(data);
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
                    RenderStretchMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlign(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    SetFillColor(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    SetStrokeColor(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    ApplyTranslationRecord(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    MoveToPoint(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    RenderSetMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    DrawRectangleRecord(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    DrawRectangleWithBoundsRecord(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    ScaleViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExt(data);
                    break;
                // Save and restore both receive a copy of the record bytes, because restore reads
                // its level from them.
                case EmfPlusRecordType.EmfSaveDC:
                    PlaySaveDC(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    PlayRestoreDC(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    PlayModifyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    SelectObjectHandle(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    SetPen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    CreateBrush(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    SelectObject(ReadBytes(data, dataSize));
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
                // Both record types share one handler, and the flag separates EmfArcTo (true) from
                // EmfRoundArc (false).
                case EmfPlusRecordType.EmfRoundArc:
                    DrawArcTo(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    DrawArcPath(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    DrawPie(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    LineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    DrawArcTo(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    BuildGraphicsPath(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    SetArcDirectionRecord(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    PlaySetMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    BeginPath(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    EndPath(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    CloseFigure2(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    FillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    FillAndStrokePath(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    StrokePath(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    FlattenPathRecord(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    WidenPathRecord(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    SelectClipPath(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    AbortPath(data);
                    break;
                // Region records get both the copied bytes and the raw pointer, so the handler can
                // read either.
                case EmfPlusRecordType.EmfFillRgn:
                    FillRegionRecord(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    ReadRegionRecord(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    ReplayClipRegion(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    RenderDrawImagePoints(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    RenderDrawImageRect(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    RenderDrawCachedImage(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    RenderDrawImageRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    RenderDrawString(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    RenderDrawText(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    RenderDrawText(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    DrawBezier16Record(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    DrawPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    DrawPolyLine16Record(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    DrawPolyBezierTo16Record(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    DrawPolylineTo16Record(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    DrawPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    DrawPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    BuildGraphicsPath(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    RenderFillTexture(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    ApplyPen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    DrawBitmapRecord(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    SetLayout(data);
                    break;
            }
        } catch (Exception) {
        }
        return true;
    }

    /// <summary>
    /// Two bounding boxes are read in sequence from the header. The second is read only to move the
    /// offset past it, and its value is thrown away.
    /// </summary>
    private void PlayDrawImage(byte[] data) {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 19));
        int offset = 0;
        RectangleF bounds = BoundingBox3.ToRectangleF(ReadBoundingBox(data, ref offset));
        BoundingBox3.ToRectangleF(ReadBoundingBox(data, ref offset));
        // Sets a fixed map mode on the native context before the window origin is placed.
        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), 8);
        EmfPointConverter previousOrigin = default(EmfPointConverter);
        // The origin is cast to int, so fractions are truncated. For bounds at (10.7, 20.2) the
        // HDC gets (10, 20), while the translation below uses the exact floats. The previous
        // origin is not used.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        GetGraphics().BeginCanvas();
        PointF location = bounds.Location;
        // The translation is appended only when the origin is not (0,0). Bounds starting at (10,
        // 20) shift all later drawing by 10 and 20.
        if (location != PointF.Empty)
            GetGraphics().TranslateTransform2(location.X, location.Y, MatrixOrder.Append);
    }

    private void PlayEndOfFile() {
        this.GetGraphics().EndCanvas();
    }

    /// <summary>
    /// Only the null check touches the record bytes. The native save, the pushed graphics state and
    /// SaveContext must stay in this order to match the pops in PlayRestoreDC.
    /// </summary>
    private void PlaySaveDC(byte[] data) {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 8));
        GdiNative.SaveDC(GetDeviceContext().GetHdc());
        this.GetDeviceContext().PushState(this.GetGraphics().SaveState());
        this.GetDeviceContext().SaveContext();
    }

    private void PlayRestoreDC(byte[] data) {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 16));
        // The level is the first four bytes of the record. GDI reads a negative level as relative
        // to the current one, so -1 means the most recent save. A record shorter than four bytes
        // throws here, and PlayRecord discards the exception.
        int savedLevel = BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(this.GetDeviceContext().GetHdc(), savedLevel);
        // The graphics state is taken from the device context's saved states, then RestoreLevel
        // applies the same level to the context's own stack.
        GetGraphics().RestoreState(GetDeviceContext().GetSavedState());
        GetDeviceContext().RestoreLevel(savedLevel);
    }

    /// <summary>
    /// Reads a MiterInfo structure from the record pointer and sets that limit on the native
    /// context.
    /// </summary>
    private void PlaySetMiterLimit(IntPtr data) {
        Type type = typeof(MiterInfo);
        MiterInfo miterInfo =
          (MiterInfo)ReadStructure(data, type);
        float previousLimit;
        bool succeeded =
          GdiNative.SetMiterLimit(
            GetDeviceContext().GetHdc(),
            miterInfo.MiterLimit,
            out previousLimit);
        // CheckResult receives the native success flag before the managed pen is changed.
        CheckResult(succeeded);
        // Only an existing pen is changed, with the limit passed through ScaleLength. With no
        // current pen, only the native context gets the new limit.
        if (GetDeviceContext().GetPen() != null)
            GetDeviceContext().GetPen().MiterLimit = ScaleLength(miterInfo.MiterLimit);
    }

    private void PlayModifyWorldTransform(IntPtr data) {
        Type type = typeof(TransformInfo);
        TransformInfo transformInfo =
          (TransformInfo)ReadStructure(data, type);
        // The rotation angle is taken from the record and stored in worldAngle before
        // UpdateWorldTransform runs, so the update sees the new angle.
        this.worldAngle = GetAngleDegrees(transformInfo);
        this.UpdateWorldTransform();
        // The native context gets the same matrix, with the record's mode passed as an int.
        bool succeeded =
          GdiNative.ModifyWorldTransform(
            this.GetDeviceContext().GetHdc(),
            ref transformInfo.Transform,
            (int) transformInfo.Mode);
        CheckResult(succeeded);
    }
}
