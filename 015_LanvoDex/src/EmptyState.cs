/// <summary>
/// Has no fields or behavior, and its constructor does nothing.
/// </summary>
internal class EmptyState
{
    public EmptyState()
    {

    }
}
