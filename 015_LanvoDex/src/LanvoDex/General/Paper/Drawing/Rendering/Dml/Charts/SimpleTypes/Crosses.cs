/*
 * AutoZero is value 0, so an unset value reads as AutoZero.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum Crosses
	{
		AutoZero,

		Max,

		Min
	}
}
