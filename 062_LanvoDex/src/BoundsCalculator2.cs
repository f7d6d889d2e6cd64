/*
 * Plays a WMF metafile's records through a renderer and returns what that renderer collects:
 * either a bounding rectangle or a node of scaled records. MeasureBounds and CreateDecoder each
 * put a renderer in the shared field and then call PlayRecords. PlayRecords creates the reader and
 * record-reader fields, checks each record header against the stream length, and hands the record
 * to PlayNextRecord. PlayNextRecord picks a Play* helper by record type; the helpers read operands
 * from the shared reader and pass them to the renderer, its player's current render state, or the
 * object table. Unsupported record types, unknown record types and raster operations produce
 * warnings on the context, and playback then continues.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class BoundsCalculator2 : DrawingSessionBase
{
    /// <summary>
    /// Reads operands from the metafile stream and is null until PlayRecords runs. Play* helpers
    /// read fields in the order the record stores them, so one skipped or extra read shifts every
    /// later field of that record.
    /// </summary>
    private WmfReader reader;

    /// <summary>
    /// Wraps reader and gives the current record's type, its data size and its remaining byte
    /// count. PlayRecords reads each header through it before anything is played.
    /// </summary>
    private WmfRecordReader record;

    /// <summary>
    /// MeasureBounds or CreateDecoder sets this before playback. Its concrete type decides what
    /// playback yields, and the render-state and object-table accessors both reach through its
    /// player.
    /// </summary>
    private MetafileRenderer renderer;

    /// <summary>
    /// Chains to the two-argument constructor with a fresh default PlayerOptions.
    /// </summary>
    public BoundsCalculator2(MetafileImage A_0)
        : this(A_0, new PlayerOptions())
    {
    }

    public BoundsCalculator2(MetafileImage A_0, PlayerOptions A_1)
        : base(A_0, A_1)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected WmfReader GetReader()
    {
        return reader;
    }

    /// <summary>
    /// This is fetched again on every call and never cached. After PushState or PopState, the next
    /// call returns whatever CurrentState then holds.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private RenderContext GetRenderContext()
    {
        return renderer.Player().CurrentState;
    }

    /// <summary>
    /// Comes from the player's Options property, which is typed as the object table. Create records
    /// add entries to it; select, delete, region and clip records look entries up by their 16-bit
    /// index.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ObjectTable2 GetObjectTable()
    {
        return renderer.Player().Options;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected WmfRecordReader GetRecordReader()
    {
        return record;
    }

    /// <summary>Plays the metafile through a renderer that only measures the drawn content.</summary>
    /// <returns>The bounding rectangle of the played content.</returns>
    public RectangleF MeasureBounds()
    {
        renderer = new MetafileBoundsRenderer(Stream(), false);
        renderer.Dispose();
        PlayRecords();
        // The private renderer field is not reassigned during playback, so the cast to the type
        // created above holds.
        return ((MetafileBoundsRenderer)renderer).Bounds;
    }

    /// <summary>
    /// Plays the records the same way as MeasureBounds, but through a PageRenderer5 that is given
    /// the target size and the host. The result is that renderer's ScaledRecords node.
    /// </summary>
    protected override DocumentNode CreateDecoder()
    {
        renderer = new PageRenderer5(Stream(), Size(), false, Host());
        renderer.Dispose();
        PlayRecords();
        return ((PageRenderer5)renderer).ScaledRecords;
    }

    private void PlayRecords()
    {
        // Playback starts at the offset from GetDataOffset, not at position zero, and runs until
        // the stream length is reached.
        System.IO.Stream stream = Stream().GetStream();
        stream.Position = Stream().GetDataOffset();
        // A new reader and record reader are built on every call, so a second playback starts
        // again from the data offset.
        reader = new WmfReader(stream);
        record = new WmfRecordReader(reader);
        while (stream.Position < stream.Length)
        {
            // The early-stop test runs before each header is read. A stop therefore happens
            // between records and never partway through a record's operands.
            if (Host().CanStopEarly() && IsReady())
            {
                return;
            }

            // A WMF record header is 6 bytes: a 32-bit size in words and a 16-bit function. With
            // fewer bytes left, the tail is truncated and playback ends quietly; for example,
            // position 96 in a 100-byte stream gives 102 > 100.
            if (stream.Position + 6L > stream.Length)
            {
                return;
            }

            record.ReadHeader();
            // A record whose declared data runs past the end is not played, and playback stops
            // there. For example, position 50 with a DataSize of 60 in a 100-byte stream gives 110
            // > 100. Records played earlier keep their effect.
            if (stream.Position + record.DataSize() > stream.Length)
            {
                return;
            }

            // PlayNextRecord returns false only for the None type, and that ends the loop.
            if (!PlayNextRecord())
            {
                return;
            }

            // SkipRecord is called after every played record, whatever number of operand bytes the
            // helper read.
            record.SkipRecord();
        }
    }

    /// <summary>Initiates the playback of a single metafile record.</summary>
    /// <returns>
    /// <c>true</c> if the player shall continue the enumeration; <c>false</c> otherwise.
    /// </returns>
    protected virtual bool PlayNextRecord()
    {
        // State records go to the current render context or to its Renderer. Drawing records go to
        // renderer, and create or delete records go to the object table. Afterward the method
        // returns true so the loop keeps going.
        switch (record.RecordType())
        {
            case GdiWmfRecordType.WmfOffsetWindowOrg:
            {
                GetRenderContext().Renderer.OffsetWindowOrigin(reader.ReadSizeF());
                break;
            }
            case GdiWmfRecordType.WmfSetWindowOrg:
            {
                var pointF = reader.ReadPointF();
                GetRenderContext().Renderer.SetWindowOrigin(pointF);
                break;
            }
            case GdiWmfRecordType.WmfScaleWindowExt:
            {
                GetRenderContext().Renderer.ScaleWindowExtent(reader.ReadMetaRect());
                break;
            }
            case GdiWmfRecordType.WmfSetWindowExt:
            {
                GetRenderContext().Renderer.SetWindowExtent(reader.ReadSizeF());
                break;
            }
            case GdiWmfRecordType.WmfOffsetViewportOrg:
            {
                GetRenderContext().Renderer.OffsetViewportOrigin(reader.ReadSizeF());
                break;
            }
            case GdiWmfRecordType.WmfSetViewportOrg:
            {
                GetRenderContext().Renderer.SetViewportOrigin(reader.ReadPointF());
                break;
            }
            case GdiWmfRecordType.WmfScaleViewportExt:
            {
                GetRenderContext().Renderer.ScaleViewportExtent(reader.ReadMetaRect());
                break;
            }
            case GdiWmfRecordType.WmfSetViewportExt:
            {
                GetRenderContext().Renderer.SetViewportExtent(reader.ReadSizeF());
                break;
            }
            case GdiWmfRecordType.WmfLineTo:
            {
                renderer.Player().MoveTo(reader.ReadPointF());
                break;
            }
            case GdiWmfRecordType.WmfMoveTo:
            {
                renderer.Player().DrawSegment(reader.ReadPointF(), true);
                break;
            }
            case GdiWmfRecordType.WmfSetMapMode:
            {
                // The 16-bit map mode is cast straight to GdiMapMode, with no range check here.
                var mode = (GdiMapMode)reader.ReadInt16();
                GetRenderContext().Renderer.SetMapMode(mode);
                break;
            }
            case GdiWmfRecordType.WmfSelectObject:
            {
                // Only the object-table index is passed on; the render context resolves it itself.
                var index = reader.ReadUInt16();
                GetRenderContext().CreateGdiObject(index);
                break;
            }
            case GdiWmfRecordType.WmfDeleteObject:
            {
                // Removes the entry at the same 16-bit index that select records use.
                var index = reader.ReadUInt16();
                GetObjectTable().Remove(index);
                break;
            }
            case GdiWmfRecordType.WmfSetBkColor:
            {
                var color = reader.ReadColorRef();
                GetRenderContext().SetBackgroundColor(color);
                break;
            }
            case GdiWmfRecordType.WmfSetTextColor:
            {
                GetRenderContext().SetPenColor(reader.ReadColorRef());
                break;
            }
            case GdiWmfRecordType.WmfSetTextAlign:
            {
                GetRenderContext().SetTextAlignment((GdiTextAlign)reader.ReadUInt16());
                break;
            }
            case GdiWmfRecordType.WmfSetBkMode:
            {
                GetRenderContext().SetBackgroundMode((GdiBackgroundMode)reader.ReadInt16());
                break;
            }
            case GdiWmfRecordType.WmfSetTextCharExtra:
            {
                PlaySetTextCharExtra();
                break;
            }
            case GdiWmfRecordType.WmfSetPolyFillMode:
            {
                PlaySetPolyFillMode();
                break;
            }
            case GdiWmfRecordType.WmfSETROP2:
            {
                PlaySetRop2();
                break;
            }
            // SaveDC and RestoreDC become push and pop on the player's state. Later
            // GetRenderContext calls see whichever state is current.
            case GdiWmfRecordType.WmfSaveDC:
            {
                renderer.Player().PushState();
                break;
            }
            case GdiWmfRecordType.WmfRestoreDC:
            {
                renderer.Player().PopState();
                break;
            }
            case GdiWmfRecordType.WmfExcludeClipRect:
            {
                // Both clip-rectangle records read their rectangle with the same reversed-field
                // reader that shape bounds use.
                GetRenderContext().ExcludeClip(reader.ReadRectangleReversed());
                break;
            }
            case GdiWmfRecordType.WmfIntersectClipRect:
            {
                GetRenderContext().IntersectClip(reader.ReadRectangleReversed());
                break;
            }
            case GdiWmfRecordType.WmfOffsetClipRgn:
            {
                GetRenderContext().SetClipOffset(reader.ReadSizeF());
                break;
            }
            case GdiWmfRecordType.WmfSelectClipRegion:
            {
                PlaySelectClipRegion();
                break;
            }
            case GdiWmfRecordType.WmfRectangle:
            {
                var rectangleF = reader.ReadRectangleReversed();
                renderer.DrawEllipse(rectangleF);
                break;
            }
            case GdiWmfRecordType.WmfRoundRect:
            {
                PlayRoundRect();
                break;
            }
            case GdiWmfRecordType.WmfEllipse:
            {
                PlayEllipse();
                break;
            }
            case GdiWmfRecordType.WmfArc:
            {
                PlayArc();
                break;
            }
            case GdiWmfRecordType.WmfPie:
            {
                PlayPie();
                break;
            }
            case GdiWmfRecordType.WmfChord:
            {
                PlayChord();
                break;
            }
            case GdiWmfRecordType.WmfPolygon:
            {
                PlayPolygon();
                break;
            }
            case GdiWmfRecordType.WmfPolyline:
            {
                PlayPolyline();
                break;
            }
            case GdiWmfRecordType.WmfPolyPolygon:
            {
                PlayPolyPolygon();
                break;
            }
            case GdiWmfRecordType.WmfSetPixel:
            {
                PlaySetPixel();
                break;
            }
            case GdiWmfRecordType.WmfTextOut:
            {
                PlayTextOut();
                break;
            }
            case GdiWmfRecordType.WmfExtTextOut:
            {
                PlayExtTextOut();
                break;
            }
            case GdiWmfRecordType.WmfEscape:
            {
                PlayEscape();
                break;
            }
            case GdiWmfRecordType.WmfPATBLT:
            {
                PlayPatBlt();
                break;
            }
            // The bitmap records pass the record's data size so the helper can work out how many
            // bytes are left for the bitmap after its fixed fields.
            case GdiWmfRecordType.WmfDibBitBlt:
            {
                PlayDibBitBlt(record.DataSize());
                break;
            }
            case GdiWmfRecordType.WmfDibStretchBlt:
            {
                PlayDibStretchBlt(record.DataSize());
                break;
            }
            case GdiWmfRecordType.WmfStretchDib:
            {
                PlayStretchDib(record.DataSize());
                break;
            }
            case GdiWmfRecordType.WmfCreatePenIndirect:
            {
                PlayCreatePenIndirect();
                break;
            }
            case GdiWmfRecordType.WmfCreateBrushIndirect:
            {
                PlayCreateBrushIndirect();
                break;
            }
            case GdiWmfRecordType.WmfCreateFontIndirect:
            {
                PlayCreateFontIndirect();
                break;
            }
            case GdiWmfRecordType.WmfCreatePatternBrush:
            {
                PlayCreatePatternBrush();
                break;
            }
            case GdiWmfRecordType.WmfDibCreatePatternBrush:
            {
                PlayDibCreatePatternBrush();
                break;
            }
            case GdiWmfRecordType.WmfCreateRegion:
            {
                PlayCreateRegion();
                break;
            }
            case GdiWmfRecordType.WmfCreatePalette:
            {
                PlayCreatePalette();
                break;
            }
            case GdiWmfRecordType.WmfFillRegion:
            {
                PlayFillRegion();
                break;
            }
            case GdiWmfRecordType.WmfFrameRegion:
            {
                PlayFrameRegion();
                break;
            }
            case GdiWmfRecordType.WmfInvertRegion:
            {
                PlayInvertRegion();
                break;
            }
            case GdiWmfRecordType.WmfPaintRegion:
            {
                PlayPaintRegion();
                break;
            }
            // These types are recognised but are not played; each one only raises a warning. The
            // method still returns true, so SkipRecord passes over their data.
            case GdiWmfRecordType.WmfSelectPalette:
            case GdiWmfRecordType.WmfFloodFill:
            case GdiWmfRecordType.WmfExtFloodFill:
            case GdiWmfRecordType.WmfSetDibToDev:
            case GdiWmfRecordType.WmfSetTextJustification:
            case GdiWmfRecordType.WmfSetMapperFlags:
            case GdiWmfRecordType.WmfSETRELABS:
            case GdiWmfRecordType.WmfSetStretchBltMode:
            case GdiWmfRecordType.WmfResizePalette:
            case GdiWmfRecordType.WmfSETLAYOUT:
            case GdiWmfRecordType.WmfAnimatePalette:
            case GdiWmfRecordType.WmfRealizePalette:
            case GdiWmfRecordType.WmfSetPalEntries:
            {
                WarnUnsupportedRecord(record.RecordType());
                break;
            }
            // None stops playback entirely.
            case GdiWmfRecordType.None:
            {
                return false;
            }
            // Types outside every case are reported by their numeric value, and playback
            // continues.
            default:
            {
                WarnUnknownRecord(record.RecordType());
                break;
            }
        }

        return true;
    }

    /// <summary>
    /// Raised under the Layout warning type, with the readable record name from MetafileRecordNames
    /// as the message argument.
    /// </summary>
    private void WarnUnsupportedRecord(GdiWmfRecordType A_0)
    {
        var recordName = MetafileRecordNames.GetWmfRecordName(A_0);
        var num = 15;
        GetContext().Warn(WarningTypeCore.Layout, WarningSourceCore.Metafile, PdfNamedAction.DecryptString("", num), recordName);
    }

    /// <summary>
    /// Unknown types have no name, so the raw integer value is the argument, under the MainContent
    /// warning type.
    /// </summary>
    private void WarnUnknownRecord(GdiWmfRecordType A_0)
    {
        var num = 12;
        int r = (int)A_0;
        GetContext().Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.DecryptString("", num), r);
    }

    /// <summary>
    /// The record gives the region index first and the brush index second. If the region slot does
    /// not hold a RegionObject, nothing is drawn. Otherwise the region is drawn with a brush from
    /// CreateBrush and no pen.
    /// </summary>
    private void PlayFillRegion()
    {
        var idx = reader.ReadUInt16();
        var idx2 = reader.ReadUInt16();
        if (!(GetObjectTable().GetObject(idx) is RegionObject region))
        {
            return;
        }

        renderer.DrawImage(region, null, GetRenderContext().CreateBrush(idx2));
    }

    /// <summary>
    /// After the two indices, the first 16-bit value is read and discarded, and the second becomes
    /// the pen width. The pen is built before the region check, so all four fields are read even
    /// when the region is absent.
    /// </summary>
    private void PlayFrameRegion()
    {
        var idx = reader.ReadUInt16();
        var idx2 = reader.ReadUInt16();
        reader.ReadInt16();
        var num = reader.ReadInt16();
        var pen = new PsPen(GetRenderContext().CreateBrush(idx2), num);
        if (!(GetObjectTable().GetObject(idx) is RegionObject region))
        {
            return;
        }

        renderer.DrawImage(region, pen, null);
    }

    /// <summary>
    /// The region is drawn with a pen in PredefinedColor008 and no brush.
    /// </summary>
    private void PlayInvertRegion()
    {
        var idx = reader.ReadUInt16();
        if (!(GetObjectTable().GetObject(idx) is RegionObject region))
        {
            return;
        }

        renderer.DrawImage(region, new PsPen(ArgbColor.PredefinedColor008), null);
    }

    /// <summary>
    /// The currently selected brush is used here instead of a brush index from the record.
    /// </summary>
    private void PlayPaintRegion()
    {
        var idx = reader.ReadUInt16();
        if (!(GetObjectTable().GetObject(idx) is RegionObject region))
        {
            return;
        }

        renderer.DrawImage(region, null, GetRenderContext().CurrentBrush);
    }

    /// <summary>
    /// Palette contents are not read. A new GdiPenObject is added so that the table still gains an
    /// entry for this create record.
    /// </summary>
    private void PlayCreatePalette()
    {
        GetObjectTable().Add(new GdiPenObject());
    }

    private void PlayCreateRegion()
    {
        var item = new RegionObject();
        item.ReadFromWmf(reader);
        GetObjectTable().Add(item);
    }

    /// <summary>
    /// Create records parse their own operands from reader and append the object with Add. The
    /// record itself supplies no index.
    /// </summary>
    private void PlayCreatePenIndirect()
    {
        var pen = new GdiPenObject();
        pen.ReadPen16(reader);
        GetObjectTable().Add(pen);
    }

    private void PlayCreateBrushIndirect()
    {
        var item = new GdiBrushObject();
        item.ReadBrushFromRecord(reader);
        GetObjectTable().Add(item);
    }

    private void PlayCreateFontIndirect()
    {
        var item = new FontObject();
        item.ReadFromWmf(reader);
        GetObjectTable().Add(item);
    }

    private void PlayCreatePatternBrush()
    {
        var item = new GdiBrushObject();
        item.ReadTexturedBrush(reader);
        GetObjectTable().Add(item);
    }

    /// <summary>
    /// The leading 32-bit value is read and discarded before the brush parses the rest of the
    /// record.
    /// </summary>
    private void PlayDibCreatePatternBrush()
    {
        reader.ReadInt32();
        var item = new GdiBrushObject();
        item.ReadTexturedBrushStream(reader);
        GetObjectTable().Add(item);
    }

    private void PlaySetPolyFillMode()
    {
        GetRenderContext().SetFillMode((GdiFillMode)reader.ReadUInt16());
    }

    private void PlaySetRop2()
    {
        GetRenderContext().SetRasterOperation((GdiBinaryRasterOperation)reader.ReadUInt16());
    }

    private void PlaySetTextCharExtra()
    {
        var num = reader.ReadInt16();
        GetRenderContext().SetCharacterSpacing(num);
    }

    /// <summary>
    /// The record stores a byte count, the string, and then the point. The string is decoded with
    /// the current font object's encoding. The string field is padded to an even length, so a count
    /// of 5 reads 5 bytes and skips 1 before the point is read.
    /// </summary>
    private void PlayTextOut()
    {
        int count = reader.ReadUInt16();
        string str = reader.ReadEncodedString(count, GetRenderContext().CurrentFontObject.Encoding());
        if (CommonHelper.IsOdd(count))
        {
            reader.BaseStream.Position += 1L;
        }

        PointF p = reader.ReadPointF();
        DrawText(p, str, null);
    }

    /// <summary>
    /// Text is drawn in Compatible graphics mode, with the horizontal and vertical directions of
    /// the current render state. A_2 holds per-character offsets, or null when there are none.
    /// </summary>
    private void DrawText(PointF A_0, string A_1, SizeF[] A_2)
    {
        renderer.DrawString(A_0, A_1, A_2, GdiGraphicsMode.Compatible, GetRenderContext().HorizontalDirection, GetRenderContext().VerticalDirection);
    }

    /// <summary>
    /// Field order is: reference point, character count, options, then a rectangle present only
    /// when Opaque or Clipped is set. Next come the string or glyph ids, a pad byte when the count
    /// is odd, and then optional per-character offsets.
    /// </summary>
    private void PlayExtTextOut()
    {
        var p = reader.ReadPointF();
        var num = reader.ReadUInt16();
        var wmfExtTextOutOptions = (WmfExtTextOutOptions)reader.ReadInt16();
        var rect = RectangleF.Empty;
        int[] array;
        string text;
        if ((wmfExtTextOutOptions & WmfExtTextOutOptions.Opaque) != 0 || (wmfExtTextOutOptions & WmfExtTextOutOptions.Clipped) != 0)
        {
            rect = reader.ReadRectangleLtrb();
        }

        // With GlyphIndex set, the record holds 16-bit glyph ids instead of encoded bytes, and
        // they are mapped back to text through the current font.
        if ((wmfExtTextOutOptions & WmfExtTextOutOptions.GlyphIndex) != 0)
        {
            array = reader.ReadShortArrayChecked(num);
            text = GlyphsToText(array);
        }
        else
        {
            text = reader.ReadEncodedString(num, GetRenderContext().CurrentFontObject.Encoding());
        }

        if (CommonHelper.IsOdd(num))
        {
            reader.ReadByte();
        }

        SizeF[] array2 = ReadCharacterOffsets(num, wmfExtTextOutOptions);
        // The opaque rectangle and clip are applied inside a pushed state. PopState after drawing
        // discards that clip so it does not affect later records.
        renderer.Player().PushState();
        if ((wmfExtTextOutOptions & WmfExtTextOutOptions.Opaque) != 0)
        {
            renderer.DrawRectangle(rect);
        }

        if ((wmfExtTextOutOptions & WmfExtTextOutOptions.Clipped) != 0)
        {
            GetRenderContext().IntersectClip(rect);
        }

        DrawText(p, text, array2);
        renderer.Player().PopState();
    }

    /// <summary>
    /// Returns an empty string when there is no current font, or when its font program or glyph map
    /// is null. Otherwise each glyph id is looked up with FindById, and the Left value of the match
    /// becomes one code point.
    /// </summary>
    private string GlyphsToText(int[] A_0)
    {
        if (GetRenderContext().CurrentFont != null)
        {
            var fontProgram = GetRenderContext().CurrentFont.FontProgram;
            if (fontProgram != null && fontProgram.GlyphMap != null)
            {
                var charMap = GetRenderContext().CurrentFont.FontProgram.GlyphMap;
                var stringBuilder = new StringBuilder(A_0.Length);
                var array = A_0;
                for (var i = 0; i < array.Length; i++)
                {
                    var num = array[i];
                    stringBuilder.Append(CodePoints.FromCodePoint(charMap.FindById(num).Left));
                }

                return stringBuilder.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Offsets are read only when the font encoding is a known code page and the record still holds
    /// enough bytes. That is 2 bytes per character, or 4 when Pdy adds a vertical value. For
    /// example, 5 characters with Pdy need 20 remaining bytes; with 19 the method returns null and
    /// reads nothing.
    /// </summary>
    private SizeF[] ReadCharacterOffsets(int A_0, WmfExtTextOutOptions A_1)
    {
        SizeF[] array = null;
        if (CodePages.IsKnownCodePage(GetRenderContext().CurrentFontObject.Encoding()))
        {
            var num2 = (((A_1 & WmfExtTextOutOptions.Pdy) != 0) ? (4 * A_0) : (2 * A_0));
            if (record.RemainingBytes() >= num2)
            {
                array = new SizeF[A_0];
                for (var i = 0; i < A_0; i++)
                {
                    array[i] = ReadCharacterOffset(A_1);
                }

                return array;
            }
        }

        return null;
    }

    /// <summary>
    /// RtlReading negates the horizontal advance. With Pdy set, a second 16-bit value is read and
    /// negated into the height; otherwise the height is 0. For example, values 12 and 3 with both
    /// flags give (-12, -3).
    /// </summary>
    private SizeF ReadCharacterOffset(WmfExtTextOutOptions A_0)
    {
        var width = 0;
        if ((A_0 & WmfExtTextOutOptions.RtlReading) != 0)
        {
            width = -reader.ReadInt16();
        }
        else
        {
            width = reader.ReadInt16();
        }

        float height = ((((A_0 & WmfExtTextOutOptions.Pdy) != 0) ? (-reader.ReadInt16()) : 0));
        return new SizeF(width, height);
    }

    private void PlaySetPixel()
    {
        var color = reader.ReadColorRef();
        var point = reader.ReadPointF();
        renderer.DrawText(point, color);
    }

    private void PlayPolyline()
    {
        renderer.FillPolygon(reader.ReadCountedPointArray());
    }

    private void PlayPolygon()
    {
        renderer.DrawLines(reader.ReadCountedPointArray());
    }

    /// <summary>
    /// All polygon point arrays are read in one call and handed to DrawPaths together.
    /// </summary>
    private void PlayPolyPolygon()
    {
        renderer.DrawPaths(reader.ReadPolyPointArrays());
    }

    /// <summary>
    /// In the WMF layout the first point read is the end point and the second is the start point.
    /// DrawArc receives them after the rectangle, in the order they were read.
    /// </summary>
    private void PlayArc()
    {
        var a = reader.ReadPointF();
        var a2 = reader.ReadPointF();
        var rect = reader.ReadRectangleReversed();
        renderer.DrawArc(rect, a, a2);
    }

    private void PlayEllipse()
    {
        renderer.FillEllipse(reader.ReadRectangleReversed());
    }

    private void PlayPie()
    {
        var a = reader.ReadPointF();
        var a2 = reader.ReadPointF();
        var rect = reader.ReadRectangleReversed();
        renderer.DrawChord(rect, a2, a);
    }

    private void PlayChord()
    {
        var a = reader.ReadPointF();
        var a2 = reader.ReadPointF();
        var rect = reader.ReadRectangleReversed();
        renderer.DrawPie(rect, a2, a);
    }

    /// <summary>
    /// The corner size comes before the bounding rectangle in the record.
    /// </summary>
    private void PlayRoundRect()
    {
        var a = reader.ReadSizeF();
        var rect = reader.ReadRectangleReversed();
        renderer.DrawRoundRect(rect, a);
    }

    /// <summary>
    /// num counts the bytes before the bitmap: 4 for the raster operation plus 2 for the discarded
    /// 16-bit field, then 16 for the two 8-byte rectangles, 22 in all. A data size of 1022 leaves
    /// 1000 bytes for the bitmap.
    /// </summary>
    private void PlayStretchDib(int A_0)
    {
        var num = 0;
        var r = (GdiTernaryRasterOperation)reader.ReadInt32();
        reader.ReadUInt16();
        num += 6;
        RectangleF destRect = reader.ReadRectangleWithSize();
        RectangleF srcRect = reader.ReadRectangleWithSize();
        num += 16;
        PlayBitmap(r, destRect, srcRect, true, A_0 - num);
    }

    /// <summary>
    /// Counts 4 bytes for the raster operation and 8 for the first rectangle. When HasBitmap is
    /// false, a 16-bit field is skipped for 2 more. The second rectangle adds 8, so with a bitmap
    /// 20 bytes come first, and a data size of 520 leaves 500.
    /// </summary>
    private void PlayDibStretchBlt(int A_0)
    {
        var num = 0;
        var flag = HasBitmap(A_0, GdiWmfRecordType.WmfDibBitBlt);
        var r = (GdiTernaryRasterOperation)reader.ReadInt32();
        var rectangleF = reader.ReadRectangleWithSize();
        num += 12;
        if (!flag)
        {
            reader.ReadInt16();
            num += 2;
        }

        var rectangleF2 = reader.ReadRectangleWithSize();
        num += 8;
        PlayBitmap(r, rectangleF, rectangleF2, flag, A_0 - num);
    }

    /// <summary>
    /// Counts 4 bytes for the raster operation plus 4 for two 16-bit values, 2 more when HasBitmap
    /// is false, and 8 for the source rectangle. The destination takes its size from that
    /// rectangle, its X from the second value read and its Y from the first.
    /// </summary>
    private void PlayDibBitBlt(int A_0)
    {
        var num = 0;
        var flag = HasBitmap(A_0, GdiWmfRecordType.WmfDibBitBlt);
        var r = (GdiTernaryRasterOperation)reader.ReadInt32();
        var num2 = reader.ReadUInt16();
        var num3 = reader.ReadUInt16();
        num += 8;
        if (!flag)
        {
            reader.ReadInt16();
            num += 2;
        }

        var rectangleF = reader.ReadRectangleWithSize();
        num += 8;
        var destRect = new RectangleF(num3, num2, rectangleF.Width, rectangleF.Height);
        PlayBitmap(r, destRect, rectangleF, flag, A_0 - num);
    }

    /// <summary>
    /// NoOperation does nothing. SrcCopy draws a present bitmap and warns when none is present. The
    /// four Src combination operations draw a present bitmap and then warn in both cases. Any
    /// operation not listed only warns.
    /// </summary>
    private void PlayBitmap(GdiTernaryRasterOperation A_0, RectangleF A_1, RectangleF A_2, bool A_3, int A_4)
    {
        switch (A_0)
        {
            case GdiTernaryRasterOperation.SrcErase:
            case GdiTernaryRasterOperation.SrcInvert:
            case GdiTernaryRasterOperation.SrcAnd:
            case GdiTernaryRasterOperation.SrcPaint:
            {
                if (A_3)
                {
                    // A_4 is the byte count that the caller computed as left after the fixed
                    // fields.
                    renderer.DrawBitmap(A_1, A_2, ImageFormatHelper.ReadEmfRecord(reader, A_4));
                }

                WarnUnsupportedRasterOperation(A_0);
                break;
            }
            case GdiTernaryRasterOperation.NoOperation:
            {
                break;
            }
            case GdiTernaryRasterOperation.SrcCopy:
            {
                if (A_3)
                {
                    renderer.DrawBitmap(A_1, A_2, ImageFormatHelper.ReadEmfRecord(reader, A_4));
                }
                else
                {
                    WarnUnsupportedRasterOperation(A_0);
                }

                break;
            }
            case GdiTernaryRasterOperation.PatCopy:
            {
                renderer.FillRectangle(A_2);
                break;
            }
            default:
            {
                WarnUnsupportedRasterOperation(A_0);
                break;
            }
        }
    }

    /// <summary>
    /// Besides the warning that names the operation, this marks the host with
    /// SetHasCompressedImage(true).
    /// </summary>
    private void WarnUnsupportedRasterOperation(GdiTernaryRasterOperation A_0)
    {
        GetContext().Warn(WarningTypeCore.MainContent, WarningSourceCore.Metafile, PdfNamedAction.DecryptString("", 9), MetafileRecordNames.GetTernaryRasterOperationName(A_0));
        Host().SetHasCompressedImage(true);
    }

    /// <summary>
    /// Reads the two 16-bit leading fields and does nothing else; SkipRecord passes over the escape
    /// payload.
    /// </summary>
    private void PlayEscape()
    {
        reader.ReadInt16();
        reader.ReadUInt16();
    }

    /// <summary>
    /// The 32-bit raster operation is read and discarded, and the rectangle is filled whatever its
    /// value.
    /// </summary>
    private void PlayPatBlt()
    {
        reader.ReadInt32();
        var rect = reader.ReadRectangleWithSize();
        renderer.FillRectangle(rect);
    }

    /// <summary>
    /// A missing index, or one that is not a region, leaves the clip unchanged. Otherwise the
    /// rectangles from the region's handle are unioned into an initially empty Region, and the
    /// result replaces the clip in Copy mode.
    /// </summary>
    private void PlaySelectClipRegion()
    {
        Region region = null;
        var num = reader.ReadUInt16();
        if (!(GetObjectTable().GetObject(num) is RegionObject item))
        {
            return;
        }

        region = new Region();
        region.MakeEmpty();
        // The enumerator is disposed in finally when it implements IDisposable, the same way
        // foreach would handle it.
        IEnumerator enumerator = item.Handle().GetEnumerator();
        try
        {
            RectangleF rectangleF;
            while (enumerator.MoveNext())
            {
                rectangleF = (RectangleF)enumerator.Current;
                region.Union(rectangleF);
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        GetRenderContext().ApplyClipRegion(region, GdiRegionMode.Copy);
    }

    /// <summary>Determines whether a bit-block transfer record carries a bitmap.</summary>
    /// <param name="A_0">Size of the record data in bytes.</param>
    /// <param name="A_1">The record type whose size without a bitmap is compared.</param>
    /// <returns>
    /// <c>True</c> if the record is larger than the same record without a bitmap; otherwise, <c>false</c>.
    /// </returns>
    private static bool HasBitmap(
      int A_0,
      GdiWmfRecordType A_1)
    {
        // Both sides count 16-bit words including the 6-byte, 3-word header. The expected size
        // without a bitmap is the type value's high byte plus 3. With a high byte of 9 that is 12,
        // so a data size of 18 gives (18+6)/2 = 12, equal, and the result is false. A data size of
        // 1018 gives 512, so the result is true.
        return ((A_0 + 6) / 2) != ((((int)A_1 >> 8) + 3));
    }
}
