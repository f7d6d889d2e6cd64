/// <summary>
/// Empty class that declares no fields, properties or methods of its own.
/// </summary>
internal class LayoutMarker
{
}
