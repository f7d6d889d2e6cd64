/*
 * X is value 0, so an unset direction reads as X.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum ErrorBarDirection
	{
		X,
		Y
	}
}
