/*
 * Chart plane layout contract. It reads left, top, width, height and plane type, gives PointF
 * positions through ToPoint and Origin, maps a data point to a PointF array, and declares Reset.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal interface IPlaneLayout
{
    [System.Runtime.CompilerServices.SpecialName]
    float Left();

    [System.Runtime.CompilerServices.SpecialName]
    float Top();

    [System.Runtime.CompilerServices.SpecialName]
    float Width();

    [System.Runtime.CompilerServices.SpecialName]
    float Height();

    [System.Runtime.CompilerServices.SpecialName]
    DmlChartPlaneType PlaneType();

    PointF ToPoint(float x, float y);

    System.Drawing.PointF[] GetPoints(DataPoint point);

    PointF Origin();

    /// <summary>
    /// SetBounds replaces all four bounds in one call; no single-edge setters exist.
    /// </summary>
    void SetBounds(float left, float top, float width, float height);

    void Reset();
}
