/*
 * Describes a two-color linear gradient as a kind of BrushStyle, holding two points and the color
 * at each; the constructor sets every value and read-only properties hand them back.
 */
using System.Drawing;

internal class LinearGradient : BrushStyle
{
    private PointF startPoint;
    
    private PointF endPoint;
    
    private Color startColor;
    
    private Color endColor;
    
    private float factor;
    
    /// <summary>
    /// Values are stored exactly as given, and no other member assigns them, so an instance never
    /// changes after construction.
    /// </summary>
    public LinearGradient(PointF startPoint, PointF endPoint, Color startColor, Color endColor, float factor)
    {
        this.startPoint = startPoint;
        this.endPoint = endPoint;
        this.startColor = startColor;
        this.endColor = endColor;
        this.factor = factor;
    }
    
    public System.Drawing.Color EndColor
    {
        get
        {
            return this.endColor;
        }
    }
    
    public System.Drawing.Color StartColor
    {
        get
        {
            return this.startColor;
        }
    }
    
    /// <summary>
    /// The point paired with EndColor, as StartPoint is paired with StartColor.
    /// </summary>
    public System.Drawing.PointF EndPoint
    {
        get
        {
            return this.endPoint;
        }
    }
    
    public System.Drawing.PointF StartPoint
    {
        get
        {
            return this.startPoint;
        }
    }
}
