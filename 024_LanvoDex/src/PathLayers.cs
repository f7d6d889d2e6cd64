/*
 * Holds a GraphicsPath with Lead, Middle and Tail segments, all null initially.
 */
using System.Drawing.Drawing2D;

internal class PathLayers
{
	internal GraphicsPath Path = null;
	internal PathSegment 	Lead = null;
	internal PathSegment 	Middle = null;
	internal PathSegment 	Tail = null;
}
