/// <summary>
/// An AttributedText whose CopyFrom returns the source argument itself, making no copy.
/// </summary>
internal class IdentityFilter : AttributedText
{
    public virtual AttributedText CopyFrom(AttributedText source)
    {
        return source;
    }

    public IdentityFilter()
    {
    }
}
