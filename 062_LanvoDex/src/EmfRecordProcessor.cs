/// <summary>
/// Decodes Enhanced Metafile records one at a time from a shared MetafileReader and replays them as
/// drawing calls. ProcessRecord switches on the record type and reads that record's fields from the
/// reader's current position. It then hands the values to one of four places: the PageRenderer5
/// built in the constructor, the playback state (current position and the save/restore stack), the
/// current RenderContext (mapping, clipping, colours and modes), or the object table that holds
/// pens, brushes, fonts and palettes. Records it does not draw are reported through the warning
/// callback, and some of them also latch the unsupported flag that callers read through
/// IsUnsupported. The drawn output is collected from GetDeviceContext and GetPathContext, and the
/// text handlers expect the reader to sit just past the record's type and size words when
/// ProcessRecord is called.
/// </summary>
internal class EmfRecordProcessor
{
    /// <summary>
    /// Every handler reads its record's fields from this reader strictly in record order. Adding,
    /// removing or reordering a Read call shifts the meaning of every later field in that record.
    /// </summary>
    private readonly MetafileReader reader;
    /// <summary>
    /// Always constructed as a PageRenderer5, which is what lets the public accessors and EndPath
    /// cast it back without a type check.
    /// </summary>
    private readonly MetafileRenderer renderer;
    /// <summary>
    /// Receives every warning raised here. It is never checked for null, so the caller must supply
    /// one.
    /// </summary>
    private readonly IWarningReporter warningCallback;
    /// <summary>
    /// Latched to true by the unsupported drawing records and by WarnRasterOperation. Nothing in
    /// this class sets it back to false.
    /// </summary>
    private bool unsupported;
    /// <summary>
    /// Counts SaveDC records that no RestoreDC has yet matched. It lets RestoreDC pop only states
    /// that this processor pushed itself.
    /// </summary>
    private int saveDepth;
    /// <summary>
    /// May be null. It is consulted only by the MoveToEx branch, where null is treated the same as
    /// not frozen.
    /// </summary>
    private DrawingHost options;
    /// <summary>
    /// The metafile, target size and options go only to the renderer. The reader and the warning
    /// callback are kept for decoding the records that follow.
    /// </summary>
    public EmfRecordProcessor(MetafileImage metafile, System.Drawing.SizeF size, MetafileReader reader, IWarningReporter warningCallback, DrawingHost options)
    {
        this.reader = reader;
        this.options = options;
        this.renderer = new PageRenderer5(metafile, size, true, options);
        this.renderer.Dispose();
        this.warningCallback = warningCallback;
    }

    /// <summary>
    /// Returns the renderer's scaled record tree. The cast holds because the constructor is the
    /// only place the renderer is assigned.
    /// </summary>
    public DocumentNode GetDeviceContext()
    {
        return ((PageRenderer5)this.renderer).ScaledRecords;
    }

    /// <summary>
    /// Returns the renderer's unscaled record tree through the same PageRenderer5 cast as
    /// GetDeviceContext.
    /// </summary>
    public DocumentNode GetPathContext()
    {
        return ((PageRenderer5)this.renderer).UnscaledRecords;
    }

    /// <summary>
    /// Returns true once any record has marked the output as incomplete. That happens for AngleArc,
    /// ExtFloodFill, MaskBlt, PlgBlt, SetDIBitsToDevice, SmallTextOut, AlphaBlend, TransparentBlt,
    /// GradientFill, or a bitmap raster operation routed through WarnRasterOperation.
    /// </summary>
    public bool IsUnsupported()
    {
        return this.unsupported;
    }

    /// <summary>
    /// Looked up through the renderer on every call instead of being stored in a field.
    /// </summary>
    private MetafilePlaybackState GetPlayer()
    {
        return this.renderer.Player();
    }

    /// <summary>
    /// Also resolved through the player on every call, so each handler acts on the player's current
    /// state at that moment rather than on one captured earlier.
    /// </summary>
    private RenderContext GetContext()
    {
        return this.renderer.Player().CurrentState;
    }

    /// <summary>
    /// Creation records add their objects to this table, and DeleteObject removes entries from it
    /// by handle.
    /// </summary>
    private ObjectTable2 GetObjects()
    {
        return this.renderer.Player().Options;
    }
    /// <summary>
    /// Public entry point that resets the renderer. It is separate from the EndPath record, which
    /// ProcessRecord routes to ProcessEndPath.
    /// </summary>
    public void EndPath()
    {
        ((PageRenderer5)this.renderer).Reset();
    }
    /// <summary>
    /// Each branch reads only the fields its handler needs. The warning-only branches read nothing
    /// at all, so the reader can be left anywhere inside the record, and finding the start of the
    /// next record is up to the caller.
    /// </summary>
    public void ProcessRecord(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType)
    {
        switch (recordType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezier:
            {
                // The GdiPolyType argument selects how the shared poly handlers read and draw.
                // Default means 32-bit coordinates with no current-position prefix, PolyTo
                // prepends and then updates the current position, and Poly16 switches to 16-bit
                // coordinates.
                this.PolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolygon:
            {
                this.Polygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyline:
            {
                this.Polyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezierTo:
            {
                this.PolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolylineTo:
            {
                this.Polyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolyline:
            {
                this.PolyPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolygon:
            {
                this.PolyPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetWindowExtEx:
            {
                // The window and viewport extent and origin records change the coordinate mapping
                // held by the context's own renderer, not this.renderer.
                this.GetContext().Renderer.SetWindowExtent(this.reader.ReadSizeF());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetWindowOrgEx:
            {
                this.GetContext().Renderer.SetWindowOrigin(this.reader.ReadIntPointF());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetViewportExtEx:
            {
                this.GetContext().Renderer.SetViewportExtent(this.reader.ReadSizeF());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetViewportOrgEx:
            {
                this.GetContext().Renderer.SetViewportOrigin(this.reader.ReadIntPointF());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetBrushOrgEx:
            {
                // Warns without reading the record and, unlike AngleArc or the blit variants
                // below, leaves the unsupported flag untouched.
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEOF:
            {
                // The end-of-file record carries nothing to draw and is only reported as ignored.
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetPixelV:
            {
                this.SetPixel();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMapperFlags:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMapMode:
            {
                // The raw 32-bit value is cast straight to the map-mode enum with no range check,
                // so an unknown value reaches SetMapMode unchanged.
                this.GetContext().Renderer.SetMapMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode)this.reader.ReadInt32());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetBkMode:
            {
                // The background mode is cast from the raw integer and stored on the context.
                this.GetContext().SetBackgroundMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBackgroundMode)this.reader.ReadInt32());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetPolyFillMode:
            {
                this.SetPolyFillMode();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetROP2:
            {
                this.SetRop2();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetStretchBltMode:
            {
                this.SetStretchBltMode();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetTextAlign:
            {
                // The alignment flags are stored as read, with no validation.
                this.GetContext().SetTextAlignment((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTextAlign)this.reader.ReadInt32());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetColorAdjustment:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetTextColor:
            {
                // The text colour is stored through SetPenColor. CreateMonoBrush later reads it
                // back through PenColor.
                this.GetContext().SetPenColor(this.reader.ReadRgbColor());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetBkColor:
            {
                // Stored on the context. CreateMonoBrush uses it through EffectiveBackgroundColor.
                this.GetContext().SetBackgroundColor(this.reader.ReadRgbColor());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfOffsetClipRgn:
            {
                // The clip offset is read as a size, that is an x and y displacement.
                this.GetContext().SetClipOffset(this.reader.ReadSizeF());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfMoveToEx:
            {
                // The flag passed to DrawSegment is true unless options exist and report IsFrozen.
                // The point is read in either branch, so the reader advances by the same amount
                // both ways.
                if (this.options == null || !this.options.IsFrozen)
                {
                    this.GetPlayer().DrawSegment(this.reader.ReadIntPointF(), true);
                }
                else
                {
                    this.GetPlayer().DrawSegment(this.reader.ReadIntPointF(), false);
                }
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMetaRgn:
            {
                this.SetMetaRegion();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExcludeClipRect:
            {
                // The rectangle is read in left, top, right, bottom order and converted by the
                // reader before it is excluded from the clip.
                this.GetContext().ExcludeClip(this.reader.ReadRectangleFromLTRB());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfIntersectClipRect:
            {
                // Narrows the current clip to the rectangle read in left, top, right, bottom
                // order.
                this.GetContext().IntersectClip(this.reader.ReadRectangleFromLTRB());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfScaleViewportExtEx:
            {
                this.GetContext().Renderer.ScaleViewportExtent(this.reader.ReadIntRect());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfScaleWindowExtEx:
            {
                this.GetContext().Renderer.ScaleWindowExtent(this.reader.ReadIntRect());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSaveDC:
            {
                // Every push is counted, so RestoreDC can tell how many pushed states it may pop.
                this.GetPlayer().PushState();
                this.saveDepth++;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRestoreDC:
            {
                // Nothing is read from the record, and each RestoreDC pops at most one level. Once
                // every counted SaveDC has been matched, further RestoreDC records do nothing. For
                // example, after two saves the third restore leaves the stack alone.
                if (this.saveDepth > 0)
                {
                    this.saveDepth--;
                    this.GetPlayer().PopState();
                }
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetWorldTransform:
            {
                this.SetWorldTransform();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfModifyWorldTransform:
            {
                this.ModifyWorldTransform();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSelectObject:
            {
                // Selection passes the raw handle to the context, which resolves it against the
                // object table.
                var handle = this.reader.ReadInt32();
                this.GetContext().CreateGdiObject(handle);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreatePen:
            {
                this.CreatePen();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateBrushIndirect:
            {
                this.CreateBrushIndirect();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfDeleteObject:
            {
                // Removes the object stored under this handle. The handle may already have been
                // selected into the context.
                var handle = this.reader.ReadInt32();
                this.GetObjects().Remove(handle);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfAngleArc:
            {
                // Records like this one both warn and latch the unsupported flag, so IsUnsupported
                // reports the metafile as not fully rendered.
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEllipse:
            {
                this.Ellipse();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRectangle:
            {
                this.renderer.DrawEllipse(this.reader.ReadRectangleFromLTRB());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRoundRect:
            {
                this.RoundRect();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfArc:
            {
                // Arc and ArcTo share one handler. Only the PolyTo variant moves the current
                // position.
                this.Arc(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfChord:
            {
                this.Chord();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPie:
            {
                this.Pie();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSelectPalette:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreatePalette:
            {
                this.CreatePalette();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetPaletteEntries:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfResizePalette:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfRealizePalette:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtFloodFill:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfLineTo:
            {
                this.GetPlayer().MoveTo(this.reader.ReadIntPointF());
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfArcTo:
            {
                this.Arc(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyDraw:
            {
                this.PolyDraw(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Default);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetArcDirection:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetMiterLimit:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfBeginPath:
            {
                // The path records each delegate to a private handler below, and each handler
                // makes exactly one renderer call with no record fields read.
                this.BeginPath();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEndPath:
            {
                this.ProcessEndPath();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCloseFigure:
            {
                this.CloseFigure();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFillPath:
            {
                this.FillPath();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStrokeAndFillPath:
            {
                this.StrokeAndFillPath();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStrokePath:
            {
                this.StrokePath();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFlattenPath:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfWidenPath:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSelectClipPath:
            {
                this.SelectClipPath();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfAbortPath:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            // Reserved record numbers are reported as ignored, the same as the default branch.
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfReserved_069:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFillRgn:
            {
                this.FillRegion();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfFrameRgn:
            {
                this.FrameRegion();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfInvertRgn:
            {
                this.InvertRegion();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPaintRgn:
            {
                this.PaintRegion();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtSelectClipRgn:
            {
                this.ExtSelectClipRegion();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfBitBlt:
            {
                // BitBlt and StretchBlt share ProcessBlt. Only the stretch form reads an explicit
                // source size.
                this.ProcessBitBlt();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStretchBlt:
            {
                this.ProcessStretchBlt();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfMaskBlt:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPlgBlt:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetDIBitsToDevice:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStretchDIBits:
            {
                this.ProcessStretchDIBits();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtCreateFontIndirect:
            {
                this.CreateFont();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtTextOutA:
            {
                // The ANSI form is decoded by the same handler as the wide form.
                this.ExtTextOutA();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtTextOutW:
            {
                this.ExtTextOutW();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezier16:
            {
                this.PolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolygon16:
            {
                this.Polygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyline16:
            {
                this.Polyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyBezierTo16:
            {
                // The flags combine with a bitwise or, so this call gets both 16-bit coordinates
                // and the current-position prefix.
                this.PolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16 | LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolylineTo16:
            {
                this.Polyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16 | LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolyline16:
            {
                this.PolyPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyPolygon16:
            {
                this.PolyPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyDraw16:
            {
                this.PolyDraw(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateMonoBrush:
            {
                this.CreateMonoBrush();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateDIBPatternBrushPt:
            {
                this.CreateDibPatternBrush();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtCreatePen:
            {
                this.ExtCreatePen();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyTextOutA:
            {
                // Both text-list variants end up in PolyTextOutA.
                this.PolyTextOutA();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPolyTextOutW:
            {
                this.PolyTextOutW();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetICMMode:
            {
                // The colour-management mode is read and stored on the context.
                this.SetIcmMode();
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateColorSpace:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetColorSpace:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfDeleteColorSpace:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGLSRecord:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGLSBoundedRecord:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfPixelFormat:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfDrawEscape:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfExtEscape:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfStartDoc:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSmallTextOut:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfForceUFIMapping:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfNamedEscape:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfColorCorrectPalette:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetICMProfileA:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetICMProfileW:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfAlphaBlend:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetLayout:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfTransparentBlt:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfReserved_117:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGradientFill:
            {
                this.WarnUnsupported(recordType);
                this.unsupported = true;
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetLinkedUFIs:
            {
                this.WarnIgnored(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfSetTextJustification:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfColorMatchToTargetW:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfCreateColorSpaceW:
            {
                this.WarnUnsupported(recordType);
                break;
            }

            default:
            {
                // Any type without its own case, including numbers the enum does not name, is
                // reported as ignored with its numeric value and is otherwise skipped.
                this.WarnIgnored(recordType);
                break;
            }
        }
    }
    /// <summary>
    /// Raises a layout warning that carries the record's readable name. It does not set the
    /// unsupported flag, so callers that want it set do so themselves.
    /// </summary>
    private void WarnUnsupported(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType)
    {
        this.warningCallback.Warn(LanvoDex.General.Paper.Base.WarningTypeCore.Layout, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), MetafileRecordNames.GetEmfRecordName(recordType));
    }
    /// <summary>
    /// Raises a content warning that carries the record type as a plain integer, so values with no
    /// name can still be reported.
    /// </summary>
    private void WarnIgnored(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType)
    {
        this.warningCallback.Warn(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), (int)recordType);
    }
    /// <summary>
    /// Reads a StretchDIBits record's fixed fields in order, and each unnamed read is a word this
    /// handler does not use but must consume to keep later fields aligned. The destination size
    /// comes last in this record, after the raster operation. For example, source 0,0,100,50 with
    /// destination 10,20,200,100 becomes a source rectangle of (0,0,100,50) drawn into
    /// (10,20,200,100), a twofold stretch. No transform is read, so a default-constructed
    /// TransformMatrix is passed.
    /// </summary>
    private void ProcessStretchDIBits()
    {
        this.reader.ReadRectangleFromLTRB();
        int destX = this.reader.ReadInt32();
        int destY = this.reader.ReadInt32();
        int sourceX = this.reader.ReadInt32();
        int sourceY = this.reader.ReadInt32();
        int sourceWidth = this.reader.ReadInt32();
        int sourceHeight = this.reader.ReadInt32();
        this.reader.ReadInt32();
        int headerSize = this.reader.ReadInt32();
        this.reader.ReadInt32();
        int bitsSize = this.reader.ReadInt32();
        this.reader.ReadInt32();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)this.reader.ReadInt32();
        int destWidth = this.reader.ReadInt32();
        int destHeight = this.reader.ReadInt32();
        System.Drawing.RectangleF source = new System.Drawing.RectangleF((float)sourceX, (float)sourceY, (float)sourceWidth, (float)sourceHeight);
        System.Drawing.RectangleF destination = new System.Drawing.RectangleF((float)destX, (float)destY, (float)destWidth, (float)destHeight);
        this.DrawBitmap(source, destination, rasterOperation, new TransformMatrix(), headerSize, bitsSize);
    }
    private void ProcessBitBlt()
    {
        this.ProcessBlt(false);
    }
    private void ProcessStretchBlt()
    {
        this.ProcessBlt(true);
    }
    /// <summary>
    /// The blit layout differs from StretchDIBits: the destination size follows the destination
    /// origin, and the source's transform is read from the record. The background colour and three
    /// other words are read and discarded. For a plain BitBlt the source size is copied from the
    /// destination, so destination 10,10,64,32 with source origin 0,0 gives a source of
    /// (0,0,64,32). A StretchBlt reads its own source width and height at the end.
    /// </summary>
    private void ProcessBlt(bool stretch)
    {
        this.reader.ReadRectangleFromLTRB();
        int destX = this.reader.ReadInt32();
        int destY = this.reader.ReadInt32();
        int destWidth = this.reader.ReadInt32();
        int destHeight = this.reader.ReadInt32();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation)this.reader.ReadInt32();
        int sourceX = this.reader.ReadInt32();
        int sourceY = this.reader.ReadInt32();
        TransformMatrix transform = this.reader.ReadMatrix();
        this.reader.ReadRgbColor();
        this.reader.ReadInt32();
        this.reader.ReadInt32();
        int headerSize = this.reader.ReadInt32();
        this.reader.ReadInt32();
        int bitsSize = this.reader.ReadInt32();
        int sourceWidth = destWidth;
        int sourceHeight = destHeight;

        if (stretch)
        {
            sourceWidth = this.reader.ReadInt32();
            sourceHeight = this.reader.ReadInt32();
        }

        System.Drawing.RectangleF source = new System.Drawing.RectangleF((float)sourceX, (float)sourceY, (float)sourceWidth, (float)sourceHeight);
        System.Drawing.RectangleF destination = new System.Drawing.RectangleF((float)destX, (float)destY, (float)destWidth, (float)destHeight);
        this.DrawBitmap(source, destination, rasterOperation, transform, headerSize, bitsSize);
    }
    /// <summary>
    /// The source bitmap is read only in the branches that actually draw it, and only when bitsSize
    /// is positive. Otherwise the payload bytes stay unread in the stream.
    /// </summary>
    private void DrawBitmap(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation, TransformMatrix transform, int headerSize, int bitsSize)
    {
        bool hasBits = bitsSize > 0;
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation operation = rasterOperation;

        // SrcCopy is the only bitmap operation that draws without raising a warning.
        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcCopy)
        {
            if (hasBits == true)
            {
                this.renderer.DrawBitmapBrush(source, destination, transform, ImageLoader.ReadEmfRecordWithPayload(this.reader, headerSize, bitsSize));
            }

            return;
        }

        // SrcPaint, SrcAnd, SrcInvert and SrcErase draw the bitmap in the same way as SrcCopy,
        // then warn and latch the unsupported flag. With no bits they neither draw nor warn.
        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcPaint)
        {
            if (hasBits == true)
            {
                this.renderer.DrawBitmapBrush(source, destination, transform, ImageLoader.ReadEmfRecordWithPayload(this.reader, headerSize, bitsSize));
                this.WarnRasterOperation(rasterOperation);
            }

            return;
        }

        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcAnd)
        {
            if (hasBits == true)
            {
                this.renderer.DrawBitmapBrush(source, destination, transform, ImageLoader.ReadEmfRecordWithPayload(this.reader, headerSize, bitsSize));
                this.WarnRasterOperation(rasterOperation);
            }

            return;
        }

        // NoOperation draws nothing and is not reported.
        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.NoOperation)
        {
            return;
        }

        // PatCopy needs no source bitmap, so it fills the destination rectangle whether or not
        // bits are present.
        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.PatCopy)
        {
            this.renderer.FillRectangle(destination);
            return;
        }

        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcInvert)
        {
            if (hasBits == true)
            {
                this.renderer.DrawBitmapBrush(source, destination, transform, ImageLoader.ReadEmfRecordWithPayload(this.reader, headerSize, bitsSize));
                this.WarnRasterOperation(rasterOperation);
            }

            return;
        }

        if (operation == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation.SrcErase)
        {
            if (hasBits == true)
            {
                this.renderer.DrawBitmapBrush(source, destination, transform, ImageLoader.ReadEmfRecordWithPayload(this.reader, headerSize, bitsSize));
                this.WarnRasterOperation(rasterOperation);
            }

            return;
        }

        // Any other raster operation draws nothing and is reported, which marks the output as
        // unsupported.
        this.WarnRasterOperation(rasterOperation);
    }
    /// <summary>
    /// Reports the operation by name and also latches the unsupported flag, so a single SrcAnd blit
    /// is enough to mark the whole metafile.
    /// </summary>
    private void WarnRasterOperation(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTernaryRasterOperation rasterOperation)
    {
        this.warningCallback.Warn(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), MetafileRecordNames.GetTernaryRasterOperationName(rasterOperation));
        this.unsupported = true;
    }
    /// <summary>
    /// The stretch mode is cast from the raw integer and stored on the context.
    /// </summary>
    private void SetStretchBltMode()
    {
        this.GetContext().SetStretchBltMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiStretchBltMode)this.reader.ReadInt32());
    }
    /// <summary>
    /// The matrix is read before the mode word, following the record layout. The mode is cast
    /// unchecked, and SetWorldTransform uses the same path with the mode fixed to Set. Both
    /// handlers make the same renderer call after the transform has been applied.
    /// </summary>
    private void ModifyWorldTransform()
    {
        TransformMatrix matrix = this.reader.ReadMatrix();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode mode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode)this.reader.ReadInt32();
        this.GetContext().Renderer.ModifyTransform(matrix, mode);
        this.renderer.SaveState();
    }
    private void SetWorldTransform()
    {
        TransformMatrix matrix = this.reader.ReadMatrix();
        this.GetContext().Renderer.ModifyTransform(matrix, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode.Set);
        this.renderer.SaveState();
    }
    private void BeginPath()
    {
        this.renderer.RestoreState();
    }
    private void ProcessEndPath()
    {
        this.renderer.BeginPath();
    }
    private void CloseFigure()
    {
        this.renderer.ResetTransform();
    }
    private void FillPath()
    {
        this.renderer.ClosePath();
    }
    private void StrokePath()
    {
        this.renderer.StrokePath();
    }
    private void StrokeAndFillPath()
    {
        this.renderer.FillPath();
    }
    /// <summary>
    /// The colour-management mode is cast from the raw integer and kept on the context.
    /// </summary>
    private void SetIcmMode()
    {
        this.GetContext().SetColorManagementMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiIcmMode)this.reader.ReadInt32());
    }
    /// <summary>
    /// Skips the bounds and the region-data size, reads the brush handle, then parses the region
    /// from the bytes that follow. The brush is resolved from the handle at this point, and the
    /// region is filled with no outline because the pen argument is null.
    /// </summary>
    private void FillRegion()
    {
        this.reader.ReadRectangleFromLTRB();
        this.reader.ReadInt32();
        int brushHandle = this.reader.ReadInt32();
        RegionObject region = this.ReadRegion();
        this.renderer.DrawImage(region, null, this.GetContext().CreateBrush(brushHandle));
    }
    /// <summary>
    /// After the brush handle, the record gives a frame width and a height. Only the width is used
    /// as the pen width, so width 2 with height 5 produces a pen of width 2. The region is outlined
    /// with no fill.
    /// </summary>
    private void FrameRegion()
    {
        this.reader.ReadRectangleFromLTRB();
        this.reader.ReadInt32();
        int brushHandle = this.reader.ReadInt32();
        int width = this.reader.ReadInt32();
        this.reader.ReadInt32();
        PsPen pen = new PsPen(this.GetContext().CreateBrush(brushHandle), width);
        RegionObject region = this.ReadRegion();
        this.renderer.DrawImage(region, pen, null);
    }
    /// <summary>
    /// An inverted region is drawn as an outline using a pen in a fixed predefined colour, with no
    /// fill.
    /// </summary>
    private void InvertRegion()
    {
        this.reader.ReadRectangleFromLTRB();
        this.reader.ReadInt32();
        RegionObject region = this.ReadRegion();
        this.renderer.DrawImage(region, new PsPen(ArgbColor.PredefinedColor008), null);
    }
    /// <summary>
    /// Unlike FillRegion, no brush handle is read. The region is filled with whichever brush the
    /// context currently holds.
    /// </summary>
    private void PaintRegion()
    {
        this.reader.ReadRectangleFromLTRB();
        this.reader.ReadInt32();
        RegionObject region = this.ReadRegion();
        this.renderer.DrawImage(region, null, this.GetContext().CurrentBrush);
    }
    /// <summary>
    /// A new RegionObject is made for each call and parsed from the reader's current position, so
    /// callers must first consume every field that precedes the region data.
    /// </summary>
    private RegionObject ReadRegion()
    {
        RegionObject region = new RegionObject();
        region.ReadFromEmf(this.reader);
        return region;
    }
    /// <summary>
    /// A data size of zero carries no region. With Copy mode that clears the clip, and with any
    /// other mode the record has no effect. For example, size 0 with And leaves the clip unchanged.
    /// A non-zero size makes the method parse the region and combine it with the clip using the
    /// given mode.
    /// </summary>
    private void ExtSelectClipRegion()
    {
        int regionSize = this.reader.ReadInt32();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode)this.reader.ReadInt32();

        if (regionSize == 0)
        {
            if (mode == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy)
                this.GetContext().ClearClipRegion();
        }
        else
        {
            System.Drawing.Region region = RegionReader.ReadRegion(this.reader);
            this.GetContext().ApplyClipRegion(region, mode);
        }
    }
    /// <summary>
    /// Only the combine mode is read. The region itself comes from the path the renderer already
    /// holds.
    /// </summary>
    private void SelectClipPath()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode)this.reader.ReadInt32();
        this.renderer.SetClipRegion(mode);
    }
    /// <summary>
    /// The record carries no fields, and the context's clip is reset.
    /// </summary>
    private void SetMetaRegion()
    {
        this.GetContext().ResetClip();
    }
    /// <summary>
    /// The renderer is given the mode read back from the context rather than the raw value.
    /// Whatever the context stores is therefore what the renderer sees.
    /// </summary>
    private void SetPolyFillMode()
    {
        this.GetContext().SetFillMode((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode)this.reader.ReadInt32());
        this.renderer.SetFillMode(this.GetContext().FillMode);
    }
    /// <summary>
    /// Read as unsigned before the cast, unlike the other mode records, which are read as signed.
    /// </summary>
    private void SetRop2()
    {
        this.GetContext().SetRasterOperation((LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBinaryRasterOperation)this.reader.ReadUInt32());
    }
    /// <summary>
    /// ANSI text records are decoded with the wide layout, so their characters are read as UTF-16
    /// code units.
    /// </summary>
    private void ExtTextOutA()
    {
        this.ExtTextOutW();
    }
    /// <summary>
    /// Reads one text block: the reference point, the character count, the string offset, the
    /// options, the clip/opaque rectangle and the offset of the spacing array. Both offsets are
    /// relative to recordStart. For example, a record starting at 1000 with a string offset of 76
    /// reads its text at 1076. A count of zero returns straight away and leaves the rest of the
    /// block unread.
    /// </summary>
    private void ExtTextOut(long recordStart, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        System.Drawing.PointF reference = this.reader.ReadIntPointF();
        int charCount = this.reader.ReadInt32();

        if (charCount == 0)
            return;

        int stringOffset = this.reader.ReadInt32();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions textOptions = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions)this.reader.ReadInt32();
        System.Drawing.RectangleF rectangle = this.reader.ReadRectangleFromLTRB();
        int offsetsOffset = this.reader.ReadInt32();
        this.reader.BaseStream.Position = recordStart + stringOffset;
        string text;

        // Without the GlyphIndex option the text is UTF-16 characters. With it, each 16-bit value
        // is a glyph id that is mapped back to a code point through the current font.
        if ((textOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.GlyphIndex) == 0)
        {
            text = this.reader.ReadUnicodeString(charCount);
        }
        else
        {
            int[] glyphs = this.reader.ReadInt16Array(charCount);
            text = this.GlyphsToString(glyphs);
        }

        // Seeks to the spacing array. That array must be read after the text, because the number
        // of offsets depends on the decoded code points.
        this.reader.BaseStream.Position = recordStart + offsetsOffset;
        System.Drawing.SizeF[] offsets = this.ReadCharacterOffsets(text, textOptions);
        // The push and pop bracket the opaque fill and the temporary clip, so an intersection made
        // for a Clipped record does not carry over to later drawing.
        this.GetPlayer().PushState();

        // The opaque background rectangle is drawn before the text so that the glyphs land on top
        // of it.
        if ((textOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.Opaque) != 0)
        {
            this.renderer.DrawRectangle(rectangle);
        }

        if ((textOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.Clipped) != 0)
        {
            this.GetContext().IntersectClip(rectangle);
        }

        this.renderer.DrawString(reference, text, offsets, graphicsMode, scaleX, scaleY);
        this.GetPlayer().PopState();
    }
    /// <summary>
    /// Returns an empty string when there is no current font, no font program or no glyph map. That
    /// in turn makes ReadCharacterOffsets read no spacing values. Otherwise each glyph id is looked
    /// up, and the left value of the match is appended as a code point.
    /// </summary>
    private string GlyphsToString(int[] glyphs)
    {
        if (this.GetContext().CurrentFont == null)
        {
            return string.Empty;
        }

        var embeddedFont = this.GetContext().CurrentFont.FontProgram;

        if (embeddedFont == null)
        {
            return string.Empty;
        }

        HandlerRegistry glyphMap = embeddedFont.GlyphMap;

        if (glyphMap == null)
        {
            return string.Empty;
        }

        var builder = new System.Text.StringBuilder(glyphs.Length);

        foreach (int glyph in glyphs)
        {
            builder.Append(CodePoints.FromCodePoint(glyphMap.FindById(glyph).Left));
        }

        return builder.ToString();
    }
    /// <summary>
    /// Produces one offset per code point of the text. A supplementary code point is made of two
    /// UTF-16 units and the record stores one spacing entry per unit, so its two entries are
    /// summed. For "a" followed by an emoji, three entries are read and two offsets returned, the
    /// second being the sum of entries two and three. The enumerator is disposed in a finally
    /// block.
    /// </summary>
    private System.Drawing.SizeF[] ReadCharacterOffsets(string text, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions textOptions)
    {
        System.Collections.ArrayList offsets = new System.Collections.ArrayList();
        System.Collections.IEnumerator enumerator = new CodePointEnumerator(text).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                var codePoint = (int)enumerator.Current;
                System.Drawing.SizeF offset = this.ReadCharacterOffset(textOptions);

                if (CodePoints.IsSupplementary(codePoint))
                {
                    offset += this.ReadCharacterOffset(textOptions);
                }

                offsets.Add(offset);
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return (System.Drawing.SizeF[])offsets.ToArray(typeof(System.Drawing.SizeF));
    }
    /// <summary>
    /// Reads a single spacing entry. RtlReading negates dx. With Pdy a second word is read and
    /// negated, and without it dy is 0. Entries dx 12 and dy 5 give (12, -5) under Pdy, and (-12,
    /// -5) when RtlReading is also set.
    /// </summary>
    private System.Drawing.SizeF ReadCharacterOffset(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions textOptions)
    {
        int dx = this.reader.ReadInt32();
        int dy;

        if ((textOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.RtlReading) != 0)
        {
            dx = -dx;
        }

        if ((textOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfExtTextOutOptions.Pdy) != 0)
        {
            dy = -this.reader.ReadInt32();
        }
        else
        {
            dy = 0;
        }

        return new System.Drawing.SizeF((float)dx, (float)dy);
    }
    /// <summary>
    /// Eight bytes are taken away from the position because the record's type and size words have
    /// already been consumed by the time this runs. That makes recordStart the base for the string
    /// and spacing offsets.
    /// </summary>
    private void ExtTextOutW()
    {
        long recordStart = this.reader.BaseStream.Position - 8L;
        this.reader.ReadRectangleFromLTRB();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode)this.reader.ReadInt32();
        float scaleX = this.reader.ReadSingle();
        float scaleY = this.reader.ReadSingle();
        this.ExtTextOut(recordStart, graphicsMode, scaleX, scaleY);
    }
    private void PolyTextOutW()
    {
        this.PolyTextOutA();
    }
    /// <summary>
    /// Reads the shared header once, then the number of text blocks, then calls ExtTextOut once per
    /// block. Every block receives the same recordStart, because each block's offsets are measured
    /// from the start of the record.
    /// </summary>
    private void PolyTextOutA()
    {
        long recordStart = this.reader.BaseStream.Position - 8L;
        this.reader.ReadRectangleFromLTRB();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode)this.reader.ReadInt32();
        float scaleX = this.reader.ReadSingle();
        float scaleY = this.reader.ReadSingle();
        int count = this.reader.ReadInt32();

        for (int index = 0; index < count; index++)
        {
            this.ExtTextOut(recordStart, graphicsMode, scaleX, scaleY);
        }
    }
    /// <summary>
    /// The corner size gives the width and height of the rounding ellipse in logical units.
    /// </summary>
    private void RoundRect()
    {
        System.Drawing.RectangleF rectangle = this.reader.ReadRectangleFromLTRB();
        System.Drawing.SizeF corner = this.reader.ReadSizeF();
        this.renderer.DrawRoundRect(rectangle, corner);
    }
    /// <summary>
    /// The point and the colour are read in record order and passed on in a single renderer call.
    /// </summary>
    private void SetPixel()
    {
        System.Drawing.PointF point = this.reader.ReadIntPointF();
        ArgbColor color = this.reader.ReadRgbColor();
        this.renderer.DrawText(point, color);
    }

    /// <summary>
    /// Returns a new array one element longer than the input, with the current position in front,
    /// and leaves the input unchanged. Position (5,5) with points (10,0),(20,0) gives
    /// (5,5),(10,0),(20,0).
    /// </summary>
    private System.Drawing.PointF[] PrependPosition(System.Drawing.PointF[] points)
    {
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length + 1];
        result[0] = this.GetPlayer().Position;
        points.CopyTo(result, 1);
        return result;
    }

    /// <summary>
    /// The bounds are skipped, and the points are read with their count prefix at the selected
    /// width. An empty list returns before anything is drawn and leaves the current position
    /// unchanged. The To variant draws from the current position, then moves the position to the
    /// last point.
    /// </summary>
    private void Polyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        this.reader.ReadRectangleFromLTRB();

        System.Drawing.PointF[] points;

        if (Is16Bit(polyType))
        {
            points=reader.ReadPrefixedInt16PointArray();
        }
        else
        {
            points = this.reader.ReadPrefixedInt32PointArray();
        }

        if (points.Length < 1)
        {
            return;
        }

        if (IsPolyTo(polyType))
        {
            points = this.PrependPosition(points);
            this.renderer.FillPolygon(points);
            this.GetPlayer().Position = points[points.Length - 1];
        }
        else
        {
            this.renderer.FillPolygon(points);
        }
    }
    /// <summary>
    /// Follows the same pattern as Polyline. A BezierTo with three points at position P draws P,
    /// c1, c2, end, and end becomes the new position.
    /// </summary>
    private void PolyBezier(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        this.reader.ReadRectangleFromLTRB();

        System.Drawing.PointF[] points;

        if (Is16Bit(polyType))
        {
            points = this.reader.ReadPrefixedInt16PointArray();
        }
        else
        {
            points = this.reader.ReadPrefixedInt32PointArray();
        }

        if (points.Length < 1)
        {
            return;
        }

        if (IsPolyTo(polyType))
        {
            points = this.PrependPosition(points);
            this.renderer.DrawPolygon(points);
            this.GetPlayer().Position = points[points.Length - 1];
        }
        else
        {
            this.renderer.DrawPolygon(points);
        }
    }
    /// <summary>
    /// Each inner array is one polyline, read from a table of counts followed by the points. There
    /// is no empty check, and the current position is never changed.
    /// </summary>
    private void PolyPolyline(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        this.reader.ReadRectangleFromLTRB();

        System.Drawing.PointF[][] polylines;

        if (Is16Bit(polyType))
        {
            polylines = this.reader.ReadPointArrayJagged16();
        }
        else
        {
            polylines = this.reader.ReadPointArrayJagged32();
        }

        this.renderer.FillPaths(polylines);
    }
    /// <summary>
    /// Unlike the polyline handlers, there is no early return when the list is empty. The point
    /// array is passed to the renderer exactly as read, and the current position is not changed.
    /// </summary>
    private void Polygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        this.reader.ReadRectangleFromLTRB();

        System.Drawing.PointF[] points;

        if (Is16Bit(polyType))
        {
            points = this.reader.ReadPrefixedInt16PointArray();
        }
        else
        {
            points = this.reader.ReadPrefixedInt32PointArray();
        }

        this.renderer.DrawLines(points);
    }
    /// <summary>
    /// The polygons arrive as a jagged array, with the bounds skipped before the counts are read.
    /// </summary>
    private void PolyPolygon(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        System.Drawing.PointF[][] polygons;
        this.reader.ReadRectangleFromLTRB();

        if (Is16Bit(polyType))
        {
            polygons = this.reader.ReadPointArrayJagged16();
        }
        else
        {
            polygons = this.reader.ReadPointArrayJagged32();
        }

        this.renderer.DrawPaths(polygons);
    }
    /// <summary>
    /// All points are read first and all type bytes after them, matching the record layout. Each
    /// pass handles an optional MoveTo, then a LineTo, then a BezierTo, and a CloseFigure flag on a
    /// drawn point ends the whole record. When a point matches none of the flags, index advances by
    /// one, so the loop always makes progress.
    /// </summary>
    private void PolyDraw(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        this.reader.ReadRectangleFromLTRB();
        int count = this.reader.ReadInt32();
        System.Drawing.PointF[] readPoints;

        if (Is16Bit(polyType))
        {
            readPoints=reader.ReadInt16PointArray(count);
        }
        else
        {
            readPoints = this.reader.ReadInt32PointArray(count);
        }

        System.Drawing.PointF[] points = readPoints;
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType[] types = this.reader.ReadPolyPointTypes(count);
        int index = 0;

        while (index < count)
        {
            int pointIndex = index;

            if ((types[index] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.MoveTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.MoveTo)
            {
                this.GetPlayer().Position = points[index];
                index++;
            }

            if (index < count && (types[index] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.LineTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.LineTo)
            {
                this.renderer.MoveTo(points[index]);
                this.GetPlayer().Position = points[index];

                if ((types[index] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure)
                {
                    return;
                }

                index++;
            }

            // The curve starts at the current position and uses the three points after index. If
            // fewer than three remain, the method stops without drawing. With index 2 and count 5,
            // index + 3 equals count, so it returns.
            if (index < count && (types[index] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.BezierTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.BezierTo)
            {
                if (index + 3 >= count || index + 3 >= points.Length || index + 3 >= types.Length)
                {
                    return;
                }

                System.Drawing.PointF[] bezier =
                {
                    this.GetPlayer().Position,
                    points[++index],
                    points[++index],
                    points[++index]
                };
                this.renderer.DrawPolygon(bezier);
                this.GetPlayer().Position = points[index];

                if ((types[index] & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyPointType.CloseFigure)
                {
                    return;
                }
            }

            if (index == pointIndex)
            {
                index++;
            }
        }
    }
    /// <summary>
    /// The bounding rectangle is followed by two radial points. For ArcTo the current position
    /// becomes the end radial point exactly as read, not a point computed on the ellipse.
    /// </summary>
    private void Arc(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        System.Drawing.RectangleF rectangle = this.reader.ReadRectangleFromLTRB();
        System.Drawing.PointF start = this.reader.ReadIntPointF();
        System.Drawing.PointF end = this.reader.ReadIntPointF();
        this.renderer.DrawArc(rectangle, start, end);

        if ((polyType & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo)
        {
            this.GetPlayer().Position = end;
        }
    }
    private void Ellipse()
    {
        System.Drawing.RectangleF rectangle = this.reader.ReadRectangleFromLTRB();
        rectangle = new System.Drawing.RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        this.renderer.FillEllipse(rectangle);
    }
    /// <summary>
    /// Reads the bounding rectangle and then two radial points, in the same layout as Arc. The
    /// current position is not changed.
    /// </summary>
    private void Chord()
    {
        System.Drawing.RectangleF rectangle = this.reader.ReadRectangleFromLTRB();
        System.Drawing.PointF start = this.reader.ReadIntPointF();
        System.Drawing.PointF end = this.reader.ReadIntPointF();
        this.renderer.DrawPie(rectangle, start, end);
    }
    /// <summary>
    /// Uses the same three-field layout as Chord and likewise leaves the current position alone.
    /// </summary>
    private void Pie()
    {
        System.Drawing.RectangleF rectangle = this.reader.ReadRectangleFromLTRB();
        System.Drawing.PointF start = this.reader.ReadIntPointF();
        System.Drawing.PointF end = this.reader.ReadIntPointF();
        this.renderer.DrawChord(rectangle, start, end);
    }
    /// <summary>
    /// The brush object parses its own record fields from the reader, then joins the table where
    /// the selection and deletion records look objects up by handle.
    /// </summary>
    private void CreateBrushIndirect()
    {
        GdiBrushObject brush = new GdiBrushObject();
        brush.ReadBrushRecord32(this.reader);
        this.GetObjects().Add(brush);
    }
    private void CreateDibPatternBrush()
    {
        GdiBrushObject brush = new GdiBrushObject();
        brush.ReadDibPatternBrush(this.reader);
        this.GetObjects().Add(brush);
    }
    /// <summary>
    /// The mono pattern brush is given the text colour (stored as PenColor) and the effective
    /// background colour in force at the moment this record is processed.
    /// </summary>
    private void CreateMonoBrush()
    {
        GdiBrushObject brush = new GdiBrushObject();
        brush.ReadDibPatternBrushWithColors(this.reader, this.GetContext().PenColor, this.GetContext().EffectiveBackgroundColor);
        this.GetObjects().Add(brush);
    }
    /// <summary>
    /// The font parses its own record fields and is added to the table, where SelectObject can make
    /// it the current font used by GlyphsToString.
    /// </summary>
    private void CreateFont()
    {
        FontObject font = new FontObject();
        font.ReadFromEmf(this.reader);
        this.GetObjects().Add(font);
    }
    private void CreatePen()
    {
        GdiPenObject pen = new GdiPenObject();
        pen.ReadPen32(this.reader);
        this.GetObjects().Add(pen);
    }
    /// <summary>
    /// The extended pen record has its own reader method, separate from the one used for CreatePen,
    /// but the result goes into the same table.
    /// </summary>
    private void ExtCreatePen()
    {
        GdiPenObject pen = new GdiPenObject();
        pen.ReadExtendedPen(this.reader);
        this.GetObjects().Add(pen);
    }
    /// <summary>
    /// The palette is parsed and stored, even though the select and realize palette records are
    /// only reported as ignored.
    /// </summary>
    private void CreatePalette()
    {
        PaletteObject palette = new PaletteObject();
        palette.ReadFrom(this.reader);
        this.GetObjects().Add(palette);
    }
    /// <summary>
    /// Tests a flag bit, so the combined Poly16 | PolyTo value also counts as 16-bit.
    /// </summary>
    private static bool Is16Bit(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        return (polyType & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.Poly16;
    }
    /// <summary>
    /// True for both PolyTo and Poly16 | PolyTo, and false for Default and plain Poly16.
    /// </summary>
    private static bool IsPolyTo(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType polyType)
    {
        return (polyType & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo) == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPolyType.PolyTo;
    }
}
