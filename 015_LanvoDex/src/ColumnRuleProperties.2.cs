/*
 * Each getter reads one column rule property by passing its PropertyType and a second value to the
 * inherited generic ᜀ call, then unwraps the returned value.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnRuleProperties : sprញ
{
	internal ColumnRuleProperties(spr᮴ owner)
		: base(owner)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color GetColor()
	{
		// Unlike style and width, the color's second argument comes from a chained call on ᜉ()
		// rather than a static factory.
		return this.ᜀ<sprᪿ>(PropertyType.ColumnRuleColor, sprᪿ.ᜀ(ᜉ().grz())).ᜆ().ᜁ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BorderStyle GetStyle()
	{
		return this.ᜀ<sprᵓ>(PropertyType.ColumnRuleStyle, sprᵓ.ᜁ()).ᜆ().ᜁ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sm GetWidth()
	{
		return this.ᜀ<bto>(PropertyType.ColumnRuleWidth, bto.ᜁ()).ᜆ();
	}
}
