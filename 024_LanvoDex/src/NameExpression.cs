/// <summary>
/// Resolves to a color by parsing its label text with ColorParser. The Label getter turns a null
/// label into an empty string, so callers never see null. Clone copies the label, then calls CopyTo
/// for the base state.
/// </summary>
internal class NameExpression : Expression
{
    private string label;

    public NameExpression()
    {
    }

    public NameExpression(string label)
    {
        this.label = label;
    }

    public string Label
    {
        get
        {
            if (label == null)
            {
                label = string.Empty;
            }

            return label;
        }
        set
        {
            label = value;
        }
    }

    protected override Color Resolve(Context context)
    {
        return ColorParser.Parse(Label);
    }

    public override Term Clone()
    {
        NameExpression clone = new NameExpression();
        clone.Label = Label;
        CopyTo(clone);
        return clone;
    }
}
