/*
 * Word is value 0, so an unset token type reads as Word.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
	internal enum TextTokenType
	{
		Word,
		Space,
		SpecialSymbols
	}
}
