using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// A hatched fill style.
/// </summary>
internal partial class HatchFill : FillStyle, IFillStyle
{
    /// <summary>
    /// Gets the hatch style.
    /// </summary>
    /// <returns>hatch style.</returns>
    public HatchStyle Hatch() {return lzl; }

    /// <summary>
    /// Sets the hatch style.
    /// </summary>
    /// <param name="value">The hatch style.</param>
    public void Hatch(HatchStyle value) { lzl = value; }

    /// <summary>
    /// Gets the fill brush.
    /// </summary>
    /// <returns>fill brush.</returns>
    public Pen2 FillBrush(){ if (lzj == null) lzj = new PenFactory(); return lzj; }

    /// <summary>
    /// Sets the fill brush.
    /// </summary>
    /// <param name="value">The fill brush.</param>
    public void FillBrush(Pen2 value) { lzj = value; }

    /// <summary>
    /// Gets the line brush.
    /// </summary>
    /// <returns>line brush.</returns>
    public Pen2 LineBrush() { if (lzk == null) lzk = new PenFactory(); return lzk; }

    /// <summary>
    /// Sets the line brush.
    /// </summary>
    /// <param name="value">The line brush.</param>
    public void LineBrush(Pen2 value) { lzk = value; }

    /// <summary>
    /// Creates a hatch brush from the line and fill colors.
    /// </summary>
    /// <returns>hatch brush</returns>
    public override Brush2 Render(ImageInfo info)
    {
        Point2D backgroundColor = GetLineColor(info);
        Point2D foregroundColor = GetFillColor(info);
        BrushSource hatchBrush = new BrushSource(Hatch(), backgroundColor, foregroundColor);
        return hatchBrush;
    }
    /// <summary>
    /// Gets the line color.
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private Point2D GetLineColor(ImageInfo info)
    {
        return LineBrush().__n6b86b273ff34fce19d6b804e(info.joq(), info.jor());
    }

    /// <summary>
    /// Gets the fill color.
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private Point2D GetFillColor(ImageInfo info)
    {
        return FillBrush().__n6b86b273ff34fce19d6b804e(info.joq(), info.jor());
    }

    /// <summary>
    /// merges a other brush
    /// </summary>
    /// <param name="otherBrush">Other Brush.</param>
    public override void ApplyPen(Pen2 otherBrush)
    {
        LineBrush().__n59e19706d51d39f66711c265(otherBrush);
        FillBrush().__n59e19706d51d39f66711c265(otherBrush);
    }
    /// <summary>
    /// Returns a copy of this fill style
    /// </summary>
    public override FillStyle Clone()
    {
        HatchFill ret = new HatchFill();
        ret.Hatch(Hatch());
        ret.FillBrush((Pen2)FillBrush().__n4fc82b26aecb47d2868c4efb());
        ret.LineBrush((Pen2)LineBrush().__n4fc82b26aecb47d2868c4efb());
        return ret;
    }

    /// <summary>
    /// Gets the line color
    /// </summary>
    /// <returns></returns>
    public override Point2D CreateFill(ImageInfo info)
    {
        Point2D color = GetLineColor(info);
        return color;
    }
}
