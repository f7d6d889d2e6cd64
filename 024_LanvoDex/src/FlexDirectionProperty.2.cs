using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Value of FlexDirection property
/// </summary>
internal class FlexDirectionProperty : PropertyBase<FlexDirection>
{
	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="source">Source</param>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal FlexDirectionProperty(CssToken source, IList<CssToken> valueParts)
		: base(PropertyType.FlexDirection, source, valueParts)
	{}

	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal FlexDirectionProperty(FlexDirection valueParts)
		: base(PropertyType.FlexDirection, valueParts)
	{}

	/// <summary>
	/// Private constructor.
	/// </summary>
	private FlexDirectionProperty()
	{}

	/// <summary>
	/// Creates instance of value.
	/// </summary>
	/// <returns>Created instance.</returns>
	protected override PropertyBase2<EnumValue<FlexDirection>> CreateValue()
	{
		return new FlexDirectionProperty();
	}

	/// <summary>
	/// Gets value equal to initial value.
	/// </summary>
	/// <returns>Value representation of initial value.</returns>
	public static FlexDirectionProperty CreateRow()
	{
		return new FlexDirectionProperty(FlexDirection.Row);
	}
}
