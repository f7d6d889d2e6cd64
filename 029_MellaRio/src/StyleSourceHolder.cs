/// <summary>
/// The constructor takes a string list, but its body is empty, so nothing is kept.
/// </summary>
internal class StyleSourceHolder
{
    public StyleSourceHolder(IStringList source)
    {
    }
}
