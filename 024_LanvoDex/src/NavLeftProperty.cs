/*
 * Models nav-left: ParseValue reads one value via a CssTokenReader over the name and value tokens
 * and wraps it in NavLeftValue, and CreateDefault returns auto.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavLeftProperty : CssProperty<NavLeftValue>
{
	internal NavLeftProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> valueTokens)
		: base(PropertyType.NavLeft, nameToken, valueTokens)
	{
	}

	/// <summary>
	/// The value constructor is private, so outside this class a preset instance only comes from
	/// CreateDefault.
	/// </summary>
	private NavLeftProperty(NavLeftValue forcedValue)
		: base(PropertyType.NavLeft, forcedValue)
	{
	}

	private NavLeftProperty()
	{
	}

	internal override NavLeftValue ParseValue(System.Collections.Generic.IList<ComponentValue2> tokens)
	{
		var dl = new CssTokenReader(GetNameToken(), tokens);
		return new NavLeftValue(dl.ReadValue());
	}

	protected override CssProperty<NavLeftValue> CreateEmpty()
	{
		return new NavLeftProperty();
	}

	internal static NavLeftProperty CreateDefault()
	{
		return new NavLeftProperty(NavLeftValue.Auto());
	}
}
