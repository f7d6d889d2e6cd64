/// <summary>
/// Holds one text value, empty at first, which SetValue stores after passing it to
/// SupportUtils.ThrowIfNull. Normalize returns the ToString result of a temporary instance, and the
/// IResolver implementation answers Layout2.Matched or Layout2.None for a name.
/// </summary>
internal class TextValue : IResolver
{
    private string text = string.Empty;
    internal TextValue()
    {
    }
    internal TextValue(string value)
    {
        SetValue(value);
    }
    internal static string Normalize(string value)
    {
        TextValue textValue = new TextValue(value);
        return textValue.ToString();
    }
    public override string ToString()
    {
        return string.Format("", Value());
    }
    Layout2 IResolver.Resolve(string name)
    {
        if (name != null && name == "")
        {
            return Layout2.Matched;
        }
        return Layout2.None;
    }
    internal string Value()
    {
        return text;
    }
    internal void SetValue(string value)
    {
        SupportUtils.ThrowIfNull(value, "");
        text = value;
    }
}
