/*
 * Word is value 0, so an unset span type reads as Word.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
	internal enum BasicLayoutSpanType
	{
		Word,
		Space,
		BreakLine
	}
}
