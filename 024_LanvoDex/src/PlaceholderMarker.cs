/// <summary>
/// Declares an empty internal type with no members or behaviour.
/// </summary>
internal class PlaceholderMarker
{
}
