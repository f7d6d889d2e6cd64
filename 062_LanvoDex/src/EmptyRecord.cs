/// <summary>
/// Holds no state; its only member is a parameterless constructor.
/// </summary>
internal class EmptyRecord
{
    public EmptyRecord()
    {
    }
}
