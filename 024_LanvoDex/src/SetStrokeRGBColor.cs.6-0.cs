/// <summary>
/// Pause-before CSS property, defaulting to a zero unitless number, that computes its value by
/// resolving the ValueIterator's current component through TimeResolver and pairing that component
/// with the resolved value.
/// </summary>
internal class PauseBeforeProperty : CssProperty<ComputedCssValue>
{
	/// <summary>
	/// Each read builds a fresh instance instead of returning a shared one.
	/// </summary>
	public static PauseBeforeProperty Instance => new PauseBeforeProperty(new ComputedCssValue(CssComponentValue.CreateEmpty(), new CssValue(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));

	private PauseBeforeProperty()
	{
	}

	internal PauseBeforeProperty(ComputedCssValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, value)
	{
	}

	internal PauseBeforeProperty(CssComponentValue value, System.Collections.Generic.IList<CssComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, value, values)
	{
	}

	internal override ComputedCssValue Compute(System.Collections.Generic.IList<CssComponentValue> values)
	{
		ValueIterator iterator = new ValueIterator(Value, values);
		CssValue value;
		// Only the current component is resolved; when resolution fails, the exception carries
		// that component.
		if (!new TimeResolver(true).ResolveAsLength(iterator.Current, out value))
		{
			throw new InvalidValueException(iterator.Current);
		}
		return new ComputedCssValue(iterator.Current, value);
	}

	protected override CssProperty<ComputedCssValue> CreateInstance()
	{
		return new PauseBeforeProperty();
	}
}
