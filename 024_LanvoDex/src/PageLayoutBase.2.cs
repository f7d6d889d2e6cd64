/*
 * Queries a page layout by item index: bounds, row count, origin, transform, path and visibility.
 * It also offers a coordinate system, a batch query GetIndices(start, count, buffer), and
 * GetPathAt, which finds a path from a point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal interface PageLayoutBase
{
    RectangleF GetBounds2(int index);

    [System.Runtime.CompilerServices.SpecialName]
    CoordinateTransform CoordinateSystem();

    int GetRowCount(int index);

    int[] GetIndices(int start, int count, int[] buffer);

    PointF GetOrigin(int index);

    Matrix GetTransform(int index);

    GraphicsPath GetPath(int index);

    bool IsVisible(int index);

    GraphicsPath GetPathAt(float x, float y);
}
