/// <summary>
/// An empty class with no state and a parameterless constructor.
/// </summary>
internal class PlaceholderMarker
{
    public PlaceholderMarker()
    { }
}
