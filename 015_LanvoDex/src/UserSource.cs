/// <summary>
/// Source descriptor of kind User that passes an empty string to its base and returns its
/// constructor text from Label.
/// </summary>
internal class UserSource : SourceDescriptor
{
    private string label;

    public UserSource(string text)
        : base(string.Empty)
    {
        label = text;
    }

    public override string Label()
    {
        return label;
    }

    public override SourceType Kind()
    {
        return SourceType.User;
    }
}
