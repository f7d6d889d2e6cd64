/*
 * Stores the inputs of a two-colour linear gradient: start and end points with their colours, plus
 * a factor.
 */
using System.Drawing;
using System;
using LanvoDex.General.Paper.Drawing;
using Object = System.Object;

internal class LinearGradientBrush2 : PsBrush
{
    private PointF startPoint;
    private PointF endPoint;
    private Color startColor;
    private Color endColor;
    private float factor;

    /// <summary>
    /// Fields are set only here and have no setters, so a brush keeps these values after
    /// construction; the getters return copies of the structs.
    /// </summary>
    public LinearGradientBrush2(PointF startPoint, PointF endPoint, Color startColor, Color endColor, float factor)
    {
        this.startPoint = startPoint;
        this.endPoint = endPoint;
        this.startColor = startColor;
        this.endColor = endColor;
        this.factor = factor;
    }

    public Color EndColor()
    {
        return endColor;
    }

    public Color StartColor()
    {
        return startColor;
    }

    public PointF EndPoint()
    {
        return endPoint;
    }

    public PointF StartPoint()
    {
        return startPoint;
    }
}
