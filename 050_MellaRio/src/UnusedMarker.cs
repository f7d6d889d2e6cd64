/// <summary>
/// Empty class with no fields or behavior beyond its public parameterless constructor.
/// </summary>
internal class UnusedMarker
{
    public UnusedMarker()
    {
    }
}
