/*
 * Default is value 0, while None is a separate value, 5.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum MarkerStyle
	{
		Default,
		Circle,
		Dash,
		Diamond,
		Dot,
		None,
		Picture,
		Plus,
		Square,
		Star,
		Triangle,
		X
	}
}
