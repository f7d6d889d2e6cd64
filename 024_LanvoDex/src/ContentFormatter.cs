/// <summary>
/// Abstract base whose Format returns the contents of a new StringBuilder without reading the node.
/// </summary>
internal abstract class ContentFormatter
{
    public string Format(ContentNode node)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        return builder.ToString();
    }

    protected ContentFormatter()
    {
    }
}
