/*
 * Binds the FloatOffset property type to a FloatOffsetValue: ParseValue hands all value tokens to
 * the FloatOffsetValue constructor, CreateInstance uses the empty private constructor, and
 * CreateDefault wraps the value returned by FloatOffsetValue.wim().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FloatOffsetProperty : CssProperty<FloatOffsetValue>
{
	internal FloatOffsetProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(PropertyType.FloatOffset, nameToken, valueTokens)
	{
	}

	internal FloatOffsetProperty(FloatOffsetValue value)
		: base(PropertyType.FloatOffset, value)
	{
	}

	private FloatOffsetProperty()
	{
	}

	internal override FloatOffsetValue ParseValue(IList<CssNode> tokens)
	{
		return new FloatOffsetValue(tokens);
	}

	protected override CssProperty<FloatOffsetValue> CreateInstance()
	{
		return new FloatOffsetProperty();
	}

	public static FloatOffsetProperty CreateDefault()
	{
		return new FloatOffsetProperty(FloatOffsetValue.wim());
	}
}
