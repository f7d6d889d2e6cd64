/// <summary>
/// Holds no state and has only an empty constructor.
/// </summary>
internal class EmptyPlaceholder
{
    public EmptyPlaceholder()
    {
    }

}
