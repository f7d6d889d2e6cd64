/*
 * Holds a shape's position, size and inset as plain floats, together with a LineFormat and a
 * BrushFactory built on the same PagePreview host. Each of the two helpers is exposed twice: Fill
 * and Border both return the line format, and Stroke and Context both return the brush factory.
 * ComputeOffset and ScaledHeight scale the stored sizes by percentages read from the host. Dispose
 * releases only the brush factory.
 */
using System;
using System.Drawing;

internal partial class ShapeStyle : ISessionHost
{
    private PagePreview host;
    private BrushFactory brush;
    private LineFormat line;
    private float left;
    private float top;
    private float width;
    private float height;
    private float inset;
    private bool disposed;

    /// <summary>
    /// Both helpers start centred with Color.Empty, so no colour is set until a caller assigns one.
    /// </summary>
    internal ShapeStyle(PagePreview A_0)
    {
        this.host = A_0;
        this.line = new LineFormat(A_0, BrushStyle.Shape);
        this.brush = new BrushFactory(A_0, this, AreaKind.Shape);
        this.brush.FillType = TextAlign.Center;
        this.brush.ForeColor = Color.Empty;
        this.line.Kind(TextAlign.Center);
        this.line.Color = Color.Empty;
    }

    internal PagePreview Host
    {
        get { return this.host; }
    }

    public LineFormat Fill()
    { return this.line; }

    public BorderWriter Border
    {
        get { return this.line; }
    }

    internal BrushFactory Stroke()
    { return this.brush; }

    public BrushHost Context
    {
        get { return this.brush; }
    }

    internal float Left()
    { return this.left; }

    internal void Left(float value)
    { this.left = value; }

    internal float Top()
    { return this.top; }

    internal void Top(float value)
    { this.top = value; }

    internal float Width()
    { return this.width; }

    internal void Width(float value)
    { this.width = value; }

    internal float Height()
    { return this.height; }

    internal void Height(float value)
    { this.height = value; }

    internal float Inset()
    { return this.inset; }

    internal void Inset(float value)
    { this.inset = value; }

    /// <summary>
    /// Midpoint of the horizontal extent, e.g. Left 10 and Width 40 give 30.
    /// </summary>
    internal float CenterX()
    { return this.Left() + this.Width() / 2f; }

    /// <summary>
    /// Divides Width, or Inset when A_0 is true, by A_1 and then by A_2 plus the host's vertical
    /// gap as a fraction. For example, Width 120, A_1 3, A_2 2 and a gap of 50 give 40 / 2.5 = 16.
    /// Float division means a zero divisor yields infinity or NaN rather than an exception.
    /// </summary>
    internal float ComputeOffset(
                        bool A_0,
                        int A_1,
                        int A_2)
    {
        float adjustmentRatio = this.host.GapVertical() / 100f;
        float amount = 0f;
        if (!A_0)
        {
            amount = this.Width() / A_1;
        }
        else
        {
            amount = this.Inset() / A_1;
        }
        return amount / (A_2 + adjustmentRatio);
    }

    /// <summary>
    /// Removes a percentage enlargement, e.g. Height 150 with a zoom height of 50 gives 150 / 1.5 =
    /// 100.
    /// </summary>
    internal float ScaledHeight()
    {
        float num = this.host.ZoomHeight() / 100f;
        return this.Height() / (1f + num);
    }

    ~ShapeStyle()
    {
        this.Dispose4(false);
    }

    public void Dispose()
    {
        this.Dispose4(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the brush factory is disposed; the line format is left as it is.
    /// </summary>
    protected virtual void Dispose4(bool A_0)
    {
        if (this.disposed)
        {
            return;
        }
        if (A_0 && this.brush != null)
        {
            this.brush.Dispose();
        }
        this.disposed = true;
    }
}
