/*
 * Holds where a user shape sits on a chart: an anchor type fixed at construction, plus from and to
 * points and the shape node, which can all be changed later.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using System.Drawing;

internal class UserShapeAnchor
{
    private readonly DmlChartUserShapeAnchorType anchor;

    /// <summary>
    /// Both points stay at (0,0) until they are set.
    /// </summary>
    private PointF fromPoint;

    private PointF toPoint;

    private TreeNode2 shape;

    internal UserShapeAnchor(DmlChartUserShapeAnchorType anchorType)
    {
        anchor = anchorType;
    }

    internal DmlChartUserShapeAnchorType GetAnchor()
    {
        return anchor;
    }

    internal PointF GetFromPoint()
    {
        return fromPoint;
    }

    internal void SetFromPoint(PointF value)
    {
        fromPoint = value;
    }

    internal PointF GetToPoint()
    {
        return toPoint;
    }

    internal void SetToPoint(PointF value)
    {
        toPoint = value;
    }

    internal TreeNode2 GetShape()
    {
        return shape;
    }

    internal void SetShape(TreeNode2 value)
    {
        shape = value;
    }
}
