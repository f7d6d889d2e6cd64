/// <summary>
/// Holds a text that resolves to a color by parsing it with TextParser.ParseColor; Duplicate copies
/// the text and then the base state through CopyTo.
/// </summary>
internal class TextValue : TextBase
{
    // Fields
    private string _text;

    // Methods
    public TextValue()
    {
    }

    public TextValue(string text)
    {
        _text = text;
    }

    // Properties
    public string Text
    {
        get
        {
            // A null text, including the default one, becomes an empty string on first read and
            // stays that way.
            if (_text == null)
            {
                _text = string.Empty;
            }
            return _text;
        }
        set
        {
            _text = value;
        }
    }

    protected override ArgbColor ResolveValue(Context context)
    {
        return TextParser.ParseColor(Text);
    }

    public override Copyable Duplicate()
    {
        TextValue copy = new TextValue();
        copy.Text = Text;
        CopyTo(copy);
        return copy;
    }
}
