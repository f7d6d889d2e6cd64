/*
 * Holds the settings for a path gradient brush. The constructor sets a color set and a center
 * point, while the color stops, boundary stop and focus point start unset. Each property reads and
 * writes its own backing field directly, with no checks. The constructor also passes
 * WrapMode.Clamp to puz.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal partial class PathGradientBrushConfig: PsBrush
{
	public PathGradientBrushConfig (ColorSet colors,PointF centerPoint):base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
	{
        Colors=colors;
        CenterPoint=centerPoint;
        puz(WrapMode.Clamp);
	}

    public ColorSet Colors
    {
        get
        {
            return ueq;
        }
        set
        {
            ueq=value;
        }
    }

    public PointF CenterPoint
    {
        get
        {
            return uer;
        }
        set
        {
            uer=value;
        }
    }

    public ColorStop[] ColorStops
    {
        get
        {
            return ues;
        }
        set
        {
            ues=value;
        }
    }
    
    public ColorStop BoundaryStop
    {
        get
        {
            return uet;
        }
        set
        {
            uet=value;
        }
    }

    public PointF FocusPoint
    {
        get
        {
            return ueu;
        }
        set
        {
            ueu=value;
        }
    }
}
