using System.Drawing.Drawing2D;

/// <summary>
/// Holds the outline, fill, stroke and clip paths of a shape.
/// </summary>
internal class PathSet
{
	internal GraphicsPath outline;
	internal PathData fill;
	internal PathData stroke;
	internal PathData clip;
}
