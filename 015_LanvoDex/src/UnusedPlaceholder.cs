/// <summary>
/// Empty class with only a parameterless constructor and no fields.
/// </summary>
internal class UnusedPlaceholder
{
    public UnusedPlaceholder()
    {
    }
}
