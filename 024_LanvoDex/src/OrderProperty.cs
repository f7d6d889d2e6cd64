/*
 * Models the CSS order property, turning its tokens into one CssValue or starting from the initial
 * value.
 */
using System.Runtime.CompilerServices;

using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OrderProperty : PropertyBase<CssValue>
{
	internal OrderProperty(CssToken token, IList<CssToken> tokens)
		: base(PropertyType.Order, token, tokens)
	{
	}

	internal OrderProperty(CssValue value)
		: base(PropertyType.Order, value)
	{
	}

	private OrderProperty()
	{
	}

	internal override CssValue Build(IList<CssToken> tokens)
	{
		// Parses all the tokens as one term sequence under this property's name, then wraps the
		// result.
		CssTermSequence sequence = new CssTermSequence(GetName(), tokens);
		sequence.Parse();
		return new CssValue(sequence.GetResult());
	}

	protected override PropertyBase<CssValue> CreateEmpty()
	{
		return new OrderProperty();
	}

	[SpecialName]
	public static OrderProperty CreateDefault()
	{
		return new OrderProperty(CssValue.CreateInitial());
	}
}
