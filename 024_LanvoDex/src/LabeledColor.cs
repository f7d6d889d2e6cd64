/// <summary>
/// A colour provider that holds a label and a colour text, and parses the text into a colour when
/// validated. Duplicate copies both strings and then the base state.
/// </summary>
internal class LabeledColor : ColorProviderBase
{
    private string text;
    private string label;

    /// <summary>
    /// Both getters replace a null field with an empty string, so readers never get null.
    /// </summary>
    public string Label
    {
        get
        {
            if (label == null)
                label = string.Empty;
            return label;
        }
        set { label = value; }
    }

    public string Text
    {
        get
        {
            if (text == null)
                text = string.Empty;
            return text;
        }
        set { text = value; }
    }

    protected override Color2 Validate(RenderContext context)
    {
        // Empty text gives Color2.Empty and does not call the parser.
        if (Text.Length == 0)
            return Color2.Empty;
        return ColorParser.Parse(Text);
    }

    public override ColorProvider Duplicate()
    {
        LabeledColor copy = new LabeledColor();
        copy.Label = Label;
        copy.Text = Text;
        // After the two strings, CopyTo carries over the state held in the base class.
        CopyTo(copy);
        return copy;
    }
}
