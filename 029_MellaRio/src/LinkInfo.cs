/// <summary>
/// Holds a link's target, id, display text and whether it is external.
/// </summary>
internal class LinkInfo
{
    internal bool IsExternal;
    internal string Target;
    internal string Id;
    internal string Text;

    public string GetText()
    {
        return this.Text;
    }

    public LinkInfo()
    {
    }
}
