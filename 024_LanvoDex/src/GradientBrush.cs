/*
 * Holds the settings of a path-gradient brush as get/set method pairs over fields: source canvas,
 * origin, colour array, edge colour and centre point. The constructor fills in the source and
 * origin and sets wrap mode to clamp through rda; colours, edge and centre stay unset until
 * assigned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class GradientBrush : BrushBase
{
    public GradientBrush(Canvas2 source, PointF origin) : base(PsBrushType.PathGradient)
    {
        Source(source);
        Origin(origin);
        rda(WrapMode.Clamp);
    }

    public Canvas2 Source()
    {
        return wbo;
    }

    public void Source(Canvas2 value)
    {
        wbo = value;
    }

    public PointF Origin()
    {
        return wbp;
    }

    public void Origin(PointF value)
    {
        wbp = value;
    }

    /// <summary>
    /// Returns the stored array itself, so changes to it show in the brush.
    /// </summary>
    public AlignmentMode[] Colors()
    {
        return wbq;
    }

    public void Colors(AlignmentMode[] value)
    {
        wbq = value;
    }

    public AlignmentMode Edge()
    {
        return wbr;
    }

    public void Edge(AlignmentMode value)
    {
        wbr = value;
    }

    public PointF Center()
    {
        return wbs;
    }

    public void Center(PointF value)
    {
        wbs = value;
    }
}
