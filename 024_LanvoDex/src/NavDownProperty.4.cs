using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Nav-Down property.
/// </summary>
internal class NavDownProperty : CssPropertyBase<NavValue>
{
	#region Constructor

	internal NavDownProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.NavDown, representative, values)
	{
	}

	private NavDownProperty(NavValue value)
		: base(PropertyType.NavDown, value)
	{
	}

	private NavDownProperty()
	{
	}

	#endregion

	#region Overrides of CssPropertyBase<NavValue>

	/// <summary>
	/// Method called to process this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <returns>The processed property value.</returns>
	internal override NavValue ParseValue(IList<CssToken2> values)
	{
		// The token is wrapped without checks, and no important flag is recorded.
		CssValueParser sequence = new CssValueParser(GetRepresentative(), values);
		return new NavValue(sequence.GetToken());
	}

	protected override CssPropertyBase<NavValue> CreateEmpty()
	{
		return new NavDownProperty();
	}

	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	internal static NavDownProperty DefaultNavDown()
	{
		// The default is the auto navigation value.
		return new NavDownProperty(NavValue.Auto());
	}
	#endregion
}
