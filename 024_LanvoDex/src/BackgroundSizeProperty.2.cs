/*
 * Models the background-size property: ParseValue turns its value tokens into a
 * BackgroundSizeValue, and CreateDefault produces auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundSizeProperty : CssProperty<BackgroundSizeValue>
{
	internal BackgroundSizeProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.BackgroundSize, nameToken, valueTokens)
	{
	}

	internal BackgroundSizeProperty(BackgroundSizeValue value)
		: base(PropertyType.BackgroundSize, value)
	{
	}

	private BackgroundSizeProperty()
	{
	}

	internal override BackgroundSizeValue ParseValue(IList<ComponentValue2> tokens)
	{
		// With no value tokens the error is raised against the name token, since there is no value
		// token to point at.
		if (tokens.Count == 0)
		{
			throw new CssParseException(GetNameToken());
		}

		return new BackgroundSizeValue(tokens);
	}

	/// <summary>
	/// Gives the base a blank instance of this subclass.
	/// </summary>
	protected override CssProperty<BackgroundSizeValue> CreateEmpty()
	{
		return new BackgroundSizeProperty();
	}

	public static BackgroundSizeProperty CreateDefault()
	{
		return new BackgroundSizeProperty(BackgroundSizeValue.Auto());
	}
}
