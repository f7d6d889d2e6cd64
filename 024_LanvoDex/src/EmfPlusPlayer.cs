/*
 * Replays an EMF+ record stream. Drawing records become path, shape-group or hyperlink objects
 * added to a shared canvas, and state records become transform, clip, container or save/restore
 * calls on that canvas. Play first checks a size-and-signature header to find where the data ends.
 * It then loops: the record cursor reads each header, PlayRecord dispatches on its type to a
 * handler, and the cursor moves on. Handlers read their payload from the shared stream reader and
 * the record flags, look up pens, brushes, fonts, images, paths and regions by object id, and
 * build output through the DPI scale calculator. The cursor, reader, canvas and object table all
 * live in the ImageResources given to the constructor, so handlers and the object reader share one
 * stream position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper;

internal class EmfPlusPlayer : IDisposable
{
    /// <summary>
    /// Compared with the second 32-bit value of the header in ReadHeader; any other value makes
    /// Play return without drawing anything.
    /// </summary>
    private const int EmfPlusSignature = 0x2B464D45;

    /// <summary>
    /// Reused by every fill handler, each of which calls Reset before passing it on, so settings
    /// from one record do not carry into the next. Stroke handlers pass null in its place.
    /// </summary>
    private readonly DrawingAttributes attributes;
    /// <summary>
    /// Parses EmfPlusObject records into the shared object table, where the drawing handlers later
    /// look items up by id.
    /// </summary>
    private readonly EmfPlusObjectReader objectReader;
    private readonly ImageResources resources;
    /// <summary>
    /// Header-declared size of the EMF+ data; ReadHeader stores it and uses it to compute
    /// endPosition.
    /// </summary>
    private long dataSize;
    /// <summary>
    /// Absolute stream offset where the EMF+ data ends, clamped to the stream length. It bounds the
    /// Play loop and lets ReadRectangles check how many bytes remain.
    /// </summary>
    private int endPosition;
    /// <summary>
    /// Set when a GetDC record is met during the current Play, and cleared at the start of each
    /// Play once the header is accepted.
    /// </summary>
    private bool getDcRequested;
    /// <summary>
    /// Base stream of the shared reader, captured in ReadHeader; it stays null if the header is
    /// rejected, and then Dispose has nothing to close.
    /// </summary>
    private Stream stream;

    public EmfPlusPlayer(ImageResources resources)
    {
        this.resources = resources;
        attributes = new DrawingAttributes(this.resources);
        objectReader = new EmfPlusObjectReader(this.resources);
    }

    /// <summary>
    /// Disposes the reader's base stream, so once a header has been accepted the player owns that
    /// stream and the reader cannot be used after the player is disposed.
    /// </summary>
    public void Dispose()
    {
        if (stream != null)
        {
            stream.Dispose();
        }
        GC.Collect();
    }

    /// <summary>
    /// Lets the caller learn after Play whether the stream contained a GetDC record; the player
    /// itself only records it.
    /// </summary>
    public bool GetDcRequested
    {
        get { return getDcRequested; }
    }

    public RecordCursor Record
    {
        get { return resources.Record; }
    }

    public EmfPlusStreamReader Reader
    {
        get { return resources.Reader; }
    }

    protected PathRecordReader PathReader
    {
        get { return resources.PathReader; }
    }

    private CanvasTarget Canvas
    {
        get { return resources.Canvas; }
    }

    private DpiScaleCalculator Builder
    {
        get { return resources.Builder; }
    }

    private GraphicsTarget Target
    {
        get { return resources.Target; }
    }

    /// <summary>
    /// Stops when the end position is reached, fewer than 8 bytes remain for a record header, a
    /// record reports a size below 8, PlayRecord returns false on EndOfFile, or, with
    /// stopWhenComplete set, resources.Links reports completion.
    /// </summary>
    public void Play(EmfPlusStreamReader reader, bool stopWhenComplete)
    {
        if (!ReadHeader())
        {
            return;
        }
        getDcRequested = false;
        while (stream.Position < endPosition)
        {
            // Checked before each record, so with stopWhenComplete playback can end partway
            // through the stream.
            if (resources.Links.IsComplete && stopWhenComplete)
            {
                return;
            }
            // A record header needs 8 bytes; with position 100 and end 106, only 6 remain and
            // playback stops instead of reading past the EMF+ data.
            if (stream.Position + 8L > endPosition)
            {
                return;
            }
            Record.ReadNext();
            // A size under 8 cannot even cover the header, so the rest of the stream is not
            // played.
            if (Record.Size < 8)
            {
                return;
            }
            if (!PlayRecord())
            {
                return;
            }
            // Runs after each handler and before the next ReadNext, moving the cursor on from the
            // record just played.
            Record.Skip();
        }
    }

    /// <summary>
    /// Reads the 32-bit size and the signature, then derives the end offset. Example: if both are
    /// read from offset 0, the position is 8; a size of 100 gives endPosition 8 + 100 - 4 = 104,
    /// lowered to the stream length if the stream is shorter. A size below 4 or a wrong signature
    /// returns false and leaves stream unset.
    /// </summary>
    private bool ReadHeader()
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
        dataSize = size;
        stream = Reader.BaseStream;
        endPosition = (int)(stream.Position + dataSize - 4L);
        if (endPosition > stream.Length)
        {
            endPosition = (int)stream.Length;
        }
        return true;
    }

    /// <summary>
    /// Returns false only for EndOfFile, which ends Play. Every other type returns true, including
    /// types that are ignored or passed to the unknown-record handler.
    /// </summary>
    private bool PlayRecord()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType recordType = Record.RecordType;
        switch (recordType)
        {
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusHeader:
            PlayHeader();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusEndOfFile:
            return false;
        // These types produce no output here, so they are accepted and their payload is left
        // unread.
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusComment:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetTextContrast:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSerializableObject:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetTSClip:
            break;
        // Only flagged here; the caller reads GetDcRequested after Play.
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusGetDC:
            getDcRequested = true;
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusObject:
            objectReader.Read();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusClear:
            PlayClear();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillRects:
            PlayFillRects();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawRects:
            PlayDrawRects();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillPolygon:
            PlayFillPolygon();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawLines:
            PlayDrawLines();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillEllipse:
            PlayFillEllipse();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawEllipse:
            PlayDrawEllipse();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillPie:
            PlayFillPie();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawPie:
            PlayDrawPie();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawArc:
            PlayDrawArc();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillRegion:
            PlayFillRegion();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillPath:
            PlayFillPath();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawPath:
            PlayDrawPath();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
            PlayFillClosedCurve();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
            PlayDrawClosedCurve();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawCurve:
            PlayDrawCurve();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawBeziers:
            PlayDrawBeziers();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawImage:
            PlayDrawImage();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
            PlayDrawImagePoints();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawString:
            PlayDrawString();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSave:
            PlaySave();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusRestore:
            PlayRestore();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusBeginContainer:
            PlayBeginContainer();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
            PlayBeginContainerNoParams();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusEndContainer:
            PlayEndContainer();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
            PlaySetWorldTransform();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
            // Passing null with Identity mode resets the world transform without reading any
            // payload.
            Canvas.Transform.Apply(null, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode.Identity);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
            PlayMultiplyWorldTransform();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
            PlayTranslateWorldTransform();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
            PlayScaleWorldTransform();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
            PlayRotateWorldTransform();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetPageTransform:
            PlaySetPageTransform();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusResetClip:
            Canvas.ResetClip();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetClipRect:
            PlaySetClipRect();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetClipPath:
            PlaySetClipPath();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusSetClipRegion:
            PlaySetClipRegion();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusOffsetClip:
            PlayOffsetClip();
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawDriverString:
            PlayDrawDriverString();
            break;
        // StrokeFillPath shares the default branch, so it goes to resources.HandleUnknownRecord
        // like any type not listed.
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
        default:
            resources.HandleUnknownRecord(Record.RecordType);
            break;
        }
        return true;
    }

    /// <summary>
    /// Skips the first two 32-bit header fields, then reads horizontal and vertical DPI as unsigned
    /// values into the shared DPI object, which PlaySetPageTransform later uses.
    /// </summary>
    private void PlayHeader()
    {
        EmfPlusStreamReader reader = Reader;
        reader.ReadInt32();
        reader.ReadInt32();
        resources.Dpi.SetDpiX((double)reader.ReadUInt32());
        resources.Dpi.SetDpiY((double)reader.ReadUInt32());
    }

    private void PlayEndContainer()
    {
        int stackIndex = Reader.ReadInt32();
        Canvas.EndContainer(stackIndex);
    }

    private void PlayBeginContainerNoParams()
    {
        int stackIndex = Reader.ReadInt32();
        Canvas.BeginContainerNoParams(stackIndex);
    }

    /// <summary>
    /// Reads the destination rectangle, then the source rectangle, both uncompressed, then the
    /// stack index; this read order follows the payload layout.
    /// </summary>
    private void PlayBeginContainer()
    {
        RectangleF destination = Reader.ReadRectangle();
        RectangleF source = Reader.ReadRectangle();
        int stackIndex = Reader.ReadInt32();
        Canvas.BeginContainer(destination, source, stackIndex);
    }

    private void PlayRestore()
    {
        int stackIndex = Reader.ReadInt32();
        Canvas.Restore(stackIndex);
    }

    private void PlaySave()
    {
        int stackIndex = Reader.ReadInt32();
        Canvas.Save(stackIndex);
    }

    private void PlayOffsetClip()
    {
        // C# evaluates constructor arguments left to right, so the first float read becomes Width
        // (the horizontal offset) and the second becomes Height.
        SizeF sizeF = new SizeF(Reader.ReadSingle(), Reader.ReadSingle());
        Canvas.OffsetClip(sizeF);
    }

    private void PlaySetClipRegion()
    {
        // Region id comes from flag bits 8 to 15 and the combine mode from bits 4 to 7, cast
        // directly to the System.Drawing CombineMode enum.
        int regionId = Record.Flags.GetBits(8, 15);
        CombineMode combineMode = (CombineMode)Record.Flags.GetBits(4, 7);
        Canvas.SetClipRegion(regionId, combineMode);
    }

    private void PlaySetClipPath()
    {
        // Same flag layout as PlaySetClipRegion, with the id naming a cached path instead of a
        // region.
        int pathId = Record.Flags.GetBits(8, 15);
        CombineMode combineMode = (CombineMode)Record.Flags.GetBits(4, 7);
        Canvas.SetClipPath(pathId, combineMode);
    }

    private void PlaySetClipRect()
    {
        // The clip rectangle is read as floats whatever the compressed flag says, unlike the
        // rectangles read by the draw handlers.
        RectangleF clipRect = Reader.ReadRectangle();
        CombineMode combineMode = (CombineMode)Record.Flags.GetBits(4, 7);
        Canvas.SetClipRect(clipRect, combineMode);
    }

    /// <summary>
    /// Looks up the image by the flags' object id and drops the record if none is cached. The
    /// source rectangle is always read as floats, while the destination follows the compressed
    /// flag, so a compressed record reads 16 bytes and then 8.
    /// </summary>
    private void PlayDrawImage()
    {
        ImageObject2 image = GetImage(Record.Flags.ObjectId);
        if (image == null)
        {
            return;
        }
        int imageAttributesId = Reader.ReadInt32();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unit = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)Reader.ReadInt32();
        RectangleF source = Reader.ReadRectangle();
        RectangleF destination = ReadRectangle();
        ShapeGroup2 group = Builder.BuildRectRecord(image, imageAttributesId, source, unit, destination);
        Canvas.Add(group);
    }

    /// <summary>
    /// Same lookup as PlayDrawImage, but the destination is a point list, relative or compressed
    /// per the flags, and is built by BuildPathRecord instead of BuildRectRecord.
    /// </summary>
    private void PlayDrawImagePoints()
    {
        ImageObject2 image = GetImage(Record.Flags.ObjectId);
        if (image == null)
        {
            return;
        }
        int imageAttributesId = Reader.ReadInt32();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unit = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)Reader.ReadInt32();
        RectangleF source = Reader.ReadRectangle();
        int count = Reader.ReadInt32();
        PointF[] points = PathReader.ReadPoints(count, Record.Flags.IsRelative, Record.Flags.IsCompressed);
        ShapeGroup2 group = Builder.BuildPathRecord(image, imageAttributesId, source, unit, points);
        Canvas.Add(group);
    }

    private void PlayFillRegion()
    {
        // Region id uses the same flag bits 8 to 15 as clipping; the fill takes the freshly reset
        // attributes.
        int regionId = Record.Flags.GetBits(8, 15);
        attributes.Reset();
        Canvas.Add(Builder.CreateFromCachedRegion(regionId, attributes));
    }

    /// <summary>
    /// Casts the cached object to ImageObject2; a missing id gives null, which both image handlers
    /// treat as a reason to skip the record.
    /// </summary>
    private ImageObject2 GetImage(int objectId)
    {
        ImageObject2 image = (ImageObject2)Target.GetObject(objectId);
        if (image == null)
        {
            return null;
        }
        return image;
    }

    /// <summary>
    /// Reads brush id, character count and layout rectangle, normalises a negative width, and then
    /// reads the text; the font id comes from the flags. Links are matched against the normalised
    /// rectangle.
    /// </summary>
    private void PlayDrawString()
    {
        attributes.Reset();
        int brushId = Reader.ReadInt32();
        int length = Reader.ReadInt32();
        RectangleF rectangleF = Reader.ReadRectangle();
        if (rectangleF.Width < 0f)
        {
            // Example: X 100 with Width -40 becomes X 60 with Width 40, covering the same span
            // with a positive width.
            rectangleF = new RectangleF(rectangleF.X + rectangleF.Width, rectangleF.Y, -rectangleF.Width, rectangleF.Height);
        }
        string text = Reader.ReadString(length);
        int fontId = Record.Flags.ObjectId;
        ShapeGroup2 group = Builder.BuildDrawStringRecords(text, rectangleF, brushId, attributes, fontId);
        AddLinks(group, rectangleF);
        Canvas.Add(group);
    }

    /// <summary>
    /// Attaches a HyperlinkAnnotation for every link entry whose area has exactly the text bounds'
    /// top-left corner. Positions acts as a gate: if it is null or lacks that corner, no entries
    /// are scanned. Several matching entries give several annotations.
    /// </summary>
    private void AddLinks(ShapeGroup2 group, RectangleF bounds)
    {
        if (resources.Links.Positions == null)
        {
            return;
        }
        if (!resources.Links.Positions.ContainsKey(new PointF(bounds.X, bounds.Y)))
        {
            return;
        }
        for (int i = 0; i < resources.Links.Entries.Count; i++)
        {
            foreach (KeyValuePair<string, RectangleF> current in resources.Links.Entries[i])
            {
                RectangleF area = current.Value;
                string destination = current.Key;
                // Entries with an empty destination never produce an annotation, even when their
                // area matches.
                if (destination.Equals(string.Empty))
                {
                    continue;
                }
                // Exact float comparison: an area starting at 60.0001 does not match bounds
                // starting at 60.
                if (area.X != bounds.X || area.Y != bounds.Y)
                {
                    continue;
                }
                group.Add(new HyperlinkAnnotation(area, destination));
            }
        }
    }

    /// <summary>
    /// Resolves the font first and drops the record before reading any payload if the font is not
    /// cached. The payload is read in this order: options, matrix flag, glyph count, glyph data,
    /// positions, then the optional matrix; changing the order would misalign every later field.
    /// </summary>
    private void PlayDrawDriverString()
    {
        int fontId = Record.Flags.ObjectId;
        FontMetrics font = (FontMetrics)Target.GetObject(fontId);
        if (font == null)
        {
            return;
        }
        attributes.Reset();
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions emfPlusDriverStringOptions = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions)Reader.ReadInt32();
        bool hasMatrix = (Reader.ReadInt32() > 0);
        int glyphCount = Reader.ReadInt32();
        string text;
        // Without CmapLookup the data are glyph indices, turned back into characters through the
        // font's glyph map; with it, the data are read directly as a string of glyphCount
        // characters.
        if ((emfPlusDriverStringOptions & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions.CmapLookup) == 0)
        {
            int[] glyphs = Reader.ReadGlyphIndices(glyphCount);
            text = GlyphsToText(font, glyphs);
        }
        else
        {
            text = Reader.ReadString(glyphCount);
        }
        // One position is read per glyph, whichever way the text was read.
        PointF[] positions = Reader.ReadPoints(glyphCount);
        TransformMatrix3 matrix;
        // Any positive matrix-flag value means a matrix follows; zero or a negative value uses a
        // newly constructed TransformMatrix3 and reads nothing more.
        if (hasMatrix)
        {
            matrix = Reader.ReadMatrix();
        }
        else
        {
            matrix = new TransformMatrix3();
        }
        ShapeGroup2 group = Builder.BuildDriverStringRecords(text, font, positions, attributes, emfPlusDriverStringOptions, matrix);
        Canvas.Add(group);
    }

    /// <summary>
    /// Maps each glyph index to its character code through the font's glyph map, then converts it
    /// with CharCodec, appending the results in glyph order.
    /// </summary>
    private string GlyphsToText(FontMetrics font, int[] glyphs)
    {
        StringBuilder stringBuilder;
        stringBuilder = new StringBuilder();
        foreach (int glyph in glyphs)
        {
            int charCode = font.Font.GlyphMap.GetGlyph(glyph).CharCode;
            stringBuilder.Append(CharCodec.FromCharCode(charCode));
        }
        return stringBuilder.ToString();
    }

    private void PlayDrawBeziers()
    {
        // Stroke handlers take the pen id from the flags and pass null attributes; fill handlers
        // instead pass int.MaxValue in the pen-id position together with reset attributes.
        int penId = Record.Flags.ObjectId;
        int count = Reader.ReadInt32();
        PointF[] points = PathReader.ReadPoints(count, Record.Flags.IsRelative, Record.Flags.IsCompressed);
        PdfPath2 path = Builder.CreatePolylinePath(points, penId, null);
        Canvas.Add(path);
    }

    private void PlayDrawArc()
    {
        int penId = Record.Flags.ObjectId;
        // Both angles come before the rectangle in the payload; the rectangle follows the
        // compressed flag.
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadRectangle();
        PdfPath2 path = Builder.CreateRoundedRectPath(rect, startAngle, sweepAngle, penId, null);
        Canvas.Add(path);
    }

    /// <summary>
    /// Applies the current record's compressed flag, so draw handlers read either 8 or 16 bytes for
    /// a rectangle.
    /// </summary>
    private RectangleF ReadRectangle()
    {
        return ReadRectangle(Record.Flags.IsCompressed);
    }

    /// <summary>
    /// Skips the record when the requested segments run past the points. Example: offset 1 with 3
    /// segments needs points 1 to 4, so count must be at least 5; count 4 gives 1 + 3 + 1 = 5 &gt;
    /// 4 and the record is dropped. Points are read as absolute here, whatever the relative flag
    /// says.
    /// </summary>
    private void PlayDrawCurve()
    {
        int penId = Record.Flags.ObjectId;
        float tension = Reader.ReadSingle();
        int offset = Reader.ReadInt32();
        int segments = Reader.ReadInt32();
        int count = Reader.ReadInt32();
        if (offset + segments + 1 > count)
        {
            return;
        }
        PointF[] points = PathReader.ReadPoints(count, false, Record.Flags.IsCompressed);
        PdfPath2 path = Builder.CreateScaledPath(points, offset, segments, tension, penId);
        Canvas.Add(path);
    }

    private void PlayDrawClosedCurve()
    {
        int penId = Record.Flags.ObjectId;
        float tension = Reader.ReadSingle();
        int count = Reader.ReadInt32();
        PointF[] points = PathReader.ReadPoints(count, Record.Flags.IsRelative, Record.Flags.IsCompressed);
        PdfPath2 path = Builder.CreateTensionedPath(points, tension, penId, null);
        Canvas.Add(path);
    }

    private void PlayFillClosedCurve()
    {
        // Flag bit 2 selects Winding; when it is clear, Alternate is used. The mode is applied to
        // the path after it is built.
        System.Drawing.Drawing2D.FillMode fillMode = Record.Flags.IsBitSet(2) ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate;
        attributes.Reset();
        float tension = Reader.ReadSingle();
        int count = Reader.ReadInt32();
        PointF[] points = PathReader.ReadPoints(count, Record.Flags.IsRelative, Record.Flags.IsCompressed);
        PdfPath2 path = Builder.CreateTensionedPath(points, tension, int.MaxValue, attributes);
        path.SetFillMode(fillMode);
        Canvas.Add(path);
    }

    /// <summary>
    /// Pie fill and pie draw both use CreateRectangleWithRadii and differ only in passing
    /// attributes or a pen id.
    /// </summary>
    private void PlayFillPie()
    {
        attributes.Reset();
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadRectangle();
        PdfPath2 path = Builder.CreateRectangleWithRadii(rect, startAngle, sweepAngle, int.MaxValue, attributes);
        Canvas.Add(path);
    }

    private void PlayDrawPie()
    {
        int penId = Record.Flags.ObjectId;
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadRectangle();
        PdfPath2 path = Builder.CreateRectangleWithRadii(rect, startAngle, sweepAngle, penId, null);
        Canvas.Add(path);
    }

    private void PlayDrawEllipse()
    {
        int penId = Record.Flags.ObjectId;
        RectangleF rect = ReadRectangle();
        PdfPath2 path = Builder.CreateRectanglePath(rect, penId, null);
        Canvas.Add(path);
    }

    private void PlayFillEllipse()
    {
        attributes.Reset();
        RectangleF rect = ReadRectangle();
        PdfPath2 path = Builder.CreateRectanglePath(rect, int.MaxValue, attributes);
        Canvas.Add(path);
    }

    private void PlayDrawPath()
    {
        // Here the pen id comes from the payload and the path id from the flags; PlayFillPath
        // reads only the flags.
        int penId = Reader.ReadInt32();
        int pathId = Record.Flags.ObjectId;
        PdfPath2 path = Builder.CloneCachedPath(pathId, penId, null);
        Canvas.Add(path);
    }

    private void PlayFillPath()
    {
        attributes.Reset();
        int pathId = Record.Flags.ObjectId;
        PdfPath2 path = Builder.CloneCachedPath(pathId, int.MaxValue, attributes);
        Canvas.Add(path);
    }

    private void PlayDrawLines()
    {
        int penId = Record.Flags.ObjectId;
        int count = Reader.ReadInt32();
        PointF[] points = PathReader.ReadPoints(count, Record.Flags.IsRelative, Record.Flags.IsCompressed);
        // Flag bit 2 is passed to CreateClosedPath as its closing flag; PlayFillPolygon always
        // passes true.
        bool flag = Record.Flags.IsBitSet(2);
        PdfPath2 path = Builder.CreateClosedPath(points, flag, penId, null);
        Canvas.Add(path);
    }

    private void PlayFillPolygon()
    {
        attributes.Reset();
        int count = Reader.ReadInt32();
        PointF[] points = PathReader.ReadPoints(count, Record.Flags.IsRelative, Record.Flags.IsCompressed);
        PdfPath2 path = Builder.CreateClosedPath(points, true, int.MaxValue, attributes);
        Canvas.Add(path);
    }

    private void PlayFillRects()
    {
        attributes.Reset();
        // The rectangle count precedes the rectangles; ReadRectangles returns an empty array if
        // they cannot fit, and an empty path is still added.
        int count = Reader.ReadInt32();
        RectangleF[] rects = ReadRectangles(count);
        PdfPath2 path = Builder.CreateFromRectangles(rects, int.MaxValue, attributes);
        Canvas.Add(path);
    }

    private void PlayDrawRects()
    {
        int penId = Record.Flags.ObjectId;
        int num = Reader.ReadInt32();
        RectangleF[] rects = ReadRectangles(num);
        PdfPath2 path = Builder.CreateFromRectangles(rects, penId, null);
        Canvas.Add(path);
    }

    /// <summary>
    /// Checks that count rectangles fit in the remaining EMF+ bytes, at 8 bytes each when
    /// compressed and 16 otherwise. Example: 10 compressed rectangles need 80 bytes, so with 50
    /// left an empty array is returned and nothing is read. The product is computed as a long so a
    /// huge count cannot overflow past the check; a negative count also gives an empty array.
    /// </summary>
    private RectangleF[] ReadRectangles(int count)
    {
        long rectSize = Record.Flags.IsCompressed ? 8L : 16L;
        long available = endPosition - stream.Position;
        if (count < 0 || (long)count * rectSize > available)
        {
            return new RectangleF[0];
        }
        RectangleF[] array = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = ReadRectangle(Record.Flags.IsCompressed);
        }
        return array;
    }

    /// <summary>
    /// Compressed rectangles are four signed 16-bit integers in X, Y, width, height order, widened
    /// to float; otherwise the reader's float rectangle is used.
    /// </summary>
    private RectangleF ReadRectangle(bool compressed)
    {
        if (compressed)
        {
            Int16 x = Reader.ReadInt16();
            Int16 y = Reader.ReadInt16();
            Int16 width = Reader.ReadInt16();
            Int16 height = Reader.ReadInt16();
            return new RectangleF((float)x, (float)y, (float)width, (float)height);
        }
        return Reader.ReadRectangle();
    }

    private void PlayClear()
    {
        ColorValue2 color = Reader.ReadColor();
        Canvas.Clear(color);
    }

    private void PlaySetPageTransform()
    {
        // Page unit comes from the low byte of the flags and scale from the payload. The page
        // transform is computed from whatever DPI PlayHeader last stored.
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType pageUnit = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)Record.Flags.LowByte;
        float pageScale = Reader.ReadSingle();
        Canvas.Transform.SetPageTransform(resources.Dpi.GetPageTransform((double)pageScale, pageUnit));
    }

    /// <summary>
    /// Rotate, scale and translate each build a new matrix with one operation and combine it with
    /// the current world transform in the order chosen by GetTransformMode.
    /// </summary>
    private void PlayRotateWorldTransform()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode mode = GetTransformMode();
        float angle = Reader.ReadSingle();
        TransformMatrix3 value = new TransformMatrix3();
        value.Rotate(angle);
        Canvas.Transform.Apply(value, mode);
    }

    private void PlayScaleWorldTransform()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode mode = GetTransformMode();
        float scaleX = Reader.ReadSingle();
        float scaleY = Reader.ReadSingle();
        TransformMatrix3 value = new TransformMatrix3();
        value.Scale(scaleX, scaleY);
        Canvas.Transform.Apply(value, mode);
    }

    private void PlaySetWorldTransform()
    {
        TransformMatrix3 value = ReadMatrix();
        // Set mode replaces the world transform instead of combining with it, so the flags' order
        // bit is not consulted.
        Canvas.Transform.Apply(value, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode.Set);
    }

    private void PlayTranslateWorldTransform()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode mode = GetTransformMode();
        float dx = Reader.ReadSingle();
        float dy = Reader.ReadSingle();
        TransformMatrix3 value = new TransformMatrix3();
        value.Translate(dx, dy);
        Canvas.Transform.Apply(value, mode);
    }

    private void PlayMultiplyWorldTransform()
    {
        TransformMatrix3 value = ReadMatrix();
        // The mode comes only from the flags, so taking it after reading the matrix consumes no
        // extra bytes.
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode mode = GetTransformMode();
        Canvas.Transform.Apply(value, mode);
    }

    /// <summary>
    /// Flag bit 2 set gives RightMultiply and clear gives LeftMultiply; rotate, scale, translate
    /// and multiply all use this.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode GetTransformMode()
    {
        if (Record.Flags.IsBitSet(2))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode.RightMultiply;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTransformMode.LeftMultiply;
    }

    private TransformMatrix3 ReadMatrix()
    {
        return Reader.ReadMatrix();
    }
}
