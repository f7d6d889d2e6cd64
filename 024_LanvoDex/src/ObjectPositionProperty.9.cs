/*
 * Defines the ObjectPosition property, whose value is an ObjectPositionValue built from the whole
 * token list, or a default from ObjectPositionValue.lfm().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ObjectPositionProperty : PropertyBase<ObjectPositionValue>
{
	private ObjectPositionProperty()
	{
	}

	internal ObjectPositionProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.ObjectPosition, nameToken, valueTokens)
	{
	}

	internal ObjectPositionProperty(ObjectPositionValue value)
		: base(PropertyType.ObjectPosition, value)
	{
	}

	/// <summary>
	/// Checks only for an empty list, then hands every token to a single ObjectPositionValue; any
	/// checking of the tokens themselves happens in that constructor.
	/// </summary>
	internal override ObjectPositionValue ParseValue(IList<CssToken> tokens)
	{
		if (tokens.Count == 0)
		{
			throw new CssParseException(itj());
		}
		return new ObjectPositionValue(tokens);
	}

	protected override PropertyBase<ObjectPositionValue> CreateInstance()
	{
		return new ObjectPositionProperty();
	}

	public static ObjectPositionProperty CreateDefault()
	{
		return new ObjectPositionProperty(ObjectPositionValue.lfm());
	}
}
