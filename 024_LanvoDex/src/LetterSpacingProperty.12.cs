/*
 * Letter-spacing property holding a SpacingValue; it adds no parse override, so value tokens are
 * handled by the base class. Its initial value comes from SpacingValue.uol().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class LetterSpacingProperty : CssProperty<SpacingValue>
{
	internal LetterSpacingProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.LetterSpacing, nameToken, valueTokens)
	{
	}

	internal LetterSpacingProperty(SpacingValue value)
		: base(PropertyType.LetterSpacing, value)
	{
	}

	private LetterSpacingProperty()
	{
	}

	/// <summary>
	/// Blank instance through the private constructor.
	/// </summary>
	protected override CssProperty<SpacingValue> __n5feceb66ffc86f38d952786c()
	{
		return new LetterSpacingProperty();
	}

	public static LetterSpacingProperty CreateInitial()
	{
		return new LetterSpacingProperty(SpacingValue.uol());
	}
}
