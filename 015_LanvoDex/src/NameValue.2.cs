/// <summary>
/// Color source that resolves by looking up its text in NamedColors; Clone copies the text and then
/// the base state via CopyTo.
/// </summary>
internal class NameValue : ColorBase
{
    private string text;

    public NameValue()
    {
    }

    public NameValue(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get
        {
            // A null text reads back as an empty string and is stored as empty, so the lookup is
            // never given null.
            if (text == null)
            {
                text = string.Empty;
            }
            return text;
        }
        set
        {
            text = value;
        }
    }

    protected override ColorValue Resolve(ColorContext context)
    {
        return NamedColors.FromName(Text);
    }

    public override ColorSource Clone()
    {
        NameValue copy = new NameValue();
        copy.Text = Text;
        CopyTo(copy);
        return copy;
    }
}
