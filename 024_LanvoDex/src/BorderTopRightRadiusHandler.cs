/*
 * Turns parsed component values for the top-right border radius into a BorderRadiusValue, with the
 * two non-private constructors passing that property type to the ComponentFactory base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopRightRadiusHandler : ComponentFactory<BorderRadiusValue>
{
	internal BorderTopRightRadiusHandler(ComponentValue A_0, IList<ComponentValue> A_1)
		: base(PropertyType.BorderTopRightRadius, A_0, A_1)
	{
	}

	internal BorderTopRightRadiusHandler(BorderRadiusValue A_0)
		: base(PropertyType.BorderTopRightRadius, A_0)
	{
	}

	private BorderTopRightRadiusHandler()
	{
	}

	internal override BorderRadiusValue CreateValue(IList<ComponentValue> A_0)
	{
		// An empty list fails with a parse error instead of producing a value.
		if (A_0.Count == 0)
		{
			throw new CssParseException(iru());
		}
		return new BorderRadiusValue(A_0);
	}

	/// <summary>
	/// Uses the parameterless constructor, which passes nothing to the base.
	/// </summary>
	protected override ComponentFactory<BorderRadiusValue> CreateInstance()
	{
		return new BorderTopRightRadiusHandler();
	}

	public static BorderTopRightRadiusHandler CreateDefault()
	{
		return new BorderTopRightRadiusHandler(BorderRadiusValue.rih());
	}
}
