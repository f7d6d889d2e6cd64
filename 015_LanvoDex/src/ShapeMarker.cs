/// <summary>
/// Declares an empty class with no fields or members.
/// </summary>
internal class ShapeMarker
{
}
