/// <summary>
/// Subclass of ot with a parameterless constructor that adds no members.
/// </summary>
internal class EmptyOt : ot
{
    public EmptyOt()
    {
    }
}
