using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Background position property definition.
/// </summary>
internal class BackgroundPositionFactory : CssProperty<CssValueList>
{
	/// <summary>
	/// Forbidden constructor. Ensures; that a specific value is always defined.
	/// </summary>
	private BackgroundPositionFactory()
	{
	}

	internal BackgroundPositionFactory(CssValue parent, IList<CssValue> value)
		: base(PropertyType.BackgroundPosition, parent, value)
	{
	}

	internal BackgroundPositionFactory(CssValueList v) : base(PropertyType.BackgroundPosition, v)
	{
	}

	internal override CssValueList Create(IList<CssValue> value)
	{
	    // An empty list is rejected: background-position needs at least one value, so an empty
	    // parse result raises a parse error instead of building an empty list.
	    if (value.Count != 0)
	        return new CssValueList(value);
	    throw new CssParseException(Text());
	}

	protected override CssProperty<CssValueList> CreateEmpty()
	{
		// Uses the private constructor, so the empty instance is only reachable through this
		// override.
		return new BackgroundPositionFactory();
	}

	/// <summary>
	/// Default value. Every property implementation must define its own default value.
	/// </summary>
	public static BackgroundPositionFactory CreateDefault()
	{
		// Wraps the shared default list value in a new property instance.
		return new BackgroundPositionFactory(CssValueList.Default);
	}
}
