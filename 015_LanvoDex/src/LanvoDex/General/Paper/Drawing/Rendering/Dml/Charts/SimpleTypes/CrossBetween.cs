/*
 * Between is value 0, so an unset value reads as Between.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum CrossBetween
	{
		Between,
		MidpointOfCategory
	}
}
