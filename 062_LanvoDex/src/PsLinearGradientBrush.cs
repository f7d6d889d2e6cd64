/*
 * A two-point, two-colour linear gradient brush. The constructor fixes the endpoints and colours,
 * and the getters expose them with no setters, so they cannot change after construction.
 */
using System.Drawing;

internal class PsLinearGradientBrush : PsBrush
{
    private System.Drawing.PointF startPoint;

    private System.Drawing.PointF endPoint;

    private System.Drawing.Color startColor;

    private System.Drawing.Color endColor;

    private float ratio;

    /// <summary>
    /// Start and end points and colours are stored exactly as given, with no check that the two
    /// points differ.
    /// </summary>
    public PsLinearGradientBrush(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, System.Drawing.Color startColor, System.Drawing.Color endColor, float ratio)
    {
        this.startPoint = startPoint;
        this.endPoint = endPoint;
        this.startColor = startColor;
        this.endColor = endColor;
        this.ratio = 1f;
    }

    public Color EndColor
    {
        get
        {
            return endColor;
        }
    }

    public Color StartColor
    {
        get
        {
            return startColor;
        }
    }

    public PointF EndPoint
    {
        get
        {
            return endPoint;
        }
    }

    public PointF StartPoint
    {
        get
        {
            return startPoint;
        }
    }
}
