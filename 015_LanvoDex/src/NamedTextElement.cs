/// <summary>
/// Stores a name and a text, both of which read as empty strings when unset. It resolves its colour
/// by parsing the name, giving Color2.Empty2 when the name is empty. Clone copies both strings and
/// then passes the copy to ᜀ.
/// </summary>
internal class NamedTextElement : sprᷭ
{
    private string nameValue;

    private string textValue;

    public string Text
    {
        get
        {
            if (textValue == null)
                textValue = string.Empty;
            return textValue;
        }
        set
        {
            textValue = value;
        }
    }

    public string Name
    {
        get
        {
            if (nameValue == null)
                nameValue = string.Empty;
            return nameValue;
        }
        set
        {
            nameValue = value;
        }
    }

    protected override Color2 ResolveState(ChartSourceSettings settings)
    {
        // A null name also ends up here, because the Name getter replaces null with string.Empty.
        if (Name.Length == 0)
            return Color2.Empty2;
        return NamedColorValue.ParseColor(Name);
    }

    public override CssValue Clone()
    {
        NamedTextElement copy = new NamedTextElement();
        copy.Text = Text;
        copy.Name = Name;
        ᜀ(copy);
        return copy;
    }

    public NamedTextElement()
    {
    }
}
