/// <summary>
/// Resolves a color from Text. Empty text, including a never-set null that the getter turns into an
/// empty string, yields ColorValue.aapi. Otherwise the text is parsed by NumberFormat2.asnv and
/// ORed with -16777216 (0xFF000000), which forces the top byte to 0xFF, so a parsed 0x336699
/// becomes 0xFF336699. Clone copies Text and then passes the copy to __n3fdba35f04dc8c462986c992.
/// </summary>
internal class NamedColor : ActionItem
{
    private string text;

    public NamedColor()
    {
    }

    public NamedColor(string text)
    {
        this.Text = text;
    }

    public string Text
    {
        get
        {
            if (this.text == null)
            {
                this.text = string.Empty;
            }
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    protected override ColorValue ResolveColor(ChartHost host)
    {
        ColorValue result;
        if (this.Text.Length != 0)
        {
            result = ParseColor(this.Text);
        }
        else
        {
            result = ColorValue.aapi;
        }
        return result;
    }

    public override IItemList Clone()
    {
        NamedColor copy = new NamedColor();
        copy.Text = this.Text;
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }

    internal static ColorValue ParseColor(string value)
    {
        int argb = NumberFormat2.asnv(value) | -16777216;
        return new ColorValue(argb);
    }
}
