/*
 * Holds a document node together with its painter, brush factory and evaluation context, and
 * scales coordinates from a base size to a current size. SetScale must run before any coordinate
 * is scaled, because both scale factors start at zero. RenderWith paints the node with a temporary
 * transform and path. CreateOutlinePen asks the brush factory for the node's outline.
 */
using System;

using System.Drawing;

internal class RenderableShape : RenderableBase
{
    readonly DocumentTree _node;
    readonly Painter _painter;
    readonly EvaluationContext _styleSource;
    readonly BrushFactory2 _brushFactory;
    readonly double _baseHeight;
    readonly double _baseWidth;
    double _height;
    double _width;
    double _scaleX;
    double _scaleY;
    bool _isApplied;
    PointF _anchor = PointF.Empty;

    public
    RenderableShape
    (
    double aWidth, double aHeight, BrushFactory2 aOutputDevice, Painter aPathRenderer,
    DocumentTree aPath, EvaluationContext aGeometry
    )
    {
    _baseWidth = aWidth;
    _baseHeight = aHeight;
    _brushFactory = aOutputDevice;
    _painter = aPathRenderer;
    _node = aPath;
    _styleSource = aGeometry;
    }

    public
    double
    Width
    => _width;

    public
    double
    Height
    => _height;

    public
    DocumentTree
    Node
    => _node;

    public
    void
    SetScale
    (
    double aScaleX, double aScaleY
    )
    {
    // -1 means keep the base size. Each factor is base over current, so a base width of 100 with
    // SetScale(50, -1) gives scaleX 2 and scaleY 1.
    _width = aScaleX == -1 ? _baseWidth : aScaleX;
    _height = aScaleY == -1 ? _baseHeight : aScaleY;

    // A zero or negative size yields a factor of 0 instead of dividing by that size.
    if (Height > 0) {
        _scaleY = BaseHeight / Height;

        }
    else {
        _scaleY = 0;
        }

    if (Width > 0) {
        _scaleX = BaseWidth / Width;
        }
    else {
        _scaleX = 0;
        }
    // Every rescale clears the anchor.
    Anchor = PointF.Empty;
    }

    public
    PointF
    TransformPoint
    (
    Coordinate aPoint
    )
    {
    return new PointF(
        (float) ScaleCoordinate( aPoint.X, true ),
        (float) ScaleCoordinate( aPoint.Y, false )
        );
    }

    public
    double
    ScaleCoordinate
    (
    CoordinateAxis aCoordinate,
    bool aIsXCoordinate
    )
    {
    var rawValue = aCoordinate.Evaluate( StyleSource );
    var scale = aIsXCoordinate ? _scaleX : _scaleY;
    // Math.Round uses banker's rounding by default: a raw value of 7.25 at scale 2 gives 14.5,
    // which rounds to 14.
    var result = Math.Round( rawValue * scale );

    return result;
    }

    public
    ClipRegion2
    CreateOutlinePen()
    {
    var result = _brushFactory.OutlinePath( Node );

    // Only an applied shape's outline is pushed outward; a null outline is returned unchanged.
    if (IsApplied && result != null) {
        result.InsetOrOutsetSideAndCornerJoin( System.Drawing.Drawing2D.PenAlignment.Outset );
        }

    return result;
    }

    public
    BrushBase
    RenderWith
    (
    ColorTransform aTransform, BitmapData2 aPath
    )
    {
    var originalTransform = Node.Transform;
    var originalPath = Node.Path;

    // The finally block restores the node's original transform and path even if WidenPath throws,
    // so the swap never lasts past this call.
    try {
        Node.Transform = aTransform;
        Node.Path = aPath;

        var result = _painter.WidenPath( Node );

        return result;
        }
    finally {
        Node.Transform = originalTransform;
        Node.Path = originalPath;
        }
    }
    
    public
    double
    BaseWidth
    => _baseWidth;

    public
    double
    BaseHeight
    => _baseHeight;

    public
    PointF
    Anchor
    {
    get
    {
    return _anchor;
    }
    set
    {
    this._anchor = value;
    }
    }

    public
    EvaluationContext
    StyleSource
    => _styleSource;

    public
    bool
    IsApplied
    {
    get
    {
    return this._isApplied;
    }
    set
    {
    this._isApplied = value;
    }
    }
    }
