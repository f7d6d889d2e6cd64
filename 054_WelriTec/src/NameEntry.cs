/// <summary>
/// Holds three independent strings, label, alias and tag, read and written through getter and
/// setter methods. Each stays null until its setter is called.
/// </summary>
internal class NameEntry
{
    private string label;
    private string alias;
    private string tag;
    internal string Label()
    {
        return label;
    }
    internal void SetLabel(string value)
    {
        label = value;
    }
    internal string Alias()
    {
        return alias;
    }
    internal void SetAlias(string value)
    {
        alias = value;
    }
    internal string Tag()
    {
        return tag;
    }
    internal void SetTag(string value)
    {
        tag = value;
    }
    internal NameEntry()
    {
    }
}
