/*
 * Builds a path gradient brush for a document node. The gradient center is the midpoint of the
 * node's bounds after the PathData margins are applied. ShadeType chooses the boundary path: the
 * node's own path, its bounding rectangle, or a circle around it. ComputeFillLayout drives these
 * steps, and for any ShadeType other than the enum's zero value the boundary path is then mapped
 * from the node's bounds onto the shape bounds passed in.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PathShadeFill
: ShapeFillBase
{
    #region Fields (2)

    Margins2 _fillToRectangle;
    DmlPathShadeType _shadeType;

    #endregion Fields

    #region Properties (3)

    public
    Margins2
    PathData
    {
    get
    {
    // Created on first read, so Clone and the center calculation always get a Margins2 to work
    // with.
    if (this._fillToRectangle == null) {
        this._fillToRectangle = new Margins2();
        }

    return this._fillToRectangle;
    }
    set
    {
    this._fillToRectangle = value;
    }
    }

    public
    DmlPathShadeType
    ShadeType
    {
    get
    {
    return this._shadeType;
    }
    set
    {
    this._shadeType = value;
    }
    }

    public
    bool
    SupportsBounds
    => true;

    #endregion Properties

    #region Methods (8)

    public
    ShapeFillBase
    Clone()
    {
    var clone = new PathShadeFill();

    clone.ShadeType = this.ShadeType;
    clone.PathData = this.PathData.Clone();

    return clone;
    }

    public
    Brush3
    ComputeFillLayout
    (
    RectangleF aShapeBounds,
    DocumentTree aPathToFillWith,
    bool aTransformCenter
    )
    {
    var shadedItemCenter = __ComputeShadedItemCenter( aPathToFillWith.Bounds );

    BitmapData2 shadeBoundariesPath;

    shadeBoundariesPath = __ComputeShadeBoundariesPath( aPathToFillWith, aShapeBounds );

    var result = new PathGradientBrush2( shadeBoundariesPath, shadedItemCenter );

    // When requested, the center is replaced by TransformHelper's mapping of it for the node;
    // otherwise it stays in the coordinates of the node's bounds.
    if (aTransformCenter) {
        result.CenterPoint = TransformHelper.TransformPoint( aPathToFillWith, shadedItemCenter );
        }

    return result;
    }

    private
    TransformMatrix
    __ComputeShadeBoundariesTransform
    (
    RectangleF aShadedItemBoundaries,
    RectangleF aDestinationRectangle
    )
    {
    var result = new TransformMatrix();

    // The appended steps run in order: move the item's top-left to the origin, scale by
    // destination size over item size, then move to the destination's top-left. With item
    // (10,10,20,40) and destination (0,0,40,20) the scale is 2 by 0.5, and point (30,50) lands at
    // (40,20).
    result.Translate( -aShadedItemBoundaries.X, -aShadedItemBoundaries.Y, MatrixOrder.Append );
    result.Scale( aDestinationRectangle.Width / aShadedItemBoundaries.Width, aDestinationRectangle.Height / aShadedItemBoundaries.Height, MatrixOrder.Append );
    result.Translate( aDestinationRectangle.X, aDestinationRectangle.Y, MatrixOrder.Append );

    return result;
    }

    private
    PointF
    __ComputeShadedItemCenter
    (
    RectangleF aShapeBounds
    )
    {
    var targetRectangle = this.PathData.Apply( aShapeBounds );

    // A margin-adjusted rectangle of (0,0,100,50) gives the center (50,25).
    return new PointF( targetRectangle.Left + targetRectangle.Width / 2, targetRectangle.Top + targetRectangle.Height / 2 );
    }

    private
    BitmapData2
    __ComputeShadeBoundariesPath
    (
    DocumentTree aPathToFillWith,
    RectangleF aDestinationRectangle
    )
    {
    BitmapData2 path;

    switch (this.ShadeType) {
        case DmlPathShadeType.Shape:
            path = __NewGraphicsPathOrFirst( aPathToFillWith );

            break;

        case DmlPathShadeType.Circle:
            path = __NewCirclePath( aPathToFillWith );

            break;

        case DmlPathShadeType.Rectangle:
            path = __NewRectanglePath( aPathToFillWith );

            break;

        default:
            // Any ShadeType value other than the three handled cases throws.
            throw new ArgumentOutOfRangeException();
        }

    __ApplyShadeToItemTransformIfRequired( aPathToFillWith, path, aDestinationRectangle );

    return path;
    }

    private
    BitmapData2
    __NewRectanglePath
    (
    DocumentTree aPathToFillWith
    )
    {
    var path = new BitmapData2();

    path.AddSegment( (PathSegment) ClipNode.FromRectangle( aPathToFillWith.Bounds ) );

    return path;
    }

    private
    BitmapData2
    __NewGraphicsPathOrFirst
    (
    DocumentTree aPathToFillWith
    )
    {
    // A node without a path yields an empty path; otherwise the result of the path's Clone is what
    // gets transformed later.
    var result = aPathToFillWith.Path == null
                     ? new BitmapData2()
                     : aPathToFillWith.Path.Clone();

    return result;
    }

    private
    BitmapData2
    __NewCirclePath
    (
    DocumentTree aPathToFillWith
    )
    {
    var path = new ClipNode();
    var bounds = aPathToFillWith.Bounds;
    var center = new PointF( bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2 );
    // The radius is the distance from the center to the top-left corner, which is half the
    // diagonal, so the circle encloses the whole bounds. Bounds of 6 by 8 give radius 5 and a 10
    // by 10 square around the center.
    var radius = (float) System.Math.Sqrt( ((bounds.Left - center.X) * (bounds.Left - center.X) + (bounds.Top - center.Y) * (bounds.Top - center.Y)) );
    var rectangle = new RectangleF( center.X - radius, center.Y - radius, radius * 2, radius * 2 );

    path.Add( new ArcGeometry( rectangle ) );

    var result = new BitmapData2();

    result.AddSegment( (PathSegment) path );

    return result;
    }

    private
    void
    __ApplyShadeToItemTransformIfRequired
    (
    DocumentTree aPathToFillWith,
    BitmapData2 aPath,
    RectangleF aDestinationRectangle
    )
    {
    // The enum's zero value skips the mapping and leaves the path in the coordinates of the node's
    // bounds.
    if (this.ShadeType == default(DmlPathShadeType)) {
        return;
        }

    var transform = __ComputeShadeBoundariesTransform( aPathToFillWith.Bounds, aDestinationRectangle );

    aPath.ApplyTransform( transform );
    }
    #endregion Methods
}
