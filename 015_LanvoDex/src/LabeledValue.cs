/// <summary>
/// Holds a label and a text, and each reads back as an empty string when unset. Resolving gives
/// ArgbColor.Empty for an empty label; otherwise FontResolver turns the label into a colour, and
/// the text plays no part. Clone copies both strings and then passes the new object to CopyTo.
/// </summary>
internal class LabeledValue : ValueBase
{
    private string label;
    private string text;

    public string Text()
    {
        if (text == null)
        {
            text = string.Empty;
        }
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public string Label()
    {
        if (label == null)
        {
            label = string.Empty;
        }
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    protected override ArgbColor ResolveValue(ResolveContext context)
    {
        if (Label().Length == 0)
        {
            return ArgbColor.Empty;
        }
        return FontResolver.ResolveColor(Label());
    }

    public override ValueItem Clone()
    {
        LabeledValue obj = new LabeledValue();
        obj.SetText(Text());
        obj.SetLabel(Label());
        CopyTo(obj);
        return obj;
    }

    public LabeledValue()
    {
    }
}
