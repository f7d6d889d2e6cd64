using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusPlayer : IDisposable
{
    #region Fields

    /// <summary>
    /// The identifier ("EMF+") that starts the data of an EMF+ comment record.
    /// </summary>
    private const int EmfPlusSignature = 0x2B464D45;

    private readonly StateTracker _brush;

    private readonly ObjectLoader _objectLoader;

    private readonly EmfPlusContext _enhMetafilePlayer;

    private long _recordDataSize;

    private int _recordDataEnd;

    private bool _getDcEncountered;

    private System.IO.Stream _recordReadStream;

    #endregion

    #region Construction

    /// <summary>
    /// Constructs an instance of <see cref="EmfPlusPlayer"/>.
    /// </summary>
    /// <param name="enhMetafilePlayer">The <see cref="EmfPlusContext"/> object that holds the state of the current player.</param>
    public EmfPlusPlayer(EmfPlusContext enhMetafilePlayer)
    {
        _enhMetafilePlayer = enhMetafilePlayer;
        _brush = new StateTracker(_enhMetafilePlayer);
        _objectLoader = new ObjectLoader(_enhMetafilePlayer);
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Ensures that all resources are released.
    /// </summary>
    public void Dispose()
    {
        if (this._recordReadStream != null)
        {
            this._recordReadStream.Dispose();
        }

        GC.Collect();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the value that indicates whether an EmfPlusGetDC record was seen
    /// in the current EMF+ comment.
    /// </summary>
    public bool GetDcEncountered
    {
        get
        {
            return _getDcEncountered;
        }
    }

    /// <summary>
    /// Gets the header state of the current record.
    /// </summary>
    public RecordHeaderState RecordHeader
    {
        get
        {
            return this._enhMetafilePlayer.aeqh();
        }
    }

    /// <summary>
    /// Gets the reader used to read data from the current record.
    /// </summary>
    public RecordReader Reader
    {
        get
        {
            return this._enhMetafilePlayer.aeqi();
        }
    }

    /// <summary>
    /// Gets the reader used to read point arrays from the current record.
    /// </summary>
    protected PointArrayReader PointReader
    {
        get
        {
            return this._enhMetafilePlayer.aeqk();
        }
    }

    /// <summary>
    /// Gets the renderer that receives the drawing calls.
    /// </summary>
    private GraphicsRenderer Renderer
    {
        get
        {
            return this._enhMetafilePlayer.aeqg();
        }
    }

    /// <summary>
    /// Gets the factory that creates the shapes to draw.
    /// </summary>
    private ShapeFactory Shapes
    {
        get
        {
            return this._enhMetafilePlayer.aeqd();
        }
    }

    /// <summary>
    /// Gets the object table of the current player.
    /// </summary>
    private ObjectTable2 ObjectTable
    {
        get
        {
            return this._enhMetafilePlayer.aeqj();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Plays back the EMF+ records embedded in the current comment record.
    /// </summary>
    /// <param name="headerRecord">The reader of the enclosing record.</param>
    /// <param name="stopWhenRequested">Indicates whether playback stops when the context requests it.</param>
    public void PlayRecord(RecordReader headerRecord, bool stopWhenRequested)
    {
        if (!ReadRecordHeader())
        {
            return;
        }

        _getDcEncountered = false;

        while (_recordReadStream.Position < _recordDataEnd)
        {
            if (_enhMetafilePlayer.aeqe().apah() && stopWhenRequested)
            {
                return;
            }

            if (_recordReadStream.Position + 8L > _recordDataEnd)
            {
                return;
            }

            RecordHeader.xeq();
            if (RecordHeader.xen() < 8)
            {
                return;
            }

            if (!DispatchRecord())
            {
                return;
            }

            RecordHeader.xer();
        }
    }

    /// <summary>
    /// Reads the size and the EMF+ signature of a comment record.
    /// </summary>
    /// <returns>True if the comment holds EMF+ records; otherwise, false.</returns>
    private bool ReadRecordHeader()
    {
        int dataSize = Reader.ReadInt32();
        if (dataSize < 4)
        {
            return false;
        }

        int signature = Reader.ReadInt32();
        if (signature != EmfPlusSignature)
        {
            return false;
        }

        _recordDataSize = dataSize;
        _recordReadStream = Reader.BaseStream;
        _recordDataEnd = (int)(_recordReadStream.Position + _recordDataSize - 4L);

        if (_recordDataEnd > _recordReadStream.Length)
        {
            _recordDataEnd = (int)_recordReadStream.Length;
        }

        return true;
    }

    /// <summary>
    /// Plays back the current EMF+ record.
    /// </summary>
    /// <returns>False if the end of file record was reached; otherwise, true.</returns>
    private bool DispatchRecord()
    {
        GdiEmfPlusRecordType recordType = RecordHeader.xel();

        switch (recordType)
        {
            case GdiEmfPlusRecordType.EmfPlusHeader:
                ReadHeader();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
                return false;
            case GdiEmfPlusRecordType.EmfPlusGetDC:
                _getDcEncountered = true;
                break;

            case GdiEmfPlusRecordType.EmfPlusComment:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
            case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
            case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
            case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
            case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
            case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
            case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
            case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
            case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
            case GdiEmfPlusRecordType.EmfPlusSerializableObject:
            case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
            case GdiEmfPlusRecordType.EmfPlusSetTSClip:
                // Read but ignore these records.
                break;

            case GdiEmfPlusRecordType.EmfPlusObject:
                _objectLoader.odg();
                break;
            case GdiEmfPlusRecordType.EmfPlusClear:
                ReadClear();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillRects:
                ReadFillRects();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawRects:
                ReadDrawRects();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPolygon:
                ReadFillPolygon();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawLines:
                ReadDrawLines();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillEllipse:
                ReadFillEllipse();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
                ReadDrawEllipse();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPie:
                ReadFillPie();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawPie:
                ReadDrawPie();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawArc:
                ReadDrawArc();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillRegion:
                ReadFillRegion();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillPath:
                ReadFillPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawPath:
                ReadDrawPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
                ReadFillClosedCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
                ReadDrawClosedCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawCurve:
                ReadDrawCurve();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
                ReadDrawBeziers();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawImage:
                ReadDrawImage();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
                ReadDrawImagePoints();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawString:
                ReadDrawString();
                break;
            case GdiEmfPlusRecordType.EmfPlusSave:
                ReadSave();
                break;
            case GdiEmfPlusRecordType.EmfPlusRestore:
                ReadRestore();
                break;
            case GdiEmfPlusRecordType.EmfPlusBeginContainer:
                ReadBeginContainer();
                break;
            case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
                ReadBeginContainerNoParams();
                break;
            case GdiEmfPlusRecordType.EmfPlusEndContainer:
                ReadEndContainer();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
                ReadSetWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
                Renderer.xfg().xew((TransformMatrix)null, GdiTransformMode.Identity);
                break;
            case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
                ReadMultiplyWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
                ReadTranslateWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
                ReadScaleWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
                ReadRotateWorldTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
                ReadSetPageTransform();
                break;
            case GdiEmfPlusRecordType.EmfPlusResetClip:
                Renderer.xfi();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipRect:
                ReadSetClipRect();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipPath:
                ReadSetClipPath();
                break;
            case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
                ReadSetClipRegion();
                break;
            case GdiEmfPlusRecordType.EmfPlusOffsetClip:
                ReadOffsetClip();
                break;
            case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
                ReadDrawDriverString();
                break;
            case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
            default:
                _enhMetafilePlayer.aeqc(RecordHeader.xel());
                break;
        }

        return true;
    }

    /// <summary>
    /// Reads an EMF+ header and stores its resolution.
    /// </summary>
    private void ReadHeader()
    {
        Reader.ReadInt32();
        Reader.ReadInt32();
        _enhMetafilePlayer.aeqm().aepp((double)Reader.ReadUInt32());
        _enhMetafilePlayer.aeqm().aepo((double)Reader.ReadUInt32());
    }

    /// <summary>
    /// Reads and executes the EmfPlusEndContainer record.
    /// </summary>
    private void ReadEndContainer()
    {
        int graphicsStackIndex = Reader.ReadInt32();
        Renderer.xfg(graphicsStackIndex);
    }

    /// <summary>
    /// Reads and executes the EmfPlusBeginContainerNoParams record.
    /// </summary>
    private void ReadBeginContainerNoParams()
    {
        int graphicsStackIndex = Reader.ReadInt32();
        Renderer.xfj(graphicsStackIndex);
    }

    /// <summary>
    /// Reads and executes the EmfPlusBeginContainer record.
    /// </summary>
    private void ReadBeginContainer()
    {
        RectangleF dstRect = Reader.alat();
        RectangleF srcRect = Reader.alat();
        int graphicsStackIndex = Reader.ReadInt32();
        Renderer.xff(dstRect, srcRect, graphicsStackIndex);
    }

    /// <summary>
    /// Reads and executes the EmfPlusRestore record.
    /// </summary>
    private void ReadRestore()
    {
        int graphicsStackIndex = Reader.ReadInt32();
        Renderer.xfi(graphicsStackIndex);
    }

    /// <summary>
    /// Reads and executes the EmfPlusSave record.
    /// </summary>
    private void ReadSave()
    {
        int graphicsStackIndex = Reader.ReadInt32();
        Renderer.xfh(graphicsStackIndex);
    }

    /// <summary>
    /// Reads the offset of the clip.
    /// </summary>
    private void ReadOffsetClip()
    {
        SizeF offset = new SizeF(Reader.ReadSingle(), Reader.ReadSingle());
        Renderer.xff(offset);
    }

    /// <summary>
    /// Reads a clip that is set from a region of the object table.
    /// </summary>
    private void ReadSetClipRegion()
    {
        int objectIndex = RecordHeader.xej().aozs(8, 15);
        CombineMode combiningMode = (CombineMode)RecordHeader.xej().aozs(4, 7);
        Renderer.xff(objectIndex, combiningMode);
    }

    /// <summary>
    /// Reads a clip that is set from a path of the object table.
    /// </summary>
    private void ReadSetClipPath()
    {
        int objectIndex = RecordHeader.xej().aozs(8, 15);
        CombineMode combiningMode = (CombineMode)RecordHeader.xej().aozs(4, 7);
        Renderer.xfh(objectIndex, combiningMode);
    }

    /// <summary>
    /// Reads a set clip rectangle.
    /// </summary>
    private void ReadSetClipRect()
    {
        RectangleF rect = Reader.alat();
        CombineMode combineMode = (CombineMode)RecordHeader.xej().aozs(4, 7);
        Renderer.xff(rect, combineMode);
    }

    /// <summary>
    /// Draws an image from the object table into a destination rectangle.
    /// </summary>
    private void ReadDrawImage()
    {
        CachedObject image = GetObject(RecordHeader.xej().aozv());
        if (image == null)
        {
            return;
        }

        int imageAttributesId = Reader.ReadInt32();
        EmfPlusUnitType srcUnit = (EmfPlusUnitType)Reader.ReadInt32();
        RectangleF srcRect = Reader.alat();
        RectangleF destRect = ReadBoundingRect();
        ShapeNode shape = Shapes.vdt(image, imageAttributesId, srcRect, srcUnit, destRect);
        Renderer.xff((CanvasElement)shape);
    }

    /// <summary>
    /// Draws an image from the object table into a parallelogram.
    /// </summary>
    private void ReadDrawImagePoints()
    {
        CachedObject image = GetObject(RecordHeader.xej().aozv());
        if (image == null)
        {
            return;
        }

        int imageAttributesId = Reader.ReadInt32();
        EmfPlusUnitType srcUnit = (EmfPlusUnitType)Reader.ReadInt32();
        RectangleF srcRect = Reader.alat();
        int pointCount = Reader.ReadInt32();
        PointF[] points = PointReader.tns(pointCount, RecordHeader.xej().aozs(), RecordHeader.xej().aozt());
        ShapeNode shape = Shapes.vdt(image, imageAttributesId, srcRect, srcUnit, points);
        Renderer.xff((CanvasElement)shape);
    }

    /// <summary>
    /// Fills the interior of a region that is specified in the metafile’s object table.
    /// </summary>
    private void ReadFillRegion()
    {
        int objectIndex = RecordHeader.xej().aozs(8, 15);
        _brush.amky();
        Renderer.xff((CanvasElement)Shapes.vdt(objectIndex, _brush));
    }

    /// <summary>
    /// Gets an object of the object table by its index.
    /// </summary>
    /// <param name="objectId">The object index.</param>
    /// <returns>The object found, or null.</returns>
    private CachedObject GetObject(int objectId)
    {
        CachedObject result = (CachedObject)ObjectTable.aozp(objectId);
        if (result == null)
            return null;

        return result;
    }

    /// <summary>
    /// Draws a text string.
    /// </summary>
    private void ReadDrawString()
    {
        _brush.amky();
        int stringFormat = Reader.ReadInt32();
        int length = Reader.ReadInt32();
        RectangleF layoutRect = Reader.alat();
        if (layoutRect.Width < 0f)
        {
            layoutRect = new RectangleF(layoutRect.X + layoutRect.Width, layoutRect.Y, -layoutRect.Width, layoutRect.Height);
        }

        string textToDraw = Reader.alax(length);
        int fontObjectId = RecordHeader.xej().aozv();
        ShapeNode path = Shapes.vdt(textToDraw, layoutRect, stringFormat, _brush, fontObjectId);
        AddTextBounds(path, layoutRect);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Attaches the known text bounds that start at the location of the layout rectangle to the text shape.
    /// </summary>
    /// <param name="path">The shape containing the text.</param>
    /// <param name="layoutRect">The layout rectangle of the text.</param>
    private void AddTextBounds(ShapeNode path, RectangleF layoutRect)
    {
        if (_enhMetafilePlayer.aeqe().apai() == null)
        {
            return;
        }

        if (!_enhMetafilePlayer.aeqe().apai().ContainsKey(new PointF(layoutRect.X, layoutRect.Y)))
        {
            return;
        }

        for (int i = 0; i < _enhMetafilePlayer.aeqe().apag().Count; i++)
        {
            foreach (KeyValuePair<string, RectangleF> pair in _enhMetafilePlayer.aeqe().apag()[i])
            {
                RectangleF bounds = pair.Value;
                string text = pair.Key;
                if (!text.Equals(string.Empty) && bounds.X == layoutRect.X && bounds.Y == layoutRect.Y)
                {
                    path.Accept(new NamedRect(bounds, text));
                }
            }
        }
    }

    /// <summary>
    /// Draws a text string at each of the specified positions.
    /// </summary>
    private void ReadDrawDriverString()
    {
        int fontObjectId = RecordHeader.xej().aozv();
        FontObject font = (FontObject)ObjectTable.aozp(fontObjectId);
        if (font == null)
        {
            return;
        }

        _brush.amky();

        EmfPlusDriverStringOptions driverStringOptions = (EmfPlusDriverStringOptions)Reader.ReadInt32();

        bool optionsFlags = (Reader.ReadInt32() > 0);
        int stringLength = Reader.ReadInt32();

        string driverString;
        if ((driverStringOptions & EmfPlusDriverStringOptions.CmapLookup) == 0)
        {
            int[] glyphs = Reader.alau(stringLength);
            driverString = this.ParseCmappedString(font, glyphs);
        }
        else
        {
            driverString = Reader.alax(stringLength);
        }

        PointF[] positions = Reader.albc(stringLength);

        TransformMatrix xform;
        if (optionsFlags)
        {
            xform = Reader.albg();
        }
        else
        {
            xform = new TransformMatrix();
        }

        ShapeNode path = Shapes.vdt(driverString, font, positions, _brush, driverStringOptions, xform);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Parses a string from a list of glyphs.
    /// </summary>
    /// <param name="font">The font used to map each glyph.</param>
    /// <param name="glyphsArray">The list of glyphs to convert to string.</param>
    /// <returns>A string containing the converted glyphs.</returns>
    private string ParseCmappedString(FontObject font, int[] glyphsArray)
    {
        System.Text.StringBuilder driverFont = new System.Text.StringBuilder();

        for (int i = 0; i < glyphsArray.Length; i++)
        {
            int glyphIndex = glyphsArray[i];
            driverFont.Append(GlyphTextConverter.adbb(font.xki().vla().vjl(glyphIndex).aezb()));
        }

        return (driverFont.ToString());
    }

    /// <summary>
    /// Draws a sequence of Bezier curves based on an array of points.
    /// </summary>
    private void ReadDrawBeziers()
    {
        int penObjectId = RecordHeader.xej().aozv();
        int pointCount = Reader.ReadInt32();
        PointF[] points = PointReader.tns(pointCount, RecordHeader.xej().aozs(), RecordHeader.xej().aozt());
        ChartBuilder path = Shapes.vdt(points, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Draws an elliptical arc that is defined by a bounding rectangle and two radial lines.
    /// </summary>
    private void ReadDrawArc()
    {
        int penObjectId = RecordHeader.xej().aozv();
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF frameRect = ReadBoundingRect();
        ChartBuilder arc = Shapes.vdu(frameRect, startAngle, sweepAngle, penObjectId, null);
        Renderer.xff((CanvasElement)arc);
    }

    /// <summary>
    /// Reads a rectangle whose compression is given by the record flags.
    /// </summary>
    /// <returns>The rectangle that was read.</returns>
    private RectangleF ReadBoundingRect()
    {
        return ReadRectangleF(RecordHeader.xej().aozt());
    }

    /// <summary>
    /// Draws a cardinal spline curve based on the array of points passed to it.
    /// </summary>
    private void ReadDrawCurve()
    {
        int penObjectId = RecordHeader.xej().aozv();
        float tension = Reader.ReadSingle();
        int offset = Reader.ReadInt32();
        int numOfSegments = Reader.ReadInt32();
        int pointCount = Reader.ReadInt32();
        if (offset + numOfSegments + 1 > pointCount)
        {
            return;
        }

        PointF[] points = PointReader.tns(pointCount, false, RecordHeader.xej().aozt());
        ChartBuilder path = Shapes.vdt(points, offset, numOfSegments, tension, penObjectId);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Draws a closed cardinal spline curve that is defined by an array of points.
    /// </summary>
    private void ReadDrawClosedCurve()
    {
        int penObjectId = RecordHeader.xej().aozv();
        float tension = Reader.ReadSingle();
        int pointCount = Reader.ReadInt32();
        PointF[] points = PointReader.tns(pointCount, RecordHeader.xej().aozs(), RecordHeader.xej().aozt());
        ChartBuilder path = Shapes.vdt(points, tension, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Fills the interior of a closed cardinal spline curve.
    /// </summary>
    private void ReadFillClosedCurve()
    {
        FillMode fillMode = RecordHeader.xej().aozs(2) ? FillMode.Winding : FillMode.Alternate;
        _brush.amky();
        float tension = Reader.ReadSingle();
        int pointCount = Reader.ReadInt32();
        PointF[] points = PointReader.tns(pointCount, RecordHeader.xej().aozs(), RecordHeader.xej().aozt());
        ChartBuilder path = Shapes.vdt(points, tension, int.MaxValue, _brush);
        path.iwc(fillMode);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Fills the interior of a pie section defined by an ellipse and two radial lines.
    /// </summary>
    private void ReadFillPie()
    {
        _brush.amky();
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF rect = ReadBoundingRect();
        ChartBuilder pie = Shapes.vdt(rect, startAngle, sweepAngle, int.MaxValue, _brush);
        Renderer.xff((CanvasElement)pie);
    }

    /// <summary>
    /// Draws a pie section defined by the intersection of an ellipse and two radial lines.
    /// The pie section is drawn by using a pen that is specified in the metafile’s object table.
    /// </summary>
    private void ReadDrawPie()
    {
        int penObjectId = RecordHeader.xej().aozv();
        float startAngle = Reader.ReadSingle();
        float sweepAngle = Reader.ReadSingle();
        RectangleF frameRect = ReadBoundingRect();
        ChartBuilder pie = Shapes.vdt(frameRect, startAngle, sweepAngle, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)pie);
    }

    /// <summary>
    /// Draws the outline of an ellipse specified by a bounding rectangle.
    /// The outline is drawn by using a pen that is specified in the metafile’s object table.
    /// </summary>
    private void ReadDrawEllipse()
    {
        int penObjectId = RecordHeader.xej().aozv();
        RectangleF frameRect = ReadBoundingRect();
        ChartBuilder ellipse = Shapes.vdt(frameRect, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)ellipse);
    }

    /// <summary>
    /// Fills the interior of an ellipse defined by a bounding rectangle.
    /// </summary>
    private void ReadFillEllipse()
    {
        _brush.amky();
        RectangleF rect = ReadBoundingRect();
        ChartBuilder ellipse = Shapes.vdt(rect, int.MaxValue, _brush);
        Renderer.xff((CanvasElement)ellipse);
    }

    /// <summary>
    /// Draws a path that is specified in the metafile’s object table.
    /// The path is drawn by using the pen that is specified in the metafile’s object table.
    /// </summary>
    private void ReadDrawPath()
    {
        int penObjectId = Reader.ReadInt32();
        int pathObjectId = RecordHeader.xej().aozv();
        ChartBuilder path = Shapes.vdt(pathObjectId, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Fills the interior of a path that is specified in the metafile’s object table.
    /// </summary>
    private void ReadFillPath()
    {
        _brush.amky();
        int pathObjectId = RecordHeader.xej().aozv();
        ChartBuilder path = Shapes.vdt(pathObjectId, int.MaxValue, _brush);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Draws a sequence of connected lines defined by an array of points.
    /// </summary>
    private void ReadDrawLines()
    {
        int penObjectId = RecordHeader.xej().aozv();
        int pointCount = Reader.ReadInt32();
        PointF[] points = PointReader.tns(pointCount, RecordHeader.xej().aozs(), RecordHeader.xej().aozt());
        bool closed = RecordHeader.xej().aozs(2);
        ChartBuilder path = Shapes.vdt(points, closed, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Fills the interior of a polygon defined by an array of points.
    /// </summary>
    private void ReadFillPolygon()
    {
        _brush.amky();
        int pointCount = Reader.ReadInt32();
        PointF[] points = PointReader.tns(pointCount, RecordHeader.xej().aozs(), RecordHeader.xej().aozt());
        ChartBuilder path = Shapes.vdt(points, true, int.MaxValue, _brush);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Fills a series of rectangles.
    /// </summary>
    private void ReadFillRects()
    {
        _brush.amky();
        int count = Reader.ReadInt32();
        if (!IsRectCountInRecord(count))
        {
            return;
        }

        RectangleF[] rects = ReadRectangleFs(count);
        ChartBuilder path = Shapes.vdt(rects, int.MaxValue, _brush);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Draws the outlines of a series of rectangles.
    /// </summary>
    private void ReadDrawRects()
    {
        int penObjectId = RecordHeader.xej().aozv();
        int count = Reader.ReadInt32();
        if (!IsRectCountInRecord(count))
        {
            return;
        }

        RectangleF[] rects = ReadRectangleFs(count);
        ChartBuilder path = Shapes.vdt(rects, penObjectId, (StateTracker)null);
        Renderer.xff((CanvasElement)path);
    }

    /// <summary>
    /// Checks whether the given number of rectangles fits in the remaining comment data.
    /// </summary>
    /// <param name="count">Number of rectangles to read.</param>
    /// <returns>True if the rectangles can be read; otherwise, false.</returns>
    private bool IsRectCountInRecord(int count)
    {
        if (count < 0)
        {
            return false;
        }

        long rectSize = RecordHeader.xej().aozt() ? 8L : 16L;
        long remaining = _recordDataEnd - _recordReadStream.Position;
        return count <= remaining / rectSize;
    }

    /// <summary>
    /// Reads a series of rectangles.
    /// </summary>
    /// <param name="count">Number of rectangles to read.</param>
    /// <returns>An array of rectangles read.</returns>
    private RectangleF[] ReadRectangleFs(int count)
    {
        RectangleF[] rectsF = new RectangleF[count];
        for (int i = 0; i < count; ++i)
        {
            rectsF[i] = ReadRectangleF(RecordHeader.xej().aozt());
        }

        return (rectsF);
    }

    /// <summary>
    /// Reads a compressed (four shorts) or uncompressed (four floats) rectangle.
    /// </summary>
    /// <param name="compressed">Whether the rectangle is compressed.</param>
    /// <returns>The <see cref="RectangleF"/> structure that was read.</returns>
    private RectangleF ReadRectangleF(bool compressed)
    {
        if (compressed)
        {
            short x = Reader.ReadInt16();

            short y = Reader.ReadInt16();

            short width = Reader.ReadInt16();

            short height = Reader.ReadInt16();

            return new RectangleF(x, y, width, height);
        }

        return Reader.alat();
    }

    /// <summary>
    /// Reads a clear record and clears the drawing surface with its color.
    /// </summary>
    private void ReadClear()
    {
        ArgbColor color = Reader.albb();
        Renderer.xfh(color);
    }

    /// <summary>
    /// Reads a page transform.
    /// </summary>
    private void ReadSetPageTransform()
    {
        EmfPlusUnitType pageUnit = (EmfPlusUnitType)RecordHeader.xej().aozu();
        float pageScale = Reader.ReadSingle();
        Renderer.xfg().xew(_enhMetafilePlayer.aeqm().aepo((double)pageScale, pageUnit));
    }

    /// <summary>
    /// Reads a rotation angle and applies it to the world transform.
    /// </summary>
    private void ReadRotateWorldTransform()
    {
        GdiTransformMode transformMode = ReadTransformMode();
        float angle = Reader.ReadSingle();

        TransformMatrix rotateXform = new TransformMatrix();
        rotateXform.aidk(angle);
        Renderer.xfg().xew(rotateXform, transformMode);
    }

    /// <summary>
    /// Reads two scale factors and applies them to the world transform.
    /// </summary>
    private void ReadScaleWorldTransform()
    {
        GdiTransformMode transformMode = ReadTransformMode();
        float xScale = Reader.ReadSingle();

        float yScale = Reader.ReadSingle();

        TransformMatrix scaleXform = new TransformMatrix();
        scaleXform.aidk(xScale, yScale);
        Renderer.xfg().xew(scaleXform, transformMode);
    }

    /// <summary>
    /// Reads a world transform.
    /// </summary>
    private void ReadSetWorldTransform()
    {
        TransformMatrix transform = ReadTransform();
        Renderer.xfg().xew(transform, GdiTransformMode.Set);
    }

    /// <summary>
    /// Reads two offsets and applies them to the world transform.
    /// </summary>
    private void ReadTranslateWorldTransform()
    {
        GdiTransformMode transformMode = ReadTransformMode();
        float dx = Reader.ReadSingle();

        float dy = Reader.ReadSingle();

        TransformMatrix translateXform = new TransformMatrix();
        translateXform.aidi(dx, dy);
        Renderer.xfg().xew(translateXform, transformMode);
    }

    /// <summary>
    /// Reads a transform and multiplies the world transform by it.
    /// </summary>
    private void ReadMultiplyWorldTransform()
    {
        TransformMatrix xform = ReadTransform();
        GdiTransformMode transformMode = ReadTransformMode();
        Renderer.xfg().xew(xform, transformMode);
    }

    /// <summary>
    /// Reads whether a world transform is right or left multiplied.
    /// </summary>
    /// <returns>The appropriate enumeration value.</returns>
    private GdiTransformMode ReadTransformMode()
    {
        bool rightMultiply = RecordHeader.xej().aozs(2);
        return (rightMultiply ? GdiTransformMode.RightMultiply :
                                GdiTransformMode.LeftMultiply);
    }

    /// <summary>
    /// Reads a transform that consists of six floats.
    /// </summary>
    private TransformMatrix ReadTransform()
    {
        return Reader.albg();
    }

    #endregion
}
