/// <summary>
/// Holds a color as text and returns an empty string rather than null. When the text is non-empty,
/// ᜀ parses it through ParseColor, otherwise it returns Color.ទ. ParseColor ORs the parsed value
/// with -16777216, which forces the top eight bits on. Clone copies the text into a new instance
/// and then passes that copy to ᜀ.
/// </summary>
internal class BrushImpl : ColorNode
{
    private string colorText;

    public BrushImpl()
    {
    }

    public BrushImpl(string A_0)
    {
        this.ColorText = A_0;
    }

    public string ColorText
    {
        get
        {
            if (this.colorText == null)
                this.colorText = string.Empty;
            return this.colorText;
        }
        set { this.colorText = value; }
    }

    protected override Color ᜀ(sprᜲ A_0)
    {
        if (this.ColorText.Length != 0)
            return BrushImpl.ParseColor(this.ColorText);
        return Color.ទ;
    }

    public override Brush Clone()
    {
        var brush = new BrushImpl();
        brush.ColorText = this.ColorText;
        this.ᜀ(brush);
        return brush;
    }

    internal static Color ParseColor(string A_0)
    {
        var num = HexParser.ᜄ(A_0) | -16777216;
        return new Color(num);
    }
}
