/// <summary>
/// Empty class with no state, only a parameterless constructor.
/// </summary>
internal class ReservedType
{
    public ReservedType()
    {
    }
}
