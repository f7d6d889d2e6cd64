/*
 * Plays back a WMF record stream onto one of two canvases. GetBounds uses a bounds-tracking
 * renderer to measure the drawing, and BuildOutput uses a PDF metafile player and returns its
 * scale transform. Both assign the canvas, call __n4523540f1504cd17100c4835 on it, then run
 * RenderMetafile. RenderMetafile seeks to the record start, reads each header, checks that the
 * record fits in the stream, dispatches it through ProcessRecord and skips to the next record.
 * Handlers read parameters in file order from the shared reader, keep pens, brushes, fonts,
 * regions and palette placeholders in the object table in creation order, and send drawing calls
 * or state changes to the canvas. Ignored and unsupported records are logged as warnings, and
 * unsupported blit operations also set a busy flag that can end playback early.
 */
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// WMF record player.
/// </summary>
internal class WmfPlayer : ShapeBrush
{
    /// <summary>
    /// Low-level reader over the metafile stream that all handlers read parameters from; a new one
    /// is created on each RenderMetafile call.
    /// </summary>
    private MetafileReader reader;
    /// <summary>
    /// Reads each record header (type and data size) from the same reader and moves past the record
    /// once its handler returns.
    /// </summary>
    private WmfRecordReader recordReader;
    /// <summary>
    /// Output target chosen by GetBounds or BuildOutput; every drawing call goes to it, and State
    /// and ObjectTable are reached through it, so they are usable only after one of those methods
    /// has assigned it.
    /// </summary>
    private IMetafileCanvas canvas;

    #region Constructores

    /// <summary>
    /// Internal
    /// </summary>
    /// <param name="context">Render context</param>
    public WmfPlayer(RenderContext6 context) : this(context, new LayoutCache())
    {
    }

    /// <summary>
    /// Internal
    /// </summary>
    /// <param name="context">Render context</param>
    /// <param name="cache">Layout cache to be used</param>
    public WmfPlayer(RenderContext6 context, LayoutCache cache) : base(context, cache)
    {
    }

    #endregion

    #region Propiedades y indexadores

    // Property to access the current reader
    protected MetafileReader RecordReader
    {
        // Despite its name, this property exposes the low-level MetafileReader; the header-level
        // WmfRecordReader is exposed by RecordParser.
        get
        {
            return this.reader;
        }
    }

    // Property to access the current render state
    private GdiRenderState State
    {
        get
        {
            // Resolved through the current canvas on each access, so the state follows whichever
            // canvas GetBounds or BuildOutput installed last.
            return this.canvas.hym().pmb();
        }
    }

    // Property to access the current object table
    private ItemRegistry ObjectTable
    {
        get
        {
            // Also resolved through the canvas; object indices in Create, Select and Delete
            // records refer to entries in this table.
            return this.canvas.hym().pmc();
        }
    }

    // Property to access the current record reader
    protected WmfRecordReader RecordParser
    {
        get
        {
            return this.recordReader;
        }
    }

    #endregion

    #region Métodos

    /// <summary>
    /// Gets bounding rectangle for the single-page image
    /// </summary>
    public RectangleF GetBounds()
    {
        // Replaces any previous canvas, so a BuildOutput call made after this renders into a fresh
        // player and does not reuse this renderer.
        this.canvas = new BoundsTrackingRenderer(this.klb(), false);
        // Must run before RenderMetafile so that the canvas is set up before the first record
        // reaches it.
        this.canvas.__n4523540f1504cd17100c4835();
        this.RenderMetafile();
        // The cast holds because the canvas was assigned a BoundsTrackingRenderer above, and the
        // bounds cover everything drawn during playback.
        return ((BoundsTrackingRenderer)this.canvas).Bounds;
    }

    /// <summary>
    /// Renders the metafile into the output element
    /// </summary>
    protected override DrawingElement BuildOutput()
    {
        // Same sequence as GetBounds but with the PDF player, so the metafile is parsed again from
        // its start offset.
        this.canvas = new PdfMetafilePlayer(this.klb(), this.kky(), false, this.kla());
        this.canvas.__n4523540f1504cd17100c4835();
        this.RenderMetafile();
        // The cast is valid for the same reason as in GetBounds; the returned element is whatever
        // the player built while the records were replayed.
        return ((PdfMetafilePlayer)this.canvas).GetScaleTransform();
    }

    #region Rendering

    /// <summary>
    /// Rendering of the whole wmf metafile.
    /// </summary>
    private void RenderMetafile()
    {
        var stream = this.klb().aewx();
        // Records start at the offset given by klb().aewy(), not necessarily at position zero, so
        // the readers are created only after this seek.
        stream.Position = (long)this.klb().aewy();
        this.reader = new MetafileReader(stream);
        this.recordReader = new WmfRecordReader(this.reader);

        while (stream.Position < stream.Length)
        {
            // CaptureUnsupportedBlt sets IsBusy, so once an unsupported blit has been seen,
            // playback stops here before the next record whenever kkz() also returns true.
            if (this.kla().IsBusy && this.kkz())
                break;

            // A WMF record header is 6 bytes (a 32-bit size and a 16-bit function), so a shorter
            // tail ends playback instead of reading past the stream end.
            if (stream.Position + 6L > stream.Length)
                break;

            this.recordReader.ReadHeader();

            // The record's data must fit in what remains after the header; a truncated final
            // record is dropped rather than partly drawn.
            if (stream.Position + this.recordReader.DataSize > stream.Length)
                break;

            // Handle records
            if (!this.ProcessRecord())
                break;

            // Runs after each handled record, so handlers such as HandleEscape that read only the
            // leading fields still leave the stream at the next header.
            this.recordReader.SkipRecord();
        }
    }

    /// <summary>
    /// Handles the current GDI record
    /// </summary>
    /// <returns>False, if the rendering reached the end record and should stop.</returns>
    protected virtual bool ProcessRecord()
    {
        GdiWmfRecordType recordType = this.recordReader.RecordType;
        switch (recordType)
        {
            // A record type of None is treated as the end record; returning false makes
            // RenderMetafile leave its loop.
            case GdiWmfRecordType.None:
                return false;
            case GdiWmfRecordType.WmfDeleteObject:
                int objectIndex = this.reader.ReadUInt16();
                this.ObjectTable.Unregister(objectIndex);
                break;
            case GdiWmfRecordType.WmfSetWindowOrg:
                this.State.Renderer.__n6b86b273ff34fce19d6b804e(this.reader.nbw());
                break;
            case GdiWmfRecordType.WmfOffsetWindowOrg:
                this.State.Renderer.__nef2d127de37b942baad06145(this.reader.nbu());
                break;
            case GdiWmfRecordType.WmfSetViewportOrg:
                this.State.Renderer.__nd4735e3a265e16eee03f5971(this.reader.nbw());
                break;
            case GdiWmfRecordType.WmfOffsetViewportOrg:
                this.State.Renderer.__ne7f6c011776e8db7cd330b54(this.reader.nbu());
                break;
            case GdiWmfRecordType.WmfSetWindowExt:
                this.State.Renderer.__nd4735e3a265e16eee03f5971(this.reader.nbu());
                break;
            case GdiWmfRecordType.WmfSetViewportExt:
                this.State.Renderer.__n6b86b273ff34fce19d6b804e(this.reader.nbu());
                break;
            case GdiWmfRecordType.WmfScaleWindowExt:
                this.State.Renderer.__n4e07408562bedb8b60ce05c1(this.reader.ncd());
                break;
            case GdiWmfRecordType.WmfScaleViewportExt:
                this.State.Renderer.__n6b86b273ff34fce19d6b804e(this.reader.ncd());
                break;
            case GdiWmfRecordType.WmfSetMapMode:
                GdiMapMode m1;
                // The map mode is stored as a signed 16-bit value and cast straight to the enum
                // without a range check.
                m1 = (GdiMapMode)this.reader.ReadInt16();
                this.State.Renderer.__n6b86b273ff34fce19d6b804e(m1);
                break;
            case GdiWmfRecordType.WmfSaveDC:
                // SaveDC and RestoreDC map to the pmd and pme pair; HandleExtTextOut brackets its
                // temporary clip with the same pair.
                this.canvas.hym().pmd();
                break;
            case GdiWmfRecordType.WmfRestoreDC:
                this.canvas.hym().pme();
                break;
            case GdiWmfRecordType.WmfSetBkColor:
                ColorValue cr = this.reader.ncb();
                this.State.pky(cr);
                break;
            case GdiWmfRecordType.WmfSetTextColor:
                this.State.TextColor = this.reader.ncb();
                break;
            case GdiWmfRecordType.WmfSetPolyFillMode:
                this.HandleSetPolyFillMode();
                break;
            case GdiWmfRecordType.WmfSETROP2:
                this.HandleSetRop2();
                break;
            case GdiWmfRecordType.WmfSetTextAlign:
                this.State.TextAlign = (GdiTextAlign)this.reader.ReadUInt16();
                break;
            case GdiWmfRecordType.WmfSetBkMode:
                this.State.BackgroundMode = (GdiBackgroundMode)this.reader.ReadInt16();
                break;
            case GdiWmfRecordType.WmfSetTextCharExtra:
                this.HandleSetTextCharExtra();
                break;
            case GdiWmfRecordType.WmfMoveTo:
                this.canvas.hym().pme(this.reader.nbw(), true);
                break;
            case GdiWmfRecordType.WmfLineTo:
                this.canvas.hym().pme(this.reader.nbw());
                break;
            case GdiWmfRecordType.WmfExcludeClipRect:
                this.State.ExcludeClip(this.reader.nbz());
                break;
            case GdiWmfRecordType.WmfIntersectClipRect:
                this.State.IntersectClip(this.reader.nbz());
                break;
            case GdiWmfRecordType.WmfOffsetClipRgn:
                this.State.SetClipExtent(this.reader.nbu());
                break;
            case GdiWmfRecordType.WmfCreateFontIndirect:
                this.HandleCreateFontIndirect();
                break;
            case GdiWmfRecordType.WmfCreatePenIndirect:
                this.HandleCreatePenIndirect();
                break;
            case GdiWmfRecordType.WmfCreateBrushIndirect:
                this.HandleCreateBrushIndirect();
                break;
            case GdiWmfRecordType.WmfCreateRegion:
                this.HandleCreateRegion();
                break;
            case GdiWmfRecordType.WmfCreatePalette:
                this.HandleCreatePalette();
                break;
            case GdiWmfRecordType.WmfCreatePatternBrush:
                this.HandleCreatePatternBrush();
                break;
            case GdiWmfRecordType.WmfDibCreatePatternBrush:
                this.HandleDibCreatePatternBrush();
                break;
            case GdiWmfRecordType.WmfSelectObject:
                int selectedIndex = this.reader.ReadUInt16();
                // The index refers to an object-table entry registered by an earlier Create
                // record; the state looks up the object and selects it.
                this.State.SelectObject(selectedIndex);
                break;
            case GdiWmfRecordType.WmfSelectClipRegion:
                this.HandleSelectClipRegion();
                break;
            case GdiWmfRecordType.WmfFillRegion:
                this.HandleFillRegion();
                break;
            case GdiWmfRecordType.WmfFrameRegion:
                this.HandleFrameRegion();
                break;
            case GdiWmfRecordType.WmfInvertRegion:
                this.HandleInvertRegion();
                break;
            case GdiWmfRecordType.WmfPaintRegion:
                this.HandlePaintRegion();
                break;
            case GdiWmfRecordType.WmfPolygon:
                this.HandlePolygon();
                break;
            case GdiWmfRecordType.WmfPolyline:
                this.HandlePolyline();
                break;
            case GdiWmfRecordType.WmfPolyPolygon:
                this.HandleWmfPolyPolygon();
                break;
            case GdiWmfRecordType.WmfSetPixel:
                this.HandleSetPixel();
                break;
            case GdiWmfRecordType.WmfEllipse:
                this.HandleEllipse();
                break;
            case GdiWmfRecordType.WmfRectangle:
                this.canvas.__n4e07408562bedb8b60ce05c1(this.reader.nbz());
                break;
            case GdiWmfRecordType.WmfRoundRect:
                this.HandleRoundRect();
                break;
            case GdiWmfRecordType.WmfArc:
                this.HandleArc();
                break;
            case GdiWmfRecordType.WmfPie:
                this.HandlePie();
                break;
            case GdiWmfRecordType.WmfChord:
                this.HandleChord();
                break;
            case GdiWmfRecordType.WmfPATBLT:
                this.HandlePatBlt();
                break;
            case GdiWmfRecordType.WmfStretchDib:
                // The blit handlers receive the record's data size so they can work out how many
                // bytes remain for the bitmap after their fixed fields.
                this.HandleStretchDib(this.recordReader.DataSize);
                break;
            case GdiWmfRecordType.WmfDibBitBlt:
                this.HandleDibBitBlt(this.recordReader.DataSize);
                break;
            case GdiWmfRecordType.WmfDibStretchBlt:
                this.HandleDibStretchBlt(this.recordReader.DataSize);
                break;
            case GdiWmfRecordType.WmfTextOut:
                this.DrawTextFromRecord();
                break;
            case GdiWmfRecordType.WmfExtTextOut:
                this.HandleExtTextOut();
                break;
            case GdiWmfRecordType.WmfEscape:
                this.HandleEscape();
                break;

            // Records without visible effect
            case GdiWmfRecordType.WmfSelectPalette:
            case GdiWmfRecordType.WmfFloodFill:
            case GdiWmfRecordType.WmfSetDibToDev:
            case GdiWmfRecordType.WmfSetTextJustification:
            case GdiWmfRecordType.WmfSetMapperFlags:
            case GdiWmfRecordType.WmfSETRELABS:
            case GdiWmfRecordType.WmfSetStretchBltMode:
            case GdiWmfRecordType.WmfResizePalette:
            case GdiWmfRecordType.WmfSETLAYOUT:
            case GdiWmfRecordType.WmfExtFloodFill:
            case GdiWmfRecordType.WmfAnimatePalette:
            case GdiWmfRecordType.WmfRealizePalette:
            case GdiWmfRecordType.WmfSetPalEntries:
                this.LogIgnoredRecord(this.recordReader.RecordType);
                break;

            // Unknown record types only produce a warning carrying the numeric type, and playback
            // goes on with the next record.
            default:
                // Unsupported record
                this.LogUnsupportedRecord(this.recordReader.RecordType);
                break;
        }

        // Every record other than None keeps playback going, including ignored and unsupported
        // ones.
        return true;
    }

    #endregion

    #region Method implementation

    private void LogIgnoredRecord(GdiWmfRecordType recordType)
    {
        string recordName = MetafileRecordNameLookup.GetWmfRecordName(recordType);
        // Reported as a layout warning that carries the readable record name from
        // MetafileRecordNameLookup.
        this.klc().__n5feceb66ffc86f38d952786c(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.b("", 2), (object)recordName);
    }

    private void LogUnsupportedRecord(GdiWmfRecordType recordType)
    {
        // Reported as a main-content warning that carries the raw numeric type, because the type
        // has no entry to name it.
        this.klc().__n5feceb66ffc86f38d952786c(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 8), (object)(int)recordType);
    }

    private void HandleFillRegion()
    {
        // Parameters are read in WMF order, region index then brush index; an index that does not
        // hold a RegionObject is skipped silently.
        int regionIndex = this.reader.ReadUInt16();
        int brushIndex = this.reader.ReadUInt16();
        RegionObject region = this.ObjectTable[regionIndex] as RegionObject;
        if (region == null)
            return;
        // The region is filled only: the pen is null and the brush comes from the given
        // object-table index.
        this.canvas.__n6b86b273ff34fce19d6b804e(region, (Pen2)null, this.State.GetBrush(brushIndex));
    }

    private void HandleFrameRegion()
    {
        int regionIndex = this.reader.ReadUInt16();
        int brushIndex = this.reader.ReadUInt16();
        // FrameRegion stores a height and then a width; the height is read and discarded, and only
        // the width sets the pen thickness.
        this.reader.ReadInt16();
        int width = this.reader.ReadInt16();
        RegionObject region = this.ObjectTable[regionIndex] as RegionObject;
        if (region == null)
            return;
        // The frame is drawn as an outline with a pen built from the record's brush and no fill;
        // for example, a width of 2 gives a 2-unit outline.
        Pen2 pen = new Pen2(this.State.GetBrush(brushIndex), (float)width);
        this.canvas.__n6b86b273ff34fce19d6b804e(region, pen, (Brush2)null);
    }

    private void HandleInvertRegion()
    {
        int regionIndex = this.reader.ReadUInt16();
        RegionObject region = this.ObjectTable[regionIndex] as RegionObject;
        if (region == null)
            return;
        // Inversion is approximated by outlining the region with the fixed ColorValue.xtq pen and
        // no fill.
        this.canvas.__n6b86b273ff34fce19d6b804e(region, new Pen2(ColorValue.xtq), (Brush2)null);
    }

    private void HandlePaintRegion()
    {
        int regionIndex = this.reader.ReadUInt16();
        RegionObject region = this.ObjectTable[regionIndex] as RegionObject;
        if (region == null)
            return;
        // Unlike FillRegion, PaintRegion carries no brush index and fills with the currently
        // selected brush.
        this.canvas.__n6b86b273ff34fce19d6b804e(region, (Pen2)null, this.State.CurrentBrush);
    }

    private void HandleCreatePalette()
    {
        // Palettes only occupy a slot in the object table
        PenObject placeholder = new PenObject();
        // WMF objects are numbered by creation order, so registering a placeholder keeps later
        // Select and Delete indices aligned with the file; the palette entries themselves are left
        // for SkipRecord.
        this.ObjectTable.Register(placeholder);
    }

    private void HandleCreateRegion()
    {
        RegionObject region = new RegionObject();
        // Each Create handler parses its object from the current record and then registers it,
        // taking the next object-table index.
        region.ReadRegion(this.reader);
        this.ObjectTable.Register(region);
    }

    private void HandleCreatePenIndirect()
    {
        PenObject pen = new PenObject();
        pen.aade(this.reader);
        this.ObjectTable.Register(pen);
    }

    private void HandleCreateBrushIndirect()
    {
        MetafileBrush brush = new MetafileBrush();
        brush.ObjectType(this.reader);
        this.ObjectTable.Register(brush);
    }

    private void HandleCreateFontIndirect()
    {
        FontObject font = new FontObject();
        font.__n5feceb66ffc86f38d952786c(this.reader);
        this.ObjectTable.Register(font);
    }

    private void HandleCreatePatternBrush()
    {
        MetafileBrush brush = new MetafileBrush();
        brush.ReadTextureRecord(this.reader);
        this.ObjectTable.Register(brush);
    }

    private void HandleDibCreatePatternBrush()
    {
        // Skips the leading 32 bits of the record before the DIB bytes that the brush parses.
        this.reader.ReadInt32();
        MetafileBrush brush = new MetafileBrush();
        brush.ReadDibPatternBytes(this.reader);
        this.ObjectTable.Register(brush);
    }

    private void HandleSetPolyFillMode()
    {
        this.State.FillMode = (GdiFillMode)this.reader.ReadUInt16();
    }

    private void HandleSetRop2()
    {
        this.State.RasterOperation = (GdiBinaryRasterOperation)this.reader.ReadUInt16();
    }

    private void HandleSetTextCharExtra()
    {
        int extra = this.reader.ReadInt16();
        this.State.TextCharacterExtra = extra;
    }

    private void DrawTextFromRecord()
    {
        int size = this.reader.ReadUInt16();
        // The string length is a byte count, and the characters are decoded with the encoding of
        // the state's current font object.
        string s = this.reader.nbu(size, this.State.FontObject.Encoding);

        // Strings are padded to a word boundary
        if (CommonHelpers.IsOdd((long)size))
            this.reader.BaseStream.Position += 1L;

        PointF point = this.reader.nbw();
        this.DrawString(point, s, (SizeF[])null);
    }

    private void DrawString(PointF point, string s, SizeF[] dxArr)
    {
        // Text is always drawn in compatible graphics mode, with the horizontal and vertical signs
        // taken from the current state.
        this.canvas.__n6b86b273ff34fce19d6b804e(point, s, dxArr, GdiGraphicsMode.Compatible, this.State.HorizontalSign, this.State.VerticalSign);
    }

    private void HandleExtTextOut()
    {
        string s = null;
        SizeF[] dxArr = null;

        // ExtTextOut fields come in WMF order: start point, string length, options, an optional
        // rectangle, the string, then the optional spacing array.
        var point = this.reader.nbw();
        int size = this.reader.ReadUInt16();
        var opts = (WmfExtTextOutOptions)this.reader.ReadInt16();

        RectangleF rect = RectangleF.Empty;

        // The rectangle is in the record only when Opaque or Clipped is set, and it is read once
        // even when both flags are set.
        if ((opts & WmfExtTextOutOptions.Opaque) != 0
            || (opts & WmfExtTextOutOptions.Clipped) != 0)
            rect = this.reader.nby();

        if ((opts & WmfExtTextOutOptions.GlyphIndex) != 0)
        {
            // With GlyphIndex set, the values are glyph indices rather than characters and are
            // mapped back to text through the font.
            int[] glyphs = this.reader.nbv(size);
            s = this.CreateStringFromCharacterArray(glyphs);
        }
        else
        {
            s = this.reader.nbu(size, this.State.FontObject.Encoding);
        }

        // Skips the pad byte after an odd-length string so that the spacing array is read on a
        // word boundary.
        if (CommonHelpers.IsOdd((long)size))
            this.reader.ReadByte();

        dxArr = this.CreateDxArray(size, opts);

        // The state is saved before the opaque fill and clip intersection and restored after
        // drawing, so the clip applies to this text only.
        this.canvas.hym().pmd();
        if ((opts & WmfExtTextOutOptions.Opaque) != 0)
            this.canvas.__n6b86b273ff34fce19d6b804e(rect);
        if ((opts & WmfExtTextOutOptions.Clipped) != 0)
            this.State.IntersectClip(rect);

        this.DrawString(point, s, dxArr);
        this.canvas.hym().pme();
    }

    private string CreateStringFromCharacterArray(int[] cArray)
    {
        // Returns an empty string when there is no current font, or when that font does not expose
        // a glyph map, so no text is drawn.
        if (this.State.CurrentFont == null
            || this.State.CurrentFont.wcm() == null
            || this.State.CurrentFont.wcm().uec() == null)
            return string.Empty;

        ItemRegistry2 glyphMap = this.State.CurrentFont.wcm().uec();
        var sb = new StringBuilder(cArray.Length);
        foreach (int c in cArray)
        {
            // Each glyph index is looked up in the font's glyph map and converted to one appended
            // character; for example, three indices produce a three-character string.
            sb.Append(BitUtil.absu(glyphMap.FindByKey(c).adsp()));
        }
        return sb.ToString();
    }

    private SizeF[] CreateDxArray(int size, WmfExtTextOutOptions options)
    {
        // Spacing is built only when ByteSignatures.yio accepts the current font encoding;
        // otherwise the text uses its default advances.
        if (!ByteSignatures.yio(this.State.FontObject.Encoding))
            return null;

        // Each character has a 16-bit dx, plus a 16-bit dy when Pdy is set; for example, 3
        // characters with Pdy need 12 bytes, and 6 without it.
        int required = (options & WmfExtTextOutOptions.Pdy) != 0 ? 4 * size : 2 * size;
        // If the record is too short to hold the full array, no spacing is read, which keeps reads
        // inside the current record.
        if (this.recordReader.RemainingBytes < required)
            return null;

        var dxArr = new SizeF[size];
        for (int i = 0; i < size; i++)
        {
            dxArr[i] = this.CreateSizeFromOptions(options);
        }
        return dxArr;
    }

    private SizeF CreateSizeFromOptions(WmfExtTextOutOptions options)
    {
        int p1 = this.reader.ReadInt16();
        // Under RtlReading the advance is negated, so a stored dx of 10 becomes -10.
        if ((options & WmfExtTextOutOptions.RtlReading) != 0)
            p1 = -p1;

        // The dy value is present only with Pdy and is negated when read; without Pdy the vertical
        // offset is 0 and nothing more is read.
        int p2 = (options & WmfExtTextOutOptions.Pdy) != 0 ? -this.reader.ReadInt16() : 0;

        return new SizeF((float)p1, (float)p2);
    }

    private void HandleSetPixel()
    {
        // SetPixel stores the color first and then the point, matching the read order here.
        ColorValue color = this.reader.ncb();
        PointF point = this.reader.nbw();
        this.canvas.__n6b86b273ff34fce19d6b804e(point, color);
    }

    private void HandlePolyline()
    {
        this.canvas.__n4e07408562bedb8b60ce05c1(this.reader.ncc());
    }

    private void HandlePolygon()
    {
        this.canvas.__nd4735e3a265e16eee03f5971(this.reader.ncc());
    }

    private void HandleWmfPolyPolygon()
    {
        // PolyPolygon uses the same canvas call as Polygon, with a set of point lists instead of
        // one list.
        this.canvas.__nd4735e3a265e16eee03f5971(this.reader.nbv());
    }

    private void HandleArc()
    {
        // WMF stores these parameters in reverse, so the end point comes first, then the start
        // point, then the bounding rectangle.
        PointF endPoint = this.reader.nbw();
        PointF startPoint = this.reader.nbw();
        RectangleF arcRect = this.reader.nbz();
        this.canvas.__n4e07408562bedb8b60ce05c1(arcRect, endPoint, startPoint);
    }

    private void HandleEllipse()
    {
        this.canvas.__n4b227777d4dd1fc61c6f884f(this.reader.nbz());
    }

    private void HandlePie()
    {
        PointF endPoint = this.reader.nbw();
        PointF startPoint = this.reader.nbw();
        RectangleF rect = this.reader.nbz();
        // Pie and Chord pass the start point before the end point to the canvas.
        this.canvas.__nd4735e3a265e16eee03f5971(rect, startPoint, endPoint);
    }

    private void HandleChord()
    {
        PointF endPoint = this.reader.nbw();
        PointF startPoint = this.reader.nbw();
        RectangleF rect = this.reader.nbz();
        this.canvas.__n6b86b273ff34fce19d6b804e(rect, startPoint, endPoint);
    }

    private void HandleRoundRect()
    {
        // RoundRect stores the corner size before the bounding rectangle.
        SizeF corner = this.reader.nbu();
        RectangleF rect = this.reader.nbz();
        this.canvas.__n6b86b273ff34fce19d6b804e(rect, corner);
    }

    private void HandleStretchDib(int rawRecordSize)
    {
        int p = 0;
        var ternaryRasterOperation = (GdiTernaryRasterOperation)this.reader.ReadInt32();
        this.reader.ReadUInt16();
        // The 32-bit raster operation and the discarded 16-bit color-usage word take 6 bytes,
        // which are counted so the bitmap size can be derived.
        p += 6;

        RectangleF sourceRectangle = this.reader.nca();
        RectangleF destinationRectangle = this.reader.nca();
        // The two 8-byte rectangles bring the fixed part to 22 bytes; for example, a data size of
        // 1022 leaves 1000 bytes for the DIB.
        p += 16;

        // StretchDib always carries a bitmap, so the source-copy flag is passed as true.
        this.HandleBlt(ternaryRasterOperation, sourceRectangle, destinationRectangle, true, rawRecordSize - p);
    }

    private void HandleDibStretchBlt(int recordSize)
    {
        int p = 0;
        // Bitmap presence is decided from the record size before any field is read, because it
        // changes the field layout.
        var should = Record_expects_a_bitmap(recordSize, GdiWmfRecordType.WmfDibStretchBlt);

        var ternaryRasterOperation = (GdiTernaryRasterOperation)this.reader.ReadInt32();
        RectangleF sourceRectangle = this.reader.nca();
        p += 12;

        if (!should)
        {
            // Without a bitmap the record has an extra reserved word before the destination
            // rectangle, which is read and counted here.
            this.reader.ReadInt16();
            p += 2;
        }

        RectangleF destinationRectangle = this.reader.nca();
        p += 8;

        // The image size is what remains after the fixed fields: data size minus 20 with a bitmap,
        // or minus 22 without one.
        this.HandleBlt(ternaryRasterOperation, sourceRectangle, destinationRectangle, should, recordSize - p);
    }

    private void HandleDibBitBlt(int rawRecordSize)
    {
        int p = 0;
        var should = Record_expects_a_bitmap(rawRecordSize, GdiWmfRecordType.WmfDibBitBlt);

        var rasterOp = (GdiTernaryRasterOperation)this.reader.ReadInt32();
        float sourceY = this.reader.ReadUInt16();
        float sourceX = this.reader.ReadUInt16();
        p += 8;

        if (!should)
        {
            this.reader.ReadInt16();
            p += 2;
        }

        var destRect = this.reader.nca();
        p += 8;

        // BitBlt does not scale, so the source rectangle takes its size from the destination and
        // only its origin from the record.
        var sourceRect = new RectangleF(sourceX, sourceY, destRect.Width, destRect.Height);
        this.HandleBlt(rasterOp, sourceRect, destRect, should, rawRecordSize - p);
    }

    private void HandleBlt(GdiTernaryRasterOperation rasterOperation, RectangleF sourceRectangle, RectangleF destinationRectangle, bool isSourceCopy, int imageSize)
    {
        switch (rasterOperation)
        {
            // SrcCopy draws the bitmap that follows in the record; without a bitmap there is
            // nothing to copy, so it is reported as unsupported.
            case GdiTernaryRasterOperation.SrcCopy:
                if (!isSourceCopy)
                {
                    this.CaptureUnsupportedBlt(rasterOperation);
                    return;
                }
                this.canvas.__n6b86b273ff34fce19d6b804e(sourceRectangle, destinationRectangle, ImageLoader.icq(this.reader, imageSize));
                break;
            case GdiTernaryRasterOperation.SrcPaint:
            case GdiTernaryRasterOperation.SrcErase:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcAnd:
                // These combining operations are approximated by a plain copy when a bitmap is
                // present, but they are still reported, which also sets the busy flag.
                if (isSourceCopy)
                    this.canvas.__n6b86b273ff34fce19d6b804e(sourceRectangle, destinationRectangle, ImageLoader.icq(this.reader, imageSize));
                this.CaptureUnsupportedBlt(rasterOperation);
                break;
            case GdiTernaryRasterOperation.PatCopy:
                // PatCopy fills the destination rectangle with the same canvas call that
                // HandlePatBlt uses.
                this.canvas.__nd4735e3a265e16eee03f5971(destinationRectangle);
                break;
            // This operation leaves the destination as it is, so nothing is drawn and nothing is
            // reported.
            case GdiTernaryRasterOperation.D:
                break;
            default:
                this.CaptureUnsupportedBlt(rasterOperation);
                break;
        }
    }

    private void CaptureUnsupportedBlt(GdiTernaryRasterOperation rasterOperation)
    {
        this.klc().__n5feceb66ffc86f38d952786c(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 0), (object)MetafileRecordNameLookup.GetTernaryRasterOperationName(rasterOperation));
        // Setting IsBusy lets RenderMetafile stop before the next record when kkz() also returns
        // true.
        this.kla().IsBusy = true;
    }

    private void HandleEscape()
    {
        // Only the escape function and byte count are read; the payload is left for SkipRecord.
        this.reader.ReadInt16();
        this.reader.ReadUInt16();
    }

    private void HandlePatBlt()
    {
        // The raster operation is read and ignored, so every PatBlt is drawn as a fill of its
        // rectangle.
        this.reader.ReadInt32();
        var bounds = this.reader.nca();
        this.canvas.__nd4735e3a265e16eee03f5971(bounds);
    }

    private void HandleSelectClipRegion()
    {
        int regionIndex = this.reader.ReadUInt16();
        object item = this.ObjectTable[regionIndex];
        if (!(item is RegionObject))
            return;

        RegionObject regionObject = (RegionObject)item;
        // A new GDI+ Region starts out infinite, so it is emptied first to make the clip exactly
        // the union of the region's rectangles.
        Region region = new Region();
        region.MakeEmpty();
        foreach (RectangleF r in regionObject.Rectangles)
            region.Union(r);

        // Copy mode replaces the current clip instead of combining with it.
        this.State.ApplyClipRegion(region, GdiRegionMode.Copy);
    }

    private static bool Record_expects_a_bitmap(int rawRecordSize, GdiWmfRecordType gdiWmfRecordType)
    {
        // The record includes a bitmap unless its size in words equals the parameter count plus the header words.
        return !((rawRecordSize + 6) / 2 == ((int)gdiWmfRecordType >> 8) + 3);
    }

    #endregion
    #endregion
}
