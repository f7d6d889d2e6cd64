/// <summary>
/// Subclass of TextStyleSettings that adds no members; its constructor only runs the base one.
/// </summary>
internal class LayoutDefaults : TextStyleSettings
{
    public LayoutDefaults()
    {
    }
}
