using LanvoDex.General.Paper.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// A fill style that uses the default fill style of the context.
/// </summary>
internal class DefaultFill : FillStyle, IFillStyle
{
    /// <summary>
    /// Renders with the default fill style of the context.
    /// </summary>
    /// <returns>brush</returns>
    public override Brush2 Render(ImageInfo info)
    {
        FillStyle defaultBrush = info.jop().__n5feceb66ffc86f38d952786c();
        if (defaultBrush == null)
            return Brush2.exm();
        return defaultBrush.Render(info);
    }

    public override void ApplyPen(Pen2 pen)
    {
    }

    public override FillStyle Clone()
    {
        return new DefaultFill();
    }

    public override Point2D CreateFill(ImageInfo ctx)
    {
        FillStyle defaultBrush = ctx.jop().__n5feceb66ffc86f38d952786c();
        if (defaultBrush == null)
            return Point2D.agla;
        return defaultBrush.CreateFill(ctx);
    }
}
