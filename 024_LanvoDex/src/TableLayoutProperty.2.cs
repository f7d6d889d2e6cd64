using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Value of TableLayout property
/// </summary>
internal class TableLayoutProperty : PropertyBase<TableLayout>
{
	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="source">Source</param>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal TableLayoutProperty(CssToken source, IList<CssToken> valueParts)
		: base(PropertyType.TableLayout, source, valueParts)
	{}

	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal TableLayoutProperty(TableLayout valueParts)
		: base(PropertyType.TableLayout, valueParts)
	{}

	/// <summary>
	/// Private constructor.
	/// </summary>
	private TableLayoutProperty()
	{}

	/// <summary>
	/// Creates instance of value.
	/// </summary>
	/// <returns>Created instance.</returns>
	protected override PropertyBase2<EnumValue<TableLayout>> CreateValue()
	{
		return new TableLayoutProperty();
	}

	/// <summary>
	/// Gets value equal to initial value.
	/// </summary>
	/// <returns>Value representation of initial value.</returns>
	public static TableLayoutProperty CreateAuto()
	{
		return new TableLayoutProperty(TableLayout.Auto);
	}
}
