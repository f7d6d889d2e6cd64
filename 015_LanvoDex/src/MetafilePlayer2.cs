/*
 * Plays back a Windows Metafile (WMF) record stream, either to measure its bounds (GetBounds) or
 * to build a page element (CreateMetafile). Each entry point first puts a new surface in the
 * shared surface field, then PlayRecords seeks to the payload, reads each record header and hands
 * the record to ProcessRecord. ProcessRecord and its helpers read the record's parameters through
 * the shared reader and pass them to the render state, the object table or the surface.
 * Object-creation records add entries to the object table, and later select, delete, fill and clip
 * records refer to them by 16-bit index. Unsupported records and raster operations are reported as
 * warnings, and an unsupported raster operation also sets IsHidden on the host, which the playback
 * loop checks.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Holds per-playback state in three fields, so one instance plays one metafile at a time; the
/// reader fields are replaced on every PlayRecords call.
/// </summary>
internal class MetafilePlayer2 : CaptureBase {
    private MetafileReader2 reader;
    private WmfRecordReader recordReader;
    /// <summary>
    /// Set by GetBounds or CreateMetafile before PlayRecords runs; every record handler draws
    /// through this field, so playing records without setting it first fails.
    /// </summary>
    private IGraphicsSurface surface;

    public MetafilePlayer2(MetafileImage image) : this(image, new PageRecorder()) {
    }

    public MetafilePlayer2(MetafileImage image, PageRecorder recorder) : base(image, recorder) {
    }
    /// <summary>
    /// Returns null until PlayRecords has run at least once, because the reader is only created
    /// there.
    /// </summary>
    protected MetafileReader2 GetReader() {
        return reader;
    }
    /// <summary>
    /// Looks the state up through the current surface on every call, so handlers always use the
    /// state of whichever surface the running playback installed.
    /// </summary>
    private MetafileRenderState GetRenderState() {
        return surface.hyt().prs();
    }
    private MetafileObjectTable GetObjectTable() {
        return surface.hyt().prt();
    }
    protected WmfRecordReader GetRecords() {
        return recordReader;
    }
    /// <summary>
    /// Plays every record into a bounds-calculating surface instead of a drawing one; the result is
    /// only valid after the full PlayRecords pass.
    /// </summary>
    public System.Drawing.RectangleF GetBounds() {
        surface = new BoundsCalculator2(GetResource(), false);
        surface.__n4523540f1504cd17100c4835();
        PlayRecords();
        return ((BoundsCalculator2)surface).Bounds();
    }
    /// <summary>
    /// Same sequence as GetBounds (install surface, initialise it, play, read result), but the
    /// surface scales output to GetSize() and the result is its page transform group.
    /// </summary>
    protected override ChartSeriesElement CreateMetafile() {
        surface = new ScaledMetafilePlayer(GetResource(), GetSize(), false, GetHost());
        surface.__n4523540f1504cd17100c4835();
        PlayRecords();
        return ((ScaledMetafilePlayer)surface).PageTransformGroup();
    }
    private void PlayRecords() {
        System.IO.Stream stream = GetResource().GetBaseStream();
        // Playback starts at the payload offset, skipping whatever precedes the records in the
        // base stream.
        stream.Position = GetResource().GetPayloadOffset();
        reader = new MetafileReader2(stream);
        recordReader = new WmfRecordReader(reader);
        // The loop has no record counter; it ends at end of stream, on a truncated record, on an
        // end record, or when the host is hidden and frozen.
        while (stream.Position < stream.Length) {
            // IsHidden is set by ReportUnsupportedRasterOperation, so after such a warning the
            // next iteration stops playback if the capture is also frozen.
            if (GetHost().IsHidden && IsFrozen()) {
                return;
            }
            // A record header is six bytes; fewer remaining bytes means a truncated trailing
            // record, which ends playback quietly.
            if (stream.Position + 6L > stream.Length) {
                return;
            }
            recordReader.ReadHeader();
            // DataSize counts the bytes after the header, so this rejects a record whose declared
            // length runs past the stream, e.g. a 40-byte record body with only 30 bytes left.
            if (stream.Position + recordReader.DataSize() > stream.Length) {
                return;
            }
            // ProcessRecord returns false only for the end record, which stops playback before
            // SkipToEnd.
            if (!ProcessRecord()) {
                return;
            }
            // Handlers need not read every field of their record; the loop relies on this call to
            // move to the next record boundary.
            recordReader.SkipToEnd();
        }
    }
    /// <summary>
    /// Represents the record processor method.
    /// </summary>
    /// <returns>
    /// 	<c>false</c> if end of metafile has been reached; otherwise, <c>true</c>.
    /// </returns>
    protected virtual bool ProcessRecord() {
        // Each case reads its parameters in the order the record stores them, straight from the
        // shared reader, so a case that reads too few or too many values still leaves the stream
        // aligned only because of SkipToEnd.
        switch (recordReader.RecordType()) {
            case GdiWmfRecordType.None:
            // The None record type marks the end of the metafile.
            return false;
            case GdiWmfRecordType.WmfSetBkColor: {
                var color = reader.ReadRgbColor();
                GetRenderState().SetBackgroundColor(color);
            }
            break;
            case GdiWmfRecordType.WmfSetTextColor:
            GetRenderState().SetTextColor(reader.ReadRgbColor());
            break;
            case GdiWmfRecordType.WmfSetMapMode: {
                var mapMode = (GdiMapMode)reader.ReadInt16();
                GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(mapMode);
            }
            break;
            case GdiWmfRecordType.WmfSetWindowExt:
            GetRenderState().PageTransform().__nd4735e3a265e16eee03f5971(reader.ReadSizeF());
            break;
            case GdiWmfRecordType.WmfSetViewportExt:
            GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(reader.ReadSizeF());
            break;
            case GdiWmfRecordType.WmfSetWindowOrg:
            GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(reader.ReadPointF());
            break;
            case GdiWmfRecordType.WmfSetViewportOrg:
            GetRenderState().PageTransform().__nd4735e3a265e16eee03f5971(reader.ReadPointF());
            break;
            case GdiWmfRecordType.WmfOffsetWindowOrg:
            GetRenderState().PageTransform().__nef2d127de37b942baad06145(reader.ReadSizeF());
            break;
            case GdiWmfRecordType.WmfOffsetViewportOrg:
            GetRenderState().PageTransform().__ne7f6c011776e8db7cd330b54(reader.ReadSizeF());
            break;
            case GdiWmfRecordType.WmfScaleWindowExt:
            GetRenderState().PageTransform().__n4e07408562bedb8b60ce05c1(reader.ReadIntRect());
            break;
            case GdiWmfRecordType.WmfScaleViewportExt:
            GetRenderState().PageTransform().__n6b86b273ff34fce19d6b804e(reader.ReadIntRect());
            break;
            case GdiWmfRecordType.WmfSetTextAlign:
            GetRenderState().SetTextAlign((GdiTextAlign)((int)reader.ReadUInt16()));
            break;
            case GdiWmfRecordType.WmfSetBkMode:
            GetRenderState().SetBackgroundMode((GdiBackgroundMode)((int)reader.ReadInt16()));
            break;
            case GdiWmfRecordType.WmfSetPolyFillMode:
            // fill mode
            SetPolyFillMode();
            break;
            case GdiWmfRecordType.WmfSETROP2:
            // raster op
            SetRop2();
            break;
            case GdiWmfRecordType.WmfSetTextCharExtra:
            // text char extra
            SetTextCharExtra();
            break;
            case GdiWmfRecordType.WmfSaveDC:
            surface.hyt().pru();
            break;
            case GdiWmfRecordType.WmfRestoreDC:
            surface.hyt().prv();
            break;
            case GdiWmfRecordType.WmfCreatePenIndirect:
            CreatePenIndirect();
            break;
            case GdiWmfRecordType.WmfCreateBrushIndirect:
            CreateBrushIndirect();
            break;
            case GdiWmfRecordType.WmfCreateFontIndirect:
            CreateFontIndirect();
            break;
            case GdiWmfRecordType.WmfCreatePatternBrush:
            CreatePatternBrush();
            break;
            case GdiWmfRecordType.WmfDibCreatePatternBrush:
            CreateDibPatternBrush();
            break;
            case GdiWmfRecordType.WmfCreatePalette:
            // palette handler
            CreatePalette();
            break;
            case GdiWmfRecordType.WmfCreateRegion:
            CreateRegion();
            break;
            case GdiWmfRecordType.WmfSetPixel:
            SetPixel();
            break;
            case GdiWmfRecordType.WmfExcludeClipRect:
            GetRenderState().ExcludeClipRect(reader.ReadRectangleReversed());
            break;
            case GdiWmfRecordType.WmfIntersectClipRect:
            GetRenderState().IntersectClipRect(reader.ReadRectangleReversed());
            break;
            case GdiWmfRecordType.WmfOffsetClipRgn:
            GetRenderState().ClipToSize(reader.ReadSizeF());
            break;
            case GdiWmfRecordType.WmfSelectClipRegion:
            SelectClipRegion();
            break;
            case GdiWmfRecordType.WmfSelectObject: {
                var objectIndex = reader.ReadUInt16();
                GetRenderState().SelectObject(objectIndex);
            }
            break;
            case GdiWmfRecordType.WmfDeleteObject: {
                var objectIndex = reader.ReadUInt16();
                GetObjectTable().Remove(objectIndex);
            }
            break;
            // These records are recognised but not played; each raises a layout warning carrying
            // the record's name and its data is skipped.
            case GdiWmfRecordType.WmfSelectPalette:
            case GdiWmfRecordType.WmfFloodFill:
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
            case GdiWmfRecordType.WmfSetDibToDev:
            ReportLayoutWarning(recordReader.RecordType());
            break;
            case GdiWmfRecordType.WmfFrameRegion:
            FrameRegion();
            break;
            case GdiWmfRecordType.WmfPaintRegion:
            PaintRegion();
            break;
            case GdiWmfRecordType.WmfInvertRegion:
            InvertRegion();
            break;
            case GdiWmfRecordType.WmfFillRegion:
            FillRegion();
            break;
            case GdiWmfRecordType.WmfMoveTo:
            surface.hyt().prv(reader.ReadPointF(), true);
            break;
            case GdiWmfRecordType.WmfLineTo: {
                var point = reader.ReadPointF();
                surface.hyt().prv(point);
            }
            break;
            case GdiWmfRecordType.WmfPolyline:
            Polyline();
            break;
            case GdiWmfRecordType.WmfPolygon:
            Polygon();
            break;
            case GdiWmfRecordType.WmfPolyPolygon:
            PolyPolygon();
            break;
            case GdiWmfRecordType.WmfRectangle: {
                var rect = reader.ReadRectangleReversed();
                surface.__n4e07408562bedb8b60ce05c1(rect);
            }
            break;
            case GdiWmfRecordType.WmfRoundRect:
            RoundRect();
            break;
            case GdiWmfRecordType.WmfEllipse:
            Ellipse();
            break;
            case GdiWmfRecordType.WmfArc:
            Arc();
            break;
            case GdiWmfRecordType.WmfPie:
            Pie();
            break;
            case GdiWmfRecordType.WmfChord:
            Chord();
            break;
            case GdiWmfRecordType.WmfDibStretchBlt:
            DibStretchBlt(recordReader.DataSize());
            break;
            case GdiWmfRecordType.WmfDibBitBlt:
            DibBitBlt(recordReader.DataSize());
            break;
            case GdiWmfRecordType.WmfStretchDib:
            StretchDib(recordReader.DataSize());
            break;
            case GdiWmfRecordType.WmfPATBLT:
            PatBlt();
            break;
            case GdiWmfRecordType.WmfEscape:
            Escape();
            break;
            case GdiWmfRecordType.WmfExtTextOut:
            ExtTextOut();
            break;
            case GdiWmfRecordType.WmfTextOut:
            TextOut();
            break;
            default:
            // Any record type without a case is reported with its numeric type value and then
            // skipped.
            ReportUnsupportedRecord(recordReader.RecordType());
            break;
        }
        return true;
    }
    private void ReportLayoutWarning(GdiWmfRecordType recordType) {
        var name = MetafileRecordNames.GetWmfRecordName(recordType);
        GetSurface().Warn(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.b("", 9), name);
    }
    private void ReportUnsupportedRecord(GdiWmfRecordType recordType) {
        // Unlike the layout warning, this one is a main-content warning and passes the raw numeric
        // record type rather than a name.
        GetSurface().Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 1), (int)recordType);
    }
    private void FillRegion() {
        var regionIndex = reader.ReadUInt16();
        var brushIndex = reader.ReadUInt16();
        // The index is assumed to refer to a region entry; the cast has no type check.
        var region = (MfRegionRecord)GetObjectTable().abms(regionIndex);
        var brush = GetRenderState().GetBrushFromObject(brushIndex);
        surface.DrawRegion(region, null, brush);
    }
    private void FrameRegion() {
        var regionIndex = reader.ReadUInt16();
        var brushIndex = reader.ReadUInt16();
        // The first of the two 16-bit size fields is read and discarded; only the second one
        // becomes the pen width.
        reader.ReadInt16();
        var width = reader.ReadInt16();
        var pen = new PenSettings(GetRenderState().GetBrushFromObject(brushIndex), width);
        var region = (MfRegionRecord)GetObjectTable().abms(regionIndex);
        surface.DrawRegion(region, pen, null);
    }
    private void InvertRegion() {
        var regionIndex = reader.ReadUInt16();
        var region = (MfRegionRecord)GetObjectTable().abms(regionIndex);
        surface.DrawRegion(region, new PenSettings(ArgbColor.ArgbMinus16777216), null);
    }
    private void PaintRegion() {
        var regionIndex = reader.ReadUInt16();
        var region = (MfRegionRecord)GetObjectTable().abms(regionIndex);
        // Fills with the currently selected brush, not one named by the record.
        surface.DrawRegion(region, null, GetRenderState().GetBrush());
    }
    private void CreatePalette() {
        var palette = new PenObject();
        // An entry is added without reading any palette data, so the record still takes up a slot
        // in the object table.
        GetObjectTable().Add(palette);
    }
    private void CreateRegion() {
        var region = new MfRegionRecord();
        // The region record parses its own parameters from the shared reader, so the reader
        // position after this call depends on that parser.
        region.ReadFrom(reader);
        GetObjectTable().Add(region);
    }
    private void CreatePenIndirect() {
        var pen = new PenObject();
        pen.ReadPenRecord16(reader);
        GetObjectTable().Add(pen);
    }
    private void CreateBrushIndirect() {
        var brush = new GdiBrushObject();
        brush.ReadBrush(reader);
        GetObjectTable().Add(brush);
    }
    private void CreateFontIndirect() {
        var font = new MfFontRecord();
        font.__n5feceb66ffc86f38d952786c(reader);
        GetObjectTable().Add(font);
    }
    private void CreatePatternBrush() {
        var brush = new GdiBrushObject();
        brush.ReadTexture(reader);
        GetObjectTable().Add(brush);
    }
    private void CreateDibPatternBrush() {
        // A 32-bit field ahead of the texture data is read and discarded.
        reader.ReadInt32();
        var brush = new GdiBrushObject();
        brush.ReadTextureData(reader);
        GetObjectTable().Add(brush);
    }
    private void SetPolyFillMode() {
        GetRenderState().SetFillMode((GdiFillMode)((int)reader.ReadUInt16()));
    }
    private void SetRop2() {
        GetRenderState().SetBinaryRasterOperation((GdiBinaryRasterOperation)((int)reader.ReadUInt16()));
    }
    private void SetTextCharExtra() {
        int extra = reader.ReadInt16();
        GetRenderState().SetTextCharExtra(extra);
    }
    private void TextOut() {
        int length = reader.ReadUInt16();
        // Text bytes are decoded with the encoding of the current font object, so a font must have
        // been selected before any text record.
        var text = reader.ReadString(length, GetRenderState().CurrentFontObject().Encoding());
        // The string ends with an additional (unused) byte if its length is odd.
        if (DataUtilities.IsOdd(length)) {
            // For example a length of 5 leaves the reader one byte short of the next 16-bit field,
            // so one byte is skipped before the origin is read.
            reader.BaseStream.Position += 1L;
        }
        var origin = reader.ReadPointF();
        DrawText(origin, text, null);
    }
    private void DrawText(System.Drawing.PointF origin, string text, System.Drawing.SizeF[] spacing) {
        surface.DrawString(origin, text, spacing, GdiGraphicsMode.Compatible, GetRenderState().ScaleX(), GetRenderState().ScaleY());
    }
    /// <summary>
    /// Fields are read in stored order: origin, character count, options, an optional rectangle,
    /// the text or glyph indices, a pad byte for odd counts, then optional per-character spacing.
    /// </summary>
    private void ExtTextOut() {
        var origin = reader.ReadPointF();
        int length = reader.ReadUInt16();
        var options = (WmfExtTextOutOptions)reader.ReadInt16();
        var rect = System.Drawing.RectangleF.Empty;
        // The rectangle is present only when Opaque or Clipped is set; otherwise it stays empty
        // and the next field is the text.
        if ((options & WmfExtTextOutOptions.Opaque) != 0 || (options & WmfExtTextOutOptions.Clipped) != 0) {
            rect = reader.ReadRectangleLTRB();
        }
        string text;
        // Without GlyphIndex the bytes are characters in the font encoding; with it they are
        // 16-bit glyph indices mapped back to characters through the font.
        if ((options & WmfExtTextOutOptions.GlyphIndex) == 0) {
            text = reader.ReadString(length, GetRenderState().CurrentFontObject().Encoding());
        }
        else {
            var glyphs = reader.ReadInt16Values(length);
            text = GlyphsToString(glyphs);
        }
        if (DataUtilities.IsOdd(length)) {
            reader.ReadByte();
        }
        // Spacing is read last because it follows the text and padding in the record.
        var spacing = ReadCharacterSpacing(length, options);
        // The same pair of calls used for WmfSaveDC and WmfRestoreDC brackets the drawing, so the
        // clip rectangle intersected below is made between them.
        surface.hyt().pru();
        if ((options & WmfExtTextOutOptions.Opaque) != 0) {
            surface.DrawRectangleEdges(rect);
        }
        if ((options & WmfExtTextOutOptions.Clipped) != 0) {
            GetRenderState().IntersectClipRect(rect);
        }
        DrawText(origin, text, spacing);
        surface.hyt().prv();
    }
    private string GlyphsToString(int[] glyphs) {
        // Returns an empty string when the font or either lookup along the chain is null, so
        // glyph-indexed text is then drawn as nothing.
        if (GetRenderState().GetFont() != null && GetRenderState().GetFont().whr() != null && GetRenderState().GetFont().whr().uiu() != null) {
            var registry = GetRenderState().GetFont().whr().uiu();
            var stringBuilder = new System.Text.StringBuilder(glyphs.Length);
            for (var i = 0; i < glyphs.Length; i = i + 1) {
                var glyph = glyphs[i];
                // Each glyph index is looked up in the font's registry and turned into a
                // character; a zero-length glyph array yields an empty string.
                stringBuilder.Append(CodePoints.FromCodePoint(registry.FindById(glyph).adyr()));
            }
            return stringBuilder.ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Returns null when there is no usable spacing, and DrawText then receives null and draws
    /// without explicit advances.
    /// </summary>
    private System.Drawing.SizeF[] ReadCharacterSpacing(int count, WmfExtTextOutOptions options) {
        // Spacing is only read for fonts whose encoding is a known code page.
        if (!CodePages.IsKnownCodePage(GetRenderState().CurrentFontObject().Encoding())) {
            return null;
        }
        // Each character has one 16-bit dx, or a dx and dy pair with Pdy: 5 characters need 10
        // bytes, or 20 with Pdy.
        var size = 2 * count;
        if ((options & WmfExtTextOutOptions.Pdy) != 0) {
            size = 4 * count;
        }
        // Spacing arrays are optional in the record; if fewer bytes remain than the array needs,
        // none of it is read.
        if (recordReader.RemainingBytes() < size) {
            return null;
        }
        var spacing = new System.Drawing.SizeF[count];
        for (var i = 0; i < count; i = i + 1) {
            spacing[i] = ReadSpacing(options);
        }
        return spacing;
    }
    private System.Drawing.SizeF ReadSpacing(WmfExtTextOutOptions options) {
        int dx = reader.ReadInt16();
        int dy;
        // Right-to-left reading flips the horizontal advance, so a stored 7 becomes -7.
        if ((options & WmfExtTextOutOptions.RtlReading) != 0) {
            dx = -dx;
        }
        if ((options & WmfExtTextOutOptions.Pdy) != 0) {
            // A vertical advance is always negated, e.g. a stored 3 becomes -3.
            dy = -reader.ReadInt16();
        }
        else {
            dy = 0;
        }
        return new System.Drawing.SizeF((float)dx, (float)dy);
    }
    /// <summary>
    /// The colour comes before the point in the record, so the order of the two reads matters.
    /// </summary>
    private void SetPixel() {
        var color = reader.ReadRgbColor();
        var point = reader.ReadPointF();
        surface.DrawImage(point, color);
    }
    private void Polyline() {
        surface.__n4e07408562bedb8b60ce05c1(reader.ReadPointFArray());
    }
    private void Polygon() {
        surface.DrawLines(reader.ReadPointFArray());
    }
    private void PolyPolygon() {
        surface.DrawLinesSet(reader.ReadPointFJaggedArray());
    }
    private void Arc() {
        var end = reader.ReadPointF();
        var start = reader.ReadPointF();
        var rect = reader.ReadRectangleReversed();
        surface.__n4e07408562bedb8b60ce05c1(rect, end, start);
    }
    private void Ellipse() {
        surface.StrokeRectangle(reader.ReadRectangleReversed());
    }
    private void Pie() {
        var end = reader.ReadPointF();
        var start = reader.ReadPointF();
        var rect = reader.ReadRectangleReversed();
        surface.DrawLineClipped(rect, start, end);
    }
    private void Chord() {
        var end = reader.ReadPointF();
        var start = reader.ReadPointF();
        var rect = reader.ReadRectangleReversed();
        surface.DrawLineSegment(rect, start, end);
    }
    private void RoundRect() {
        var corner = reader.ReadSizeF();
        var rect = reader.ReadRectangleReversed();
        surface.DrawRectangleSized(rect, corner);
    }
    /// <summary>
    /// consumed tracks how many bytes of the record body have been read, so that what remains is
    /// passed on as the bitmap size.
    /// </summary>
    private void StretchDib(int dataSize) {
        var consumed = 0;
        var operation = (GdiTernaryRasterOperation)reader.ReadInt32();
        // A 16-bit field between the raster operation and the rectangles is read and discarded.
        reader.ReadUInt16();
        // 4 bytes of raster operation plus 2 bytes of the skipped field.
        consumed = consumed + 6;
        var source = reader.ReadRectangle();
        var destination = reader.ReadRectangle();
        // Two rectangles of 8 bytes each; with a 1000-byte body, 1000 - 22 = 978 bytes remain for
        // the bitmap.
        consumed = consumed + 16;
        // StretchDib always passes true for hasBitmap, unlike the two bit-block records, which
        // decide it from the record size.
        DrawBitmap(operation, source, destination, true, dataSize - consumed);
    }
    private void DibStretchBlt(int dataSize) {
        var consumed = 0;
        var hasBitmap = HasBitmap(dataSize, GdiWmfRecordType.WmfDibBitBlt);
        var operation = (GdiTernaryRasterOperation)reader.ReadInt32();
        var source = reader.ReadRectangle();
        consumed = consumed + 12;
        // The bitmapless form of the record carries one extra 16-bit field here, which is skipped
        // and counted.
        if (!hasBitmap) {
            reader.ReadInt16();
            consumed = consumed + 2;
        }
        var destination = reader.ReadRectangle();
        consumed = consumed + 8;
        DrawBitmap(operation, source, destination, hasBitmap, dataSize - consumed);
    }
    private void DibBitBlt(int dataSize) {
        var consumed = 0;
        var hasBitmap = HasBitmap(dataSize, GdiWmfRecordType.WmfDibBitBlt);
        var operation = (GdiTernaryRasterOperation)reader.ReadInt32();
        var sourceY = reader.ReadUInt16();
        var sourceX = reader.ReadUInt16();
        // 4 bytes of raster operation plus two 16-bit source coordinates.
        consumed = consumed + 8;
        if (!hasBitmap) {
            reader.ReadInt16();
            consumed = consumed + 2;
        }
        var destination = reader.ReadRectangle();
        consumed = consumed + 8;
        // The source rectangle takes its size from the destination, since this record stores only
        // the source origin.
        var source = new System.Drawing.RectangleF((float)sourceX, (float)sourceY, destination.Width, destination.Height);
        DrawBitmap(operation, source, destination, hasBitmap, dataSize - consumed);
    }
    /// <summary>
    /// Chooses what to draw from the raster operation; bitmapSize is only used when a bitmap is
    /// actually read.
    /// </summary>
    private void DrawBitmap(GdiTernaryRasterOperation operation, System.Drawing.RectangleF source, System.Drawing.RectangleF destination, bool hasBitmap, int bitmapSize) {
        switch (operation) {
            // For these four operations the bitmap, when present, is drawn just as SrcCopy would
            // draw it, and the operation is reported as unsupported in every case.
            case GdiTernaryRasterOperation.SrcPaint:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcErase:
            case GdiTernaryRasterOperation.SrcAnd:
            if (hasBitmap) {
                surface.DrawImageRegion(source, destination, ImageFileHelper.ReadLengthPrefixedBlock(reader, bitmapSize));
            }
            ReportUnsupportedRasterOperation(operation);
            break;
            // SrcCopy without a bitmap cannot be drawn, so it is reported instead.
            case GdiTernaryRasterOperation.SrcCopy:
            if (hasBitmap) {
                surface.DrawImageRegion(source, destination, ImageFileHelper.ReadLengthPrefixedBlock(reader, bitmapSize));
            }
            else {
                ReportUnsupportedRasterOperation(operation);
            }
            break;
            case GdiTernaryRasterOperation.PatCopy:
            // Pattern copy draws the destination rectangle and reads no bitmap data.
            surface.DrawRectangle(destination);
            break;
            case GdiTernaryRasterOperation.DestinationUnchanged:
            // Leaving the destination unchanged needs no drawing and raises no warning.
            break;
            default:
            ReportUnsupportedRasterOperation(operation);
            break;
        }
    }
    private void ReportUnsupportedRasterOperation(GdiTernaryRasterOperation operation) {
        GetSurface().Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 8), MetafileRecordNames.GetTernaryRasterOperationName(operation));
        // Setting IsHidden is what lets PlayRecords stop early once the capture is frozen.
        GetHost().IsHidden = true;
    }
    private void Escape() {
        // Both escape fields are read and their values ignored; nothing is drawn.
        reader.ReadInt16();
        reader.ReadUInt16();
    }
    private void PatBlt() {
        // The 32-bit raster operation is read and ignored; the rectangle is always drawn.
        reader.ReadInt32();
        var rect = reader.ReadRectangle();
        surface.DrawRectangle(rect);
    }
    private void SelectClipRegion() {
        System.Drawing.Region region;
        var objectIndex = reader.ReadUInt16();
        var selected = GetObjectTable().abms(objectIndex);
        // An index that refers to anything other than a region leaves the clip unchanged.
        if (selected is MfRegionRecord) {
            var regionRecord = (MfRegionRecord)selected;
            // The region starts empty and gains each rectangle by union, so a region record with
            // no rectangles clips to an empty area.
            region = new System.Drawing.Region();
            region.MakeEmpty();
            foreach (System.Drawing.RectangleF current in regionRecord.Regions()) {
                region.Union(current);
            }
            GetRenderState().ApplyClipRegion(region, GdiRegionMode.Copy);
        }
    }
    /// <summary>
    /// dataSize is the record body after the six-byte header, so (dataSize + 6) / 2 is the record's
    /// total size in 16-bit words.
    /// </summary>
    private static bool HasBitmap(int dataSize, GdiWmfRecordType recordType) {
        // In WMF the high byte of the record type gives the parameter word count of the form
        // without a bitmap, plus three header words. For a type whose high byte is 9, a body of 18
        // bytes gives (18 + 6) / 2 = 12 = 9 + 3, so no bitmap is present.
        var withoutBitmap = (dataSize + 6) / 2 == ((int)recordType >> 8) + 3;
        return !withoutBitmap;
    }
}
