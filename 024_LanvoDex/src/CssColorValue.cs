/// <summary>
/// Holds colour text and turns it into a ColorValue2 when computed: empty text yields
/// ColorValue2.Empty, otherwise the text is parsed into an integer whose top eight bits are forced
/// on. Clone copies the text and then the remaining properties.
/// </summary>
internal class CssColorValue : ActionNode
{
    private string text;

    #region Constructors

    public CssColorValue()
    {
    }

    public CssColorValue(string content)
    {
        Text = content;
    }

    #endregion

    #region Properties

    public
    string Text
    {
        // Null is replaced by an empty string on first read, so ComputeValue's Length check never
        // sees null.
        get => text ?? (text = string.Empty);
        set => text = value;
    }

    #endregion

    #region Methods
    protected
    override
    ColorValue2 ComputeValue(
    ParentContext meta)
    {
        return Text.Length == 0
            ? ColorValue2.Empty
            : ParseColor(Text);
    }

    #endregion

    #region ICloneable members

    public override CellRow Clone()
    {
        var clone = new CssColorValue();
        clone.Text = Text;
        this.CopyProperties(clone);
        return clone;
    }

    #endregion

    #region Static methods

    internal static ColorValue2 ParseColor(string sample)
    {
        // The OR sets the top eight bits whatever the parsed value holds there; unchecked is
        // needed because 0xFF000000 exceeds int.MaxValue.
        int code = NumberFormatter.ParseHexInt(sample) | unchecked((int)0xFF000000);
        return new ColorValue2(code);
    }

    #endregion
}
