using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DropInitialAfterAlignProperty : PropertyBase<AlignmentBaseline>
{
	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="source">Source</param>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal DropInitialAfterAlignProperty(CssToken source, IList<CssToken> valueParts)
		: base(PropertyType.DropInitialAfterAlign, source, valueParts)
	{}

	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal DropInitialAfterAlignProperty(AlignmentBaseline valueParts)
		: base(PropertyType.DropInitialAfterAlign, valueParts)
	{}

	/// <summary>
	/// Private constructor.
	/// </summary>
	private DropInitialAfterAlignProperty()
	{}

	/// <summary>
	/// Creates instance of value.
	/// </summary>
	/// <returns>Created instance.</returns>
	protected override PropertyBase2<EnumValue<AlignmentBaseline>> CreateValue()
	{
		return new DropInitialAfterAlignProperty();
	}

	/// <summary>
	/// Gets value equal to initial value.
	/// </summary>
	/// <returns>Value representation of initial value.</returns>
	public static DropInitialAfterAlignProperty CreateBaseline()
	{
		return new DropInitialAfterAlignProperty(AlignmentBaseline.Baseline);
	}
}
