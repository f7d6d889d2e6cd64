/*
 * Names the two path fill rules, with Alternate at 0 as the default.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
	internal enum FillMode
	{
		Alternate,
		Winding
	}
}
