/*
 * Plays the EMF+ records carried in one metafile comment. Play checks the comment's size and
 * signature, fixes an end offset, and then walks the records through the shared MetafileContext
 * cursor, dispatching on record type to a handler. Handlers read operands from the context's
 * Reader and further values from Cursor.ood(), build render objects with the context's factory,
 * and pass them to its graphics target. Fill handlers share one RenderState, while draw handlers
 * pass null in its place. Each count this file reads from data is bounded by the bytes left before
 * the end offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Holds the playback state for one comment: the end offset and stream found by the header check,
/// and the device-context flag. It also holds a RenderState and an object reader, both built over
/// the same MetafileContext that supplies the cursor, reader, target and object table.
/// </summary>
internal class EmfPlusPlayer : IDisposable
{
    /// <summary>
    /// One RenderState shared by every fill handler. Each fill handler calls abhs() on it and
    /// passes it to the factory; draw handlers pass null instead.
    /// </summary>
    private readonly RenderState gdiPath;
    /// <summary>
    /// Handles every EmfPlusObject record, and is constructed with the same context as this player.
    /// </summary>
    private readonly EmfPlusRecordReader objectReader;
    private readonly MetafileContext player;
    /// <summary>
    /// The size read from the comment header, used only to derive endPosition.
    /// </summary>
    private long recordDataSize;
    /// <summary>
    /// Absolute stream offset where this comment's EMF+ data ends. It bounds both the record loop
    /// and IsCountInRange.
    /// </summary>
    private int endPosition;
    /// <summary>
    /// Set by an EmfPlusGetDC record and cleared at the start of each Play whose header check
    /// passes. It is exposed as HasDeviceContext.
    /// </summary>
    private bool headerFound;
    /// <summary>
    /// The reader's underlying stream, captured by ReadCommentHeader. It stays null until a header
    /// has been accepted.
    /// </summary>
    private Stream baseStream;

    /// <summary>
    /// Both helpers are created over the context passed in, so they share its cursor, reader and
    /// tables with this player.
    /// </summary>
    public EmfPlusPlayer(MetafileContext player)
    {
        this.player = player;

        this.gdiPath = new RenderState(this.player);
        this.objectReader = new EmfPlusRecordReader(this.player);
    }

    /// <summary>
    /// Disposes the stream taken from Reader.BaseStream, which is the same object the context's
    /// reader uses. If no header was ever accepted, there is no stream and only GC.Collect runs.
    /// </summary>
    public void Dispose()
    {
        if (this.baseStream != null)
        {
            this.baseStream.Dispose();
        }
        GC.Collect();
    }

    /// <summary>
    /// True once an EmfPlusGetDC record has been seen during the latest Play that passed the header
    /// check.
    /// </summary>
    public bool HasDeviceContext
    {
        get
        {
            return this.headerFound;
        }
    }

    /// <summary>
    /// Each accessor asks the context again on every use rather than caching the result, so it
    /// always follows what the context returns now.
    /// </summary>
    public RecordCursor Cursor
    {
        get
        {
            return this.player.uqk();
        }
    }

    public RecordReader Reader
    {
        get
        {
            return this.player.uql();
        }
    }

    protected PathRecordParser PointArrays
    {
        get
        {
            return this.player.uqn();
        }
    }

    private GraphicsTarget Target
    {
        get
        {
            return this.player.uqj();
        }
    }

    private RenderObjectFactory Factory
    {
        get
        {
            return this.player.uqg();
        }
    }

    private ObjectTable3 Objects
    {
        get
        {
            return this.player.uqm();
        }
    }

    /// <summary>
    /// Reads the comment header, then walks records until the end offset. Each pass needs 8 bytes
    /// left, calls Cursor.ook(), stops if Cursor.ooh() is below 8, and then runs the handler. Only
    /// EndOfFile makes ProcessRecord stop the loop, so a handler that returns early on a bad count
    /// still lets playback go on.
    /// </summary>
    public void Play(RecordReader reader, bool requiresViewportOffset)
    {
        if (this.ReadCommentHeader() == false)
        {
            return;
        }

        // Cleared only after the header check passes, so a rejected comment leaves the previous
        // value in place.
        this.headerFound = false;

        while (this.baseStream.Position < this.endPosition)
        {
            // With requiresViewportOffset set, playback stops before the next record as soon as
            // uqh().adpk() returns true.
            if (this.player.uqh().adpk() && requiresViewportOffset)
            {
                return;
            }

            // Fewer than 8 bytes before the end offset means no full record header remains. For
            // example, position 596 with end 600 stops here.
            if (this.baseStream.Position + 8 > this.endPosition)
            {
                return;
            }

            this.Cursor.ook();
            if (this.Cursor.ooh() < 8)
            {
                return;
            }

            // Dispatch and operand reads happen between ook() and ool().
            if (this.ProcessRecord() == false)
            {
                return;
            }

            // Reached for every record except EndOfFile, including records whose handler did
            // nothing or returned early.
            this.Cursor.ool();
        }
    }

    /// <summary>
    /// Accepts the comment only if its leading size is at least 4 and the next int equals the
    /// signature constant. On success it captures the stream and computes the end offset. On
    /// failure it returns false with the ints read so far consumed and no field changed.
    /// </summary>
    private bool ReadCommentHeader()
    {
        const int emfPlusSign = 726027589;

        var dataSize = this.Reader.ReadInt32();
        if (dataSize < 4)
        {
            return false;
        }

        var signature = this.Reader.ReadInt32();
        if (signature != emfPlusSign)
        {
            return false;
        }

        this.recordDataSize = dataSize;
        this.baseStream = this.Reader.BaseStream;
        // The signature's 4 bytes are already consumed, so the end lands at the signature's start
        // plus dataSize. For example, position 108 after the signature and dataSize 500 give 108 +
        // 500 - 4 = 604.
        this.endPosition = (int)(this.baseStream.Position + this.recordDataSize - 4);

        // Clamps the end offset so a size claiming more data than the stream holds cannot push the
        // loop or the count checks past the stream's end.
        if (this.endPosition > this.baseStream.Length)
        {
            this.endPosition = (int)this.baseStream.Length;
        }

        return true;
    }

    /// <summary>
    /// Dispatches on Cursor.oof() and returns false only for EndOfFile. Types with a bare break are
    /// accepted and skipped without reading any operand. StrokeFillPath and every unlisted type are
    /// handed to player.uqf with the record type.
    /// </summary>
    private bool ProcessRecord()
    {
        var recordType = this.Cursor.oof();
        switch (recordType)
        {
            case GdiEmfPlusRecordType.EmfPlusHeader:
                this.ProcessHeader();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
                return false;
            case GdiEmfPlusRecordType.EmfPlusComment:
                break;
            case GdiEmfPlusRecordType.EmfPlusGetDC:
                this.headerFound = true;
                break;
            case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
                break;
            case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
                break;
            case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
                break;
            case GdiEmfPlusRecordType.EmfPlusObject:
                this.objectReader.ProcessRecords();
                break;
            case GdiEmfPlusRecordType.EmfPlusClear:
                this.ProcessClear();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillRects:
                this.ProcessFillRects();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawRects:
                this.ProcessDrawRects();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPolygon:
                this.ProcessFillPolygon();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawLines:
                this.ProcessDrawLines();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillEllipse:
                this.ProcessFillEllipse();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
                this.ProcessDrawEllipse();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPie:
                this.ProcessFillPie();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawPie:
                this.ProcessDrawPie();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawArc:
                this.ProcessDrawArc();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillRegion:
                this.ProcessFillRegion();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPath:
                this.ProcessFillPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawPath:
                this.ProcessDrawPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
                this.ProcessFillClosedCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
                this.ProcessDrawClosedCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawCurve:
                this.ProcessDrawCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
                this.ProcessDrawBeziers();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawImage:
                this.ProcessDrawImage();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
                this.ProcessDrawImagePoints();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawString:
                this.ProcessDrawString();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
                break;
            case GdiEmfPlusRecordType.EmfPlusSave:
                this.ProcessSave();
                break;
            case GdiEmfPlusRecordType.EmfPlusRestore:
                this.ProcessRestore();
                break;
            case GdiEmfPlusRecordType.EmfPlusBeginContainer:
                this.ProcessBeginContainer();
                break;
            case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
                this.ProcessBeginContainerNoParams();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndContainer:
                this.ProcessEndContainer();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
                this.ProcessSetWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
                // Reset passes a null matrix with Identity mode rather than building an identity
                // matrix.
                this.Target.opa().ooq((TransformMatrix)null, GdiTransformMode.Identity);
                break;
            case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
                this.ProcessMultiplyWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
                this.ProcessTranslateWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
                this.ProcessScaleWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
                this.ProcessRotateWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
                this.ProcessSetPageTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusResetClip:
                this.Target.opc();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipRect:
                this.ProcessSetClipRect();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipPath:
                this.ProcessSetClipPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
                this.ProcessSetClipRegion();
                break;
            case GdiEmfPlusRecordType.EmfPlusOffsetClip:
                this.ProcessOffsetClip();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
                this.ProcessDrawDriverString();
                break;
            case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
                this.player.uqf(this.Cursor.oof());
                break;
            case GdiEmfPlusRecordType.EmfPlusSerializableObject:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
                break;
            case GdiEmfPlusRecordType.EmfPlusSetTSClip:
                break;
            default:
                this.player.uqf(this.Cursor.oof());
                break;
        }
        return true;
    }

    /// <summary>
    /// Skips the first two ints of the header record, then passes the next two unsigned ints to
    /// uqp().upr and uqp().ups as the X and Y values.
    /// </summary>
    private void ProcessHeader()
    {
        this.Reader.ReadInt32();
        this.Reader.ReadInt32();

        var dpiX = this.Reader.ReadUInt32();
        this.player.uqp().upr(dpiX);
        var dpiY = this.Reader.ReadUInt32();
        this.player.uqp().ups(dpiY);
    }

    /// <summary>
    /// The save, restore and container handlers each read a single int and give it to the target;
    /// no pairing of restore or end with its save or begin happens here.
    /// </summary>
    private void ProcessEndContainer()
    {
        var index = this.Reader.ReadInt32();
        this.Target.ooz(index);
    }

    private void ProcessBeginContainerNoParams()
    {
        var index = this.Reader.ReadInt32();
        this.Target.opc(index);
    }

    /// <summary>
    /// Reads the destination rectangle, the source rectangle and a unit int, in that order, then
    /// hands all three to the target.
    /// </summary>
    private void ProcessBeginContainer()
    {
        var destRect = this.Reader.aagv();
        var srcRect = this.Reader.aagv();
        var unit = this.Reader.ReadInt32();

        this.Target.opb(destRect, srcRect, unit);
    }

    private void ProcessRestore()
    {
        var index = this.Reader.ReadInt32();
        this.Target.opd(index);
    }

    private void ProcessSave()
    {
        var index = this.Reader.ReadInt32();
        this.Target.opa(index);
    }

    private void ProcessOffsetClip()
    {
        // C# evaluates constructor arguments left to right, so the first float read becomes Width
        // and the second becomes Height.
        var offset = new SizeF(this.Reader.ReadSingle(), this.Reader.ReadSingle());
        this.Target.opb(offset);
    }

    /// <summary>
    /// The object index and the combine mode both come from ood(), using the ranges 8–15 and 4–7
    /// passed to adpa, so nothing is read from Reader.
    /// </summary>
    private void ProcessSetClipRegion()
    {
        var index = this.Cursor.ood().adpa(8, 15);
        var combineMode = (CombineMode)this.Cursor.ood().adpa(4, 7);
        this.Target.ooz(index, combineMode);
    }

    private void ProcessSetClipPath()
    {
        var index = this.Cursor.ood().adpa(8, 15);
        var combineMode = (CombineMode)this.Cursor.ood().adpa(4, 7);
        this.Target.opb(index, combineMode);
    }

    /// <summary>
    /// Only the rectangle comes from the record data; the combine mode is taken from ood().adpa(4,
    /// 7), as for clip regions and paths.
    /// </summary>
    private void ProcessSetClipRect()
    {
        var rect = this.Reader.aagv();
        var mode = (CombineMode)this.Cursor.ood().adpa(4, 7);
        this.Target.opb(rect, mode);
    }

    /// <summary>
    /// Looks up the image by the index from ood().adpa(), and skips the record before reading any
    /// operand if the table has none. Otherwise it reads the attributes index, the unit, the source
    /// rectangle and then the destination rectangle. The destination goes through ReadRect, so it
    /// follows the adoy() form.
    /// </summary>
    private void ProcessDrawImage()
    {
        var graphicsObject = this.GetImage(this.Cursor.ood().adpa());
        if (graphicsObject == null)
        {
            return;
        }

        var attributesIndex = this.Reader.ReadInt32();

        var unitType = (EmfPlusUnitType)this.Reader.ReadInt32();
        var srcRect = this.Reader.aagv();
        var destRect = this.ReadRect();
        var imageSettings = this.Factory.mxv(graphicsObject, attributesIndex, srcRect,
            unitType, destRect);

        this.Target.opb(imageSettings);
    }

    /// <summary>
    /// Uses the same lookup as ProcessDrawImage, but the destination is a point array. The count
    /// must fit at 2 bytes per point in what remains, or the record is dropped after its leading
    /// operands have been read.
    /// </summary>
    private void ProcessDrawImagePoints()
    {
        var graphicObject = this.GetImage(this.Cursor.ood().adpa());
        if (graphicObject == null)
        {
            return;
        }

        var attributesIndex = this.Reader.ReadInt32();

        var unitType = (EmfPlusUnitType)this.Reader.ReadInt32();
        var srcRect = this.Reader.aagv();
        var count = this.Reader.ReadInt32();
        if (!this.IsCountInRange(count, 2))
        {
            return;
        }

        var points = this.PointArrays.ReadPointArray(count,
               this.Cursor.ood().adox(), this.Cursor.ood().adoy());
        var imageSetting = this.Factory.mxv(graphicObject, attributesIndex, srcRect,
            unitType, points);

        this.Target.opb(imageSetting);
    }

    /// <summary>
    /// The region index comes from ood().adpa(8, 15) and no operand is read. The shared state goes
    /// to the factory after abhs().
    /// </summary>
    private void ProcessFillRegion()
    {
        var index = this.Cursor.ood().adpa(8, 15);
        this.gdiPath.abhs();
        var pathSettings = this.Factory.mxv(index, this.gdiPath);

        this.Target.opb(pathSettings);
    }

    /// <summary>
    /// Returns the table entry as a BoxLayoutBase, or null when adou yields null. The explicit cast
    /// throws InvalidCastException if the entry holds another type.
    /// </summary>
    private BoxLayoutBase GetImage(int memoryData)
    {
        var index = (BoxLayoutBase)this.Objects.adou(memoryData);
        if (index == null)
        {
            return null;
        }

        return index;
    }

    /// <summary>
    /// Reads the format index, the character count and the layout rectangle before checking the
    /// count. The bound therefore applies to the bytes left after the rectangle, at 2 bytes per
    /// character: with 40 bytes left, up to 20 characters pass. The built text node gets its
    /// hyperlinks attached before it reaches the target.
    /// </summary>
    private void ProcessDrawString()
    {
        this.gdiPath.abhs();
        var formatIndex = this.Reader.ReadInt32();
        var stringLength = this.Reader.ReadInt32();
        var layout = this.Reader.aagv();
        if (!this.IsCountInRange(stringLength, 2))
        {
            return;
        }

        var charsStream = this.Reader.aagm(stringLength);
        var stringFormat =
            this.Factory.mxv(charsStream, layout, formatIndex,
                this.gdiPath, this.Cursor.ood().adpa());
        this.ApplyHyperlinks(stringFormat, layout);
        this.Target.opb(stringFormat);
    }

    /// <summary>
    /// Does nothing unless uqh().adpl() exists and holds the layout's top-left corner as a key. It
    /// then scans every collection in adpm(). For each entry whose key is not empty and whose value
    /// has exactly the layout's X and Y, it attaches a PsHyperlink built from that value and key.
    /// SetContainer is called once per matching entry.
    /// </summary>
    private void ApplyHyperlinks(Node2 stringFormat, RectangleF layout)
    {
        if (this.player.uqh().adpl() == null)
        {
            return;
        }

        if (!this.player.uqh().adpl().ContainsKey(new PointF(layout.X, layout.Y)))
        {
            return;
        }

        for (var index = 0; index < this.player.uqh().adpm().Count; index++)
        {
            foreach (var lineDefaultDict in this.player.uqh().adpm()[index])
            {
                if (lineDefaultDict.Key.Equals(string.Empty))
                {
                    continue;
                }

                // The comparison uses exact floats: a link at (10, 20.0001) does not match a
                // layout at (10, 20).
                if (lineDefaultDict.Value.X != layout.X)
                {
                    continue;
                }

                if (lineDefaultDict.Value.Y != layout.Y)
                {
                    continue;
                }

                stringFormat.SetContainer(new PsHyperlink(lineDefaultDict.Value,
                    lineDefaultDict.Key));
            }
        }
    }

    /// <summary>
    /// Needs a FontMetrics at the index from ood().adpa(); without one, the whole record is skipped
    /// and nothing is read. Operands follow in this order: options, matrix flag, glyph count, glyph
    /// data, positions, and the optional matrix. When CmapLookup is clear, the data are glyph
    /// indices mapped back to text through the font; when it is set, they are read directly as
    /// characters.
    /// </summary>
    private void ProcessDrawDriverString()
    {
        string str = null;
        var destStringFormatSettings = this.Cursor.ood().adpa();
        var destStringSetting =
            (FontMetrics)this.Objects.adou(destStringFormatSettings);
        if (destStringSetting != null)
        {
            this.gdiPath.abhs();

            var options =
                (EmfPlusDriverStringOptions)this.Reader.ReadInt32();

            // Any positive value counts as present; zero or a negative value means no matrix
            // follows the positions.
            var isMatrixPresent = this.Reader.ReadInt32() > 0;

            var glyphCount = this.Reader.ReadInt32();
            // Both branches below share this count, and it is bounded at 2 bytes per glyph.
            if (!this.IsCountInRange(glyphCount, 2))
            {
                return;
            }

            if ((options & EmfPlusDriverStringOptions.CmapLookup) == 0)
            {
                var indices = this.Reader.aagp(glyphCount);
                str = this.GetGlyphText(destStringSetting, indices);
            }
            else
            {
                str = this.Reader.aagm(glyphCount);
            }

            var positions = this.Reader.aagn(glyphCount);
            // A record without a matrix gets a new TransformMatrix, so the factory never receives
            // null here.
            TransformMatrix matrix = isMatrixPresent ?
                this.Reader.aaha() :
                new TransformMatrix();

            var stringFormat =
                this.Factory.mxv(str, destStringSetting, positions,
                    this.gdiPath, options, matrix);
            this.Target.opb(stringFormat);
        }
    }

    /// <summary>
    /// Builds the text one glyph at a time. Each index is resolved through
    /// fontObject.Font.nfc().ndm(), its uzh() value is converted by CharConverter.tfz, and the
    /// result is appended in order. An empty index array yields an empty string.
    /// </summary>
    private string GetGlyphText(FontMetrics fontObject, int[] glyphIndexes)
    {
        var builder = new StringBuilder();
        foreach (var glyphIndex in glyphIndexes)
        {
            builder.Append(CharConverter.tfz(
                fontObject.Font.nfc().ndm(glyphIndex).uzh()));
        }

        return builder.ToString();
    }

    /// <summary>
    /// The pen index comes from ood().adpa() and the point count is bounded at 2 bytes per point.
    /// The two format flags from adox() and adoy() go to ReadPointArray.
    /// </summary>
    private void ProcessDrawBeziers()
    {
        var index = this.Cursor.ood().adpa();
        var pointsLength = this.Reader.ReadInt32();
        if (!this.IsCountInRange(pointsLength, 2))
        {
            return;
        }

        var points = this.PointArrays.ReadPointArray(pointsLength,
               this.Cursor.ood().adox(), this.Cursor.ood().adoy());
        var pathGraph = this.Factory.mxv(points, index, (RenderState)null);
        this.Target.opb(pathGraph);
    }

    /// <summary>
    /// Reads the start angle and the sweep angle before the rectangle. The arc is built through mxw
    /// rather than the mxv overload that ProcessDrawPie uses with the same arguments.
    /// </summary>
    private void ProcessDrawArc()
    {
        var index = this.Cursor.ood().adpa();
        var startAngle = this.Reader.ReadSingle();
        var sweepAngle = this.Reader.ReadSingle();
        var rect = this.ReadRect();
        var arcImageSetting = this.Factory.mxw(rect, startAngle, sweepAngle,
            index,
            null);
        this.Target.opb(arcImageSetting);
    }

    /// <summary>
    /// Reads one rectangle in the form chosen by ood().adoy(): four Int16 values when it is true,
    /// otherwise aagv().
    /// </summary>
    private RectangleF ReadRect()
    {
        return this.ReadRectangle(
            this.Cursor.ood().adoy());
    }

    /// <summary>
    /// Reads the pen index from ood(), then tension, offset, segment count and point count from the
    /// data. The record is dropped unless the segments fit inside the points.
    /// </summary>
    private void ProcessDrawCurve()
    {
        var index = this.Cursor.ood().adpa();
        var tension = this.Reader.ReadSingle();

        var offset = this.Reader.ReadInt32();
        var numSegments = this.Reader.ReadInt32();
        var count = this.Reader.ReadInt32();

        // Rejects a segment range that runs past the points. With count 5, offset 1 and 3
        // segments, the check is 1 + 3 + 1 = 5, which passes; 4 segments gives 6 and is dropped.
        // The long cast keeps the sum from wrapping when both values are near int.MaxValue.
        if (offset < 0 || numSegments < 0 || !this.IsCountInRange(count, 2) ||
            (long)offset + numSegments + 1 > count)
        {
            return;
        }

        // Passes false as the first format flag instead of adox(), unlike the other point-array
        // handlers.
        var points = this.PointArrays.ReadPointArray(count, false,
                this.Cursor.ood().adoy());
        var imageSetting =
            this.Factory.mxv(points, offset, numSegments, tension, index);
        this.Target.opb(imageSetting);
    }

    private void ProcessDrawClosedCurve()
    {
        var index = this.Cursor.ood().adpa();
        var tension = this.Reader.ReadSingle();
        var count = this.Reader.ReadInt32();
        if (!this.IsCountInRange(count, 2))
        {
            return;
        }

        var points = this.PointArrays.ReadPointArray(count, this.Cursor.ood().adox(),
               this.Cursor.ood().adoy());
        var paintSetting = this.Factory.mxv(points, tension, index, (RenderState)null);
        this.Target.opb(paintSetting);
    }

    /// <summary>
    /// Fill mode is Winding when ood().adpa(2) is true and Alternate otherwise, and eub applies it
    /// after the factory call. abhs() runs before the count check, so it runs even for a record
    /// that is then dropped.
    /// </summary>
    private void ProcessFillClosedCurve()
    {
        var fillMode = this.Cursor.ood().adpa(2) ? FillMode.Winding : FillMode.Alternate;

        this.gdiPath.abhs();
        var tension = this.Reader.ReadSingle();

        var count = this.Reader.ReadInt32();
        if (!this.IsCountInRange(count, 2))
        {
            return;
        }

        var points = this.PointArrays.ReadPointArray(count, this.Cursor.ood().adox(),
               this.Cursor.ood().adoy());
        // Fill handlers pass int.MaxValue in the index position together with the shared state,
        // where draw handlers pass the ood() index and null.
        var pathSettings = this.Factory.mxv(points, tension,
            int.MaxValue, this.gdiPath);

        pathSettings.eub(fillMode);

        this.Target.opb(pathSettings);
    }

    /// <summary>
    /// Takes the same angle and rectangle operands as ProcessDrawPie, but reads no pen index and
    /// builds with the shared state.
    /// </summary>
    private void ProcessFillPie()
    {
        this.gdiPath.abhs();

        var startAngle = this.Reader.ReadSingle();
        var sweepAngle = this.Reader.ReadSingle();

        var rect = this.ReadRect();
        var pathSettings = this.Factory.mxv(rect, startAngle, sweepAngle,
            int.MaxValue, this.gdiPath);

        this.Target.opb(pathSettings);
    }

    /// <summary>
    /// Uses the pen index from ood(), the two angles and the rectangle, and passes no shared state.
    /// </summary>
    private void ProcessDrawPie()
    {
        var index = this.Cursor.ood().adpa();
        var startAngle = this.Reader.ReadSingle();
        var sweepAngle = this.Reader.ReadSingle();
        var rect = this.ReadRect();
        var pieImageSetting = this.Factory.mxv(rect, startAngle, sweepAngle,
            index,
            (RenderState)null);
        this.Target.opb(pieImageSetting);
    }

    /// <summary>
    /// The pen index comes from ood(); the only operand read is the bounding rectangle.
    /// </summary>
    private void ProcessDrawEllipse()
    {
        var index = this.Cursor.ood().adpa();
        var rect = this.ReadRect();
        var paintSetting = this.Factory.mxv(rect, index, (RenderState)null);
        this.Target.opb(paintSetting);
    }

    private void ProcessFillEllipse()
    {
        this.gdiPath.abhs();
        var rect = this.ReadRect();
        var pathSettings = this.Factory.mxv(rect, int.MaxValue, this.gdiPath);
        this.Target.opb(pathSettings);
    }

    /// <summary>
    /// The pen index is the one operand read from the data, while the path index comes from
    /// ood().adpa(). The factory receives the path index first and the pen index second.
    /// </summary>
    private void ProcessDrawPath()
    {
        var penIndex = this.Reader.ReadInt32();
        var index = this.Cursor.ood().adpa();
        var paintSetting = this.Factory.mxv(index, penIndex, (RenderState)null);
        this.Target.opb(paintSetting);
    }

    private void ProcessFillPath()
    {
        this.gdiPath.abhs();
        var index = this.Cursor.ood().adpa();
        var pathSettings = this.Factory.mxv(index,
            int.MaxValue, this.gdiPath);
        this.Target.opb(pathSettings);
    }

    /// <summary>
    /// Whether the line is closed comes from ood().adpa(2) rather than from the data.
    /// </summary>
    private void ProcessDrawLines()
    {
        var index = this.Cursor.ood().adpa();
        var count = this.Reader.ReadInt32();
        if (!this.IsCountInRange(count, 2))
        {
            return;
        }

        var points = this.PointArrays.ReadPointArray(count,
            this.Cursor.ood().adox(), this.Cursor.ood().adoy());

        var isClosed = this.Cursor.ood().adpa(2);
        var lineSetting = this.Factory.mxv(points, isClosed, index, (RenderState)null);
        this.Target.opb(lineSetting);
    }

    /// <summary>
    /// Uses the same factory overload as ProcessDrawLines, always with true for the closed flag.
    /// </summary>
    private void ProcessFillPolygon()
    {
        this.gdiPath.abhs();
        var count = this.Reader.ReadInt32();
        if (!this.IsCountInRange(count, 2))
        {
            return;
        }

        var points = this.PointArrays.ReadPointArray(count,
            this.Cursor.ood().adox(), this.Cursor.ood().adoy());
        var pathSettings = this.Factory.mxv(points, true, int.MaxValue, this.gdiPath);
        this.Target.opb(pathSettings);
    }

    /// <summary>
    /// The bound uses 8 bytes per rectangle, the size of the four-Int16 form ReadRectangle reads
    /// when adoy() is true. With 80 bytes left, at most 10 rectangles pass.
    /// </summary>
    private void ProcessFillRects()
    {
        this.gdiPath.abhs();

        var count = this.Reader.ReadInt32();
        if (!this.IsCountInRange(count, 8))
        {
            return;
        }

        var rectAngles = this.ReadRectangles(count);

        var paintSetting = this.Factory.mxv(rectAngles, int.MaxValue, this.gdiPath);
        this.Target.opb(paintSetting);
    }

    /// <summary>
    /// The pen index comes from ood().adpa(), and the rectangle count is bounded the same way as in
    /// ProcessFillRects.
    /// </summary>
    private void ProcessDrawRects()
    {
        var index = this.Cursor.ood().adpa();
        var numRects = this.Reader.ReadInt32();
        if (!this.IsCountInRange(numRects, 8))
        {
            return;
        }

        var rectAngles = this.ReadRectangles(numRects);
        var rectanglePath = this.Factory.mxv(rectAngles, index, (RenderState)null);
        this.Target.opb(rectanglePath);
    }

    /// <summary>
    /// True when count is non-negative and that many elements of at least minElementSize bytes
    /// could fit between the current position and the end offset. This keeps a corrupt count from
    /// sizing an array the data cannot fill. For example, end 1000, position 960 and size 8 give 40
    /// / 8 = 5, so 5 passes and 6 fails. A position past the end fails every count, while count 0
    /// with nothing left passes.
    /// </summary>
    private bool IsCountInRange(int count, int minElementSize)
    {
        var remaining = this.endPosition - this.baseStream.Position;
        return count >= 0 && remaining >= 0 && count <= remaining / minElementSize;
    }

    /// <summary>
    /// Allocates and reads numRects rectangles in sequence, asking adoy() again for each one. The
    /// caller must already have bounded numRects with IsCountInRange.
    /// </summary>
    private RectangleF[] ReadRectangles(int numRects)
    {
        var rectangles = new RectangleF[numRects];

        for (var count = 0; count < numRects; ++count)
        {
            rectangles[count] =
                this.ReadRectangle(this.Cursor.ood().adoy());
        }

        return rectangles;
    }

    /// <summary>
    /// The compressed form is four Int16 values in x, y, width, height order, widened to float.
    /// Otherwise one aagv() rectangle is read.
    /// </summary>
    private RectangleF ReadRectangle(bool compressed)
    {
        if (compressed)
        {
            var x = this.Reader.ReadInt16();
            var y = this.Reader.ReadInt16();
            var width = this.Reader.ReadInt16();
            var height = this.Reader.ReadInt16();
            return new RectangleF(x, y, width, height);
        }

        return this.Reader.aagv();
    }

    /// <summary>
    /// Reads a single aagp() value without a preceding count and passes it to the target's ooz
    /// overload.
    /// </summary>
    private void ProcessClear()
    {
        var clipRegion = this.Reader.aagp();
        this.Target.ooz(clipRegion);
    }

    /// <summary>
    /// The unit comes from ood().adoz() and the scale factor from the data. uqp().upr turns both
    /// into the value handed to ooq, which is called without a mode.
    /// </summary>
    private void ProcessSetPageTransform()
    {
        var unitType = (EmfPlusUnitType)this.Cursor.ood().adoz();

        var scaleFactor = this.Reader.ReadSingle();
        this.Target.opa().ooq(this.player.uqp().upr(scaleFactor, unitType));
    }

    /// <summary>
    /// Builds a fresh matrix holding only this rotation and combines it with the world transform in
    /// the order GetTransformMode gives.
    /// </summary>
    private void ProcessRotateWorldTransform()
    {
        var inverse = this.GetTransformMode();
        var angle = this.Reader.ReadSingle();

        var multiplyMatrix = new TransformMatrix();
        multiplyMatrix.xul(angle);

        this.Target.opa().ooq(multiplyMatrix, inverse);
    }

    /// <summary>
    /// Reads sx and then sy into a fresh scaling matrix, combined in the order GetTransformMode
    /// gives.
    /// </summary>
    private void ProcessScaleWorldTransform()
    {
        var inverse = this.GetTransformMode();
        var sx = this.Reader.ReadSingle();
        var sy = this.Reader.ReadSingle();

        var multiplyMatrix = new TransformMatrix();
        multiplyMatrix.xun(sx, sy);
        this.Target.opa().ooq(multiplyMatrix, inverse);
    }

    /// <summary>
    /// Set mode replaces the world transform with the matrix read from the data instead of
    /// combining the two.
    /// </summary>
    private void ProcessSetWorldTransform()
    {
        var matrix = this.ReadMatrix();
        this.Target.opa().ooq(matrix, GdiTransformMode.Set);
    }

    /// <summary>
    /// Uses the two-argument xul overload with dx and dy, unlike the one-argument form used for
    /// rotation.
    /// </summary>
    private void ProcessTranslateWorldTransform()
    {
        var inverse = this.GetTransformMode();
        var dx = this.Reader.ReadSingle();
        var dy = this.Reader.ReadSingle();

        var multiplyMatrix = new TransformMatrix();
        multiplyMatrix.xul(dx, dy);

        this.Target.opa().ooq(multiplyMatrix, inverse);
    }

    /// <summary>
    /// The matrix comes from the data and the combining order from GetTransformMode.
    /// </summary>
    private void ProcessMultiplyWorldTransform()
    {
        var matrix = this.ReadMatrix();
        var inverse = this.GetTransformMode();
        this.Target.opa().ooq(matrix, inverse);
    }

    /// <summary>
    /// When ood().adpa(2) is true the result is RightMultiply, otherwise LeftMultiply. All four
    /// combining world-transform handlers use this.
    /// </summary>
    private GdiTransformMode GetTransformMode()
    {
        if (this.Cursor.ood().adpa(2))
        {
            return GdiTransformMode.RightMultiply;
        }
        return GdiTransformMode.LeftMultiply;
    }

    private TransformMatrix ReadMatrix()
    {
        var matrix = this.Reader.aaha();
        return matrix;
    }
}
