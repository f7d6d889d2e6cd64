/*
 * Holds a shape's height, height rule and offset. For any given item it reports bounds, location
 * and index, and it builds a render context from a size, scale and colour.
 */
using System.Drawing;

internal interface IShapeLayout
{
    float Height();
    void SetHeight(float value);
    WelriTec.Fields.Shape.HeightRule HeightRule();
    void SetHeightRule(WelriTec.Fields.Shape.HeightRule value);
    float Offset();
    void SetOffset(float value);
    RectangleF GetBounds(object item);
    RectangleF GetClipBounds(object item);
    RectangleF GetLayoutBounds(object item);
    PointF GetLocation(object item);
    int GetIndex(object item);
    RenderContext CreateContext(object item, SizeF size, float scale, Color color);
    bool IsFloating();
}
