/*
 * Axis options whose IsEnabled always reads false and ignores any assignment.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;


internal class LockedAxisOptions : AxisOptionsBase
{
	internal override bool IsEnabled
	{
		get
		{
			return false;
		}
		set
		{
		}
	}
}
