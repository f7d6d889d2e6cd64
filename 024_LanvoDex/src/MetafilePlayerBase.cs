/*
 * Plays back the records of a Windows Metafile stream into a drawing recorder. Either
 * MeasureBounds or CreateContent picks the recorder, prepares it, and runs the shared record loop
 * in Process. Process reads each record header and hands the record to PlayNextRecord, which
 * either reads the fields itself or calls a handler per record kind. Handlers draw through the
 * recorder, change its current drawing state, or add to and look up its object table. Record kinds
 * that are not drawn produce warnings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// A LayoutEngine that plays metafile records. The three private fields are replaced on every
/// playback and are valid only while one is running.
/// </summary>
internal class MetafilePlayerBase : LayoutEngine
{
    /// <summary>
    /// Created anew by each Process call over the stream at the metafile's start offset. Every
    /// handler reads its fields from it in the order they appear in the record.
    /// </summary>
    private MetafileReader recordsBinaryReader;

    /// <summary>
    /// Header of the record now being played. PlayNextRecord switches on its type, and the blit
    /// handlers get their record size from it.
    /// </summary>
    private WmfRecordHeader objMgr;
    /// <summary>
    /// Recorder chosen by the public entry point. GraphicsContext and ObjectLibrary go through it,
    /// so both throw a NullReferenceException if used before an entry point has assigned it.
    /// </summary>
    private GdiRecorderBase enumMgr;

    /// <summary>
    /// Uses a fresh RenderOptions4 when the caller passes no options.
    /// </summary>
    public MetafilePlayerBase(PageContext3 context) : this(context, new RenderOptions4())
    { }

    public MetafilePlayerBase(PageContext3 context, RenderOptions4 options) : base(context, options)
    { }

    /// <summary>
    /// Null until the first playback has started, and it points at the newest playback's reader
    /// after that.
    /// </summary>
    protected MetafileReader Reader
    {
        get { return recordsBinaryReader; }
    }

    /// <summary>
    /// Fetched again through the recorder on every use, so it always reflects the recorder of the
    /// current playback.
    /// </summary>
    private DeviceContext GraphicsContext
    {
        get { return enumMgr.jcz().roo(); }
    }

    private RecordList ObjectLibrary
    {
        get { return enumMgr.jcz().rop(); }
    }

    /// <summary>
    /// Null until the first playback has started, like Reader.
    /// </summary>
    protected WmfRecordHeader Cursor
    {
        get { return objMgr; }
    }

    /// <summary>
    /// Plays the whole metafile into a BoundsTrackingRenderer and returns the area it covered. The
    /// cast after Process holds because Process never reassigns enumMgr.
    /// </summary>
    public RectangleF MeasureBounds()
    {
        enumMgr = new BoundsTrackingRenderer(luy(), false);
        // The recorder is prepared before any record is played.
        enumMgr.__n4523540f1504cd17100c4835();
        Process();
        return ((BoundsTrackingRenderer)enumMgr).GetBounds();
    }

    /// <summary>
    /// Same sequence as MeasureBounds, with a PdfPathRecorder as the target. The result is what
    /// that recorder returns once every record has been played.
    /// </summary>
    protected override LayoutNode CreateContent()
    {
        enumMgr = new PdfPathRecorder(luy(), luv(), false, lux());
        enumMgr.__n4523540f1504cd17100c4835();
        Process();
        return ((PdfPathRecorder)enumMgr).GetScaledTransform();
    }

    /// <summary>
    /// Record loop shared by both entry points. It ends quietly at the end of the stream, on a
    /// truncated record, when asked to stop, or when PlayNextRecord returns false, so a damaged
    /// file yields whatever was drawn before the damage.
    /// </summary>
    private void Process()
    {
        Stream inputStream = luy().aivj();
        // Playback starts at the offset luy().aivk() reports, not at the stream's current
        // position.
        inputStream.Position = (long)luy().aivk();

        recordsBinaryReader = new MetafileReader(inputStream);
        objMgr = new WmfRecordHeader(recordsBinaryReader);

        while (inputStream.Position < inputStream.Length)
        {
            // Both conditions must hold for playback to stop here.
            if (lux().atcg() && luw())
            {
                return;
            }
            // Six bytes is the size of a WMF record header (a 32-bit size and a 16-bit function).
            // With fewer bytes left, no full header can be read.
            if (inputStream.Position + 6L > inputStream.Length)
            {
                return;
            }
            objMgr.ReadHeader();
            // Checks that the record's data fits before any handler reads it. With 100 bytes left
            // after the header and a DataSize of 120, the loop ends here.
            if (inputStream.Position + objMgr.DataSize() > inputStream.Length)
            {
                return;
            }
            if (!PlayNextRecord())
            {
                return;
            }
            // Runs after every handler that returned true. Some handlers read only part of their
            // record, for example ProcessPassThrough reads just two 16-bit fields.
            objMgr.SeekToEnd();
        }
    }

    /// <summary>
    /// Dispatches one record on its type. It returns false only for type None, which ends the loop
    /// in Process. Every other type returns true, including types that are only reported as
    /// warnings.
    /// </summary>
    protected virtual bool PlayNextRecord()
    {
        GdiWmfRecordType recordType = objMgr.RecordType();
        switch (recordType)
        {
            //--Segment Creation--
            //....Bitmap....
            case GdiWmfRecordType.WmfDibBitBlt:
                ProcessDibBitBlt(objMgr.DataSize());
                break;
            case GdiWmfRecordType.WmfDibStretchBlt:
                ProcessDibStretchBlt(objMgr.DataSize());
                break;
            case GdiWmfRecordType.WmfStretchDib:
                ProcessStretchDib(objMgr.DataSize());
                break;
            case GdiWmfRecordType.WmfDibCreatePatternBrush:
                ProcessDibCreatePatternBrush();
                break;
            case GdiWmfRecordType.WmfPATBLT:
                ProcessPatBlt();
                break;
            //....Primitive....
            case GdiWmfRecordType.WmfArc:
                ProcessArc();
                break;
            case GdiWmfRecordType.WmfChord:
                ProcessChord();
                break;
            case GdiWmfRecordType.WmfEllipse:
                ProcessEllipse();
                break;
            case GdiWmfRecordType.WmfLineTo:
                // The current point is read from the record and passed to the recorder's drawing
                // state.
                enumMgr.jcz().ror(recordsBinaryReader.oop());
                break;
            case GdiWmfRecordType.WmfMoveTo:
                // The true argument is passed only for MoveTo. LineTo uses a different overload.
                enumMgr.jcz().ron(recordsBinaryReader.oop(), true);
                break;
            case GdiWmfRecordType.WmfPie:
                ProcessPie();
                break;
            case GdiWmfRecordType.WmfPolygon:
                ProcessPolygon();
                break;
            case GdiWmfRecordType.WmfPolyline:
                ProcessPolyline();
                break;
            case GdiWmfRecordType.WmfPolyPolygon:
                ProcessMultiPolygon();
                break;
            case GdiWmfRecordType.WmfRectangle:
                // The rectangle is read with oot, the same reader call the ellipse and arc
                // handlers use for bounds.
                enumMgr.__n6b86b273ff34fce19d6b804e(recordsBinaryReader.oot());
                break;
            case GdiWmfRecordType.WmfRoundRect:
                ProcessRoundRect();
                break;
            case GdiWmfRecordType.WmfFillRegion:
                ProcessFillRegion();
                break;
            case GdiWmfRecordType.WmfFrameRegion:
                ProcessFrameRegion();
                break;
            case GdiWmfRecordType.WmfInvertRegion:
                ProcessInvertRegion();
                break;
            case GdiWmfRecordType.WmfPaintRegion:
                ProcessPaintRegion();
                break;
            case GdiWmfRecordType.WmfSetPixel:
                ProcessSetPixel();
                break;
            //....Text....
            case GdiWmfRecordType.WmfExtTextOut:
                ProcessExtTextOut();
                break;
            case GdiWmfRecordType.WmfTextOut:
                ProcessTextOut();
                break;
            //--Object Creation--
            case GdiWmfRecordType.WmfCreateBrushIndirect:
                ProcessCreateBrushIndirect();
                break;
            case GdiWmfRecordType.WmfCreateFontIndirect:
                ProcessCreateFontIndirect();
                break;
            case GdiWmfRecordType.WmfCreatePalette:
                ProcessCreatePalette();
                break;
            case GdiWmfRecordType.WmfCreatePatternBrush:
                ProcessCreatePatternBrush();
                break;
            case GdiWmfRecordType.WmfCreatePenIndirect:
                ProcessCreatePenIndirect();
                break;
            case GdiWmfRecordType.WmfCreateRegion:
                ProcessCreateRegion();
                break;
            //--Segment Query--
            //....Clipping....
            case GdiWmfRecordType.WmfExcludeClipRect:
                GraphicsContext.rnn(recordsBinaryReader.oot());
                break;
            case GdiWmfRecordType.WmfIntersectClipRect:
                GraphicsContext.rnk(recordsBinaryReader.oot());
                break;
            case GdiWmfRecordType.WmfOffsetClipRgn:
                GraphicsContext.rnn(recordsBinaryReader.oor());
                break;
            case GdiWmfRecordType.WmfSelectClipRegion:
                ProcessSelectClipRegion();
                break;
            //....General....
            case GdiWmfRecordType.WmfDeleteObject:
                // The 16-bit object index is widened to int before it is removed from the object
                // table.
                int deleteIndex = recordsBinaryReader.ReadUInt16();
                ObjectLibrary.aexe(deleteIndex);
                break;
            case GdiWmfRecordType.WmfSaveDC:
                // The same call pair, roq and ror(), also brackets the drawing in
                // ProcessExtTextOut.
                enumMgr.jcz().roq();
                break;
            case GdiWmfRecordType.WmfRestoreDC:
                enumMgr.jcz().ror();
                break;
            case GdiWmfRecordType.WmfSelectObject:
                // Selecting an object only passes its index to the drawing state. No object is
                // looked up here.
                int selectIndex = recordsBinaryReader.ReadUInt16();
                GraphicsContext.rnb(selectIndex);
                break;
            //....Coordinates....
            case GdiWmfRecordType.WmfSetWindowOrg:
                GraphicsContext.rnc().__n6b86b273ff34fce19d6b804e(recordsBinaryReader.oop());
                break;
            case GdiWmfRecordType.WmfSetWindowExt:
                GraphicsContext.rnc().__nd4735e3a265e16eee03f5971(recordsBinaryReader.oor());
                break;
            case GdiWmfRecordType.WmfSetViewportOrg:
                GraphicsContext.rnc().__nd4735e3a265e16eee03f5971(recordsBinaryReader.oop());
                break;
            case GdiWmfRecordType.WmfSetViewportExt:
                GraphicsContext.rnc().__n6b86b273ff34fce19d6b804e(recordsBinaryReader.oor());
                break;
            case GdiWmfRecordType.WmfOffsetWindowOrg:
                GraphicsContext.rnc().__ne7f6c011776e8db7cd330b54(recordsBinaryReader.oor());
                break;
            case GdiWmfRecordType.WmfOffsetViewportOrg:
                GraphicsContext.rnc().__nef2d127de37b942baad06145(recordsBinaryReader.oor());
                break;
            case GdiWmfRecordType.WmfScaleWindowExt:
                GraphicsContext.rnc().__n4e07408562bedb8b60ce05c1(recordsBinaryReader.oow());
                break;
            case GdiWmfRecordType.WmfScaleViewportExt:
                GraphicsContext.rnc().__n6b86b273ff34fce19d6b804e(recordsBinaryReader.oow());
                break;
            case GdiWmfRecordType.WmfSetMapMode:
                // The map mode is stored as a signed 16-bit value and cast straight to GdiMapMode,
                // with no range check.
                GdiMapMode mapMode = (GdiMapMode)recordsBinaryReader.ReadInt16();
                GraphicsContext.rnc().__n6b86b273ff34fce19d6b804e(mapMode);
                break;
            //....Logging States....
            case GdiWmfRecordType.WmfSetBkColor:
                ColorValue backgroundColor = recordsBinaryReader.ooo();
                GraphicsContext.rnk(backgroundColor);
                break;
            case GdiWmfRecordType.WmfSetBkMode:
                GraphicsContext.rnk((GdiBackgroundMode)(int)recordsBinaryReader.ReadInt16());
                break;
            case GdiWmfRecordType.WmfSetPolyFillMode:
                ProcessSetPolyFillMode();
                break;
            case GdiWmfRecordType.WmfSETROP2:
                ProcessSetROP2();
                break;
            case GdiWmfRecordType.WmfSetTextAlign:
                GraphicsContext.rnk((GdiTextAlign)(int)recordsBinaryReader.ReadUInt16());
                break;
            case GdiWmfRecordType.WmfSetTextCharExtra:
                ProcessSetTextCharacterExtra();
                break;
            case GdiWmfRecordType.WmfSetTextColor:
                GraphicsContext.rnn(recordsBinaryReader.ooo());
                break;
            //--Attribute Change--
            case GdiWmfRecordType.WmfSelectPalette:
            // These record kinds are recognized but not drawn. Each produces a Layout warning that
            // names the record.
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
                // Warns with the record's name. The default branch below warns with its numeric
                // type instead.
                RecordNotice(objMgr.RecordType());
                break;
            //--Setting Escape--
            case GdiWmfRecordType.WmfEscape:
                ProcessPassThrough();
                break;
            // Ends playback, because Process stops when this method returns false.
            case GdiWmfRecordType.None:
                return false;
            default:
                TranslationNotice(objMgr.RecordType());
                break;
        }

        return true;
    }

    /// <summary>
    /// Warning for a known record kind that is not drawn. It carries the record's readable name
    /// from MetafileRecordNames.
    /// </summary>
    private void RecordNotice(GdiWmfRecordType recordType)
    {
        string text = MetafileRecordNames.GetWmfRecordName(recordType);
        luz().__n5feceb66ffc86f38d952786c(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.b("", 4), (object)text);
    }

    /// <summary>
    /// Warning for a record type that no case handles. It uses the MainContent type and carries the
    /// raw integer value, because such a type may have no name.
    /// </summary>
    private void TranslationNotice(GdiWmfRecordType recordType)
    {
        luz().__n5feceb66ffc86f38d952786c(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 19), (object)(int)recordType);
    }

    /// <summary>
    /// Reads the region index and then the brush index, and fills the region with no outline.
    /// </summary>
    private void ProcessFillRegion()
    {
        int regionIndex = recordsBinaryReader.ReadUInt16();
        int brushIndex = recordsBinaryReader.ReadUInt16();
        MetafileRegion region = (MetafileRegion)(object)ObjectLibrary.aexd(regionIndex);
        enumMgr.__n6b86b273ff34fce19d6b804e(region, (Pen2)null, GraphicsContext.rnn(brushIndex));
    }

    private void ProcessFrameRegion()
    {
        int regionIndex = recordsBinaryReader.ReadUInt16();
        int brushIndex = recordsBinaryReader.ReadUInt16();
        // Of the two 16-bit values that follow the brush index, the first is read and dropped.
        // Only the second becomes the pen width.
        recordsBinaryReader.ReadInt16();
        int width = recordsBinaryReader.ReadInt16();
        Pen2 framePen = new Pen2(GraphicsContext.rnn(brushIndex), (float)width);
        MetafileRegion region = (MetafileRegion)(object)ObjectLibrary.aexd(regionIndex);
        enumMgr.__n6b86b273ff34fce19d6b804e(region, framePen, (Brush2)null);
    }

    private void ProcessInvertRegion()
    {
        int regionIndex = recordsBinaryReader.ReadUInt16();
        MetafileRegion region = (MetafileRegion)(object)ObjectLibrary.aexd(regionIndex);
        // Draws only an outline of the region, with a pen in ColorValue.abcb and no fill.
        enumMgr.__n6b86b273ff34fce19d6b804e(region, new Pen2(ColorValue.abcb), (Brush2)null);
    }

    private void ProcessPaintRegion()
    {
        int regionIndex = recordsBinaryReader.ReadUInt16();
        MetafileRegion region = (MetafileRegion)(object)ObjectLibrary.aexd(regionIndex);
        // Unlike ProcessFillRegion, the record has no brush index. The fill comes from
        // GraphicsContext.rng().
        enumMgr.__n6b86b273ff34fce19d6b804e(region, (Pen2)null, GraphicsContext.rng());
    }

    private void ProcessCreatePalette()
    {
        PenRecord2 varObj = new PenRecord2();
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessCreateRegion()
    {
        // Each creation handler below builds its object from the record's own bytes and then adds
        // it to the object table with aexe. Later records refer to these objects only by their
        // index in that table.
        MetafileRegion varObj = new MetafileRegion();
        varObj.ParseRegion(recordsBinaryReader);
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessCreatePenIndirect()
    {
        PenRecord2 varObj = new PenRecord2();
        varObj.adnu(recordsBinaryReader);
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessCreateBrushIndirect()
    {
        BrushRecord3 varObj = new BrushRecord3();
        varObj.wop(recordsBinaryReader);
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessCreateFontIndirect()
    {
        MetafileFont varObj = new MetafileFont();
        varObj.__n5feceb66ffc86f38d952786c(recordsBinaryReader);
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessCreatePatternBrush()
    {
        BrushRecord3 varObj = new BrushRecord3();
        varObj.woo(recordsBinaryReader);
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessDibCreatePatternBrush()
    {
        // A leading 32-bit field comes before the brush data and is skipped so that the brush
        // parser starts at its own data.
        recordsBinaryReader.ReadInt32();
        BrushRecord3 varObj = new BrushRecord3();
        varObj.__nd4735e3a265e16eee03f5971(recordsBinaryReader);
        ObjectLibrary.aexe((EmfRecord)varObj);
    }

    private void ProcessSetPolyFillMode()
    {
        // The 16-bit value is cast to the enum through int, with no range check.
        GraphicsContext.rnk((GdiFillMode)(int)recordsBinaryReader.ReadUInt16());
    }

    private void ProcessSetROP2()
    {
        GraphicsContext.rnk((GdiBinaryRasterOperation)(int)recordsBinaryReader.ReadUInt16());
    }

    private void ProcessSetTextCharacterExtra()
    {
        // Signed value, so a negative extra spacing passes through unchanged.
        int extra = recordsBinaryReader.ReadInt16();
        GraphicsContext.rnu(extra);
    }

    /// <summary>
    /// Field order is byte length, string bytes, an optional padding byte, then the start point.
    /// For a length of 5, this reads 2 + 5 bytes and possibly one padding byte before the point.
    /// </summary>
    private void ProcessTextOut()
    {
        int length = recordsBinaryReader.ReadUInt16();
        // The bytes are decoded with the encoding of the current font state in
        // GraphicsContext.rnh().
        string text = recordsBinaryReader.ooo(length, GraphicsContext.rnh().GetEncoding());
        if (Guard.abpl((long)length))
        {
            // The padding byte must be skipped before the point is read, or the point's fields
            // would be read from the wrong bytes.
            recordsBinaryReader.BaseStream.Position += 1L;
        }
        PointF point = recordsBinaryReader.oop();
        // TextOut records carry no character advances, so null is passed.
        ProcessStringRecord(point, text, (SizeF[])null);
    }

    /// <summary>
    /// Every text draw goes through here with the Compatible graphics mode and the current state
    /// values from rnd() and rne().
    /// </summary>
    private void ProcessStringRecord(PointF point, string text, SizeF[] advances)
    {
        enumMgr.__n6b86b273ff34fce19d6b804e(point, text, advances, GdiGraphicsMode.Compatible, GraphicsContext.rnd(), GraphicsContext.rne());
    }

    /// <summary>
    /// Reads the point, length and options, then the rectangle only when Opaque or Clipped is set,
    /// then characters or glyph indices, padding, and optional advances. The fields must be read in
    /// this order because each one starts where the previous one ended.
    /// </summary>
    private void ProcessExtTextOut()
    {
        string text = null;
        SizeF[] advances = null;
        PointF point = recordsBinaryReader.oop();
        int length = recordsBinaryReader.ReadUInt16();
        WmfExtTextOutOptions options = (WmfExtTextOutOptions)recordsBinaryReader.ReadInt16();
        RectangleF rectangle = RectangleF.Empty;
        if ((options & WmfExtTextOutOptions.Opaque) != 0 || (options & WmfExtTextOutOptions.Clipped) != 0)
        {
            rectangle = recordsBinaryReader.oos();
        }
        // Without GlyphIndex the bytes are text in the font's encoding. With GlyphIndex they are
        // glyph numbers that ProcessString maps back to characters.
        if ((options & WmfExtTextOutOptions.GlyphIndex) == 0)
        {
            text = recordsBinaryReader.ooo(length, GraphicsContext.rnh().GetEncoding());
        }
        else
        {
            int[] glyphs = recordsBinaryReader.ooo(length);
            text = ProcessString(glyphs);
        }
        if (Guard.abpl((long)length))
        {
            recordsBinaryReader.ReadByte();
        }
        // Advances are read only after the string and its padding byte.
        advances = ProcessStringRecord(length, options);
        // Saving the state first keeps the clip rectangle below from lasting past this record,
        // because ror() restores the state once the text is drawn.
        enumMgr.jcz().roq();
        if ((options & WmfExtTextOutOptions.Opaque) != 0)
        {
            // An opaque background is drawn before the text, so the text appears on top of it.
            enumMgr.__nd4735e3a265e16eee03f5971(rectangle);
        }
        if ((options & WmfExtTextOutOptions.Clipped) != 0)
        {
            GraphicsContext.rnk(rectangle);
        }
        ProcessStringRecord(point, text, advances);
        enumMgr.jcz().ror();
    }

    /// <summary>
    /// Turns glyph indices into characters through the current font's character map. If the font,
    /// its inner object or its map is missing, it returns an empty string and the text draws as
    /// nothing.
    /// </summary>
    private string ProcessString(int[] aryDxChar)
    {
        if (GraphicsContext.rni() == null)
        {
            return string.Empty;
        }
        if (GraphicsContext.rni().zae() == null)
        {
            return string.Empty;
        }
        if (GraphicsContext.rni().zae().wxl() == null)
        {
            return string.Empty;
        }
        CharacterMap charSet = GraphicsContext.rni().zae().wxl();
        StringBuilder stringBuilder = new StringBuilder(aryDxChar.Length);
        for (int i = 0; i < aryDxChar.Length; i++)
        {
            int num = aryDxChar[i];
            // Each glyph is looked up with wvr, and CharConverter.afjh turns the lookup result
            // into the character that is appended.
            stringBuilder.Append(CharConverter.afjh(charSet.wvr(num).ahrr()));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads one advance per character, or returns null if the encoding is not supported or the
    /// record holds too few bytes. In the null case the advance bytes are not consumed, which the
    /// SeekToEnd in Process then covers.
    /// </summary>
    private SizeF[] ProcessStringRecord(int length, WmfExtTextOutOptions textOption)
    {
        if (!CodePageTables.IsSupportedEncoding(GraphicsContext.rnh().GetEncoding()))
        {
            return null;
        }
        // Two bytes per entry for dx, plus two more for dy when Pdy is set. For a length of 5 this
        // is 10 bytes, or 20 bytes with Pdy.
        int count = (textOption & WmfExtTextOutOptions.Pdy) != 0 ? 4 * length : 2 * length;
        if (objMgr.Remaining() < count)
        {
            return null;
        }
        SizeF[] array = new SizeF[length];
        for (int i = 0; i < length; i++)
        {
            array[i] = ProcessStringRecord(textOption);
        }
        return array;
    }

    /// <summary>
    /// Reads one advance. With RtlReading, a stored dx of 12 becomes -12. With Pdy, a stored dy of
    /// 3 becomes -3, and without Pdy dy is 0 and nothing more is read.
    /// </summary>
    private SizeF ProcessStringRecord(WmfExtTextOutOptions textOption)
    {
        int dx = recordsBinaryReader.ReadInt16();
        if ((textOption & WmfExtTextOutOptions.RtlReading) != 0)
        {
            dx = -dx;
        }
        int dy = (textOption & WmfExtTextOutOptions.Pdy) != 0 ? -recordsBinaryReader.ReadInt16() : 0;
        return new SizeF((float)dx, (float)dy);
    }

    private void ProcessSetPixel()
    {
        // The color is read before the point, matching the record layout.
        ColorValue color = recordsBinaryReader.ooo();
        PointF point = recordsBinaryReader.oop();
        enumMgr.__n6b86b273ff34fce19d6b804e(point, color);
    }

    private void ProcessPolyline()
    {
        enumMgr.__nd4735e3a265e16eee03f5971(recordsBinaryReader.oon());
    }

    private void ProcessPolygon()
    {
        enumMgr.__n6b86b273ff34fce19d6b804e(recordsBinaryReader.oon());
    }

    private void ProcessMultiPolygon()
    {
        enumMgr.__nd4735e3a265e16eee03f5971(recordsBinaryReader.oov());
    }

    private void ProcessArc()
    {
        // Arc, pie and chord records store the end point first, then the start point, then the
        // bounding rectangle. Arc passes them as (bounds, end, start), while pie and chord pass
        // (bounds, start, end).
        PointF end = recordsBinaryReader.oop();
        PointF start = recordsBinaryReader.oop();
        RectangleF bounds = recordsBinaryReader.oot();
        enumMgr.__n4e07408562bedb8b60ce05c1(bounds, end, start);
    }

    private void ProcessEllipse()
    {
        enumMgr.__n4e07408562bedb8b60ce05c1(recordsBinaryReader.oot());
    }

    private void ProcessPie()
    {
        PointF end = recordsBinaryReader.oop();
        PointF start = recordsBinaryReader.oop();
        RectangleF bounds = recordsBinaryReader.oot();
        enumMgr.__n6b86b273ff34fce19d6b804e(bounds, start, end);
    }

    private void ProcessChord()
    {
        PointF end = recordsBinaryReader.oop();
        PointF start = recordsBinaryReader.oop();
        RectangleF bounds = recordsBinaryReader.oot();
        enumMgr.__nd4735e3a265e16eee03f5971(bounds, start, end);
    }

    private void ProcessRoundRect()
    {
        // The corner size comes before the rectangle in the record.
        SizeF corners = recordsBinaryReader.oor();
        RectangleF bounds = recordsBinaryReader.oot();
        enumMgr.__n6b86b273ff34fce19d6b804e(bounds, corners);
    }

    /// <summary>
    /// Counts the bytes it reads so that what is left of the record becomes the bitmap size. The
    /// raster op and a skipped 16-bit field make 6 bytes and the two rectangles make 16, so a
    /// DataSize of 1000 leaves 978 bytes. This record is always treated as carrying a bitmap.
    /// </summary>
    private void ProcessStretchDib(int recordSize)
    {
        int num = 0;
        GdiTernaryRasterOperation mode = (GdiTernaryRasterOperation)recordsBinaryReader.ReadInt32();
        recordsBinaryReader.ReadUInt16();
        num += 6;
        RectangleF source = recordsBinaryReader.oou();
        RectangleF destination = recordsBinaryReader.oou();
        num += 16;
        ProcessBitmapBlt(mode, source, destination, true, recordSize - num);
    }

    private void ProcessDibStretchBlt(int recordSize)
    {
        int num = 0;
        // Decided before any field is read, because the field layout depends on it.
        bool hasBitmap = HasBitmap(recordSize, GdiWmfRecordType.WmfDibStretchBlt);
        GdiTernaryRasterOperation mode = (GdiTernaryRasterOperation)recordsBinaryReader.ReadInt32();
        RectangleF source = recordsBinaryReader.oou();
        num += 12;
        if (!hasBitmap)
        {
            // Without a bitmap an extra 16-bit field sits between the rectangles. Skipping it
            // keeps the destination aligned, so 22 bytes are read in this case and 20 with a
            // bitmap.
            recordsBinaryReader.ReadInt16();
            num += 2;
        }
        RectangleF destination = recordsBinaryReader.oou();
        num += 8;
        ProcessBitmapBlt(mode, source, destination, hasBitmap, recordSize - num);
    }

    private void ProcessDibBitBlt(int recordSize)
    {
        int num = 0;
        bool hasBitmap = HasBitmap(recordSize, GdiWmfRecordType.WmfDibBitBlt);
        GdiTernaryRasterOperation mode = (GdiTernaryRasterOperation)recordsBinaryReader.ReadInt32();
        // The source y comes before the source x in the record. With the destination rectangle, 16
        // bytes are read with a bitmap and 18 without.
        float sourceY = recordsBinaryReader.ReadUInt16();
        float sourceX = recordsBinaryReader.ReadUInt16();
        num += 8;
        if (!hasBitmap)
        {
            recordsBinaryReader.ReadInt16();
            num += 2;
        }
        RectangleF destination = recordsBinaryReader.oou();
        num += 8;
        // The record has no source size, so the source takes the destination's width and height.
        RectangleF source = new RectangleF(sourceX, sourceY, destination.Width, destination.Height);
        ProcessBitmapBlt(mode, source, destination, hasBitmap, recordSize - num);
    }

    /// <summary>
    /// Chooses the action from the raster operation. SrcCopy draws the bitmap or warns when there
    /// is none. The other Src* operations draw any bitmap as a plain copy and always warn. PatCopy
    /// only fills the destination, D does nothing, and any other operation only warns.
    /// </summary>
    private void ProcessBitmapBlt(GdiTernaryRasterOperation mode, RectangleF source, RectangleF destination, bool hasBitmap, int bitmapSize)
    {
        switch (mode)
        {
            case GdiTernaryRasterOperation.SrcCopy:
                if (!hasBitmap)
                {
                    TranslationNotice(mode);
                    return;
                }
                // Reads bitmapSize bytes as computed by the blit handler, so a wrong byte count
                // there gives the wrong image data.
                enumMgr.__n6b86b273ff34fce19d6b804e(source, destination, ImageFormatDetector.ReadPaddedBlock(recordsBinaryReader, bitmapSize));
                return;
            case GdiTernaryRasterOperation.SrcPaint:
            case GdiTernaryRasterOperation.SrcErase:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcAnd:
                if (hasBitmap)
                {
                    enumMgr.__n6b86b273ff34fce19d6b804e(source, destination, ImageFormatDetector.ReadPaddedBlock(recordsBinaryReader, bitmapSize));
                }
                TranslationNotice(mode);
                return;
            case GdiTernaryRasterOperation.PatCopy:
                enumMgr.__n4b227777d4dd1fc61c6f884f(destination);
                return;
            case GdiTernaryRasterOperation.D:
                return;
            default:
                TranslationNotice(mode);
                return;
        }
    }

    /// <summary>
    /// Unlike the record-type overload, this warning names the raster operation and also calls
    /// lux().atcc(true).
    /// </summary>
    private void TranslationNotice(GdiTernaryRasterOperation mode)
    {
        luz().__n5feceb66ffc86f38d952786c(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.b("", 15), (object)MetafileRecordNames.GetTernaryRasterOperationName(mode));
        lux().atcc(true);
    }

    /// <summary>
    /// Reads two 16-bit fields and draws nothing. The rest of the escape data is left for
    /// SeekToEnd.
    /// </summary>
    private void ProcessPassThrough()
    {
        recordsBinaryReader.ReadInt16();
        recordsBinaryReader.ReadUInt16();
    }

    private void ProcessPatBlt()
    {
        // The 32-bit raster op is skipped, and the destination is handled the same way as a
        // PatCopy blit.
        recordsBinaryReader.ReadInt32();
        RectangleF destination = recordsBinaryReader.oou();
        enumMgr.__n4b227777d4dd1fc61c6f884f(destination);
    }

    private void ProcessSelectClipRegion()
    {
        // If the index does not hold a region, the clip is left unchanged.
        int index = recordsBinaryReader.ReadUInt16();
        object obj = ObjectLibrary.aexd(index);
        if (!(obj is MetafileRegion))
        {
            return;
        }
        MetafileRegion region = (MetafileRegion)obj;
        // A new Region covers an infinite area, so it is first made empty. The result is then
        // exactly the union of the region's rectangles, and an empty list gives an empty clip.
        Region clipRegion = new Region();
        clipRegion.MakeEmpty();
        foreach (RectangleF rect in region.Regions())
        {
            clipRegion.Union(rect);
        }
        GraphicsContext.rnk(clipRegion, GdiRegionMode.Copy);
    }

    /// <summary>
    /// Compares the record size in 16-bit words, header included, with the record type's high byte
    /// plus 3. For a type whose high byte is 9, a data size of 18 gives (18 + 6) / 2 = 12 = 9 + 3,
    /// so there is no bitmap. Any other size counts as having one.
    /// </summary>
    private static bool HasBitmap(int recordSize, GdiWmfRecordType recordType)
    {
        return (recordSize + 6) / 2 != ((int)recordType >> 8) + 3;
    }
}
