/*
 * Models margin-right holding a plain CssValue; with no ParseValue override here, parsing of its
 * tokens comes from the base, and CreateDefault gives zero.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginRightProperty : CssProperty<CssValue>
{
	internal MarginRightProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> valueTokens)
		: base(PropertyType.MarginRight, nameToken, valueTokens)
	{
	}

	internal MarginRightProperty(CssValue value)
		: base(PropertyType.MarginRight, value)
	{
	}

	private MarginRightProperty()
	{
	}

	protected override CssProperty<CssValue> CreateEmpty()
	{
		return new MarginRightProperty();
	}

	public static MarginRightProperty CreateDefault()
	{
		return new MarginRightProperty(CssValue.Zero());
	}
}
