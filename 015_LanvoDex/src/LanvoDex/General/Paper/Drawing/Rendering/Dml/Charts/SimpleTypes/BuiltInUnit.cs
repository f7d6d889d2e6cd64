/*
 * Nine units are listed alphabetically, not by magnitude, so comparing their values says nothing
 * about size.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum BuiltInUnit
	{
		Billions,
		HundredMillions,
		Hundreds,
		HundredThousands,
		Millions,
		TenMillions,
		TenThousands,
		Thousands,
		Trillions
	}
}
