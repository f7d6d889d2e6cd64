/*
 * Plays back EMF records onto a MetafileCanvas, one record per ProcessRecord call. For each record
 * type, ProcessRecord reads the parameters from the shared reader and does one of three things:
 * updates the graphics state reached through GetState, adds a created pen, brush, font or palette
 * to the object list from GetObjects, or issues a drawing call on the canvas. Text records expect
 * the caller to have already consumed the record's 8-byte type-and-size header, because string and
 * spacing offsets are measured from the record start. Records that are not drawn go to the warning
 * sink, and some of them also raise the hasWarnings flag that callers can query.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfRecordPlayer
{
    /// <summary>
    /// Shared stream for every record; each handler must read exactly the fields its record layout
    /// has, in order, because later records continue from wherever this one leaves the position.
    /// </summary>
    private readonly BinaryReader2 reader;
    /// <summary>
    /// Typed as GraphicsCanvas but always assigned a MetafileCanvas in the constructor and never
    /// reassigned, so the casts in CurrentState, BaseState and ResetGraphics cannot fail.
    /// </summary>
    private readonly GraphicsCanvas canvas;
    private readonly WarningSink warnings;
    /// <summary>
    /// Set by the first group of ignored record types in ProcessRecord and by
    /// ReportUnsupportedRasterOperation; the second ignored group and unknown record types leave it
    /// unchanged.
    /// </summary>
    private bool hasWarnings;
    /// <summary>
    /// Count of EmfSaveDC records not yet matched by an EmfRestoreDC, used so that surplus restores
    /// are dropped instead of reaching the path object.
    /// </summary>
    private int saveDepth;
    /// <summary>
    /// May be null; EmfMoveToEx treats null the same as asjs returning false.
    /// </summary>
    private RenderOptions options;

    public EmfRecordPlayer(RenderContext3 context, SizeF size, BinaryReader2 reader, WarningSink warnings, RenderOptions options)
    {
        this.reader = reader;
        this.options = options;
        // The canvas is built with the same options object this player keeps, and
        // __n4523540f1504cd17100c4835 is called right after, before any record is played.
        canvas = new MetafileCanvas(context, size, true, options);
        canvas.__n4523540f1504cd17100c4835();
        this.warnings = warnings;
    }

    public PageObject CurrentState()
    {
        // Returns the object built by ScaledTransform; the EmfSetBkColor handler inspects its last
        // child, so text already emitted there can be recolored.
        return ((MetafileCanvas)canvas).ScaledTransform();
    }

    public PageObject BaseState()
    {
        return ((MetafileCanvas)canvas).IdentityTransform();
    }

    public bool HasWarnings()
    {
        return hasWarnings;
    }

    private PathBuilder GetPath()
    {
        return canvas.ila();
    }

    private GraphicsState3 GetState()
    {
        return canvas.ila().qws();
    }

    private RecordList GetObjects()
    {
        return canvas.ila().qwt();
    }

    /// <summary>
    /// Delegates to MetafileCanvas.Reset; saveDepth is not reset here, so save/restore counting
    /// carries across this call.
    /// </summary>
    public void ResetGraphics()
    {
        ((MetafileCanvas)canvas).Reset();
    }

    /// <summary>
    /// Caller passes the record type already read from the stream; the handler chosen here must
    /// consume the body. Types listed in no case fall to default and are reported by their numeric
    /// value.
    /// </summary>
    public void ProcessRecord(GdiEmfRecordType recordType)
    {
        switch (recordType)
        {
            case GdiEmfRecordType.EmfPolyBezier:
                PolyBezier(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolygon:
                Polygon(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolyline:
                Polyline(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolyBezierTo:
                PolyBezier(GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolylineTo:
                Polyline(GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolyPolyline:
                PolyPolyline(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfPolyPolygon:
                PolyPolygon(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfSetWindowExtEx:
                // Window and viewport extents are read as sizes via anzn, and origins as points
                // via anzi, then handed to the qvh object of the current state.
                GetState().qvh().__nd4735e3a265e16eee03f5971(reader.anzn());
                break;
            case GdiEmfRecordType.EmfSetWindowOrgEx:
                GetState().qvh().__n6b86b273ff34fce19d6b804e(reader.anzi());
                break;
            case GdiEmfRecordType.EmfSetViewportExtEx:
                GetState().qvh().__n6b86b273ff34fce19d6b804e(reader.anzn());
                break;
            case GdiEmfRecordType.EmfSetViewportOrgEx:
                GetState().qvh().__nd4735e3a265e16eee03f5971(reader.anzi());
                break;
            case GdiEmfRecordType.EmfSetPixelV:
                SetPixel();
                break;
            case GdiEmfRecordType.EmfSetMapMode:
                // The map mode is read as a raw 32-bit integer and cast straight to GdiMapMode
                // without range checks.
                GetState().qvh().__n6b86b273ff34fce19d6b804e((GdiMapMode)reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfSetBkMode:
                GetState().qvr((GdiBackgroundMode)reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfSetPolyFillMode:
                SetPolyFillMode();
                break;
            case GdiEmfRecordType.EmfSetROP2:
                SetRop2();
                break;
            case GdiEmfRecordType.EmfSetStretchBltMode:
                SetStretchBltMode();
                break;
            case GdiEmfRecordType.EmfSetTextAlign:
                GetState().qvr((GdiTextAlign)reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfSetTextColor:
                GetState().qvr(reader.anzq());
                break;
            // Besides storing the background color, this retints the most recent text: it takes
            // the last child of CurrentState and proceeds only if that child is a PageObject whose
            // ihq list holds exactly one TextElement. For example, a last child holding one
            // TextElement gets a Brush2 of the new color, while a child with two items, or no
            // children at all, leaves everything as it was.
            case GdiEmfRecordType.EmfSetBkColor:
                {
                    ColorValue color = reader.anzq();
                    GetState().qvp(color);
                    if (CurrentState().ihn() <= 0)
                    {
                        break;
                    }
                    PageObject last = CurrentState().ihm(CurrentState().ihn() - 1) as PageObject;
                    if (last == null)
                    {
                        break;
                    }
                    ArrayList items = last.ihq();
                    if (items.Count != 1)
                    {
                        break;
                    }
                    TextElement element = items[0] as TextElement;
                    if (element == null)
                    {
                        break;
                    }
                    BrushRecord brush = new Brush2(color);
                    element.ihx(brush);
                }
                break;
            case GdiEmfRecordType.EmfOffsetClipRgn:
                GetState().qvp(reader.anzn());
                break;
            case GdiEmfRecordType.EmfMoveToEx:
                // With options null or asjs false, the point goes to qwv with true; only an
                // options object where asjs is true passes false.
                if (options == null || !options.asjs())
                {
                    GetPath().qwv(reader.anzi(), true);
                }
                else
                {
                    GetPath().qwv(reader.anzi(), false);
                }
                break;
            case GdiEmfRecordType.EmfSetMetaRgn:
                SetMetaRegion();
                break;
            case GdiEmfRecordType.EmfExcludeClipRect:
                GetState().qvp(reader.anzo());
                break;
            case GdiEmfRecordType.EmfIntersectClipRect:
                GetState().qvr(reader.anzo());
                break;
            case GdiEmfRecordType.EmfScaleViewportExtEx:
                GetState().qvh().__n6b86b273ff34fce19d6b804e(reader.anzv());
                break;
            case GdiEmfRecordType.EmfScaleWindowExtEx:
                GetState().qvh().__n4e07408562bedb8b60ce05c1(reader.anzv());
                break;
            // qwu here and qwv in EmfRestoreDC form the pair that saveDepth counts.
            case GdiEmfRecordType.EmfSaveDC:
                GetPath().qwu();
                saveDepth++;
                break;
            case GdiEmfRecordType.EmfRestoreDC:
                // A restore with no outstanding save is ignored. For example, two EmfSaveDC
                // records followed by three EmfRestoreDC records call qwv twice, and the third
                // restore does nothing.
                if (saveDepth > 0)
                {
                    saveDepth--;
                    GetPath().qwv();
                }
                break;
            case GdiEmfRecordType.EmfSetWorldTransform:
                SetWorldTransform();
                break;
            case GdiEmfRecordType.EmfModifyWorldTransform:
                ModifyWorldTransform();
                break;
            case GdiEmfRecordType.EmfSelectObject:
                // Only the object index is passed on; the lookup of the created object happens
                // inside the state's qvp.
                GetState().qvp(reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfCreatePen:
                CreatePen();
                break;
            case GdiEmfRecordType.EmfCreateBrushIndirect:
                CreateBrushIndirect();
                break;
            case GdiEmfRecordType.EmfDeleteObject:
                // Removes by the index read from the record; objects are added in creation order
                // by the Create handlers below.
                GetObjects().aefg(reader.ReadInt32());
                break;
            case GdiEmfRecordType.EmfEllipse:
                Ellipse();
                break;
            case GdiEmfRecordType.EmfRectangle:
                // Rectangles need nothing but their bounds, so they go straight to the canvas
                // without a helper.
                canvas.__n4e07408562bedb8b60ce05c1(reader.anzo());
                break;
            case GdiEmfRecordType.EmfRoundRect:
                RoundRect();
                break;
            case GdiEmfRecordType.EmfArc:
                Arc(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfChord:
                Chord();
                break;
            case GdiEmfRecordType.EmfPie:
                Pie();
                break;
            case GdiEmfRecordType.EmfCreatePalette:
                CreatePalette();
                break;
            case GdiEmfRecordType.EmfLineTo:
                // LineTo reads a single point and uses the one-argument qwv overload, unlike the
                // two-argument form used by EmfMoveToEx.
                GetPath().qwv(reader.anzi());
                break;
            case GdiEmfRecordType.EmfArcTo:
                Arc(GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolyDraw:
                PolyDraw(GdiPolyType.Default);
                break;
            case GdiEmfRecordType.EmfBeginPath:
                BeginPath();
                break;
            case GdiEmfRecordType.EmfEndPath:
                EndPath();
                break;
            case GdiEmfRecordType.EmfCloseFigure:
                CloseFigure();
                break;
            case GdiEmfRecordType.EmfFillPath:
                FillPath();
                break;
            case GdiEmfRecordType.EmfStrokeAndFillPath:
                StrokeAndFillPath();
                break;
            case GdiEmfRecordType.EmfStrokePath:
                StrokePath();
                break;
            case GdiEmfRecordType.EmfSelectClipPath:
                SelectClipPath();
                break;
            case GdiEmfRecordType.EmfFillRgn:
                FillRegion();
                break;
            case GdiEmfRecordType.EmfFrameRgn:
                FrameRegion();
                break;
            case GdiEmfRecordType.EmfInvertRgn:
                InvertRegion();
                break;
            case GdiEmfRecordType.EmfPaintRgn:
                PaintRegion();
                break;
            case GdiEmfRecordType.EmfExtSelectClipRgn:
                ExtSelectClipRegion();
                break;
            case GdiEmfRecordType.EmfBitBlt:
                BitBlt();
                break;
            case GdiEmfRecordType.EmfStretchBlt:
                StretchBlt();
                break;
            case GdiEmfRecordType.EmfStretchDIBits:
                StretchDIBits();
                break;
            case GdiEmfRecordType.EmfExtCreateFontIndirect:
                ExtCreateFontIndirect();
                break;
            case GdiEmfRecordType.EmfExtTextOutA:
                ExtTextOutA();
                break;
            case GdiEmfRecordType.EmfExtTextOutW:
                ExtTextOutW();
                break;
            // The 16-bit record forms reuse the same handlers, with the Poly16 flag picking the
            // 16-bit point readers, and are combined with PolyTo for the -To variants.
            case GdiEmfRecordType.EmfPolyBezier16:
                PolyBezier(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolygon16:
                Polygon(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyline16:
                Polyline(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyBezierTo16:
                PolyBezier(GdiPolyType.Poly16 | GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolylineTo16:
                Polyline(GdiPolyType.Poly16 | GdiPolyType.PolyTo);
                break;
            case GdiEmfRecordType.EmfPolyPolyline16:
                PolyPolyline(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyPolygon16:
                PolyPolygon(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfPolyDraw16:
                PolyDraw(GdiPolyType.Poly16);
                break;
            case GdiEmfRecordType.EmfCreateMonoBrush:
                CreateMonoBrush();
                break;
            case GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
                CreateDibPatternBrush();
                break;
            case GdiEmfRecordType.EmfExtCreatePen:
                ExtCreatePen();
                break;
            case GdiEmfRecordType.EmfPolyTextOutA:
                PolyTextOutA();
                break;
            case GdiEmfRecordType.EmfPolyTextOutW:
                PolyTextOutW();
                break;
            case GdiEmfRecordType.EmfSetICMMode:
                SetIcmMode();
                break;
            // These record types are reported and also raise hasWarnings, and their bodies are not
            // read.
            case GdiEmfRecordType.EmfAngleArc:
            case GdiEmfRecordType.EmfExtFloodFill:
            case GdiEmfRecordType.EmfMaskBlt:
            case GdiEmfRecordType.EmfPlgBlt:
            case GdiEmfRecordType.EmfSetDIBitsToDevice:
            case GdiEmfRecordType.EmfSmallTextOut:
            case GdiEmfRecordType.EmfAlphaBlend:
            case GdiEmfRecordType.EmfTransparentBlt:
            case GdiEmfRecordType.EmfGradientFill:
                ReportIgnoredRecord(recordType);
                hasWarnings = true;
                break;
            // These record types are reported without raising hasWarnings, and their bodies are
            // not read either.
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
                ReportIgnoredRecord(recordType);
                break;
            default:
                ReportUnsupportedRecord(recordType);
                break;
        }
    }

    private void ReportIgnoredRecord(GdiEmfRecordType recordType)
    {
        string name = MetafileRecordNames.GetEmfRecordName(recordType);
        // The message text comes from PdfNamedAction.b, and the record's readable name from
        // MetafileRecordNames is its single format argument. This reports with
        // WarningTypeCore.Layout, while unsupported records use MainContent.
        warnings.__n5feceb66ffc86f38d952786c(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.b(string.Empty, 11), new object[] { name });
    }

    private void ReportUnsupportedRecord(GdiEmfRecordType recordType)
    {
        // Unlike ReportIgnoredRecord, this passes the numeric record type, since an unknown type
        // may have no name entry. hasWarnings is not set here.
        warnings.__n5feceb66ffc86f38d952786c(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b(string.Empty, 14), new object[] { (int)recordType });
    }

    /// <summary>
    /// Reads and discards the bounds first. The three discarded integers sit between the source
    /// size and headerSize, between headerSize and bitsSize, and between bitsSize and the raster
    /// operation. The offsets they carry are not used, so any image bytes are read from the stream
    /// position right after the destination height.
    /// </summary>
    private void StretchDIBits()
    {
        reader.anzo();
        int xDest = reader.ReadInt32();
        int yDest = reader.ReadInt32();
        int xSrc = reader.ReadInt32();
        int ySrc = reader.ReadInt32();
        int widthSrc = reader.ReadInt32();
        int heightSrc = reader.ReadInt32();
        reader.ReadInt32();
        int headerSize = reader.ReadInt32();
        reader.ReadInt32();
        int bitsSize = reader.ReadInt32();
        reader.ReadInt32();
        GdiTernaryRasterOperation operation = (GdiTernaryRasterOperation)reader.ReadInt32();
        int widthDest = reader.ReadInt32();
        int heightDest = reader.ReadInt32();
        RectangleF source = new RectangleF(xSrc, ySrc, widthSrc, heightSrc);
        RectangleF destination = new RectangleF(xDest, yDest, widthDest, heightDest);
        // No transform is carried by this record, so a new TransformMatrix is passed where the blt
        // records pass the one they read.
        DrawBitmap(source, destination, operation, new TransformMatrix(), headerSize, bitsSize);
    }

    private void BitBlt()
    {
        ProcessBlt(false);
    }

    private void StretchBlt()
    {
        ProcessBlt(true);
    }

    /// <summary>
    /// Shared by BitBlt and StretchBlt, whose layouts match up to bitsSize. Only StretchBlt then
    /// carries an explicit source width and height.
    /// </summary>
    private void ProcessBlt(bool stretch)
    {
        reader.anzo();
        int xDest = reader.ReadInt32();
        int yDest = reader.ReadInt32();
        int widthDest = reader.ReadInt32();
        int heightDest = reader.ReadInt32();
        GdiTernaryRasterOperation operation = (GdiTernaryRasterOperation)reader.ReadInt32();
        int xSrc = reader.ReadInt32();
        int ySrc = reader.ReadInt32();
        // After the transform, the anzq value and the next two integers are read and dropped to
        // keep the stream aligned with headerSize and bitsSize.
        TransformMatrix transform = reader.anzu();
        reader.anzq();
        reader.ReadInt32();
        reader.ReadInt32();
        int headerSize = reader.ReadInt32();
        reader.ReadInt32();
        int bitsSize = reader.ReadInt32();
        // Without stretching, the source is taken to be the destination size. For example, a
        // BitBlt of 100 by 50 at (10, 20) samples a 100 by 50 source at (xSrc, ySrc).
        int widthSrc = widthDest;
        int heightSrc = heightDest;
        if (stretch)
        {
            widthSrc = reader.ReadInt32();
            heightSrc = reader.ReadInt32();
        }
        RectangleF source = new RectangleF(xSrc, ySrc, widthSrc, heightSrc);
        RectangleF destination = new RectangleF(xDest, yDest, widthDest, heightDest);
        DrawBitmap(source, destination, operation, transform, headerSize, bitsSize);
    }

    /// <summary>
    /// The image bytes are read through ImageReader.irs only when an operation is drawn and
    /// bitsSize is positive. For PatCopy, D and unlisted operations, the image bytes stay unread.
    /// </summary>
    private void DrawBitmap(RectangleF source, RectangleF destination, GdiTernaryRasterOperation operation, TransformMatrix transform, int headerSize, int bitsSize)
    {
        bool hasBits = bitsSize > 0;
        switch (operation)
        {
            case GdiTernaryRasterOperation.SrcCopy:
                // A SrcCopy with bitsSize of zero draws nothing and raises no warning.
                if (hasBits)
                {
                    canvas.__n6b86b273ff34fce19d6b804e(source, destination, transform, ImageReader.irs(reader, headerSize, bitsSize));
                }
                break;
            case GdiTernaryRasterOperation.SrcPaint:
            case GdiTernaryRasterOperation.SrcErase:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcAnd:
                // These operations are drawn as plain copies and then reported, so the output can
                // differ from the requested combination with the destination.
                if (hasBits)
                {
                    canvas.__n6b86b273ff34fce19d6b804e(source, destination, transform, ImageReader.irs(reader, headerSize, bitsSize));
                    ReportUnsupportedRasterOperation(operation);
                }
                break;
            case GdiTernaryRasterOperation.PatCopy:
                // PatCopy fills the destination rectangle through the canvas without touching
                // source bits.
                canvas.__nd4735e3a265e16eee03f5971(destination);
                break;
            // The D operation leaves the destination as it is, so nothing is drawn and no warning
            // is raised.
            case GdiTernaryRasterOperation.D:
                break;
            default:
                ReportUnsupportedRasterOperation(operation);
                break;
        }
    }

    private void ReportUnsupportedRasterOperation(GdiTernaryRasterOperation operation)
    {
        // Reports the operation by its readable name and sets hasWarnings itself, unlike the
        // record-level reporters.
        warnings.__n5feceb66ffc86f38d952786c(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b(string.Empty, 1), new object[] { MetafileRecordNames.GetTernaryRasterOperationName(operation) });
        hasWarnings = true;
    }

    private void SetStretchBltMode()
    {
        GetState().qvr((GdiStretchBltMode)reader.ReadInt32());
    }

    private void ModifyWorldTransform()
    {
        TransformMatrix matrix = reader.anzu();
        GdiTransformMode mode = (GdiTransformMode)reader.ReadInt32();
        // The matrix and its combine mode go to the state's qvh object, and the canvas call that
        // follows runs after every world-transform change.
        GetState().qvh().__n6b86b273ff34fce19d6b804e(matrix, mode);
        canvas.__n4b227777d4dd1fc61c6f884f();
    }

    private void SetWorldTransform()
    {
        TransformMatrix matrix = reader.anzu();
        // Setting the transform is expressed as a modify with GdiTransformMode.Set, followed by
        // the same canvas call as ModifyWorldTransform.
        GetState().qvh().__n6b86b273ff34fce19d6b804e(matrix, GdiTransformMode.Set);
        canvas.__n4b227777d4dd1fc61c6f884f();
    }

    private void BeginPath()
    {
        canvas.__nd4735e3a265e16eee03f5971();
    }

    private void EndPath()
    {
        canvas.__ne7f6c011776e8db7cd330b54();
    }

    private void CloseFigure()
    {
        canvas.__n6b86b273ff34fce19d6b804e();
    }

    private void FillPath()
    {
        canvas.__n4e07408562bedb8b60ce05c1();
    }

    private void StrokePath()
    {
        canvas.__n7902699be42c8a8e46fbbb45();
    }

    private void StrokeAndFillPath()
    {
        canvas.__nef2d127de37b942baad06145();
    }

    private void SetIcmMode()
    {
        GetState().qvr((GdiIcmMode)reader.ReadInt32());
    }

    /// <summary>
    /// After skipping the bounds and one integer, the brush is looked up by index through qwj. The
    /// region is then filled with no pen.
    /// </summary>
    private void FillRegion()
    {
        reader.anzo();
        reader.ReadInt32();
        int brushIndex = reader.ReadInt32();
        RegionObject region = ReadRegionObject();
        canvas.__n6b86b273ff34fce19d6b804e(region, null, GetState().qwj(brushIndex));
    }

    private void FrameRegion()
    {
        reader.anzo();
        reader.ReadInt32();
        int brushIndex = reader.ReadInt32();
        // The frame width is cast to float for the pen, and the following height value is read
        // only to stay aligned before the region data.
        int width = reader.ReadInt32();
        reader.ReadInt32();
        DrawingPen pen = new DrawingPen(GetState().qwj(brushIndex), (float)width);
        RegionObject region = ReadRegionObject();
        canvas.__n6b86b273ff34fce19d6b804e(region, pen, null);
    }

    private void InvertRegion()
    {
        reader.anzo();
        reader.ReadInt32();
        RegionObject region = ReadRegionObject();
        // Inversion is drawn as an outline using a pen of ColorValue.aake with no fill.
        canvas.__n6b86b273ff34fce19d6b804e(region, new DrawingPen(ColorValue.aake), null);
    }

    private void PaintRegion()
    {
        reader.anzo();
        reader.ReadInt32();
        RegionObject region = ReadRegionObject();
        // Paint uses the brush returned by the state's qvl rather than one picked by index from
        // the record.
        canvas.__n6b86b273ff34fce19d6b804e(region, null, GetState().qvl());
    }

    private RegionObject ReadRegionObject()
    {
        RegionObject region = new RegionObject();
        region.ReadRegion(reader);
        return region;
    }

    private void ExtSelectClipRegion()
    {
        // A zero size means no region data follows. With Copy mode, qwl is called instead; any
        // other mode with zero size changes nothing.
        int size = reader.ReadInt32();
        GdiRegionMode mode = (GdiRegionMode)reader.ReadInt32();
        if (size != 0)
        {
            Region region = RegionConverter.ReadRegion(reader);
            GetState().qvr(region, mode);
        }
        else if (mode == GdiRegionMode.Copy)
        {
            GetState().qwl();
        }
    }

    private void SelectClipPath()
    {
        GdiRegionMode mode = (GdiRegionMode)reader.ReadInt32();
        canvas.__n6b86b273ff34fce19d6b804e(mode);
    }

    private void SetMetaRegion()
    {
        GetState().qwk();
    }

    private void SetPolyFillMode()
    {
        GetState().qvr((GdiFillMode)reader.ReadInt32());
        // The fill mode is stored in the state first, and the value read back through qvu is then
        // pushed to the canvas, so both hold the same mode.
        canvas.__n6b86b273ff34fce19d6b804e(GetState().qvu());
    }

    private void SetRop2()
    {
        // Reads the raw 32 bits unsigned and casts them to int before the enum conversion.
        GetState().qvr((GdiBinaryRasterOperation)((int)reader.ReadUInt32()));
    }

    /// <summary>
    /// Both text record variants take the same path through ExtTextOutW and DrawTextRecord.
    /// </summary>
    private void ExtTextOutA()
    {
        ExtTextOutW();
    }

    /// <summary>
    /// Reads an EMRTEXT block: reference point, character count, string offset, options, rectangle
    /// and spacing offset. Both offsets are measured from recordStart; for example, recordStart
    /// 1000 and stringOffset 76 seek to 1076. A count of zero returns after reading just the point
    /// and count, and draws nothing.
    /// </summary>
    private void DrawTextRecord(long recordStart, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        PointF reference = reader.anzi();
        int charCount = reader.ReadInt32();
        if (charCount == 0)
        {
            return;
        }
        int stringOffset = reader.ReadInt32();
        EmfExtTextOutOptions textOptions = (EmfExtTextOutOptions)reader.ReadInt32();
        RectangleF rectangle = reader.anzo();
        int spacingOffset = reader.ReadInt32();
        reader.BaseStream.Position = recordStart + stringOffset;
        string text;
        // Without the GlyphIndex flag, the characters are read directly; with it, they are read as
        // integer glyph indices and mapped back to characters through the current font.
        if ((textOptions & EmfExtTextOutOptions.GlyphIndex) == 0)
        {
            text = reader.anzg(charCount);
        }
        else
        {
            int[] glyphIndices = reader.anzj(charCount);
            text = GlyphIndicesToString(glyphIndices);
        }
        reader.BaseStream.Position = recordStart + spacingOffset;
        // Spacing is read after seeking, one entry per enumerated character code of the decoded
        // text, so an empty decoded string reads no spacing at all.
        SizeF[] spacing = ReadCharacterSpacing(text, textOptions);
        // The opaque fill, clip and text draw are bracketed by qwu and qwv, the same pair
        // EmfSaveDC and EmfRestoreDC issue. The clip set for the Clipped flag is therefore applied
        // only between them.
        GetPath().qwu();
        if ((textOptions & EmfExtTextOutOptions.Opaque) != 0)
        {
            canvas.__n6b86b273ff34fce19d6b804e(rectangle);
        }
        if ((textOptions & EmfExtTextOutOptions.Clipped) != 0)
        {
            GetState().qvr(rectangle);
        }
        canvas.__n6b86b273ff34fce19d6b804e(reference, text, spacing, graphicsMode, scaleX, scaleY);
        GetPath().qwv();
    }

    private string GlyphIndicesToString(int[] glyphIndices)
    {
        // Returns an empty string when the state has no qvn object, that object has no yij, or no
        // encoding is available. Each glyph index otherwise becomes one appended character via
        // wdy, agzk and CharCodeMapper.aerk.
        if (GetState().qvn() == null || GetState().qvn().yij() == null)
        {
            return string.Empty;
        }
        TextEncoding encoding = GetState().qvn().yij().wfp();
        if (encoding == null)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder(glyphIndices.Length);
        foreach (int glyphIndex in glyphIndices)
        {
            builder.Append(CharCodeMapper.aerk(encoding.wdy(glyphIndex).agzk()));
        }
        return builder.ToString();
    }

    private SizeF[] ReadCharacterSpacing(string text, EmfExtTextOutOptions textOptions)
    {
        // Builds one SizeF per enumerated code. When aerl holds for a code, a second offset is
        // read and added into that same entry. For example, offsets 10 and 12 combine to a width
        // of 22, so the stream can advance by more entries than the array holds.
        ArrayList offsets = new ArrayList();
        foreach (int charCode in new CharEnumerator(text))
        {
            SizeF offset = ReadCharacterOffset(textOptions);
            if (CharCodeMapper.aerl(charCode))
            {
                offset += ReadCharacterOffset(textOptions);
            }
            offsets.Add(offset);
        }
        return (SizeF[])offsets.ToArray(typeof(SizeF));
    }

    private SizeF ReadCharacterOffset(EmfExtTextOutOptions textOptions)
    {
        // dx is negated under RtlReading; for example, 10 becomes -10. dy is read only when Pdy is
        // set, and is always negated, so 5 becomes -5; otherwise dy is 0 and nothing more is
        // consumed.
        int dx = reader.ReadInt32();
        if ((textOptions & EmfExtTextOutOptions.RtlReading) != 0)
        {
            dx = -dx;
        }
        int dy = 0;
        if ((textOptions & EmfExtTextOutOptions.Pdy) != 0)
        {
            dy = -reader.ReadInt32();
        }
        return new SizeF((float)dx, (float)dy);
    }

    private void ExtTextOutW()
    {
        // Subtracting 8 steps back over the record type and size the caller already read, giving
        // the record start that the string and spacing offsets are relative to.
        long position = reader.BaseStream.Position - 8L;
        reader.anzo();
        GdiGraphicsMode mode = (GdiGraphicsMode)reader.ReadInt32();
        float scaleX = reader.ReadSingle();
        float scaleY = reader.ReadSingle();
        DrawTextRecord(position, mode, scaleX, scaleY);
    }

    private void PolyTextOutW()
    {
        PolyTextOutA();
    }

    private void PolyTextOutA()
    {
        // Each of the count text blocks is drawn with the same record start, graphics mode and
        // scale factors, read once from the record header.
        long position = reader.BaseStream.Position - 8L;
        reader.anzo();
        GdiGraphicsMode mode = (GdiGraphicsMode)reader.ReadInt32();
        float scaleX = reader.ReadSingle();
        float scaleY = reader.ReadSingle();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            DrawTextRecord(position, mode, scaleX, scaleY);
        }
    }

    private void RoundRect()
    {
        RectangleF bounds = reader.anzo();
        SizeF corner = reader.anzn();
        canvas.__n6b86b273ff34fce19d6b804e(bounds, corner);
    }

    private void SetPixel()
    {
        PointF point = reader.anzi();
        ColorValue color = reader.anzq();
        canvas.__n6b86b273ff34fce19d6b804e(point, color);
    }

    /// <summary>
    /// Builds a new array one longer than the input, with the value from qwr at index 0. For
    /// example, qwr giving (0, 0) and input (10, 0), (10, 10) gives (0, 0), (10, 0), (10, 10).
    /// </summary>
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        PointF[] result = new PointF[points.Length + 1];
        result[0] = GetPath().qwr();
        points.CopyTo(result, 1);
        return result;
    }

    private void Polyline(GdiPolyType polyType)
    {
        reader.anzo();
        PointF[] points = Is16Bit(polyType) ? reader.anzs() : reader.anzr();
        // An empty point list draws nothing and leaves the qws point untouched.
        if (points.Length < 1)
        {
            return;
        }
        // For PolylineTo, the run starts at the qwr point, and the last point drawn is passed to
        // qws so the next -To record continues from it.
        if (IsPolyTo(polyType))
        {
            points = PrependCurrentPoint(points);
            canvas.__n4e07408562bedb8b60ce05c1(points);
            GetPath().qws(points[points.Length - 1]);
            return;
        }
        canvas.__n4e07408562bedb8b60ce05c1(points);
    }

    private void PolyBezier(GdiPolyType polyType)
    {
        reader.anzo();
        PointF[] points = Is16Bit(polyType) ? reader.anzs() : reader.anzr();
        if (points.Length < 1)
        {
            return;
        }
        // PolyBezierTo mirrors PolylineTo: the qwr point is put in front of the control points,
        // and the final point is handed to qws.
        if (IsPolyTo(polyType))
        {
            points = PrependCurrentPoint(points);
            canvas.__n6b86b273ff34fce19d6b804e(points);
            GetPath().qws(points[points.Length - 1]);
            return;
        }
        canvas.__n6b86b273ff34fce19d6b804e(points);
    }

    private void PolyPolyline(GdiPolyType polyType)
    {
        reader.anzo();
        PointF[][] polylines = Is16Bit(polyType) ? reader.anzl() : reader.anzt();
        canvas.__n6b86b273ff34fce19d6b804e(polylines);
    }

    private void Polygon(GdiPolyType polyType)
    {
        reader.anzo();
        PointF[] points = Is16Bit(polyType) ? reader.anzs() : reader.anzr();
        // Unlike Polyline and PolyBezier, an empty point list is not checked here and is passed on
        // to the canvas as it is.
        canvas.__nd4735e3a265e16eee03f5971(points);
    }

    private void PolyPolygon(GdiPolyType polyType)
    {
        reader.anzo();
        PointF[][] polygons = Is16Bit(polyType) ? reader.anzl() : reader.anzt();
        canvas.__nd4735e3a265e16eee03f5971(polygons);
    }

    /// <summary>
    /// The bounds are skipped, and a count of zero or less returns before any points are read. The
    /// walk is capped at the smallest of count and the lengths of the two arrays.
    /// </summary>
    private void PolyDraw(GdiPolyType polyType)
    {
        reader.anzo();
        int count = reader.ReadInt32();
        if (count <= 0)
        {
            return;
        }
        PointF[] points = Is16Bit(polyType) ? reader.anzr(count) : reader.anzm(count);
        GdiPolyPointType[] types = reader.anzq(count);
        int limit = System.Math.Min(count, System.Math.Min(points.Length, types.Length));
        int index = 0;
        // Each pass handles, in order, at most one MoveTo point, one LineTo point and one Bezier
        // run. If the point at the start of a pass matches none of these, index is unchanged and
        // the method returns rather than looping forever.
        while (index < limit)
        {
            int start = index;
            if ((types[index] & GdiPolyPointType.MoveTo) == GdiPolyPointType.MoveTo)
            {
                GetPath().qws(points[index]);
                index++;
                if (index >= limit)
                {
                    return;
                }
            }
            // Any point whose flags include CloseFigure ends the whole record; no points after it
            // are processed.
            if ((types[index] & GdiPolyPointType.LineTo) == GdiPolyPointType.LineTo)
            {
                canvas.__n6b86b273ff34fce19d6b804e(points[index]);
                GetPath().qws(points[index]);
                if ((types[index] & GdiPolyPointType.CloseFigure) == GdiPolyPointType.CloseFigure)
                {
                    return;
                }
                index++;
                if (index >= limit)
                {
                    return;
                }
            }
            if ((types[index] & GdiPolyPointType.BezierTo) == GdiPolyPointType.BezierTo)
            {
                // A Bezier needs three more points after the flagged index. For example, with
                // limit 4 and index 0, the check 3 >= 4 fails, so points 1 to 3 are used with the
                // qwr point as the start. index then rests on point 3, which the next pass starts
                // from.
                if (index + 3 >= limit)
                {
                    return;
                }
                PointF[] bezier = new PointF[4];
                bezier[0] = GetPath().qwr();
                bezier[1] = points[++index];
                bezier[2] = points[++index];
                bezier[3] = points[++index];
                canvas.__n6b86b273ff34fce19d6b804e(bezier);
                GetPath().qws(points[index]);
                if ((types[index] & GdiPolyPointType.CloseFigure) == GdiPolyPointType.CloseFigure)
                {
                    return;
                }
            }
            if (index == start)
            {
                return;
            }
        }
    }

    private void Arc(GdiPolyType polyType)
    {
        RectangleF bounds = reader.anzo();
        PointF start = reader.anzi();
        PointF end = reader.anzi();
        canvas.__n4e07408562bedb8b60ce05c1(bounds, start, end);
        // Only ArcTo passes the end point to qws; a plain Arc leaves the qws point as it was.
        if (IsPolyTo(polyType))
        {
            GetPath().qws(end);
        }
    }

    private void Ellipse()
    {
        RectangleF bounds = reader.anzo();
        canvas.__n4b227777d4dd1fc61c6f884f(bounds);
    }

    private void Chord()
    {
        RectangleF bounds = reader.anzo();
        PointF start = reader.anzi();
        PointF end = reader.anzi();
        canvas.__n6b86b273ff34fce19d6b804e(bounds, start, end);
    }

    private void Pie()
    {
        RectangleF bounds = reader.anzo();
        PointF start = reader.anzi();
        PointF end = reader.anzi();
        canvas.__nd4735e3a265e16eee03f5971(bounds, start, end);
    }

    private void CreateBrushIndirect()
    {
        CreateBrushRecord brush = new CreateBrushRecord();
        brush.vwx(reader);
        GetObjects().aeff(brush);
    }

    private void CreateDibPatternBrush()
    {
        CreateBrushRecord brush = new CreateBrushRecord();
        brush.vww(reader);
        GetObjects().aeff(brush);
    }

    private void CreateMonoBrush()
    {
        CreateBrushRecord brush = new CreateBrushRecord();
        // A mono brush is also given the state's qvs and qvo values, while the other two brush
        // kinds are built from the record alone.
        brush.vww(reader, GetState().qvs(), GetState().qvo());
        GetObjects().aeff(brush);
    }

    private void ExtCreateFontIndirect()
    {
        ExtCreateFontRecord font = new ExtCreateFontRecord();
        // Like the other Create handlers, this parses the object from the reader and appends it
        // with aeff, so its index follows creation order.
        font.__n5feceb66ffc86f38d952786c(reader);
        GetObjects().aeff(font);
    }

    private void CreatePen()
    {
        MetafilePen pen = new MetafilePen();
        // CreatePen and ExtCreatePen both produce a MetafilePen, parsed by ReadPen32 and
        // ReadBrushedPen respectively.
        pen.ReadPen32(reader);
        GetObjects().aeff(pen);
    }

    private void ExtCreatePen()
    {
        MetafilePen pen = new MetafilePen();
        pen.ReadBrushedPen(reader);
        GetObjects().aeff(pen);
    }

    private void CreatePalette()
    {
        PaletteObject palette = new PaletteObject();
        palette.__n5feceb66ffc86f38d952786c(reader);
        GetObjects().aeff(palette);
    }

    /// <summary>
    /// Poly16 and PolyTo are independent flags; for example, Poly16 | PolyTo satisfies both this
    /// test and IsPolyTo.
    /// </summary>
    private static bool Is16Bit(GdiPolyType polyType)
    {
        return (polyType & GdiPolyType.Poly16) == GdiPolyType.Poly16;
    }

    private static bool IsPolyTo(GdiPolyType polyType)
    {
        return (polyType & GdiPolyType.PolyTo) == GdiPolyType.PolyTo;
    }
}
