/// <summary>
/// Holds a transition-name CSS value, tagged with the TransitionProperty type, built from parsed
/// component values or from a ready CssValue3. Parsing keeps only the first component, so the list
/// must be non-empty. The protected override returns a fresh instance made with the private
/// parameterless constructor, while CreateDefault wraps the value returned by CssValue3.afqz().
/// </summary>
internal class TransitionNameProperty : CssProperty<CssValue3> {
	internal TransitionNameProperty(ComponentValue2 value, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionProperty, value, values)
	{
	}

	private TransitionNameProperty()
	{
	}

	internal TransitionNameProperty(CssValue3 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionProperty, value)
	{
	}

	internal override CssValue3 __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> values)
	{
		return new CssValue3(values[0]);
	}

	protected override CssProperty<CssValue3> __n5feceb66ffc86f38d952786c()
	{
		return new TransitionNameProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TransitionNameProperty CreateDefault()
	{
		return new TransitionNameProperty(CssValue3.afqz());
	}
}
