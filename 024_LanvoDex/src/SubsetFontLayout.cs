/*
 * Lays out text through one of two paths: a provider built from the bytes a FontFileBuilder
 * produces from dmo(), or the base class's dmo layout when the yhg check fails or no bytes come
 * back.
 */
using System.Drawing;

internal class SubsetFontLayout : LayoutProviderBase
{
    public SubsetFontLayout(FontContext context, LayoutOptions options) : base(context, options)
    {
    }

    public override DefaultSeriesLayout LayoutWithSubset(SizeF size, LayoutParameters parameters)
    {
        if (!parameters.yhg())
        {
            return base.dmo(size, parameters);
        }
        // A null from dle() falls back to the same base layout as a failed yhg check, so callers
        // always get a layout.
        FontFileBuilder builder = new FontFileBuilder(dmo());
        byte[] fontData = builder.dle();
        if (fontData == null)
        {
            return base.dmo(size, parameters);
        }
        LayoutProviderBase provider = LayoutProviderBase.dmp(fontData, dmm);
        return provider.dmo(size, parameters);
    }

    protected override DefaultSeriesLayout LayoutWithDefaultFont(SizeF size, LayoutParameters parameters)
    {
        // Only parameters.yhe() reaches the engine, not the full parameters object.
        FallbackLayoutEngine engine = new FallbackLayoutEngine(dmo(), dmm);
        return engine.djp(size, parameters.yhe());
    }
}
