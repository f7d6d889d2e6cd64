/*
 * Exposes computed flex layout values from a CssContext2. Each accessor gets the property's
 * handler, passing a newly created default handler, and then unwraps its value as a number, a
 * keyword or a length.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class FlexProperties : ComputedPropertyBase
{
	internal FlexProperties(CssContext2 container)
		: base(container)
	{
	}

	[SpecialName]
	public float FlexGrow()
	{
		// Grow and shrink factors are stored as lengths, so the plain number is taken out of the
		// length.
		return GetProperty<FlexGrowHandler>(PropertyType.FlexGrow, FlexGrowHandler.CreateDefault()).GetValue().GetLength()
			.GetNumber();
	}

	[SpecialName]
	public float FlexShrink()
	{
		return GetProperty<FlexShrinkHandler>(PropertyType.FlexShrink, FlexShrinkHandler.CreateDefault()).GetValue().GetLength()
			.GetNumber();
	}

	[SpecialName]
	public FlexDirection FlexDirection()
	{
		return GetProperty<FlexDirectionHandler>(PropertyType.FlexDirection, FlexDirectionHandler.CreateDefault()).GetValue()
			.GetKeyword();
	}

	[SpecialName]
	public FlexWrap FlexWrap()
	{
		return GetProperty<FlexWrapHandler>(PropertyType.FlexWrap, FlexWrapHandler.CreateDefault()).GetValue().GetKeyword();
	}

	[SpecialName]
	public CssLength FlexBasis()
	{
		return GetProperty<FlexBasisHandler>(PropertyType.FlexBasis, FlexBasisHandler.CreateDefault()).GetValue().GetLength();
	}
}
