/*
 * Overrides GetSpanType so every instance reports the Word basic layout span type.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanProvider : sprᴗ
{
	[SpecialName]
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Word;
	}
}
