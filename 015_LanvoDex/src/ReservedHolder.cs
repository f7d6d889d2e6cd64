/// <summary>
/// Has only a public parameterless constructor and holds no state.
/// </summary>
internal class ReservedHolder
{
    public ReservedHolder()
    {
    }
}
