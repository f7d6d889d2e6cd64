/// <summary>
/// Empty class that declares no members of its own.
/// </summary>
internal class PlaceholderBase
{
}
