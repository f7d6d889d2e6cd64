/// <summary>
/// Empty type that the renderer's path methods draw or fill.
/// </summary>
internal class Path
{
}
