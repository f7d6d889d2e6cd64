/*
 * Bar is value 0, so an unset direction reads as Bar.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum BarDirection
	{
		Bar,
		Column
	}
}
