/// <summary>
/// Builder whose CreateLayout makes a DefaultLayoutEngine from laj() and lah, then returns kyp for
/// the size and options.amlx().
/// </summary>
internal class TextLayoutBuilder : TextLayoutBase
{
    public TextLayoutBuilder(TextContext context, TextOptions options) : base(context, options)
    {
    }

    protected override ChartLabel CreateLayout(System.Drawing.SizeF size, RenderOptions options)
    {
        LayoutEngineBase engine = new DefaultLayoutEngine(laj(), lah);
        return engine.kyp(size, options.amlx());
    }
}
