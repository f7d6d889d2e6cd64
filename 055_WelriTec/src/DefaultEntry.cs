/// <summary>
/// Adds nothing to ContentHasher except a public parameterless constructor.
/// </summary>
internal class DefaultEntry : ContentHasher
{
    public DefaultEntry()
    {
    }
}
