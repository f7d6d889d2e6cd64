/*
 * Replays the records of an EMF metafile onto a renderer, one record per call. The caller passes
 * each record type to Play. Play reads that record's remaining fields from the shared
 * EmfBinaryReader and forwards them to the renderer, to the current drawer's GDI context, or to
 * its handle table. The reader must sit just after a record's type and size fields when Play is
 * called, because every handler reads its fields in order from there. The text handlers also take
 * the record start to be the current position minus 8. Records that are not replayed are reported
 * through the warning sink, and some of them also set a flag the caller can query later.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Base;

/// <summary>
/// One instance serves one record stream, because the reader position, the renderer and the save
/// depth all carry over from one Play call to the next.
/// </summary>
internal class EmfRecordPlayer
 {
    #region 字段
    /// <summary>
    /// Handlers read their fields one after another from the current position, so the number, size
    /// and order of reads in each handler must match that record's layout.
    /// </summary>
    private readonly EmfBinaryReader reader;
    /// <summary>
    /// Declared as the base type but always built as an EmfRenderer in the constructor, which is
    /// why ObjectTable, DrawingContext and ResetRenderer can cast it without a check.
    /// </summary>
    private readonly MetafileRendererBase renderer;
    /// <summary>
    /// Receives every warning raised by WarnUnsupported, WarnSimplified and WarnRasterOperation.
    /// </summary>
    private readonly IWarningSink warnings;

    /// <summary>
    /// Set to true by the unsupported-drawing group in Play and by WarnRasterOperation; nothing in
    /// this class sets it back to false.
    /// </summary>
    private bool hasUnsupportedRecord;
    /// <summary>
    /// Counts SaveDC records still open, so that RestoreDC never pops a state this player did not
    /// push. The save and restore around each text record are paired, so they do not touch this
    /// counter.
    /// </summary>
    private int saveDepth;

    /// <summary>
    /// Also handed to the renderer. Here it only decides the second argument of the MoveToEx call,
    /// which is true when no cache was given or the cache is not ready.
    /// </summary>
    private PageCache pageCache;
    #endregion

    #region 构造方法
    /// <summary>
    /// 初始化 <c>EmfRecordPlayer</c> 类的新实例。
    /// </summary>
    /// <param name="stream">数据读取器</param>
    /// <param name="sizeF">尺寸</param>
    /// <param name="casted">记录读取器</param>
    /// <param name="warningProvider">警告接收者</param>
    /// <param name="sourceSystem">页面缓存</param>
    public EmfRecordPlayer(ByteReader stream, SizeF sizeF, EmfBinaryReader casted, IWarningSink warningProvider, PageCache sourceSystem)
    {
        // Records are read from the separate casted reader; the raw stream goes only to the
        // renderer.
        reader = casted;
        pageCache = sourceSystem;

        // The renderer is created with the same page cache as this player, and Prepare runs before
        // any record can be played.
        renderer = new EmfRenderer(stream, sizeF, true, sourceSystem);
        renderer.Prepare();

        warnings = warningProvider;
    }
    #endregion

    #region 属性
    /// <summary>
    /// 获取当前对象表。
    /// </summary>
    /// <value>当前对象表</value>
    public ContentStream ObjectTable()
    {
        // Gives the renderer's PageTransform result; PlaySetBackgroundColor inspects the last item
        // of this stream.
        return ((EmfRenderer)renderer).PageTransform();
    }

    /// <summary>
    /// 获取当前绘图上下文。
    /// </summary>
    /// <value>当前绘图上下文</value>
    public ContentStream DrawingContext()
    {
        // Gives the renderer's ResetTransform result.
        return ((EmfRenderer)renderer).ResetTransform();
    }

    /// <summary>
    /// 获取值，指示是否遇到了无法准确回放的记录。
    /// </summary>
    /// <value>
    /// <c>true</c> 遇到了无法准确回放的记录。
    /// <c>false</c> 所有记录均已准确回放。
    /// </value>
    public bool HasUnsupportedRecord()
    {
        return hasUnsupportedRecord;
    }

    /// <summary>
    /// 获取路径状态操作对象。
    /// </summary>
    /// <value>路径状态操作对象</value>
    private PathDrawer Drawer()
    {
        // Drawer, Gdi and Handles look up the renderer's current drawer on every call rather than
        // caching it, so they follow whichever drawer the renderer reports at that moment.
        return renderer.CurrentDrawer();
    }

    /// <summary>
    /// 获取当前 <c>GDI</c> 设备上下文。
    /// </summary>
    /// <value>当前 <c>GDI</c> 设备上下文</value>
    private GdiContext Gdi()
    {
        return renderer.CurrentDrawer().CurrentTransform();
    }

    /// <summary>
    /// 获取当前句柄管理器。
    /// </summary>
    /// <value>当前句柄管理器</value>
    private BrushSelection Handles()
    {
        return renderer.CurrentDrawer().Context();
    }
    #endregion

    #region 方法
    /// <summary>
    /// 重置渲染器画布。
    /// </summary>
    public void ResetRenderer()
    {
        ((EmfRenderer)renderer).ResetCanvas();
    }

    /// <summary>
    /// 回放指定记录。
    /// </summary>
    /// <param name="type">记录类型</param>
    public void Play(GdiEmfRecordType type)
    {
        // Each case must consume exactly the fields of its record type. The cases at the end read
        // nothing and only raise warnings.
        switch ( type ) {
            // The plain, "To" and 16-bit variants share one handler each and differ only in the
            // GdiPolyType flags. For example, EmfPolyBezierTo16 passes Poly16 | PolyTo, so the
            // handler reads 16-bit points and puts the current point in front of them.
            case GdiEmfRecordType.EmfPolyBezier:
                PlayPolyBezier(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolygon:
                PlayPolygon(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolyline:
                PlayPolyline(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolyBezierTo:
                PlayPolyBezier(GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolylineTo:
                PlayPolyline(GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolyPolyline:
                PlayPolyPolyline(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolyPolygon:
                PlayPolyPolygon(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfSetWindowExtEx:
                // The four window and viewport records each read a single size or point and pass
                // it straight to the mapping of the current GDI context.
                Gdi().Mapping().SetWindowExtent(reader.ReadSize());
                break;
            case GdiEmfRecordType.EmfSetWindowOrgEx:
                Gdi().Mapping().SetWindowOrigin(reader.ReadPoint());
                break;
            case GdiEmfRecordType.EmfSetViewportExtEx:
                Gdi().Mapping().SetViewportExtent(reader.ReadSize());
                break;
            case GdiEmfRecordType.EmfSetViewportOrgEx:
                Gdi().Mapping().SetViewportOrigin(reader.ReadPoint());
                break;
            case GdiEmfRecordType.EmfSetPixelV:
                PlaySetPixel();
                break;
            case GdiEmfRecordType.EmfSetMapMode:
                Gdi().Mapping().SetMapMode((GdiMapMode)reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfSetBkMode:
                Gdi().SetBackgroundMode((GdiBackgroundMode)reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfSetPolyFillMode:
                PlaySetPolyFillMode();
                break;
            case GdiEmfRecordType.EmfSetROP2:
                PlaySetRop2();
                break;
            case GdiEmfRecordType.EmfSetStretchBltMode:
                PlaySetStretchBltMode();
                break;
            case GdiEmfRecordType.EmfSetTextAlign:
                Gdi().SetTextAlign((GdiTextAlign)reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfSetTextColor:
                Gdi().SetTextColor(reader.ReadColor());
                break;
            case GdiEmfRecordType.EmfSetBkColor:
                PlaySetBackgroundColor();
                break;
            case GdiEmfRecordType.EmfOffsetClipRgn:
                Gdi().OffsetClip(reader.ReadSize());
                break;
            case GdiEmfRecordType.EmfMoveToEx:
                // EmfMoveToEx calls the drawer's LineTo, and its flag is true when there is no
                // page cache or the cache is not ready.
                Drawer().LineTo(reader.ReadPoint(), pageCache == null || !pageCache.IsReady());
                break;
            case GdiEmfRecordType.EmfSetMetaRgn:
                PlaySetMetaRegion();
                break;
            case GdiEmfRecordType.EmfExcludeClipRect:
                Gdi().ExcludeClip(reader.ReadRectangle());
                break;
            case GdiEmfRecordType.EmfIntersectClipRect:
                Gdi().IntersectClip(reader.ReadRectangle());
                break;
            case GdiEmfRecordType.EmfScaleViewportExtEx:
                Gdi().Mapping().ScaleViewportExtent(reader.ReadScale());
                break;
            case GdiEmfRecordType.EmfScaleWindowExtEx:
                Gdi().Mapping().ScaleWindowExtent(reader.ReadScale());
                break;
            case GdiEmfRecordType.EmfSaveDC:
                // The state is saved first and the depth counted afterwards, so the counter always
                // matches the number of SaveState calls made here.
                Drawer().SaveState();
                saveDepth++;
                break;
            case GdiEmfRecordType.EmfRestoreDC:
                // RestoreDC records with no matching SaveDC are ignored. The record's own state
                // index is not read, so each honored RestoreDC pops exactly one level.
                if ( saveDepth > 0 ) {
                    saveDepth--;
                    Drawer().RestoreState();
                }
                break;
            case GdiEmfRecordType.EmfSetWorldTransform:
                PlaySetWorldTransform();
                break;
            case GdiEmfRecordType.EmfModifyWorldTransform:
                PlayModifyWorldTransform();
                break;
            case GdiEmfRecordType.EmfSelectObject:
                // The object index is handed to the GDI context for selection, while
                // EmfDeleteObject below goes straight to the handle table.
                int i = reader.ReadInt32();
                Gdi().SelectObject(i);
                break;
            case GdiEmfRecordType.EmfCreatePen:
                PlayCreatePen();
                break;
            case GdiEmfRecordType.EmfCreateBrushIndirect:
                PlayCreateBrushIndirect();
                break;
            case GdiEmfRecordType.EmfDeleteObject:
                int l = reader.ReadInt32();
                Handles().DeleteObject(l);
                break;
            case GdiEmfRecordType.EmfEllipse:
                PlayEllipse();
                break;
            case GdiEmfRecordType.EmfRectangle:
                // EmfRectangle is drawn through FillRectangle using only the box read from the
                // record.
                renderer.FillRectangle(reader.ReadRectangle());
                break;
            case GdiEmfRecordType.EmfRoundRect:
                PlayRoundRect();
                break;
            case GdiEmfRecordType.EmfArc:
                PlayArc(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfChord:
                PlayChord();
                break;
            case GdiEmfRecordType.EmfPie:
                PlayPie();
                break;
            case GdiEmfRecordType.EmfCreatePalette:
                PlayCreatePalette();
                break;
            case GdiEmfRecordType.EmfLineTo:
                // EmfLineTo calls the drawer's MoveTo with the point it reads.
                Drawer().MoveTo(reader.ReadPoint());
                break;
            case GdiEmfRecordType.EmfArcTo:
                PlayArc(GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolyDraw:
                PlayPolyDraw(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfBeginPath:
                PlayBeginPath();
                break;
            case GdiEmfRecordType.EmfEndPath:
                PlayEndPath();
                break;
            case GdiEmfRecordType.EmfCloseFigure:
                PlayCloseFigure();
                break;
            case GdiEmfRecordType.EmfFillPath:
                PlayFillPath();
                break;
            case GdiEmfRecordType.EmfStrokeAndFillPath:
                PlayStrokeAndFillPath();
                break;
            case GdiEmfRecordType.EmfStrokePath:
                PlayStrokePath();
                break;
            case GdiEmfRecordType.EmfSelectClipPath:
                PlaySelectClipPath();
                break;
            case GdiEmfRecordType.EmfFillRgn:
                PlayFillRegion();
                break;
            case GdiEmfRecordType.EmfFrameRgn:
                PlayFrameRegion();
                break;
            case GdiEmfRecordType.EmfInvertRgn:
                PlayInvertRegion();
                break;
            case GdiEmfRecordType.EmfPaintRgn:
                PlayPaintRegion();
                break;
            case GdiEmfRecordType.EmfExtSelectClipRgn:
                PlayExtSelectClipRegion();
                break;
            case GdiEmfRecordType.EmfBitBlt:
                PlayBitBlt();
                break;
            case GdiEmfRecordType.EmfStretchBlt:
                PlayStretchBlt();
                break;
            case GdiEmfRecordType.EmfStretchDIBits:
                PlayStretchDIBits();
                break;
            case GdiEmfRecordType.EmfExtCreateFontIndirect:
                PlayCreateFont();
                break;
            case GdiEmfRecordType.EmfExtTextOutA:
                PlayExtTextOutA();
                break;
            case GdiEmfRecordType.EmfExtTextOutW:
                PlayExtTextOutW();
                break;
            case GdiEmfRecordType.EmfPolyBezier16:
                PlayPolyBezier(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolygon16:
                PlayPolygon(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyline16:
                PlayPolyline(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyBezierTo16:
                PlayPolyBezier(GdiPolyType.Poly16 | GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolylineTo16:
                PlayPolyline(GdiPolyType.Poly16 | GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolyPolyline16:
                PlayPolyPolyline(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyPolygon16:
                PlayPolyPolygon(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyDraw16:
                PlayPolyDraw(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfCreateMonoBrush:
                PlayCreateMonoBrush();
                break;
            case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
                PlayCreateDibPatternBrush();
                break;
            case GdiEmfRecordType.EmfExtCreatePen:
                PlayExtCreatePen();
                break;
            case GdiEmfRecordType.EmfPolyTextOutA:
                PlayPolyTextOutA();
                break;
            case GdiEmfRecordType.EmfPolyTextOutW:
                PlayPolyTextOutW();
                break;
            case GdiEmfRecordType.EmfSetICMMode:
                PlaySetIcmMode();
                break;
            // These drawing records are not replayed. Besides the warning they set
            // hasUnsupportedRecord, and none of their fields are read.
            case GdiEmfRecordType.EmfAngleArc:
            case GdiEmfRecordType.EmfExtFloodFill:
            case GdiEmfRecordType.EmfMaskBlt:
            case GdiEmfRecordType.EmfPlgBlt:
            case GdiEmfRecordType.EmfSetDIBitsToDevice:
            case GdiEmfRecordType.EmfSmallTextOut:
            case GdiEmfRecordType.EmfAlphaBlend:
            case GdiEmfRecordType.EmfTransparentBlt:
            case GdiEmfRecordType.EmfGradientFill:
                this.WarnUnsupported(type);
                hasUnsupportedRecord = true;
                break;
            // These records are skipped with the same warning, but they leave hasUnsupportedRecord
            // unchanged.
            case GdiEmfRecordType.EmfSetBrushOrgEx:
            case GdiEmfRecordType.EmfSetArcDirection:
            case GdiEmfRecordType.EmfSetMiterLimit:
            case GdiEmfRecordType.EmfFlattenPath:
            case GdiEmfRecordType.EmfWidenPath:
            case GdiEmfRecordType.EmfAbortPath:
            case GdiEmfRecordType.EmfGdiComment:
            case GdiEmfRecordType.EmfCreateColorSpace:
            case GdiEmfRecordType.EmfPixelFormat:
            case GdiEmfRecordType.EmfForceUFIMapping:
            case GdiEmfRecordType.EmfSetTextJustification:
            case GdiEmfRecordType.EmfColorMatchToTargetW:
            case GdiEmfRecordType.EmfCreateColorSpaceW:
                this.WarnUnsupported(type);
                break;
            // This group, together with any record type not listed anywhere, raises only the
            // simplified warning. EmfEOF lands here too.
            case GdiEmfRecordType.EmfEOF:
            case GdiEmfRecordType.EmfSetMapperFlags:
            case GdiEmfRecordType.EmfSetColorAdjustment:
            case GdiEmfRecordType.EmfSelectPalette:
            case GdiEmfRecordType.EmfSetPaletteEntries:
            case GdiEmfRecordType.EmfResizePalette:
            case GdiEmfRecordType.EmfRealizePalette:
            case GdiEmfRecordType.EmfReserved_069:
            case GdiEmfRecordType.EmfSetColorSpace:
            case GdiEmfRecordType.EmfDeleteColorSpace:
            case GdiEmfRecordType.EmfGLSRecord:
            case GdiEmfRecordType.EmfGLSBoundedRecord:
            case GdiEmfRecordType.EmfDrawEscape:
            case GdiEmfRecordType.EmfExtEscape:
            case GdiEmfRecordType.EmfStartDoc:
            case GdiEmfRecordType.EmfNamedEscape:
            case GdiEmfRecordType.EmfColorCorrectPalette:
            case GdiEmfRecordType.EmfSetICMProfileA:
            case GdiEmfRecordType.EmfSetICMProfileW:
            case GdiEmfRecordType.EmfSetLayout:
            case GdiEmfRecordType.EmfReserved_117:
            case GdiEmfRecordType.EmfSetLinkedUFIs:
            default:
                this.WarnSimplified(type);
                break;
        }
    }

    /// <summary>
    /// 报告不受支持的记录。
    /// </summary>
    /// <param name="type">记录类型</param>
    private void WarnUnsupported(GdiEmfRecordType type)
    {
        // The unsupported warning carries the record's readable name from RecordNames.Describe and
        // is filed under the Layout category.
        string name = RecordNames.Describe(type);
        warnings.Warn(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.b("", 10), name);
    }

    /// <summary>
    /// 报告被简化处理的记录。
    /// </summary>
    /// <param name="type">记录类型</param>
    private void WarnSimplified(GdiEmfRecordType type)
    {
        // The simplified warning is filed under MainContent and carries the raw numeric record
        // type instead of a name.
        warnings.Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 19), (int)type);
    }

    /// <summary>
    /// 回放 <c>EMF_SETBKCOLOR</c> 记录。
    /// </summary>
    private void PlaySetBackgroundColor()
    {
        Color2 color = reader.ReadColor();
        // The colour is stored in the GDI context first; the steps below only reuse it for an
        // outline.
        Gdi().SetBackgroundColor(color);

        // The outline is applied only when the object table is not empty, its last item is a
        // ContentStream, that stream holds exactly one item, and that item is a ShapePath; any
        // other shape returns without change.
        if ( ObjectTable().Count() <= 0 ) {
            return;
        }
        ContentStream last = ObjectTable().ItemAt(ObjectTable().Count() - 1) as ContentStream;
        if ( last == null ) {
            return;
        }
        ArrayList items = last.Items();
        if ( items.Count != 1 ) {
            return;
        }
        ShapePath path = items[0] as ShapePath;
        if ( path != null ) {
            path.Outline(new BorderSegment(color));
        }
    }

    /// <summary>
    /// 回放 <c>EMF_STRETCHDIBITS</c> 记录。
    /// </summary>
    private void PlayStretchDIBits()
    {
        int xDest, yDest, xSrc, ySrc, cxSrc, cySrc, cbBmiSrc, cbBitsSrc, cxDest, cyDest;
        GdiTernaryRasterOperation type;
        RectangleF a, b;

        // Field order here: the bounds, which are skipped; the destination x and y; the source x,
        // y, width and height; the bitmap-info offset, which is skipped; the bitmap-info size; the
        // bits offset, which is skipped; the bits size; the usage, which is skipped; the raster
        // operation; then the destination width and height.
        reader.ReadRectangle();
        xDest = reader.ReadInt32();
        yDest = reader.ReadInt32();
        xSrc = reader.ReadInt32();
        ySrc = reader.ReadInt32();
        cxSrc = reader.ReadInt32();
        cySrc = reader.ReadInt32();
        reader.ReadInt32();
        cbBmiSrc = reader.ReadInt32();
        reader.ReadInt32();
        cbBitsSrc = reader.ReadInt32();
        reader.ReadInt32();
        type = (GdiTernaryRasterOperation)reader.ReadInt32();
        cxDest = reader.ReadInt32();
        cyDest = reader.ReadInt32();

        a = new RectangleF(xSrc, ySrc, cxSrc, cySrc);
        b = new RectangleF(xDest, yDest, cxDest, cyDest);
        // This record carries no source transform, so a new TransformMatrix2 is passed in its
        // place.
        this.DrawBitmap(a, b, type, new TransformMatrix2(), cbBmiSrc, cbBitsSrc);
    }

    /// <summary>
    /// 回放 <c>EMF_BITBLT</c> 记录。
    /// </summary>
    private void PlayBitBlt()
    {
        this.PlayBlt(false);
    }

    /// <summary>
    /// 回放 <c>EMF_STRETCHBLT</c> 记录。
    /// </summary>
    private void PlayStretchBlt()
    {
        this.PlayBlt(true);
    }

    /// <summary>
    /// 回放位块传输记录。
    /// </summary>
    /// <param name="stretch">记录是否带有源尺寸</param>
    private void PlayBlt(bool stretch)
    {
        int xDest, yDest, cxDest, cyDest;
        GdiTernaryRasterOperation rop;
        int xSrc, ySrc;
        TransformMatrix2 transform;
        int cbBmiSrc, cbBitsSrc, cxSrc, cySrc;

        // Field order here: the bounds, which are skipped; the destination rectangle; the raster
        // operation; the source x and y; the source transform; the background colour and usage,
        // which are skipped; the bitmap-info offset, which is skipped; its size; the bits offset,
        // which is skipped; its size; and for StretchBlt only, the source width and height.
        reader.ReadRectangle();
        xDest = reader.ReadInt32();
        yDest = reader.ReadInt32();
        cxDest = reader.ReadInt32();
        cyDest = reader.ReadInt32();
        rop = (GdiTernaryRasterOperation)reader.ReadInt32();
        xSrc = reader.ReadInt32();
        ySrc = reader.ReadInt32();
        transform = reader.ReadTransform();
        reader.ReadColor();
        reader.ReadInt32();
        reader.ReadInt32();
        cbBmiSrc = reader.ReadInt32();
        reader.ReadInt32();
        cbBitsSrc = reader.ReadInt32();
        // BitBlt has no source size, so the source takes the destination size. For example, a
        // destination 100 wide and 50 high copies a 100 by 50 block starting at xSrc, ySrc.
        cxSrc = cxDest;
        cySrc = cyDest;
        if ( stretch ) {
            cxSrc = reader.ReadInt32();
            cySrc = reader.ReadInt32();
        }

        RectangleF source = new RectangleF(xSrc, ySrc, cxSrc, cySrc);
        RectangleF dest = new RectangleF(xDest, yDest, cxDest, cyDest);
        this.DrawBitmap(source, dest, rop, transform, cbBmiSrc, cbBitsSrc);
    }

    /// <summary>
    /// 绘制位图数据。
    /// </summary>
    /// <param name="sourceRect">源矩形</param>
    /// <param name="destRect">目标矩形</param>
    /// <param name="ropCode">三元光栅操作码</param>
    /// <param name="transform">源变换矩阵</param>
    /// <param name="bitmapInfoSize">位图信息长度</param>
    /// <param name="bitsSize">位图数据长度</param>
    private void DrawBitmap(RectangleF sourceRect, RectangleF destRect, GdiTernaryRasterOperation ropCode, TransformMatrix2 transform, int bitmapInfoSize, int bitsSize)
    {
        bool flag;

        // A bits size of zero means the record has no bitmap. In that case the copy branches draw
        // nothing and ReadWrappedImage is never called.
        flag = bitsSize > 0;
        switch ( ropCode ) {
            case GdiTernaryRasterOperation.SrcCopy:
                if ( flag ) {
                    // SrcCopy is the only operation drawn as an exact image copy through the
                    // source and destination rectangles and the transform.
                    renderer.DrawTransformedImage(sourceRect, destRect, transform, ImageFormatDetector.ReadWrappedImage(reader, bitmapInfoSize, bitsSize));
                }
                return;
            case GdiTernaryRasterOperation.PatCopy:
                // PatCopy fills the destination rectangle through DrawRectangle and reads no
                // bitmap, whatever the bits size.
                renderer.DrawRectangle(destRect);
                return;
            case GdiTernaryRasterOperation.SrcPaint:
            case GdiTernaryRasterOperation.SrcAnd:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcErase:
                // Operations that combine the source with the destination are drawn as a plain
                // copy and then reported. The flag is set only when an image was actually drawn.
                if ( flag ) {
                    renderer.DrawTransformedImage(sourceRect, destRect, transform, ImageFormatDetector.ReadWrappedImage(reader, bitmapInfoSize, bitsSize));
                    this.WarnRasterOperation(ropCode);
                }
                return;
            // This operation leaves the destination unchanged, so nothing is drawn and nothing is
            // reported.
            case GdiTernaryRasterOperation.D:
                return;
            default:
                // Any other operation reports a warning and draws nothing, so its bitmap bytes are
                // not read either.
                this.WarnRasterOperation(ropCode);
                return;
        }
    }

    /// <summary>
    /// 报告被替换的三元光栅操作。
    /// </summary>
    /// <param name="ropCode">三元光栅操作码</param>
    private void WarnRasterOperation(GdiTernaryRasterOperation ropCode)
    {
        // The warning names the raster operation through RecordNames.Describe, and the shared flag
        // is set so the caller knows the output is approximate.
        warnings.Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 18), RecordNames.Describe(ropCode));
        hasUnsupportedRecord = true;
    }

    /// <summary>
    /// 回放 <c>EMF_SETSTRETCHBLTMODE</c> 记录。
    /// </summary>
    private void PlaySetStretchBltMode()
    {
        Gdi().SetStretchBltMode((GdiStretchBltMode)reader.ReadInt32());
    }

    /// <summary>
    /// 回放 <c>EMF_MODIFYWORLDTRANSFORM</c> 记录。
    /// </summary>
    private void PlayModifyWorldTransform()
    {
        // [Offset]   Field Name    Data Type
        // 0          RecordType    DWORD
        // 4          Size          DWORD
        // 8          xform         XFORM
        // 32         iMode         DWORD
        TransformMatrix2 matrix;
        GdiTransformMode type;

        matrix = reader.ReadTransform();
        type = (GdiTransformMode)reader.ReadInt32();

        // Both world-transform handlers update the mapping first and then call renderer.EndPath,
        // in that order.
        Gdi().Mapping().ModifyWorldTransform(matrix, type);
        renderer.EndPath();
    }

    /// <summary>
    /// 回放 <c>EMF_SETWORLDTRANSFORM</c> 记录。
    /// </summary>
    private void PlaySetWorldTransform()
    {
        // 数据格式
        // [Offset]  Field Name    Data Type
        // 0         RecordType    DWORD
        // 4         Size          DWORD
        // 8         xform         XFORM

        var matrix = reader.ReadTransform();
        // SetWorldTransform reuses the modify path with the Set mode, so both records share one
        // way of applying a matrix.
        Gdi().Mapping().ModifyWorldTransform(matrix, GdiTransformMode.Set);
        renderer.EndPath();
    }

    /// <summary>
    /// 回放 <c>EMF_BEGINPATH</c> 记录。
    /// </summary>
    private void PlayBeginPath()
    {
        // The begin, end and close path records and the fill and stroke path records read no
        // fields; each one maps to a single parameterless renderer call.
        renderer.Initialize();
    }

    /// <summary>
    /// 回放 <c>EMF_ENDPATH</c> 记录。
    /// </summary>
    private void PlayEndPath()
    {
        renderer.Finish();
    }

    /// <summary>
    /// 回放 <c>EMF_CLOSEFIGURE</c> 记录。
    /// </summary>
    private void PlayCloseFigure()
    {
        renderer.BeginFrame();
    }

    /// <summary>
    /// 回放 <c>EMF_FILLPATH</c> 记录。
    /// </summary>
    private void PlayFillPath()
    {
        // EMF_FILLPATH is sent to renderer.UpdatePen, EMF_STROKEPATH to UpdateBrush and
        // EMF_STROKEANDFILLPATH to UpdateStyle. Keep these pairings in step with the renderer when
        // changing either side.
        renderer.UpdatePen();
    }

    /// <summary>
    /// 回放 <c>EMF_STROKEPATH</c> 记录。
    /// </summary>
    private void PlayStrokePath()
    {
        renderer.UpdateBrush();
    }

    /// <summary>
    /// 回放 <c>EMF_STROKEANDFILLPATH</c> 记录。
    /// </summary>
    private void PlayStrokeAndFillPath()
    {
        renderer.UpdateStyle();
    }

    /// <summary>
    /// 回放 <c>EMF_SETICMMODE</c> 记录。
    /// </summary>
    private void PlaySetIcmMode()
    {
        // 数据格式
        // [Offset]  Field Name       Data Type
        // 0         RecordType       DWORD
        // 4         Size             DWORD
        // 8         iMode            DWORD
        Gdi().SetIcmMode((GdiIcmMode)reader.ReadInt32());
    }

    /// <summary>
    /// 回放 <c>EMF_FILLRGN</c> 记录。
    /// </summary>
    private void PlayFillRegion()
    {
        // Field order here: the bounds, which are skipped; the region data size, which is skipped;
        // the brush index; then the region data. The region is filled with the resolved brush and
        // no outline style.
        reader.ReadRectangle();
        reader.ReadInt32();
        var num = reader.ReadInt32();
        var f = this.ReadRegion();

        renderer.DrawPathObject(f, null, Gdi().ResolveBrush(num));
    }

    /// <summary>
    /// 回放 <c>EMF_FRAMERGN</c> 记录。
    /// </summary>
    private void PlayFrameRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        var l = reader.ReadInt32();
        // The frame width is kept and the frame height is read and dropped, so the outline style
        // uses one width for every side.
        var num2 = reader.ReadInt32();
        reader.ReadInt32();

        var val = new ElementStyle(Gdi().ResolveBrush(l), num2);
        var n = this.ReadRegion();

        renderer.DrawPathObject(n, val, null);
    }

    /// <summary>
    /// 回放 <c>EMF_INVERTRGN</c> 记录。
    /// </summary>
    private void PlayInvertRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        var f = this.ReadRegion();

        // The inverted region is drawn with a Color2.Transparent style and no brush.
        renderer.DrawPathObject(f, new ElementStyle(Color2.Transparent), null);
    }

    /// <summary>
    /// 回放 <c>EMF_PAINTRGN</c> 记录。
    /// </summary>
    private void PlayPaintRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        var f = this.ReadRegion();
        // PaintRgn has no brush index of its own, so it fills with the brush currently selected in
        // the GDI context.
        renderer.DrawPathObject(f, null, Gdi().CurrentBrush());
    }

    /// <summary>
    /// 读取区域数据。
    /// </summary>
    /// <returns>区域数据</returns>
    private BitmapInfo ReadRegion()
    {
        // Every region handler reads its region through this BitmapInfo, which takes its fields
        // from the shared reader.
        var info = new BitmapInfo();
        info.Read(reader);
        return info;
    }

    /// <summary>
    /// 回放 <c>EMF_EXTSELECTCLIPRGN</c> 记录。
    /// </summary>
    private void PlayExtSelectClipRegion()
    {
        int num;
        GdiRegionMode type;
        Region b;

        num = reader.ReadInt32();
        type = (GdiRegionMode)reader.ReadInt32();

        // A non-zero region data size means a region follows and is combined with the clip using
        // the given mode. With a size of zero, only the Copy mode resets the clip, and any other
        // mode changes nothing.
        if ( num != 0 ) {
            b = RegionFactory.Read(reader);
            Gdi().SelectClipRegion(b, type);
            return;
        }
        if ( type == GdiRegionMode.Copy ) {
            Gdi().ResetClip();
        }
    }

    /// <summary>
    /// 回放 <c>EMF_SELECTCLIPPATH</c> 记录。
    /// </summary>
    private void PlaySelectClipPath()
    {
        // 数据格式
        // [Offset]    Field Name      Data Type
        // 0           RecordType      DWORD
        // 4           Size            DWORD
        // 8           iMode           DWORD
        var type = (GdiRegionMode)reader.ReadInt32();

        renderer.SetClipRegion(type);
    }

    /// <summary>
    /// 回放 <c>EMF_SETMETARGN</c> 记录。
    /// </summary>
    private void PlaySetMetaRegion()
    {
        // No fields are read; the GDI context sets its meta region itself.
        Gdi().SetMetaRegion();
    }

    /// <summary>
    /// 回放 <c>EMF_SETPOLYFILLMODE</c> 记录。
    /// </summary>
    private void PlaySetPolyFillMode()
    {
        // 数据格式
        // [Offset]  Field Name       Data Type
        // 0         RecordType       DWORD
        // 4         Size             DWORD
        // 8         iMode            DWORD
        Gdi().SetFillMode((GdiFillMode)reader.ReadInt32());

        // The renderer is given the value read back from the GDI context rather than the raw
        // record value, so both always hold the same fill mode.
        renderer.SetFillMode(Gdi().FillMode());
    }

    /// <summary>
    /// 回放 <c>EMF_SETROP2</c> 记录。
    /// </summary>
    private void PlaySetRop2()
    {
        // 数据格式
        // [Offset]  Field Name    Data Type
        // 0         RecordType    DWORD
        // 4         Size          DWORD
        // 8         iMode         UINT32
        Gdi().SetRop2((GdiBinaryRasterOperation)reader.ReadUInt32());
    }

    /// <summary>
    /// 回放 <c>EMF_EXTTEXTOUTA</c> 记录。
    /// </summary>
    private void PlayExtTextOutA()
    {
        // The ANSI record shares the wide-record handler, so its text goes through the same
        // ReadString call.
        PlayExtTextOutW();
    }

    /// <summary>
    /// 绘制一段文本记录。
    /// </summary>
    /// <param name="offset">记录起始位置</param>
    /// <param name="graphicsMode">图形模式</param>
    /// <param name="dx">缩放比例</param>
    /// <param name="dy">缩放比例</param>
    private void DrawTextRecord(long offset, GdiGraphicsMode graphicsMode, float dx, float dy)
    {
        int d;
        int[] self;
        EmfExtTextOutOptions b;
        RectangleF rectF;
        string str;
        SizeF[] SizeFArray;
        PointF point;

        // The fields read here are: the reference point, the character count, the string offset,
        // the options, the rectangle and the spacing offset.
        point = reader.ReadPoint();
        d = reader.ReadInt32();
        // With a character count of zero the method returns right after the count, leaving the
        // rest of this text structure unread.
        if ( d == 0 ) {
            return;
        }
        var stringOffset = reader.ReadInt32();
        b = (EmfExtTextOutOptions)reader.ReadInt32();
        rectF = reader.ReadRectangle();
        var int3 = reader.ReadInt32();
        // The string offset counts from the record start. For example, a record starting at
        // position 1000 with a string offset of 76 moves the reader to 1076 before reading the
        // text.
        reader.BaseStream.Position = offset + stringOffset;
        // When the GlyphIndex option is set, the string holds glyph indices, and these are turned
        // into text through the current font.
        if ( (b & EmfExtTextOutOptions.GlyphIndex) == 0 ) {
            str = reader.ReadString(d);
        }
        else {
            self = reader.ReadGlyphIndices(d);
            str = this.GlyphsToText(self);
        }
        // The reader then jumps to the spacing array, which is also counted from the record start,
        // and reads one entry per character.
        reader.BaseStream.Position = offset + int3;
        SizeFArray = this.ReadCharOffsets(str, b);
        // The drawer state is saved before any clip change, so the Opaque and Clipped adjustments
        // last only for this text and are undone by the RestoreState below.
        Drawer().SaveState();
        if ( (b & EmfExtTextOutOptions.Opaque) != 0 ) {
            renderer.ClipRectangle(rectF);
        }
        if ( (b & EmfExtTextOutOptions.Clipped) != 0 ) {
            Gdi().IntersectClip(rectF);
        }
        renderer.DrawText(point, str, SizeFArray, graphicsMode, dx, dy);
        Drawer().RestoreState();
    }

    /// <summary>
    /// 将字形索引转换为文本。
    /// </summary>
    /// <param name="str">字形索引数组</param>
    /// <returns>对应的文本</returns>
    private string GlyphsToText(int[] str)
    {
        // When the current font, its font data or its metrics are null, the result is an empty
        // string. ReadCharOffsets then reads no spacing entries and the text draws nothing.
        if ( Gdi().Font() != null ) {
            if ( null != Gdi().Font().FontData() ) {
                if ( Gdi().Font().FontData().Metrics() != null ) {
                    FontMetrics metrics = Gdi().Font().FontData().Metrics();
                    int num;
                    var builder = new System.Text.StringBuilder(str.Length);
                    int[] numArray = str;
                    for ( num = 0 ; num < numArray.Length ; num++ ) {
                        int num2 = numArray[num];
                        // Each glyph index is looked up in the font metrics, and its code point is
                        // appended through BitMask.ToText, so the text follows the glyph order.
                        builder.Append(BitMask.ToText(metrics.GetGlyph(num2).CodePoint()));
                    }
                    return builder.ToString();
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取文本块偏移值。
    /// </summary>
    /// <param name="str">文本</param>
    /// <param name="options">扩展字符文本选项</param>
    /// <returns>文本块偏移值</returns>
    private SizeF[] ReadCharOffsets(string str, EmfExtTextOutOptions options)
    {
        ArrayList list;

        list = new ArrayList();
        // One spacing entry is produced per code point. A supplementary code point takes up two
        // UTF-16 units and so two entries, which are added together. For example, "a" followed by
        // U+1F600 reads three entries and returns two SizeF values.
        foreach ( int symbol in new CodePointEnumerator(str) ) {
            SizeF item;
            item = this.ReadCharOffset(options);
            if ( BitMask.IsSupplementary(symbol) ) {
                item += this.ReadCharOffset(options);
            }
            list.Add(item);
        }
        return (SizeF[])list.ToArray(typeof(SizeF));
    }

    /// <summary>
    /// 获取文本块偏移值。
    /// </summary>
    /// <param name="options">扩展字符文本选项</param>
    /// <returns>文本块偏移值</returns>
    private SizeF ReadCharOffset(EmfExtTextOutOptions options)
    {
        int width;
        int height;

        width = reader.ReadInt32();
        // With RtlReading the horizontal advance is negated, so the text advances to the left.
        if ( (options & EmfExtTextOutOptions.RtlReading) != 0 ) {
            width = -width;
        }
        // With Pdy each entry is an x,y pair and the y value is negated. For example, entries 10
        // and 3 give (10, -3). Without Pdy only x is read and the height is 0.
        if ( (options & EmfExtTextOutOptions.Pdy) != 0 ) {
            height = -reader.ReadInt32();
        }
        else {
            height = 0;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// 回放 <c>EMF_EXTTEXTOUTW</c> 记录。
    /// </summary>
    private void PlayExtTextOutW()
    {
        long a;
        GdiGraphicsMode b;
        float c;
        float d;

        // The type and size DWORDs have already been read, so subtracting 8 gives the record start
        // that DrawTextRecord uses for its string and spacing offsets.
        a = reader.BaseStream.Position - 8;
        // Field order here: the bounds, which are skipped; the graphics mode; the x and y scales;
        // then the text structure read by DrawTextRecord.
        reader.ReadRectangle();
        b = (GdiGraphicsMode)reader.ReadInt32();
        c = reader.ReadSingle();
        d = reader.ReadSingle();
        this.DrawTextRecord(a, b, c, d);
    }

    /// <summary>
    /// 回放 <c>EMF_POLYTEXTOUTW</c> 记录。
    /// </summary>
    private void PlayPolyTextOutW()
    {
        // The wide and ANSI poly-text records share one handler.
        this.PlayPolyTextOutA();
    }

    /// <summary>
    /// 回放 <c>EMF_POLYTEXTOUTA</c> 记录。
    /// </summary>
    private void PlayPolyTextOutA()
    {
        long temp;
        GdiGraphicsMode a;
        float c;
        float d;
        int count;
        int j;

        temp = reader.BaseStream.Position - 8;
        reader.ReadRectangle();
        a = (GdiGraphicsMode)reader.ReadInt32();
        c = reader.ReadSingle();
        d = reader.ReadSingle();
        // After the shared header comes the number of text structures. Each DrawTextRecord call
        // reads one of them, using the same record start as its base, and a count of zero draws
        // nothing.
        count = reader.ReadInt32();
        j = 0;
        while ( j < count ) {
            this.DrawTextRecord(temp, a, c, d);
            j++;
        }
    }

    /// <summary>
    /// 回放 <c>EMF_ROUNDRECT</c> 记录。
    /// </summary>
    private void PlayRoundRect()
    {
        RectangleF box = reader.ReadRectangle();
        SizeF corner = reader.ReadSize();
        // The corner size read after the box is handed to DrawEllipse together with the box.
        renderer.DrawEllipse(box, corner);
    }

    /// <summary>
    /// 回放 <c>EMF_SETPIXELV</c> 记录。
    /// </summary>
    private void PlaySetPixel()
    {
        PointF point = reader.ReadPoint();
        Color2 color = reader.ReadColor();
        renderer.DrawDot(point, color);
    }

    /// <summary>
    /// 在点队列前插入当前点。
    /// </summary>
    /// <param name="points">点队列</param>
    /// <returns>以当前点开头的点队列</returns>
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        // The result is one element longer, with the current point first. For example,
        // [(5,5),(9,2)] with current point (0,0) becomes [(0,0),(5,5),(9,2)].
        PointF[] result = new PointF[points.Length + 1];
        result[0] = Drawer().CurrentPoint();
        points.CopyTo(result, 1);
        return result;
    }

    /// <summary>
    /// 回放折线记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayPolyline(GdiPolyType type)
    {
        reader.ReadRectangle();
        PointF[] points = IsPoly16(type) ? reader.ReadPoints16() : reader.ReadPoints();
        // An empty point list returns before any drawing, so the current point also stays
        // unchanged for the "To" variants.
        if ( points.Length < 1 ) {
            return;
        }
        // "To" variants start at the current point and move the current point to their last point
        // afterwards; plain variants leave the current point alone.
        if ( IsPolyTo(type) ) {
            points = this.PrependCurrentPoint(points);
            renderer.DrawPolyline(points);
            Drawer().CurrentPoint(points[points.Length - 1]);
            return;
        }
        renderer.DrawPolyline(points);
    }

    /// <summary>
    /// 回放贝塞尔曲线记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayPolyBezier(GdiPolyType type)
    {
        reader.ReadRectangle();
        PointF[] points = IsPoly16(type) ? reader.ReadPoints16() : reader.ReadPoints();
        // Beziers follow the same rules as PlayPolyline but are drawn through FillPolyline.
        if ( points.Length < 1 ) {
            return;
        }
        if ( IsPolyTo(type) ) {
            points = this.PrependCurrentPoint(points);
            renderer.FillPolyline(points);
            Drawer().CurrentPoint(points[points.Length - 1]);
            return;
        }
        renderer.FillPolyline(points);
    }

    /// <summary>
    /// 回放多重折线记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayPolyPolyline(GdiPolyType type)
    {
        reader.ReadRectangle();
        PointF[][] points = IsPoly16(type) ? reader.ReadPolyPoints16() : reader.ReadPolyPoints();
        // Poly-polylines are drawn through DrawPolyPolygon; poly-polygons, below, go through
        // FillPolyPolygon.
        renderer.DrawPolyPolygon(points);
    }

    /// <summary>
    /// 回放多边形记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayPolygon(GdiPolyType type)
    {
        reader.ReadRectangle();
        PointF[] points = IsPoly16(type) ? reader.ReadPoints16() : reader.ReadPoints();
        // Unlike the polyline and Bezier handlers, polygons do not return early on an empty point
        // list; the array goes to ClosePolyline as read.
        renderer.ClosePolyline(points);
    }

    /// <summary>
    /// 回放多重多边形记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayPolyPolygon(GdiPolyType type)
    {
        reader.ReadRectangle();
        PointF[][] points = IsPoly16(type) ? reader.ReadPolyPoints16() : reader.ReadPolyPoints();
        renderer.FillPolyPolygon(points);
    }

    /// <summary>
    /// 回放 <c>EMF_POLYDRAW</c> 记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayPolyDraw(GdiPolyType type)
    {
        reader.ReadRectangle();
        int count = reader.ReadInt32();
        PointF[] points = IsPoly16(type) ? reader.ReadPoints16(count) : reader.ReadPoints(count);
        GdiPolyPointType[] types = reader.ReadPointTypes(count);
        // Points and types are read separately, so the loop bound is the smallest of the count and
        // both array lengths. This keeps every index below within both arrays.
        int limit = Math.Min(count, Math.Min(points.Length, types.Length));
        int index = 0;
        while ( index < limit ) {
            int start = index;
            // A MoveTo point only sets the current point. The same pass then checks the next point
            // for LineTo and BezierTo.
            if ( (types[index] & GdiPolyPointType.MoveTo) == GdiPolyPointType.MoveTo ) {
                Drawer().CurrentPoint(points[index]);
                index++;
            }
            if ( index < limit && (types[index] & GdiPolyPointType.LineTo) == GdiPolyPointType.LineTo ) {
                renderer.AddPoint(points[index]);
                Drawer().CurrentPoint(points[index]);
                // A CloseFigure bit on a line point ends the whole record, not just the current
                // figure.
                if ( (types[index] & GdiPolyPointType.CloseFigure) == GdiPolyPointType.CloseFigure ) {
                    return;
                }
                index++;
            }
            if ( index < limit && (types[index] & GdiPolyPointType.BezierTo) == GdiPolyPointType.BezierTo ) {
                // The three pre-incremented reads below need index + 3 to be under the limit. For
                // example, with limit 5 and index 1 they read points 2, 3 and 4; with index 2 the
                // method returns instead.
                if ( index + 3 >= limit ) {
                    return;
                }
                PointF[] bezier = new PointF[4];
                // The curve starts at the current point, and the current point moves to its last
                // control point afterwards.
                bezier[0] = Drawer().CurrentPoint();
                bezier[1] = points[++index];
                bezier[2] = points[++index];
                bezier[3] = points[++index];
                renderer.FillPolyline(bezier);
                Drawer().CurrentPoint(points[index]);
                if ( (types[index] & GdiPolyPointType.CloseFigure) == GdiPolyPointType.CloseFigure ) {
                    return;
                }
            }
            // A point with none of the three flags would otherwise leave the index unchanged and
            // loop forever, so it is skipped.
            if ( index == start ) {
                index++;
            }
        }
    }

    /// <summary>
    /// 回放弧线记录。
    /// </summary>
    /// <param name="type">点队列类型</param>
    private void PlayArc(GdiPolyType type)
    {
        RectangleF box = reader.ReadRectangle();
        PointF start = reader.ReadPoint();
        PointF end = reader.ReadPoint();
        renderer.DrawArc(box, start, end);
        // Only ArcTo moves the current point, and it moves it to the end radial point read from
        // the record.
        if ( (type & GdiPolyType.PolyTo) == GdiPolyType.PolyTo ) {
            Drawer().CurrentPoint(end);
        }
    }

    /// <summary>
    /// 回放 <c>EMF_ELLIPSE</c> 记录。
    /// </summary>
    private void PlayEllipse()
    {
        // 数据格式
        // [Offset]   Field Name    Data Type
        // 0          RecordType    DWORD
        // 4          Size          DWORD
        // 8          rclBox        RECTL
        RectangleF box = reader.ReadRectangle();
        // Ellipses read only their bounding box and are drawn through FillEllipse.
        renderer.FillEllipse(box);
    }

    /// <summary>
    /// 回放 <c>EMF_CHORD</c> 记录。
    /// </summary>
    private void PlayChord()
    {
        RectangleF box = reader.ReadRectangle();
        PointF start = reader.ReadPoint();
        PointF end = reader.ReadPoint();
        // Chords go to DrawChord and pies to FillArc, each with the same box and two radial
        // points.
        renderer.DrawChord(box, start, end);
    }

    /// <summary>
    /// 回放 <c>EMF_PIE</c> 记录。
    /// </summary>
    private void PlayPie()
    {
        RectangleF box = reader.ReadRectangle();
        PointF start = reader.ReadPoint();
        PointF end = reader.ReadPoint();
        renderer.FillArc(box, start, end);
    }

    /// <summary>
    /// 回放 <c>EMF_CREATEBRUSHINDIRECT</c> 记录。
    /// </summary>
    private void PlayCreateBrushIndirect()
    {
        // Each create handler lets its record class parse its own fields from the reader and then
        // registers the result in the current handle table, where later SelectObject and
        // DeleteObject records find it.
        BrushCreateRecord record = new BrushCreateRecord();
        record.ReadIndirect(reader);
        Handles().AddObject(record);
    }

    /// <summary>
    /// 回放 <c>EMF_CREATEDIBPATTERNBRUSHPT</c> 记录。
    /// </summary>
    private void PlayCreateDibPatternBrush()
    {
        BrushCreateRecord record = new BrushCreateRecord();
        record.ReadDibPattern(reader);
        Handles().AddObject(record);
    }

    /// <summary>
    /// 回放 <c>EMF_CREATEMONOBRUSH</c> 记录。
    /// </summary>
    private void PlayCreateMonoBrush()
    {
        BrushCreateRecord record = new BrushCreateRecord();
        // A monochrome brush is built with the text and background colours current when this
        // record is played.
        record.ReadMonochrome(reader, Gdi().TextColor(), Gdi().BackgroundColor());
        Handles().AddObject(record);
    }

    /// <summary>
    /// 回放 <c>EMF_EXTCREATEFONTINDIRECTW</c> 记录。
    /// </summary>
    private void PlayCreateFont()
    {
        FontCreateRecord record = new FontCreateRecord();
        record.Read(reader);
        Handles().AddObject(record);
    }

    /// <summary>
    /// 回放 <c>EMF_CREATEPEN</c> 记录。
    /// </summary>
    private void PlayCreatePen()
    {
        PenCreateRecord record = new PenCreateRecord();
        record.Read(reader);
        Handles().AddObject(record);
    }

    /// <summary>
    /// 回放 <c>EMF_EXTCREATEPEN</c> 记录。
    /// </summary>
    private void PlayExtCreatePen()
    {
        PenCreateRecord record = new PenCreateRecord();
        record.ReadExtended(reader);
        Handles().AddObject(record);
    }

    /// <summary>
    /// 回放 <c>EMF_CREATEPALETTE</c> 记录。
    /// </summary>
    private void PlayCreatePalette()
    {
        // Palettes are stored as an ObjectTable instance in the same handle table as pens, brushes
        // and fonts.
        ObjectTable record = new ObjectTable();
        record.Read(reader);
        Handles().AddObject(record);
    }
    #endregion

    #region 辅助方法
    /// <summary>
    /// 获取值，指示点队列是否为 <c>16</c> 位坐标。
    /// </summary>
    /// <param name="type">点队列类型</param>
    /// <returns>点队列为 <c>16</c> 位坐标时为 <c>true</c></returns>
    private static bool IsPoly16(GdiPolyType type)
    {
        // Both helpers test a single flag, so either one holds for combined values. For example,
        // Poly16 | PolyTo makes both true.
        return (type & GdiPolyType.Poly16) == GdiPolyType.Poly16;
    }

    /// <summary>
    /// 获取值，指示点队列是否从当前点开始。
    /// </summary>
    /// <param name="type">点队列类型</param>
    /// <returns>点队列从当前点开始时为 <c>true</c></returns>
    private static bool IsPolyTo(GdiPolyType type)
    {
        return (type & GdiPolyType.PolyTo) == GdiPolyType.PolyTo;
    }
    #endregion
}
