/// <summary>
/// Stores color text and turns it into an ArgbColor: null or empty text gives a fixed default, and
/// other text is parsed to a number with its high byte forced on. Clone copies the text into a new
/// instance.
/// </summary>
internal class CssValueFactory : ActionObject
{
    private string colorText;

    public CssValueFactory()
    {
    }
    public CssValueFactory(string colorText)
    {
        ColorText = colorText;
    }
    public string ColorText
    {
        get
        {
            // A null field reads as empty, so ToColor's length check never meets null.
            if (colorText == null)
            {
                colorText = string.Empty;
            }
            return colorText;
        }
        set
        {
            colorText = value;
        }
    }
    protected override ArgbColor ToColor(Host host)
    {
        if (ColorText.Length == 0)
        {
            return ArgbColor.aaop;
        }
        return ParseColor(ColorText);
    }
    public override IStyleValue Clone()
    {
        CssValueFactory clone = new CssValueFactory();
        clone.ColorText = ColorText;
        this.__n3fdba35f04dc8c462986c992((ActionObject)clone);
        return clone;
    }
    internal static ArgbColor ParseColor(string text)
    {
        // Or-ing with 0xFF000000 sets the top (alpha) byte, so every parsed color is fully opaque.
        return new ArgbColor(NumberFormatter.asnb(text) | -16777216);
    }
}
