/// <summary>
/// Declares a class with no members or behavior of its own.
/// </summary>
internal class EmptyMarker
{
}
