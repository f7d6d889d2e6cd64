/*
 * Plays back enhanced metafile records one at a time. The caller reads a record's 8-byte type and
 * size header and passes the type to PlayRecord. PlayRecord dispatches to a handler that reads the
 * rest of that record from the shared BinaryRecordReader and forwards geometry, text, bitmaps or
 * state changes to a canvas built around a PdfMetafilePlayer. Render state, the object registry
 * and the current point all live in the canvas's graphics state, so handlers reach them through
 * the private properties instead of keeping their own copies. Records that are not drawn are
 * reported to the WarningSink, and some of them also raise the flag exposed by
 * HasUnsupportedRecord. Finish resets the canvas once playback is over.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafilePlayer
{
    /// <summary>
    /// Fixed byte size of one EMRTEXT entry: reference point, character count, string offset,
    /// options, rectangle and advances offset. PolyTextOutA uses it to step from entry to entry,
    /// because DrawTextRecord leaves the reader wherever the string or advance data ended, or
    /// mid-entry when the count is zero.
    /// </summary>
    private const int EmrTextSize = 40;

    /// <summary>
    /// Shared parse cursor for every handler. Each handler must read its record's fields in file
    /// order, because the next read always starts where the previous one stopped.
    /// </summary>
    private readonly BinaryRecordReader reader;

    /// <summary>
    /// Created in the constructor as a PdfMetafilePlayer. ObjectStack, ObjectTable and Finish cast
    /// it back to that type.
    /// </summary>
    private readonly IMetafileCanvas canvas;

    private readonly WarningSink warningSink;

    /// <summary>
    /// Set by several ignored record types and by every ReportRasterOperation call. Nothing in this
    /// class clears it again, so it stays true once any such record has been played.
    /// </summary>
    private bool hasUnsupportedRecord;

    /// <summary>
    /// Number of SaveDC records not yet matched by a RestoreDC. It lets a RestoreDC with no
    /// outstanding save be dropped, so the graphics state is never popped below the level the
    /// metafile itself pushed. The Save/Restore pair inside DrawTextRecord leaves this count alone
    /// because it is balanced within that one call.
    /// </summary>
    private int saveDepth;

    /// <summary>
    /// Handed to the canvas at construction and read again by the MoveToEx case, where its IsDirty
    /// flag picks the second argument to MoveTo. It may be null.
    /// </summary>
    private LayoutCache layoutCache;

    /// <summary>
    /// The canvas is initialized here, before any record is played, so the first PlayRecord call
    /// already finds a ready graphics state.
    /// </summary>
    public MetafilePlayer(RenderContext6 context, SizeF pageSize, BinaryRecordReader reader, WarningSink warningSink, LayoutCache layoutCache)
    {
        this.reader = reader;
        this.layoutCache = layoutCache;
        canvas = new PdfMetafilePlayer(context, pageSize, true, layoutCache);
        canvas.Initialize();
        this.warningSink = warningSink;
    }

    /// <summary>
    /// Returns whatever the canvas's GetScaleTransform yields. The SetBkColor case treats the
    /// result as an indexable list and inspects its last entry.
    /// </summary>
    public DrawingElement ObjectStack
    {
        get { return ((PdfMetafilePlayer)canvas).GetScaleTransform(); }
    }

    /// <summary>
    /// Returns the result of the canvas's ResetTransform. Nothing in this class reads this
    /// property.
    /// </summary>
    public DrawingElement ObjectTable
    {
        get { return ((PdfMetafilePlayer)canvas).ResetTransform(); }
    }

    public bool HasUnsupportedRecord
    {
        get { return hasUnsupportedRecord; }
    }

    /// <summary>
    /// Fetched from the canvas on every access, so no handler keeps a graphics state reference
    /// across records or across Save/Restore.
    /// </summary>
    private GraphicsState3 GraphicsState
    {
        get { return canvas.GetGraphicsState(); }
    }

    /// <summary>
    /// Goes through the graphics state on each access, like GraphicsState. Window, viewport, clip,
    /// colors, fonts and modes are all set through this object.
    /// </summary>
    private GdiRenderState RenderState
    {
        get { return canvas.GetGraphicsState().GetRenderState(); }
    }

    /// <summary>
    /// Registry that create records add pens, brushes, fonts and palettes to, and that DeleteObject
    /// removes them from by index.
    /// </summary>
    private ItemRegistry Objects
    {
        get { return canvas.GetGraphicsState().GetObjects(); }
    }

    public void Finish()
    {
        ((PdfMetafilePlayer)canvas).Reset();
    }

    /// <summary>
    /// Precondition: the reader sits just after the record's 8-byte header, because the text
    /// handlers rebuild the record start by stepping back 8 bytes. Ignored records warn with their
    /// record name, while unhandled and unknown records warn with the raw numeric type. Some
    /// ignored records also set hasUnsupportedRecord, and none of the reporting cases read the
    /// record's payload.
    /// </summary>
    public void PlayRecord(GdiEmfRecordType recordType)
    {
        switch (recordType)
        {
            case GdiEmfRecordType.EmfPolyBezier:
                PolyBezier(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfPolygon:
                Polygon(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfPolyline:
                Polyline(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfPolyBezierTo:
                PolyBezier(GdiPolyType.PolyTo);
                return;
            case GdiEmfRecordType.EmfPolylineTo:
                Polyline(GdiPolyType.PolyTo);
                return;
            case GdiEmfRecordType.EmfPolyPolyline:
                PolyPolyline(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfPolyPolygon:
                PolyPolygon(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfSetWindowExtEx:
                // The window and viewport extent and origin records are passed straight to the
                // renderer, which keeps the mapping between logical and device space.
                RenderState.Renderer.SetWindowExtent(reader.ReadSize());
                return;
            case GdiEmfRecordType.EmfSetWindowOrgEx:
                RenderState.Renderer.SetWindowOrigin(reader.ReadPoint());
                return;
            case GdiEmfRecordType.EmfSetViewportExtEx:
                RenderState.Renderer.SetViewportExtent(reader.ReadSize());
                return;
            case GdiEmfRecordType.EmfSetViewportOrgEx:
                RenderState.Renderer.SetViewportOrigin(reader.ReadPoint());
                return;
            case GdiEmfRecordType.EmfSetBrushOrgEx:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfEOF:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSetPixelV:
                SetPixel();
                return;
            case GdiEmfRecordType.EmfSetMapperFlags:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSetMapMode:
                RenderState.Renderer.SetMapMode((GdiMapMode)reader.ReadInt32());
                return;
            case GdiEmfRecordType.EmfSetBkMode:
                RenderState.BackgroundMode = (GdiBackgroundMode)reader.ReadInt32();
                return;
            case GdiEmfRecordType.EmfSetPolyFillMode:
                SetPolyFillMode();
                return;
            case GdiEmfRecordType.EmfSetROP2:
                SetRop2();
                return;
            case GdiEmfRecordType.EmfSetStretchBltMode:
                SetStretchBltMode();
                return;
            case GdiEmfRecordType.EmfSetTextAlign:
                RenderState.TextAlign = (GdiTextAlign)reader.ReadInt32();
                return;
            case GdiEmfRecordType.EmfSetColorAdjustment:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSetTextColor:
                RenderState.TextColor = reader.ReadColor();
                return;
            // Besides storing the background color, this checks the last entry of ObjectStack. If
            // that entry is a DrawingElement holding exactly one child, and that child is a
            // GraphicsPath2, the path's fill is replaced by a solid brush of the new color. With
            // an empty stack, a different last entry, or zero or several children, only the render
            // state changes.
            case GdiEmfRecordType.EmfSetBkColor:
            {
                ColorValue color = reader.ReadColor();
                RenderState.SetBackgroundColor(color);
                if (ObjectStack.GetCount() > 0 && ObjectStack[ObjectStack.GetCount() - 1] is DrawingElement)
                {
                    ArrayList children = (ObjectStack[ObjectStack.GetCount() - 1] as DrawingElement).GetChildren();
                    if (children.Count == 1 && children[0] is GraphicsPath2)
                    {
                        (children[0] as GraphicsPath2).SetFill(new ColorBrush(color));
                    }
                }
                return;
            }
            case GdiEmfRecordType.EmfOffsetClipRgn:
                // The size read from the record is passed as is to SetClipExtent.
                RenderState.SetClipExtent(reader.ReadSize());
                return;
            case GdiEmfRecordType.EmfMoveToEx:
                // MoveTo gets false when a layout cache exists and is dirty. It gets true when
                // there is no cache or the cache is clean.
                if (layoutCache != null && layoutCache.IsDirty)
                {
                    GraphicsState.MoveTo(reader.ReadPoint(), false);
                }
                else
                {
                    GraphicsState.MoveTo(reader.ReadPoint(), true);
                }
                return;
            case GdiEmfRecordType.EmfSetMetaRgn:
                SetMetaRegion();
                return;
            case GdiEmfRecordType.EmfExcludeClipRect:
                RenderState.ExcludeClip(reader.ReadRectangle());
                return;
            case GdiEmfRecordType.EmfIntersectClipRect:
                RenderState.IntersectClip(reader.ReadRectangle());
                return;
            case GdiEmfRecordType.EmfScaleViewportExtEx:
                RenderState.Renderer.ScaleViewportExtent(reader.ReadScaleFactors());
                return;
            case GdiEmfRecordType.EmfScaleWindowExtEx:
                RenderState.Renderer.ScaleWindowExtent(reader.ReadScaleFactors());
                return;
            // Every save is counted, so that a later RestoreDC can tell whether there is anything
            // of the metafile's own to restore.
            case GdiEmfRecordType.EmfSaveDC:
                GraphicsState.Save();
                saveDepth++;
                return;
            // Each RestoreDC undoes exactly one save. The record's payload is never read here, and
            // with no outstanding SaveDC the record has no effect at all.
            case GdiEmfRecordType.EmfRestoreDC:
                if (saveDepth > 0)
                {
                    saveDepth--;
                    GraphicsState.Restore();
                }
                return;
            case GdiEmfRecordType.EmfSetWorldTransform:
                SetWorldTransform();
                return;
            case GdiEmfRecordType.EmfModifyWorldTransform:
                ModifyWorldTransform();
                return;
            case GdiEmfRecordType.EmfSelectObject:
                // Only the object index is read here, and the render state resolves it against the
                // registry.
                RenderState.SelectObject(reader.ReadInt32());
                return;
            case GdiEmfRecordType.EmfCreatePen:
                CreatePen();
                return;
            case GdiEmfRecordType.EmfCreateBrushIndirect:
                CreateBrushIndirect();
                return;
            case GdiEmfRecordType.EmfDeleteObject:
                Objects.Unregister(reader.ReadInt32());
                return;
            case GdiEmfRecordType.EmfAngleArc:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfEllipse:
                Ellipse();
                return;
            case GdiEmfRecordType.EmfRectangle:
                // The rectangle is drawn straight from the record with no extra state update.
                // Ellipse, RoundRect and the arc family go through their own handlers.
                canvas.DrawRectangle(reader.ReadRectangle());
                return;
            case GdiEmfRecordType.EmfRoundRect:
                RoundRect();
                return;
            case GdiEmfRecordType.EmfArc:
                Arc(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfChord:
                Chord();
                return;
            case GdiEmfRecordType.EmfPie:
                Pie();
                return;
            case GdiEmfRecordType.EmfSelectPalette:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfCreatePalette:
                CreatePalette();
                return;
            case GdiEmfRecordType.EmfSetPaletteEntries:
            case GdiEmfRecordType.EmfResizePalette:
            case GdiEmfRecordType.EmfRealizePalette:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfExtFloodFill:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfLineTo:
                // LineTo goes through the graphics state, which holds the current point, and not
                // through the canvas directly as in PolyDraw.
                GraphicsState.LineTo(reader.ReadPoint());
                return;
            case GdiEmfRecordType.EmfArcTo:
                Arc(GdiPolyType.PolyTo);
                return;
            case GdiEmfRecordType.EmfPolyDraw:
                PolyDraw(GdiPolyType.Default);
                return;
            case GdiEmfRecordType.EmfSetArcDirection:
            case GdiEmfRecordType.EmfSetMiterLimit:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfBeginPath:
                BeginPath();
                return;
            case GdiEmfRecordType.EmfEndPath:
                EndPath();
                return;
            case GdiEmfRecordType.EmfCloseFigure:
                CloseFigure();
                return;
            case GdiEmfRecordType.EmfFillPath:
                FillPath();
                return;
            case GdiEmfRecordType.EmfStrokeAndFillPath:
                StrokeAndFillPath();
                return;
            case GdiEmfRecordType.EmfStrokePath:
                StrokePath();
                return;
            case GdiEmfRecordType.EmfFlattenPath:
            case GdiEmfRecordType.EmfWidenPath:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSelectClipPath:
                SelectClipPath();
                return;
            case GdiEmfRecordType.EmfAbortPath:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfReserved_069:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfGdiComment:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfFillRgn:
                FillRegion();
                return;
            case GdiEmfRecordType.EmfFrameRgn:
                FrameRegion();
                return;
            case GdiEmfRecordType.EmfInvertRgn:
                InvertRegion();
                return;
            case GdiEmfRecordType.EmfPaintRgn:
                PaintRegion();
                return;
            case GdiEmfRecordType.EmfExtSelectClipRgn:
                ExtSelectClipRegion();
                return;
            case GdiEmfRecordType.EmfBitBlt:
                BitBlt();
                return;
            case GdiEmfRecordType.EmfStretchBlt:
                StretchBlt();
                return;
            case GdiEmfRecordType.EmfMaskBlt:
            case GdiEmfRecordType.EmfPlgBlt:
            case GdiEmfRecordType.EmfSetDIBitsToDevice:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfStretchDIBits:
                StretchDIBits();
                return;
            case GdiEmfRecordType.EmfExtCreateFontIndirect:
                CreateFont();
                return;
            case GdiEmfRecordType.EmfExtTextOutA:
                ExtTextOutA();
                return;
            case GdiEmfRecordType.EmfExtTextOutW:
                ExtTextOutW();
                return;
            case GdiEmfRecordType.EmfPolyBezier16:
                PolyBezier(GdiPolyType.Poly16);
                return;
            case GdiEmfRecordType.EmfPolygon16:
                Polygon(GdiPolyType.Poly16);
                return;
            case GdiEmfRecordType.EmfPolyline16:
                Polyline(GdiPolyType.Poly16);
                return;
            case GdiEmfRecordType.EmfPolyBezierTo16:
                PolyBezier(GdiPolyType.Poly16 | GdiPolyType.PolyTo);
                return;
            case GdiEmfRecordType.EmfPolylineTo16:
                Polyline(GdiPolyType.Poly16 | GdiPolyType.PolyTo);
                return;
            case GdiEmfRecordType.EmfPolyPolyline16:
                PolyPolyline(GdiPolyType.Poly16);
                return;
            case GdiEmfRecordType.EmfPolyPolygon16:
                PolyPolygon(GdiPolyType.Poly16);
                return;
            case GdiEmfRecordType.EmfPolyDraw16:
                PolyDraw(GdiPolyType.Poly16);
                return;
            case GdiEmfRecordType.EmfCreateMonoBrush:
                CreateMonoBrush();
                return;
            case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
                CreateDibPatternBrush();
                return;
            case GdiEmfRecordType.EmfExtCreatePen:
                ExtCreatePen();
                return;
            case GdiEmfRecordType.EmfPolyTextOutA:
                PolyTextOutA();
                return;
            case GdiEmfRecordType.EmfPolyTextOutW:
                PolyTextOutW();
                return;
            case GdiEmfRecordType.EmfSetICMMode:
                SetIcmMode();
                return;
            case GdiEmfRecordType.EmfCreateColorSpace:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSetColorSpace:
            case GdiEmfRecordType.EmfDeleteColorSpace:
            case GdiEmfRecordType.EmfGLSRecord:
            case GdiEmfRecordType.EmfGLSBoundedRecord:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfPixelFormat:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfDrawEscape:
            case GdiEmfRecordType.EmfExtEscape:
            case GdiEmfRecordType.EmfStartDoc:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSmallTextOut:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfForceUFIMapping:
                ReportIgnoredRecord(recordType);
                return;
            case GdiEmfRecordType.EmfNamedEscape:
            case GdiEmfRecordType.EmfColorCorrectPalette:
            case GdiEmfRecordType.EmfSetICMProfileA:
            case GdiEmfRecordType.EmfSetICMProfileW:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfAlphaBlend:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfSetLayout:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfTransparentBlt:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfReserved_117:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfGradientFill:
                ReportIgnoredRecord(recordType);
                hasUnsupportedRecord = true;
                return;
            case GdiEmfRecordType.EmfSetLinkedUFIs:
                ReportUnhandledRecord(recordType);
                return;
            case GdiEmfRecordType.EmfSetTextJustification:
            case GdiEmfRecordType.EmfColorMatchToTargetW:
            case GdiEmfRecordType.EmfCreateColorSpaceW:
                ReportIgnoredRecord(recordType);
                return;
            default:
                ReportUnhandledRecord(recordType);
                return;
        }
    }

    /// <summary>
    /// Warns with the Layout type and the human-readable record name from MetafileRecordNameLookup.
    /// It reads nothing further from the reader.
    /// </summary>
    private void ReportIgnoredRecord(GdiEmfRecordType recordType)
    {
        string recordName = MetafileRecordNameLookup.GetEmfRecordName(recordType);
        warningSink.Warn(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.DecodeString("", 14), recordName);
    }

    /// <summary>
    /// Warns with the MainContent type and the numeric record type, so record types that have no
    /// name lookup can still be identified in the warning.
    /// </summary>
    private void ReportUnhandledRecord(GdiEmfRecordType recordType)
    {
        warningSink.Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.DecodeString("", 14), (int)recordType);
    }

    /// <summary>
    /// Fields are read in EMR_STRETCHDIBITS order: bounds skipped, destination x and y, source x,
    /// y, width and height, bitmap-info offset skipped, header size, bits offset skipped, bits
    /// size, usage skipped, raster operation, then destination width and height. The two offsets
    /// are not used, so ImageLoader.ReadDib reads from wherever the reader stands after the last
    /// fixed field. The record carries no source transform, so a newly constructed TransformMatrix
    /// is passed.
    /// </summary>
    private void StretchDIBits()
    {
        reader.ReadRectangle();
        int xDest = reader.ReadInt32();
        int yDest = reader.ReadInt32();
        int xSrc = reader.ReadInt32();
        int ySrc = reader.ReadInt32();
        int cxSrc = reader.ReadInt32();
        int cySrc = reader.ReadInt32();
        reader.ReadInt32();
        int headerSize = reader.ReadInt32();
        reader.ReadInt32();
        int bitsSize = reader.ReadInt32();
        reader.ReadInt32();
        GdiTernaryRasterOperation rasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
        int cxDest = reader.ReadInt32();
        int cyDest = reader.ReadInt32();
        RectangleF source = new RectangleF(xSrc, ySrc, cxSrc, cySrc);
        RectangleF destination = new RectangleF(xDest, yDest, cxDest, cyDest);
        DrawBitmap(source, destination, rasterOperation, new TransformMatrix(), headerSize, bitsSize);
    }

    private void BitBlt()
    {
        // BitBlt has no source size fields, so BlitRecord(false) sets the source size equal to the
        // destination size.
        BlitRecord(false);
    }

    private void StretchBlt()
    {
        BlitRecord(true);
    }

    /// <summary>
    /// BitBlt and StretchBlt share every field up to the bits size. StretchBlt then adds the source
    /// width and height. For example, a BitBlt with destination size 100 by 50 and source origin
    /// (10, 20) gives the source rectangle (10, 20, 100, 50). The background color, usage and the
    /// two offsets are read only to move past them.
    /// </summary>
    private void BlitRecord(bool stretch)
    {
        reader.ReadRectangle();
        int xDest = reader.ReadInt32();
        int yDest = reader.ReadInt32();
        int cxDest = reader.ReadInt32();
        int cyDest = reader.ReadInt32();
        GdiTernaryRasterOperation rasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
        int xSrc = reader.ReadInt32();
        int ySrc = reader.ReadInt32();
        TransformMatrix transform = reader.ReadTransform();
        reader.ReadColor();
        reader.ReadInt32();
        reader.ReadInt32();
        int headerSize = reader.ReadInt32();
        reader.ReadInt32();
        int bitsSize = reader.ReadInt32();
        int cxSrc = cxDest;
        int cySrc = cyDest;
        if (stretch)
        {
            cxSrc = reader.ReadInt32();
            cySrc = reader.ReadInt32();
        }
        RectangleF source = new RectangleF(xSrc, ySrc, cxSrc, cySrc);
        RectangleF destination = new RectangleF(xDest, yDest, cxDest, cyDest);
        DrawBitmap(source, destination, rasterOperation, transform, headerSize, bitsSize);
    }

    /// <summary>
    /// The bitmap bits are read from the stream only in the cases that draw an image, and only when
    /// bitsSize is positive. With zero bits, SrcCopy and the four other source operations draw
    /// nothing and raise no warning.
    /// </summary>
    private void DrawBitmap(RectangleF source, RectangleF destination, GdiTernaryRasterOperation rasterOperation, TransformMatrix transform, int headerSize, int bitsSize)
    {
        bool hasBits = bitsSize > 0;
        switch (rasterOperation)
        {
            case GdiTernaryRasterOperation.SrcCopy:
                if (hasBits)
                {
                    canvas.DrawTransformedImage(source, destination, transform, ImageLoader.ReadDib(reader, headerSize, bitsSize));
                }
                break;
            // These four source operations are drawn as a plain copy of the image, and a warning
            // about the raster operation follows.
            case GdiTernaryRasterOperation.SrcErase:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcAnd:
            case GdiTernaryRasterOperation.SrcPaint:
                if (hasBits)
                {
                    canvas.DrawTransformedImage(source, destination, transform, ImageLoader.ReadDib(reader, headerSize, bitsSize));
                    ReportRasterOperation(rasterOperation);
                }
                break;
            // PatCopy needs no bitmap data. It fills the destination rectangle through the canvas
            // even when the record carries bits.
            case GdiTernaryRasterOperation.PatCopy:
                canvas.FillRectangle(destination);
                break;
            // This case draws nothing and raises no warning.
            case GdiTernaryRasterOperation.D:
                break;
            // Every other raster operation is skipped without reading its bits, then warned about
            // and flagged as unsupported.
            default:
                ReportRasterOperation(rasterOperation);
                break;
        }
    }

    /// <summary>
    /// Besides warning with the operation's name, this sets hasUnsupportedRecord, so every path
    /// through this method marks the playback as incomplete.
    /// </summary>
    private void ReportRasterOperation(GdiTernaryRasterOperation rasterOperation)
    {
        warningSink.Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.DecodeString("", 5), MetafileRecordNameLookup.GetTernaryRasterOperationName(rasterOperation));
        hasUnsupportedRecord = true;
    }

    private void SetStretchBltMode()
    {
        RenderState.StretchBltMode = (GdiStretchBltMode)reader.ReadInt32();
    }

    /// <summary>
    /// The transform and its combine mode are read in record order. ApplyPendingClip then runs
    /// after the renderer has the new world transform.
    /// </summary>
    private void ModifyWorldTransform()
    {
        TransformMatrix transform = reader.ReadTransform();
        GdiTransformMode mode = (GdiTransformMode)reader.ReadInt32();
        RenderState.Renderer.ModifyWorldTransform(transform, mode);
        canvas.ApplyPendingClip();
    }

    /// <summary>
    /// SetWorldTransform reuses the modify path with GdiTransformMode.Set, so both records end with
    /// the same ApplyPendingClip step.
    /// </summary>
    private void SetWorldTransform()
    {
        TransformMatrix transform = reader.ReadTransform();
        RenderState.Renderer.ModifyWorldTransform(transform, GdiTransformMode.Set);
        canvas.ApplyPendingClip();
    }

    private void BeginPath()
    {
        canvas.BeginPath();
    }

    private void EndPath()
    {
        canvas.EndPath();
    }

    /// <summary>
    /// CloseFigure is mapped to FlushRecords on the canvas.
    /// </summary>
    private void CloseFigure()
    {
        canvas.FlushRecords();
    }

    private void FillPath()
    {
        canvas.FillCurrentPath();
    }

    private void StrokePath()
    {
        canvas.FillPathWithBrush();
    }

    private void StrokeAndFillPath()
    {
        canvas.StrokeAndFillPath();
    }

    private void SetIcmMode()
    {
        RenderState.IcmMode = (GdiIcmMode)reader.ReadInt32();
    }

    /// <summary>
    /// The bounds and region data size are skipped, and the brush is looked up by the index read
    /// from the record. The region is drawn with no pen.
    /// </summary>
    private void FillRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        int brushIndex = reader.ReadInt32();
        RegionObject region = ReadRegionObject();
        canvas.DrawRectangles(region, null, RenderState.GetBrush(brushIndex));
    }

    /// <summary>
    /// The record gives a stroke width and height. Only the width is used, and the height is read
    /// to move past it. The pen takes its color or pattern from the brush at the given index.
    /// </summary>
    private void FrameRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        int brushIndex = reader.ReadInt32();
        int width = reader.ReadInt32();
        reader.ReadInt32();
        Pen2 pen = new Pen2(RenderState.GetBrush(brushIndex), width);
        RegionObject region = ReadRegionObject();
        canvas.DrawRectangles(region, pen, null);
    }

    /// <summary>
    /// The region is outlined with a black pen and not filled.
    /// </summary>
    private void InvertRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        RegionObject region = ReadRegionObject();
        canvas.DrawRectangles(region, new Pen2(ColorValue.Black), null);
    }

    /// <summary>
    /// Unlike FillRegion, this record names no brush, so the brush currently selected in the render
    /// state is used.
    /// </summary>
    private void PaintRegion()
    {
        reader.ReadRectangle();
        reader.ReadInt32();
        RegionObject region = ReadRegionObject();
        canvas.DrawRectangles(region, null, RenderState.CurrentBrush);
    }

    /// <summary>
    /// A new RegionObject parses its own data from the current reader position, so the caller must
    /// have read every field that comes before the region data.
    /// </summary>
    private RegionObject ReadRegionObject()
    {
        RegionObject region = new RegionObject();
        region.ReadRegion(reader);
        return region;
    }

    /// <summary>
    /// A region size of zero with Copy mode releases the clip. A size of zero with any other mode
    /// changes nothing. Otherwise RegionFactory parses the region, and it is combined with the
    /// current clip according to the mode.
    /// </summary>
    private void ExtSelectClipRegion()
    {
        int regionSize = reader.ReadInt32();
        GdiRegionMode mode = (GdiRegionMode)reader.ReadInt32();
        if (regionSize != 0)
        {
            Region region = RegionFactory.CreateRegion(reader);
            RenderState.ApplyClipRegion(region, mode);
        }
        else if (mode == GdiRegionMode.Copy)
        {
            RenderState.ReleaseClip();
        }
    }

    private void SelectClipPath()
    {
        GdiRegionMode mode = (GdiRegionMode)reader.ReadInt32();
        // The current path is combined with the clip by the canvas, using the mode read from the
        // record.
        canvas.CombineRegion(mode);
    }

    private void SetMetaRegion()
    {
        RenderState.ResetClip();
    }

    /// <summary>
    /// The fill mode is stored in the render state and also pushed to the canvas, so both see the
    /// same mode for later fills.
    /// </summary>
    private void SetPolyFillMode()
    {
        RenderState.FillMode = (GdiFillMode)reader.ReadInt32();
        canvas.SetFillMode(RenderState.FillMode);
    }

    private void SetRop2()
    {
        // The mode is read as an unsigned value, unlike the other mode records, which use
        // ReadInt32.
        RenderState.RasterOperation = (GdiBinaryRasterOperation)reader.ReadUInt32();
    }

    /// <summary>
    /// The ANSI variant goes through the same parser as the wide variant, so its string is also
    /// read by ReadString.
    /// </summary>
    private void ExtTextOutA()
    {
        ExtTextOutW();
    }

    /// <summary>
    /// Reads one EMRTEXT entry starting at the current position. recordStart must be the start of
    /// the enclosing record, because the string and advance offsets count from there. For example,
    /// with a record starting at 1000 and a string offset of 76, the text is read at 1076. A zero
    /// character count returns after reading only the point and the count.
    /// </summary>
    private void DrawTextRecord(long recordStart, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        PointF reference = reader.ReadPoint();
        int charCount = reader.ReadInt32();
        if (charCount == 0)
        {
            return;
        }
        int stringOffset = reader.ReadInt32();
        EmfExtTextOutOptions options = (EmfExtTextOutOptions)reader.ReadInt32();
        RectangleF rectangle = reader.ReadRectangle();
        int advancesOffset = reader.ReadInt32();
        reader.BaseStream.Position = recordStart + stringOffset;
        string text;
        // Without the GlyphIndex option the record holds characters, and with it the record holds
        // glyph ids that are mapped back to text through the current font.
        if ((options & EmfExtTextOutOptions.GlyphIndex) == 0)
        {
            text = reader.ReadString(charCount);
        }
        else
        {
            int[] glyphIndices = reader.ReadGlyphIndices(charCount);
            text = GlyphsToText(glyphIndices);
        }
        reader.BaseStream.Position = recordStart + advancesOffset;
        SizeF[] advances = ReadAdvances(text, options);
        // Save and Restore bracket the opaque fill, the clip intersection and the drawing, so the
        // intersection with the text rectangle applies to this string only. The opaque rectangle
        // is painted before the clip is narrowed.
        GraphicsState.Save();
        if ((options & EmfExtTextOutOptions.Opaque) != 0)
        {
            canvas.PaintRectangle(rectangle);
        }
        if ((options & EmfExtTextOutOptions.Clipped) != 0)
        {
            RenderState.IntersectClip(rectangle);
        }
        canvas.DrawString(reference, text, advances, graphicsMode, scaleX, scaleY);
        GraphicsState.Restore();
    }

    /// <summary>
    /// Returns an empty string when there is no current font, no font file or no glyph map. In that
    /// case ReadAdvances reads no advances and DrawString receives empty text. Otherwise each glyph
    /// id is looked up in the map and its code point is appended.
    /// </summary>
    private string GlyphsToText(int[] glyphIndices)
    {
        if (RenderState.CurrentFont == null || RenderState.CurrentFont.GetFontFile() == null || RenderState.CurrentFont.GetFontFile().GetGlyphMap() == null)
        {
            return string.Empty;
        }
        ItemRegistry2 glyphMap = RenderState.CurrentFont.GetFontFile().GetGlyphMap();
        StringBuilder text = new StringBuilder(glyphIndices.Length);
        foreach (int glyphIndex in glyphIndices)
        {
            text.Append(BitUtil.CodePointToString(glyphMap.FindByKey(glyphIndex).GetCodePoint()));
        }
        return text.ToString();
    }

    /// <summary>
    /// Builds one advance per code point. A supplementary code point uses two UTF-16 units, so it
    /// consumes two entries from the record's advance array, and they are added together. For
    /// example, a letter followed by an emoji reads three entries and returns two sizes, the second
    /// being the sum of entries two and three.
    /// </summary>
    private SizeF[] ReadAdvances(string text, EmfExtTextOutOptions options)
    {
        ArrayList advances = new ArrayList();
        foreach (int codePoint in new CodePointEnumerable(text))
        {
            SizeF advance = ReadAdvance(options);
            if (BitUtil.IsSupplementary(codePoint))
            {
                advance += ReadAdvance(options);
            }
            advances.Add(advance);
        }
        return (SizeF[])advances.ToArray(typeof(SizeF));
    }

    /// <summary>
    /// With RtlReading the horizontal advance is negated. With Pdy each entry is a dx, dy pair, and
    /// dy is negated, while without Pdy dy is 0. For example, dx 12 and dy 5 with both options set
    /// gives (-12, -5).
    /// </summary>
    private SizeF ReadAdvance(EmfExtTextOutOptions options)
    {
        int dx = reader.ReadInt32();
        if ((options & EmfExtTextOutOptions.RtlReading) != 0)
        {
            dx = -dx;
        }
        int dy = (options & EmfExtTextOutOptions.Pdy) != 0 ? -reader.ReadInt32() : 0;
        return new SizeF(dx, dy);
    }

    private void ExtTextOutW()
    {
        // The record start is 8 bytes back because PlayRecord's caller has already read the
        // record's type and size fields, 4 bytes each. DrawTextRecord needs this start to resolve
        // its offsets.
        long recordStart = reader.BaseStream.Position - 8L;
        reader.ReadRectangle();
        GdiGraphicsMode graphicsMode = (GdiGraphicsMode)reader.ReadInt32();
        float scaleX = reader.ReadSingle();
        float scaleY = reader.ReadSingle();
        DrawTextRecord(recordStart, graphicsMode, scaleX, scaleY);
    }

    private void PolyTextOutW()
    {
        PolyTextOutA();
    }

    /// <summary>
    /// The header fields match ExtTextOutW, followed by the number of EMRTEXT entries. All entries
    /// share the header's graphics mode and scales and the same record start for their offsets.
    /// </summary>
    private void PolyTextOutA()
    {
        long recordStart = reader.BaseStream.Position - 8L;
        reader.ReadRectangle();
        GdiGraphicsMode graphicsMode = (GdiGraphicsMode)reader.ReadInt32();
        float scaleX = reader.ReadSingle();
        float scaleY = reader.ReadSingle();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            long textStart = reader.BaseStream.Position;
            DrawTextRecord(recordStart, graphicsMode, scaleX, scaleY);
            // DrawTextRecord moves the reader to the string and advance data, so the position is
            // reset from the entry's own start. For example, an entry at 1036 is followed by the
            // next one at 1076.
            reader.BaseStream.Position = textStart + EmrTextSize;
        }
    }

    /// <summary>
    /// The rectangle and the corner size are both handed to DrawEllipse, which draws the rounded
    /// rectangle.
    /// </summary>
    private void RoundRect()
    {
        RectangleF rectangle = reader.ReadRectangle();
        SizeF corner = reader.ReadSize();
        canvas.DrawEllipse(rectangle, corner);
    }

    private void SetPixel()
    {
        PointF point = reader.ReadPoint();
        ColorValue color = reader.ReadColor();
        canvas.DrawPoint(point, color);
    }

    /// <summary>
    /// Returns a new array one longer than the input with the current point first. For example,
    /// current point (5, 5) and points [(10, 0), (10, 10)] give [(5, 5), (10, 0), (10, 10)]. The
    /// input array is left as it was.
    /// </summary>
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        PointF[] result = new PointF[points.Length + 1];
        result[0] = GraphicsState.GetCurrentPoint();
        points.CopyTo(result, 1);
        return result;
    }

    /// <summary>
    /// The 16-bit variants read short coordinates. An empty point list draws nothing and leaves the
    /// current point alone. The To variants start at the current point and then make the last point
    /// current, while plain Polyline never moves the current point.
    /// </summary>
    private void Polyline(GdiPolyType polyType)
    {
        reader.ReadRectangle();
        PointF[] points = IsPoly16(polyType) ? reader.ReadShortPoints() : reader.ReadPoints();
        if (points.Length < 1)
        {
            return;
        }
        if (IsPolyTo(polyType))
        {
            points = PrependCurrentPoint(points);
            canvas.DrawLines(points);
            GraphicsState.SetCurrentPoint(points[points.Length - 1]);
            return;
        }
        canvas.DrawLines(points);
    }

    /// <summary>
    /// For PolyBezierTo, prepending the current point turns 3n record points into the 3n + 1 that n
    /// cubic segments need. For example, three record points become one four-point segment starting
    /// at the current point.
    /// </summary>
    private void PolyBezier(GdiPolyType polyType)
    {
        reader.ReadRectangle();
        PointF[] points = IsPoly16(polyType) ? reader.ReadShortPoints() : reader.ReadPoints();
        if (points.Length < 1)
        {
            return;
        }
        if (IsPolyTo(polyType))
        {
            points = PrependCurrentPoint(points);
            canvas.DrawPolyline(points);
            GraphicsState.SetCurrentPoint(points[points.Length - 1]);
            return;
        }
        canvas.DrawPolyline(points);
    }

    private void PolyPolyline(GdiPolyType polyType)
    {
        reader.ReadRectangle();
        // Each inner array is one group of points from the record, and all groups go to the canvas
        // in a single call.
        PointF[][] lines = IsPoly16(polyType) ? reader.ReadShortPolyPoints() : reader.ReadPolyPoints();
        canvas.FillPolygons(lines);
    }

    /// <summary>
    /// Unlike Polyline, there is no empty check here, so whatever point array the reader returns is
    /// passed straight to FillPolygon.
    /// </summary>
    private void Polygon(GdiPolyType polyType)
    {
        reader.ReadRectangle();
        PointF[] points = IsPoly16(polyType) ? reader.ReadShortPoints() : reader.ReadPoints();
        canvas.FillPolygon(points);
    }

    private void PolyPolygon(GdiPolyType polyType)
    {
        reader.ReadRectangle();
        PointF[][] polygons = IsPoly16(polyType) ? reader.ReadShortPolyPoints() : reader.ReadPolyPoints();
        canvas.FillPolyPolygon(polygons);
    }

    /// <summary>
    /// Walks the points with their type bytes. A MoveTo entry only makes its point current, without
    /// drawing. A LineTo entry draws to its point and makes it current. A BezierTo entry builds a
    /// four-point curve from the current point and the next three points, then makes the last of
    /// them current. A CloseFigure flag on a line or on the last curve point ends the whole record
    /// at once, not just the figure.
    /// </summary>
    private void PolyDraw(GdiPolyType polyType)
    {
        reader.ReadRectangle();
        int count = reader.ReadInt32();
        PointF[] points = IsPoly16(polyType) ? reader.ReadPoints(count) : reader.ReadCountedPoints(count);
        GdiPolyPointType[] types = reader.ReadPointTypes(count);
        int index = 0;
        do
        {
            if ((types[index] & GdiPolyPointType.MoveTo) == GdiPolyPointType.MoveTo)
            {
                GraphicsState.SetCurrentPoint(points[index]);
                index++;
            }
            if ((types[index] & GdiPolyPointType.LineTo) == GdiPolyPointType.LineTo)
            {
                canvas.LineTo(points[index]);
                GraphicsState.SetCurrentPoint(points[index]);
                if ((types[index] & GdiPolyPointType.CloseFigure) == GdiPolyPointType.CloseFigure)
                {
                    return;
                }
                index++;
            }
            if ((types[index] & GdiPolyPointType.BezierTo) == GdiPolyPointType.BezierTo)
            {
                PointF[] bezier = new PointF[4];
                bezier[0] = GraphicsState.GetCurrentPoint();
                bezier[1] = points[++index];
                bezier[2] = points[++index];
                bezier[3] = points[++index];
                canvas.DrawPolyline(bezier);
                GraphicsState.SetCurrentPoint(points[index]);
                if ((types[index] & GdiPolyPointType.CloseFigure) == GdiPolyPointType.CloseFigure)
                {
                    return;
                }
            }
        }
        while (index < count);
    }

    /// <summary>
    /// Only ArcTo moves the current point, and it moves it to the end point read from the record.
    /// Arc leaves the current point unchanged.
    /// </summary>
    private void Arc(GdiPolyType polyType)
    {
        RectangleF bounds = reader.ReadRectangle();
        PointF start = reader.ReadPoint();
        PointF end = reader.ReadPoint();
        canvas.DrawArc(bounds, start, end);
        if ((polyType & GdiPolyType.PolyTo) == GdiPolyType.PolyTo)
        {
            GraphicsState.SetCurrentPoint(end);
        }
    }

    /// <summary>
    /// The bounding rectangle from the record is drawn as an oval.
    /// </summary>
    private void Ellipse()
    {
        RectangleF bounds = reader.ReadRectangle();
        bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        canvas.DrawOval(bounds);
    }

    /// <summary>
    /// Chord and Pie read the same bounds, start and end fields. They differ only in the canvas
    /// method they call.
    /// </summary>
    private void Chord()
    {
        RectangleF bounds = reader.ReadRectangle();
        PointF start = reader.ReadPoint();
        PointF end = reader.ReadPoint();
        canvas.DrawPie(bounds, start, end);
    }

    private void Pie()
    {
        RectangleF bounds = reader.ReadRectangle();
        PointF start = reader.ReadPoint();
        PointF end = reader.ReadPoint();
        canvas.DrawPieSlice(bounds, start, end);
    }

    /// <summary>
    /// Each create record parses itself into a new object that goes into the shared registry.
    /// SelectObject and DeleteObject later refer to it by index.
    /// </summary>
    private void CreateBrushIndirect()
    {
        MetafileBrush brush = new MetafileBrush();
        brush.ReadBrushFromRecord(reader);
        Objects.Register(brush);
    }

    private void CreateDibPatternBrush()
    {
        MetafileBrush brush = new MetafileBrush();
        brush.ReadPatternRecord(reader);
        Objects.Register(brush);
    }

    /// <summary>
    /// The pattern takes its colors from the text color and EffectiveColor that are in force when
    /// this record is played.
    /// </summary>
    private void CreateMonoBrush()
    {
        MetafileBrush brush = new MetafileBrush();
        brush.ReadPatternWithColors(reader, RenderState.TextColor, RenderState.EffectiveColor);
        Objects.Register(brush);
    }

    private void CreateFont()
    {
        FontObject font = new FontObject();
        font.Read(reader);
        Objects.Register(font);
    }

    private void CreatePen()
    {
        PenObject pen = new PenObject();
        pen.ReadPen(reader);
        Objects.Register(pen);
    }

    private void ExtCreatePen()
    {
        PenObject pen = new PenObject();
        pen.ReadExtendedPen(reader);
        Objects.Register(pen);
    }

    /// <summary>
    /// The palette is parsed into a BitmapRecord and kept in the same registry as pens, brushes and
    /// fonts.
    /// </summary>
    private void CreatePalette()
    {
        BitmapRecord palette = new BitmapRecord();
        palette.Read(reader);
        Objects.Register(palette);
    }

    /// <summary>
    /// The two flags are independent, so Poly16 combined with PolyTo makes both this test and
    /// IsPolyTo return true.
    /// </summary>
    private static bool IsPoly16(GdiPolyType polyType)
    {
        return (polyType & GdiPolyType.Poly16) == GdiPolyType.Poly16;
    }

    private static bool IsPolyTo(GdiPolyType polyType)
    {
        return (polyType & GdiPolyType.PolyTo) == GdiPolyType.PolyTo;
    }
}
