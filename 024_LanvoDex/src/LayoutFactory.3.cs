using System.Drawing;

/// <summary>
/// Creates the layout for a given size.
/// </summary>
internal class LayoutFactory : LayoutFactoryBase
{
    public LayoutFactory(LayoutContext context, LayoutOptions2 options) : base(context, options)
    {
    }

    protected override BandSet CreateLayout(SizeF size, RenderContext renderContext)
    {
        LayoutBuilder builder = new LayoutEngine(GetContext(), Options);
        return builder.Layout(size, renderContext.GetSettings());
    }
}
