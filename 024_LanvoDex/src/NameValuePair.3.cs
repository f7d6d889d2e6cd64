internal partial class NameValuePair : ActionObject
{
    /// <summary>
    /// A null name is replaced with an empty string and stored, so callers never get null back,
    /// even after SetName(null).
    /// </summary>
    public string GetName()
    {
        if (nameText == null)
        {
            nameText = string.Empty;
        }
        return nameText;
    }

    public void SetName(string name)
    {
        nameText = name;
    }

    public string GetValue()
    {
        if (valueText == null)
        {
            valueText = string.Empty;
        }
        return valueText;
    }

    public void SetValue(string value)
    {
        valueText = value;
    }

    /// <summary>
    /// An empty value resolves to ArgbColor.Empty without parsing. Any other text is handed to
    /// CssValueFactory.ParseColor.
    /// </summary>
    protected override ArgbColor Resolve(Host host)
    {
        if (GetValue().Length == 0)
        {
            return ArgbColor.Empty;
        }
        return CssValueFactory.ParseColor(GetValue());
    }

    /// <summary>
    /// Name and value are copied through the getters, so a null field becomes an empty string in
    /// the copy. CopyTo then carries over the inherited state.
    /// </summary>
    public override IStyleValue Clone()
    {
        NameValuePair copy = new NameValuePair();
        copy.SetName(GetName());
        copy.SetValue(GetValue());
        CopyTo(copy);
        return copy;
    }

    public NameValuePair()
    {
    }
}
