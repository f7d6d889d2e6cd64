/// <summary>
/// Models the NavDown CSS property: terms go to the base class with the NavDown type, ComputeValue
/// turns them into a CssValue through a CssValueResolver, and DefaultInstance builds one from an
/// already computed value.
/// </summary>
internal class CssPropertyNavDown : CssProperty<CssValue> {
	internal CssPropertyNavDown(CssTerm primitiveValue, System.Collections.Generic.IList<CssTerm> values) : 
			base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, primitiveValue, values)
	{
	}

	/// <summary>
	/// Stores a value that is already computed, which DefaultInstance relies on.
	/// </summary>
	private CssPropertyNavDown(CssValue computedValue) : 
			base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, computedValue)
	{
	}

	private CssPropertyNavDown()
	{
	}

	internal override CssValue ComputeValue(System.Collections.Generic.IList<CssTerm> values)
	{
		CssValueResolver visitor = new CssValueResolver(jft(), values);
		return new CssValue(visitor.adlq());
	}

	protected override CssProperty<CssValue> CreateDefault()
	{
        return new CssPropertyNavDown();
	}

	internal static CssPropertyNavDown DefaultInstance()
	{
		return new CssPropertyNavDown(CssValue.orq());		
	}
}
