/*
 * Defines the pause shorthand. Expand splits its tokens into a pause-before and a pause-after
 * property, and CreateDefaults gives the default pair in the same before-then-after order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type pause.
/// </summary>
internal class PauseProperty : ShorthandProperty
{
	/// <summary>
	///     New instance of class with given token and list of other
	///     tokens.
	/// </summary>
	internal PauseProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.Pause, token, list)
	{
	}

	private PauseProperty()
	{
	}

	protected override StyleTermList Expand(IList<TokenReader> tokens, StyleTermList toReturn)
	{
		// Two tokens assign the first to before and the second to after. One token is copied to
		// both, so "pause: 2s" yields before 2s and after 2s. Zero tokens, or three or more,
		// throw.
		switch (tokens.Count)
		{
			case 2:
				// Each part gets the shorthand's own token plus a one-element array holding its
				// single value token.
				toReturn.Add(new PauseBeforeProperty(GetToken(), new TokenReader[] { tokens[0] }));
				toReturn.Add(new PauseAfterProperty(GetToken(), new TokenReader[] { tokens[1] }));
				break;
			case 1:
				toReturn.Add(new PauseBeforeProperty(GetToken(), new TokenReader[] { tokens[0] }));
				toReturn.Add(new PauseAfterProperty(GetToken(), new TokenReader[] { tokens[0] }));
				break;
			default:
				throw new CssParseException(GetToken());
		}

		return toReturn;
	}

	protected override StyleTermList CreateDefaults()
	{
		// A new list is filled here, unlike Expand, which adds to the list it is given.
		StyleTermList toReturn = new StyleTermList();
		toReturn.Add(PauseBeforeProperty.DefaultValue());
		toReturn.Add(PauseAfterProperty.DefaultValue());
		return toReturn;
	}

	protected override TypedStyleProperty<ShorthandValue> CreateInstance()
	{
		return new PauseProperty();
	}
}
