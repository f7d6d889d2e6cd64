/// <summary>
/// A text token whose text is the string it was built with and whose size comes from its layout's
/// measurer whenever Measure runs.
/// </summary>
internal class SimpleTextToken : TextTokenBase
{
    public SimpleTextToken(TextLayout layout, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type)
        : base(layout, text, type)
    {
    }

    protected override string GetText()
    {
        return text;
    }

    protected override void Measure()
    {
        measuredSize = Layout().Measurer().Measure(this);
    }
}
