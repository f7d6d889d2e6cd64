/*
 * Models outline-width with a BorderWidthValue; token parsing comes from the base since no
 * ParseValue override appears, and CreateDefault builds medium.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineWidthProperty : CssProperty<BorderWidthValue>
{
	internal OutlineWidthProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.OutlineWidth, nameToken, valueTokens)
	{
	}

	internal OutlineWidthProperty(BorderWidthValue value)
		: base(PropertyType.OutlineWidth, value)
	{
	}

	private OutlineWidthProperty()
	{
	}

	protected override CssProperty<BorderWidthValue> CreateEmpty()
	{
		return new OutlineWidthProperty();
	}

	public static OutlineWidthProperty CreateDefault()
	{
		// The default value is built with an empty component token, since it comes from no source
		// text.
		return new OutlineWidthProperty(new BorderWidthValue(ComponentValue2.Empty(), BorderWidth.Medium));
	}
}
