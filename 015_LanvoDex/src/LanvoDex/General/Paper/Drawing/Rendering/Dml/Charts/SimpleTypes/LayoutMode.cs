/*
 * Edge is value 0, so an unset mode reads as Edge.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum LayoutMode
	{
		Edge,
		Factor
	}
}
