/*
 * Line-end styles for strokes, with ButtCap at 0 as the default.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
	internal enum LineCap
	{
		ButtCap,
		RoundCap,
		SquareCap
	}
}
