/*
 * Plays back one EMF+ comment block read through the context's shared reader. BeginEmfPlusBlock
 * checks the block's size and signature and fixes where the block ends; PlayRecords then reads
 * record headers, and PlayRecord sends each record type to a handler. Drawing handlers read their
 * fields from Reader and take object ids, combine modes and option bits from State.Flags. Builder
 * turns these into elements or paths, which are handed to Canvas.IntersectPath, while state, clip
 * and transform records go straight to Canvas. The reader, flags, builder, canvas and object table
 * are all properties of the one RenderContext, so the player itself keeps only the block bounds,
 * the GetDC flag and a DrawState reused by fill records.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafilePlayer2 : IDisposable
{
    // Signature "EMF+" that opens an embedded EMF+ comment block.
    private const int EmfPlusSignature = 0x2B464D45;

    /// <summary>
    /// Shared DrawState reused by fill and string handlers, each of which calls Reset before
    /// passing it to Builder; stroke handlers pass null in its place.
    /// </summary>
    private readonly DrawState drawState;
    /// <summary>
    /// Handles every EmfPlusObject record and is built on the same context as the player.
    /// </summary>
    private readonly MetafileRecordCollector recordCollector;
    private readonly RenderContext context;

    /// <summary>
    /// Block size as read from the block prefix; it counts the 4-byte signature, which is why
    /// endPosition subtracts 4.
    /// </summary>
    private long recordLength;
    /// <summary>
    /// Stream offset where the current block ends, clamped to the stream length; both the playback
    /// loop and ReadRectangles measure against it.
    /// </summary>
    private int endPosition;
    /// <summary>
    /// Set when a GetDC record is met, and cleared at the start of each PlayRecords call that finds
    /// a valid block.
    /// </summary>
    private bool dcRequested;
    /// <summary>
    /// Taken from Reader.BaseStream in BeginEmfPlusBlock; it stays null until a block has been
    /// opened, and Dispose disposes it.
    /// </summary>
    private Stream stream;

    public MetafilePlayer2(RenderContext context)
    {
        // Builds the DrawState and the record collector on the given context, so every handler
        // below works on the same shared state.
        this.context = context;
        drawState = new DrawState(this.context);
        recordCollector = new MetafileRecordCollector(this.context);
    }

    public void Dispose()
    {
        // Disposes the stream object that Reader.BaseStream returned, so this must not run while
        // the context's reader is still needed.
        if (stream != null)
        {
            stream.Dispose();
        }
        System.GC.Collect();
    }

    /// <summary>
    /// True when the most recent PlayRecords met an EmfPlusGetDC record in its block.
    /// </summary>
    public bool IsDcRequested
    {
        get { return dcRequested; }
    }

    /// <summary>
    /// These properties only forward to members of the shared context under other names; the player
    /// holds no copies of its own.
    /// </summary>
    public PlayerState State
    {
        get { return context.ResourceLoader; }
    }

    public BinaryRecordReader Reader
    {
        get { return context.ResourceCache; }
    }

    protected MetafilePathReader PointFactory
    {
        get { return context.TextHandler; }
    }

    private ClipTracker Canvas
    {
        get { return context.Canvas; }
    }

    private RecordBuilder Builder
    {
        get { return context.Drawer; }
    }

    private DrawingSurface ObjectSurface
    {
        get { return context.PathHandler; }
    }

    /// <summary>
    /// Plays records until one of these happens: the block end is reached, an EndOfFile record
    /// appears, a header gives a size under 8, fewer than 8 bytes are left, or a stop is requested
    /// in GraphicsState while stopOnRequest is true. If the block prefix is invalid, nothing is
    /// played.
    /// </summary>
    public void PlayRecords(BinaryRecordReader reader, bool stopOnRequest)
    {
        if (!BeginEmfPlusBlock())
        {
            return;
        }
        dcRequested = false;
        while (stream.Position < endPosition)
        {
            if (context.GraphicsState.StopRequested && stopOnRequest)
            {
                return;
            }
            // A record header takes 8 bytes; with endPosition 124 and Position 120, the remaining
            // 4 bytes cannot hold one, so playback stops.
            if (stream.Position + 8L > endPosition)
            {
                return;
            }
            State.ReadRecordHeader();
            // A size below 8 is smaller than the header itself, so the rest of the block is
            // treated as unreadable and playback stops.
            if (State.RecordSize < 8)
            {
                return;
            }
            if (!PlayRecord())
            {
                return;
            }
            // Handlers read only the fields they use, and some return early; moving on to the next
            // record is left to SkipToRecordEnd, which works from the header just read.
            State.SkipToRecordEnd();
        }
    }

    /// <summary>
    /// Reads a 4-byte size and then the 4-byte signature. For a prefix at 100 with size 20,
    /// Position is 108 after both reads, so endPosition = 108 + 20 - 4 = 124, lowered to the stream
    /// length if the stream is shorter. On a size under 4 or a wrong signature it returns false
    /// before any field is set.
    /// </summary>
    private bool BeginEmfPlusBlock()
    {
        int size = Reader.ReadInt32();
        if (size < 4)
        {
            return false;
        }
        int signature = Reader.ReadInt32();
        if (signature != EmfPlusSignature)
        {
            return false;
        }
        recordLength = size;
        stream = Reader.BaseStream;
        endPosition = (int)(stream.Position + recordLength - 4L);
        if (endPosition > stream.Length)
        {
            endPosition = (int)stream.Length;
        }
        return true;
    }

    private bool PlayRecord()
    {
        // Only EmfPlusEndOfFile returns false and ends playback. Comment, multi-format,
        // rendering-hint, serializable-object and TS records are passed over with no effect;
        // EmfPlusStrokeFillPath and any type not listed go to context.HandleRecord.
        switch (State.RecordType)
        {
            case GdiEmfPlusRecordType.EmfPlusHeader:
                ProcessHeader();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
                return false;
            case GdiEmfPlusRecordType.EmfPlusComment:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
                break;
            case GdiEmfPlusRecordType.EmfPlusGetDC:
                dcRequested = true;
                break;
            case GdiEmfPlusRecordType.EmfPlusObject:
                recordCollector.CollectRecords();
                break;
            case GdiEmfPlusRecordType.EmfPlusClear:
                Clear();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillRects:
                FillRects();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawRects:
                DrawRects();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPolygon:
                FillPolygon();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawLines:
                DrawLines();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillEllipse:
                FillEllipse();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
                DrawEllipse();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPie:
                FillPie();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawPie:
                DrawPie();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawArc:
                DrawArc();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillRegion:
                FillRegion();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPath:
                FillPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawPath:
                DrawPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
                FillClosedCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
                DrawClosedCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawCurve:
                DrawCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
                DrawBeziers();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawImage:
                DrawImage();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
                DrawImagePoints();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawString:
                DrawString();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
            case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
            case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
            case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
            case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
            case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
            case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
            case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
                break;
            case GdiEmfPlusRecordType.EmfPlusSave:
                Save();
                break;
            case GdiEmfPlusRecordType.EmfPlusRestore:
                Restore();
                break;
            case GdiEmfPlusRecordType.EmfPlusBeginContainer:
                BeginContainer();
                break;
            case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
                BeginContainerNoParams();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndContainer:
                EndContainer();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
                SetWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
                // Reset is sent as an Identity-mode transform with no matrix.
                Canvas.Transform.ApplyTransform((TransformMatrix)null, GdiTransformMode.Identity);
                break;
            case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
                MultiplyWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
                TranslateWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
                ScaleWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
                RotateWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
                SetPageTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusResetClip:
                Canvas.ResetClip();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipRect:
                SetClipRect();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipPath:
                SetClipPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
                SetClipRegion();
                break;
            case GdiEmfPlusRecordType.EmfPlusOffsetClip:
                OffsetClip();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
                DrawDriverString();
                break;
            case GdiEmfPlusRecordType.EmfPlusSerializableObject:
            case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
            case GdiEmfPlusRecordType.EmfPlusSetTSClip:
                break;
            case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
            default:
                context.HandleRecord(State.RecordType);
                break;
        }
        return true;
    }

    /// <summary>
    /// Skips two 32-bit header fields, then reads horizontal and vertical DPI as unsigned values
    /// into context.Units.
    /// </summary>
    private void ProcessHeader()
    {
        Reader.ReadInt32();
        Reader.ReadInt32();
        context.Units.SetDpiX((double)Reader.ReadUInt32());
        context.Units.SetDpiY((double)Reader.ReadUInt32());
    }

    private void EndContainer()
    {
        int stateId = Reader.ReadInt32();
        Canvas.RestoreObjectState(stateId);
    }

    /// <summary>
    /// Reads only the state id; unlike BeginContainer, no rectangles come before it.
    /// </summary>
    private void BeginContainerNoParams()
    {
        int stateId = Reader.ReadInt32();
        Canvas.DiscardState(stateId);
    }

    /// <summary>
    /// Body order is destination rectangle, source rectangle, then state id; both rectangles are
    /// always read as floats.
    /// </summary>
    private void BeginContainer()
    {
        RectangleF destination = Reader.ReadRectangleF();
        RectangleF source = Reader.ReadRectangleF();
        int stateId = Reader.ReadInt32();
        Canvas.SaveStateBounded(destination, source, stateId);
    }

    private void Restore()
    {
        int stateId = Reader.ReadInt32();
        Canvas.RestoreState(stateId);
    }

    private void Save()
    {
        int stateId = Reader.ReadInt32();
        Canvas.SaveState(stateId);
    }

    private void OffsetClip()
    {
        // Reads dx and then dy as floats and hands them to Canvas.ScaleClipExtent as one SizeF.
        SizeF offset = new SizeF(Reader.ReadSingle(), Reader.ReadSingle());
        Canvas.ScaleClipExtent(offset);
    }

    private void SetClipRegion()
    {
        // The region id comes from flag bits 8 to 15 and the combine mode from bits 4 to 7; the
        // record body is not read.
        int regionId = State.Flags.GetBits(8, 15);
        CombineMode combineMode = (CombineMode)State.Flags.GetBits(4, 7);
        Canvas.ClipToRegionObject(regionId, combineMode);
    }

    private void SetClipPath()
    {
        // Uses the same flag layout as SetClipRegion, but the id names a path object.
        int pathId = State.Flags.GetBits(8, 15);
        CombineMode combineMode = (CombineMode)State.Flags.GetBits(4, 7);
        Canvas.ClipToObject(pathId, combineMode);
    }

    private void SetClipRect()
    {
        // The rectangle is always read uncompressed from the body; only the combine mode comes
        // from the flags.
        RectangleF rect = Reader.ReadRectangleF();
        CombineMode combineMode = (CombineMode)State.Flags.GetBits(4, 7);
        Canvas.ClipToRectangle(rect, combineMode);
    }

    private void DrawImage()
    {
        // If the image object is missing, the handler returns before reading any field and the
        // loop skips the rest of the record. The source rectangle is always floats, while the
        // destination follows the compressed flag.
        ElementSource image = GetImage(State.Flags.ObjectId);
        if (image == null)
        {
            return;
        }
        int attributesId = Reader.ReadInt32();
        EmfPlusUnitType unit = (EmfPlusUnitType)Reader.ReadInt32();
        RectangleF source = Reader.ReadRectangleF();
        RectangleF destination = ReadRectangle();
        DrawingElement element = Builder.BuildImageRecord(image, attributesId, source, unit, destination);
        Canvas.IntersectPath((IDrawable)element);
    }

    private void DrawImagePoints()
    {
        // Like DrawImage, except the destination is a point list preceded by its count, read with
        // the relative and compressed flags and built as a polygon record.
        ElementSource image = GetImage(State.Flags.ObjectId);
        if (image == null)
        {
            return;
        }
        int attributesId = Reader.ReadInt32();
        EmfPlusUnitType unit = (EmfPlusUnitType)Reader.ReadInt32();
        RectangleF source = Reader.ReadRectangleF();
        int count = Reader.ReadInt32();
        PointF[] points = PointFactory.ReadPointData(count, State.Flags.IsRelative, State.Flags.IsCompressed);
        DrawingElement element = Builder.BuildPolygonRecord(image, attributesId, source, unit, points);
        Canvas.IntersectPath((IDrawable)element);
    }

    private void FillRegion()
    {
        // The region id comes from flag bits 8 to 15, and the shared DrawState is reset before the
        // builder gets it.
        int regionId = State.Flags.GetBits(8, 15);
        drawState.Reset();
        Canvas.IntersectPath((IDrawable)Builder.BuildRegionRecord(regionId, drawState));
    }

    private ElementSource GetImage(int objectId)
    {
        // This is a direct cast, so an object of another type stored at this id throws
        // InvalidCastException; a null from GetObject yields null.
        ElementSource image = (ElementSource)ObjectSurface.GetObject(objectId);
        if (image == null)
        {
            return null;
        }
        return image;
    }

    private void DrawString()
    {
        drawState.Reset();
        // Body order is brush id, character count, layout rectangle, then the characters; the font
        // id comes from the flags.
        int brushId = Reader.ReadInt32();
        int length = Reader.ReadInt32();
        RectangleF layout = Reader.ReadRectangleF();
        // A negative width is flipped so the rectangle covers the same span: X 10 with width -4
        // becomes X 6 with width 4.
        if (layout.Width < 0f)
        {
            layout = new RectangleF(layout.X + layout.Width, layout.Y, -layout.Width, layout.Height);
        }
        string text = Reader.ReadUnicodeString(length);
        int fontId = State.Flags.ObjectId;
        DrawingElement element = Builder.BuildStringRecord(text, layout, brushId, drawState, fontId);
        AttachHyperlink(element, layout);
        Canvas.IntersectPath((IDrawable)element);
    }

    private void AttachHyperlink(DrawingElement element, RectangleF layout)
    {
        // A link is attached only when LinkPositions holds the layout's top-left point.
        if (context.GraphicsState.LinkPositions == null)
        {
            return;
        }
        if (!context.GraphicsState.LinkPositions.ContainsKey(new PointF(layout.X, layout.Y)))
        {
            return;
        }
        // Every LinkAreas dictionary is scanned. Each entry with a non-empty key whose area starts
        // at exactly the layout's X and Y (compared as exact floats) sets element.Owner, so the
        // last match wins.
        for (int i = 0; i < context.GraphicsState.LinkAreas.Count; i++)
        {
            foreach (KeyValuePair<string, RectangleF> entry in context.GraphicsState.LinkAreas[i])
            {
                RectangleF area = entry.Value;
                string uri = entry.Key;
                if (!uri.Equals(string.Empty) && area.X == layout.X && area.Y == layout.Y)
                {
                    element.Owner = new PsHyperlink(area, uri);
                }
            }
        }
    }

    private void DrawDriverString()
    {
        int fontId = State.Flags.ObjectId;
        FontMetrics2 font = (FontMetrics2)ObjectSurface.GetObject(fontId);
        // If the font object is missing, the handler returns before reading any field.
        if (font == null)
        {
            return;
        }
        drawState.Reset();
        // Body order is options, matrix flag, count, then glyph or character data, one position
        // per item, and last the optional matrix; any flag value above zero means a matrix is
        // present.
        EmfPlusDriverStringOptions options = (EmfPlusDriverStringOptions)Reader.ReadInt32();
        bool hasMatrix = Reader.ReadInt32() > 0;
        int length = Reader.ReadInt32();
        string text;
        // Without CmapLookup, the data are glyph indices mapped back to characters through the
        // font's char map; with it, they are read directly as Unicode characters.
        if ((options & EmfPlusDriverStringOptions.CmapLookup) == 0)
        {
            int[] glyphs = Reader.ReadGlyphs(length);
            text = GlyphsToString(font, glyphs);
        }
        else
        {
            text = Reader.ReadUnicodeString(length);
        }
        PointF[] positions = Reader.ReadPoints(length);
        TransformMatrix matrix;
        if (hasMatrix)
        {
            matrix = Reader.ReadMatrix();
        }
        else
        {
            // When the record carries no matrix, a default-constructed TransformMatrix is passed
            // instead.
            matrix = new TransformMatrix();
        }
        DrawingElement element = Builder.BuildDriverStringRecord(text, font, positions, drawState, options, matrix);
        Canvas.IntersectPath((IDrawable)element);
    }

    /// <summary>
    /// Appends one converted character code per glyph, in order, looking each glyph up in the font
    /// family's CharMap.
    /// </summary>
    private string GlyphsToString(FontMetrics2 font, int[] glyphs)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < glyphs.Length; i++)
        {
            int glyph = glyphs[i];
            builder.Append(BitUtil.ConvertToChar(font.Family.CharMap.GetGlyph(glyph).CharCode));
        }
        return builder.ToString();
    }

    private void DrawBeziers()
    {
        // Stroke handlers like this one take the pen id from the flags and pass a null DrawState;
        // fill handlers instead put int.MaxValue in the pen slot and pass the reset shared
        // DrawState.
        int penId = State.Flags.ObjectId;
        int count = Reader.ReadInt32();
        PointF[] points = PointFactory.ReadPointData(count, State.Flags.IsRelative, State.Flags.IsCompressed);
        GraphicsPath2 path = Builder.BuildPolylineRecord(points, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawArc()
    {
        int penId = State.Flags.ObjectId;
        // Both angles are read before the rectangle, which follows the compressed flag.
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadRectangle();
        GraphicsPath2 path = Builder.BuildRectangleRecord(rect, startAngle, sweepAngle, penId, null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private RectangleF ReadRectangle()
    {
        return ReadRectangle(State.Flags.IsCompressed);
    }

    private void DrawCurve()
    {
        int penId = State.Flags.ObjectId;
        float tension = Reader.ReadSingle();
        int offset = Reader.ReadInt32();
        int segments = Reader.ReadInt32();
        int count = Reader.ReadInt32();
        // Rejects a range that runs past the points. With count 5 and offset 1, segments 3 passes
        // (1 + 3 + 1 = 5) but segments 4 is skipped (6 > 5).
        if (offset + segments + 1 > count)
        {
            return;
        }
        // Points in this record are never read as relative, whatever the flag says.
        PointF[] points = PointFactory.ReadPointData(count, false, State.Flags.IsCompressed);
        GraphicsPath2 path = Builder.BuildPathRecord(points, offset, segments, tension, penId);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawClosedCurve()
    {
        int penId = State.Flags.ObjectId;
        float tension = Reader.ReadSingle();
        int count = Reader.ReadInt32();
        PointF[] points = PointFactory.ReadPointData(count, State.Flags.IsRelative, State.Flags.IsCompressed);
        GraphicsPath2 path = Builder.BuildCurveRecord(points, tension, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void FillClosedCurve()
    {
        FillMode fillMode = FillMode.Alternate;
        // Flag bit 2 selects winding fill, otherwise alternate; the mode is set on the path after
        // the builder returns it.
        if (State.Flags.IsBitSet(2))
        {
            fillMode = FillMode.Winding;
        }
        drawState.Reset();
        float tension = Reader.ReadSingle();
        int count = Reader.ReadInt32();
        PointF[] points = PointFactory.ReadPointData(count, State.Flags.IsRelative, State.Flags.IsCompressed);
        GraphicsPath2 path = Builder.BuildCurveRecord(points, tension, int.MaxValue, drawState);
        path.FillMode = fillMode;
        Canvas.IntersectPath((IDrawable)path);
    }

    private void FillPie()
    {
        drawState.Reset();
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadRectangle();
        // Filled and stroked pies both go through BuildArcRecord and differ only in the pen slot
        // and the DrawState.
        GraphicsPath2 path = Builder.BuildArcRecord(rect, startAngle, sweepAngle, int.MaxValue, drawState);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawPie()
    {
        int penId = State.Flags.ObjectId;
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadRectangle();
        GraphicsPath2 path = Builder.BuildArcRecord(rect, startAngle, sweepAngle, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawEllipse()
    {
        int penId = State.Flags.ObjectId;
        RectangleF rect = ReadRectangle();
        GraphicsPath2 path = Builder.BuildClippedRectRecord(rect, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void FillEllipse()
    {
        drawState.Reset();
        RectangleF rect = ReadRectangle();
        // Filled and stroked ellipses share BuildClippedRectRecord, with the rectangle read under
        // the compressed flag.
        GraphicsPath2 path = Builder.BuildClippedRectRecord(rect, int.MaxValue, drawState);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawPath()
    {
        // Unlike the other stroke records, the pen id is read from the body while the flags carry
        // the path object id.
        int penId = Reader.ReadInt32();
        int pathId = State.Flags.ObjectId;
        GraphicsPath2 path = Builder.BuildRecordById(pathId, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void FillPath()
    {
        drawState.Reset();
        int pathId = State.Flags.ObjectId;
        GraphicsPath2 path = Builder.BuildRecordById(pathId, int.MaxValue, drawState);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawLines()
    {
        int penId = State.Flags.ObjectId;
        int count = Reader.ReadInt32();
        PointF[] points = PointFactory.ReadPointData(count, State.Flags.IsRelative, State.Flags.IsCompressed);
        // Flag bit 2 asks for the line list to be closed; FillPolygon always passes true instead.
        bool closed = State.Flags.IsBitSet(2);
        GraphicsPath2 path = Builder.BuildClosedPathRecord(points, closed, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void FillPolygon()
    {
        drawState.Reset();
        int count = Reader.ReadInt32();
        PointF[] points = PointFactory.ReadPointData(count, State.Flags.IsRelative, State.Flags.IsCompressed);
        GraphicsPath2 path = Builder.BuildClosedPathRecord(points, true, int.MaxValue, drawState);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void FillRects()
    {
        drawState.Reset();
        int count = Reader.ReadInt32();
        RectangleF[] rects = ReadRectangles(count);
        GraphicsPath2 path = Builder.BuildRectanglesRecord(rects, int.MaxValue, drawState);
        Canvas.IntersectPath((IDrawable)path);
    }

    private void DrawRects()
    {
        int penId = State.Flags.ObjectId;
        int count = Reader.ReadInt32();
        RectangleF[] rects = ReadRectangles(count);
        GraphicsPath2 path = Builder.BuildRectanglesRecord(rects, penId, (DrawState)null);
        Canvas.IntersectPath((IDrawable)path);
    }

    private RectangleF[] ReadRectangles(int count)
    {
        // Compressed rectangles take 8 bytes each and uncompressed ones 16.
        int rectSize = State.Flags.IsCompressed ? 8 : 16;
        long available = endPosition - stream.Position;
        // Clamps count to the rectangles that fit before the block end: with 40 bytes left and
        // uncompressed data, a count of 10 becomes 2. A negative count, or a position already past
        // the end, gives an empty array.
        if (count < 0 || available < 0L)
        {
            count = 0;
        }
        else if (count > available / rectSize)
        {
            count = (int)(available / rectSize);
        }
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangle(State.Flags.IsCompressed);
        }
        return rects;
    }

    private RectangleF ReadRectangle(bool compressed)
    {
        // A compressed rectangle is four signed 16-bit values (x, y, width, height), widened to
        // floats.
        if (compressed)
        {
            short x = Reader.ReadInt16();
            short y = Reader.ReadInt16();
            short width = Reader.ReadInt16();
            short height = Reader.ReadInt16();
            return new RectangleF(x, y, width, height);
        }
        return Reader.ReadRectangleF();
    }

    private void Clear()
    {
        // The clear color is read and passed to Canvas.SetClipMode; nothing is drawn here.
        ColorValue color = Reader.ReadColor();
        Canvas.SetClipMode(color);
    }

    private void SetPageTransform()
    {
        // The page unit comes from the flags and the scale from the body; Units builds the matrix,
        // which is applied through the one-argument ApplyTransform overload.
        EmfPlusUnitType unit = (EmfPlusUnitType)State.Flags.PageUnit;
        float scale = Reader.ReadSingle();
        Canvas.Transform.ApplyTransform(context.Units.CreatePageTransform((double)scale, unit));
    }

    private void RotateWorldTransform()
    {
        // Rotate, scale and translate records each build a fresh TransformMatrix holding only that
        // one operation and combine it using the order from flag bit 2.
        GdiTransformMode order = GetTransformOrder();
        float angle = Reader.ReadSingle();
        TransformMatrix matrix = new TransformMatrix();
        matrix.Rotate(angle);
        Canvas.Transform.ApplyTransform(matrix, order);
    }

    private void ScaleWorldTransform()
    {
        GdiTransformMode order = GetTransformOrder();
        float scaleX = Reader.ReadSingle();
        float scaleY = Reader.ReadSingle();
        TransformMatrix matrix = new TransformMatrix();
        matrix.Scale(scaleX, scaleY);
        Canvas.Transform.ApplyTransform(matrix, order);
    }

    private void SetWorldTransform()
    {
        TransformMatrix matrix = ReadMatrix();
        // Replaces the world transform outright with the matrix read from the body, ignoring flag
        // bit 2.
        Canvas.Transform.ApplyTransform(matrix, GdiTransformMode.Set);
    }

    private void TranslateWorldTransform()
    {
        GdiTransformMode order = GetTransformOrder();
        float dx = Reader.ReadSingle();
        float dy = Reader.ReadSingle();
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(dx, dy);
        Canvas.Transform.ApplyTransform(matrix, order);
    }

    private void MultiplyWorldTransform()
    {
        TransformMatrix matrix = ReadMatrix();
        // The order comes from the flags, not the body, so reading it after the matrix does not
        // shift the stream.
        GdiTransformMode order = GetTransformOrder();
        Canvas.Transform.ApplyTransform(matrix, order);
    }

    private GdiTransformMode GetTransformOrder()
    {
        // When flag bit 2 is set the matrix is right-multiplied; otherwise it is left-multiplied.
        bool postMultiply = State.Flags.IsBitSet(2);
        if (postMultiply)
        {
            return GdiTransformMode.RightMultiply;
        }
        return GdiTransformMode.LeftMultiply;
    }

    private TransformMatrix ReadMatrix()
    {
        return Reader.ReadMatrix();
    }
}
