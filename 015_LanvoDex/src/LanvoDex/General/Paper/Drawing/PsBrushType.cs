/*
 * Five brush kinds; Solid is value 0 and therefore the default.
 */
namespace LanvoDex.General.Paper.Drawing
{
	internal enum PsBrushType
	{
		Solid,
		Hatch,
		Texture,
		LinearGradient,
		PathGradient
	}
}
