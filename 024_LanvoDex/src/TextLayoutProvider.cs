/*
 * Lays out a given size by handing it, with settings taken from the parameters, to an engine built
 * from the inherited font context and options.
 */
using System.Drawing;
using System.Windows.Forms;

internal class TextLayoutProvider : LayoutProviderBase
{
    public TextLayoutProvider(FontContext fontContext, LayoutOptions options) : base(fontContext, options)
    {
    }

    protected override DefaultSeriesLayout ComputeLayout(System.Drawing.SizeF size, LayoutParameters parameters)
    {
        // A new engine is created on every call, so no engine instance is reused between layouts.
        ILayoutEngine engine = new LayoutEngine2(GetFontContext(), Options);
        return engine.Layout(size, parameters.GetLayoutSettings());
    }
}
