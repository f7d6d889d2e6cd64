/*
 * Both is value 0, so an unset type reads as Both.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
    internal enum ErrorBarType
    {
		Both,
		Minus,
		Plus
	}
}
