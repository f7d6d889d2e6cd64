/// <summary>
/// Carries no state; its only member is a parameterless constructor that does nothing.
/// </summary>
internal class EmptyTable
{
    public EmptyTable()
    {
    }
}
