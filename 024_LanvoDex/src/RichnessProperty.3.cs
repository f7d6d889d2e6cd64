using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Value of Richness property
/// </summary>
internal class RichnessProperty : PropertyBase2<LengthValue2>
{
	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="source">Source</param>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal RichnessProperty(CssToken source, IList<CssToken> valueParts)
		: base(PropertyType.Richness, source, valueParts)
	{}

	/// <summary>
	/// Internal constructor.
	/// </summary>
	/// <param name="valueParts">Value parts that compose value.</param>
	internal RichnessProperty(LengthValue2 valueParts)
		: base(PropertyType.Richness, valueParts)
	{}

	/// <summary>
	/// Private constructor.
	/// </summary>
	private RichnessProperty()
	{}

	/// <summary>
	/// Creates value from list of value parts.
	/// </summary>
	/// <param name="valueParts">Value parts that compose value.</param>
	/// <returns>If value parts are correct returns value instance, otherwise an exception is thrown.</returns>
	internal override LengthValue2 Parse(IList<CssToken> valueParts)
	{
		ValueReader valuesUtils = new ValueReader(this.izg(), valueParts);

		CssLength richness;
		if (!new CssLengthParser(true).__n5feceb66ffc86f38d952786c(valuesUtils.addn(), out richness))
		{
			throw new CssParseException(valuesUtils.addn());
		}

		if (richness.jjn() != CssUnitType.Number)
		{
			throw new CssParseException(valuesUtils.addn());
		}
		else if (richness.jjp() < 0 || richness.jjp() > 100)
		{
			throw new CssParseException(valuesUtils.addn());
		}

		return new LengthValue2(valuesUtils.addn(), richness);
	}

	/// <summary>
	/// Creates instance of value.
	/// </summary>
	/// <returns>Created instance.</returns>
	protected override PropertyBase2<LengthValue2> CreateValue()
	{
		return new RichnessProperty();
	}

	/// <summary>
	/// Gets value equal to initial value.
	/// </summary>
	/// <returns>Value representation of initial value.</returns>
	public static RichnessProperty CreateDefault()
	{
		return new RichnessProperty(new LengthValue2(CssToken.yjs(), new CssLength(50f, CssUnitType.Number)));
	}
}
