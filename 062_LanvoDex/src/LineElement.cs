// The page tree's straight line (two end points drawn with a pen), written from its callers: 024 SvgExporter.2 (BuildLine draws it as a one-segment path shape with the line's pen) and ExportState.
using System.Drawing;

internal class LineElement : TreeNode
{
    private PointF startPoint;

    private PointF endPoint;

    private PenSettings linePen;

    public PointF StartPoint
    {
        get { return startPoint; }
        set { startPoint = value; }
    }

    public PointF EndPoint
    {
        get { return endPoint; }
        set { endPoint = value; }
    }

    public PenSettings LinePen
    {
        get { return linePen; }
        set { linePen = value; }
    }

    public override void Accept(ExportState state)
    {
        state.Visit(this);
    }
}
