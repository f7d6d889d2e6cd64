/*
 * Describes an object's geometry. Bounds, outer bounds and clip bounds can each be read directly
 * or through a given Matrix. The object also exposes its own, inverse and total transforms, a
 * visibility switch, a style, and point and rectangle containment tests.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal interface IGeometryTransform
{

    // Methods
    [SpecialName]
    RectangleF Bounds();
    RectangleF GetBounds(Matrix matrix);
    [SpecialName]
    RectangleF OuterBounds();
    RectangleF GetOuterBounds(Matrix matrix);
    [SpecialName]
    void SetTransform(Matrix matrix);
    [SpecialName]
    Matrix Transform();
    [SpecialName]
    Matrix InverseTransform();
    [SpecialName]
    Matrix TotalTransform();
    [SpecialName]
    RectangleF ClipBounds();
    RectangleF GetClipBounds(Matrix matrix);
    [SpecialName]
    void SetVisible(bool visible);
    [SpecialName]
    bool IsVisible();
    [SpecialName]
    void SetStyle(spr5778 style);
    [SpecialName]
    spr5778 Style();
    bool Contains(PointF point);
    bool Contains(RectangleF rectangle);
}
