/*
 * CurrentCulture is value 0 and therefore the default choice.
 */
namespace LanvoDex.General.Paper.Drawing.Ps
{
	internal enum PsCultureInfo
	{
		CurrentCulture,
		CurrentUICulture
	}
}
