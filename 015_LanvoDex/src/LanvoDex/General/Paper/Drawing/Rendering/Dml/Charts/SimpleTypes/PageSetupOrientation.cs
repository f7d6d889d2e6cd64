/*
 * Default is value 0, distinct from Landscape and Portrait.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum PageSetupOrientation
	{
		Default,
		Landscape,
		Portrait
	}
}
