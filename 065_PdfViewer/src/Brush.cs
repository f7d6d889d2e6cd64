/// <summary>
/// Empty type that the renderer's fill methods take as their fill argument.
/// </summary>
internal class Brush
{
}
