/*
 * Bar is value 0, so an unset type reads as Bar.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum OfPieType
	{
		Bar,
		
		Pie
	}
}
