/// <summary>
/// Pairs a font hierarchy, created as sprᩭ on first read, with a spacing value. Clone gives the
/// copy the font's Parent() and the same spacing. Measure processes the font against theme and
/// context, then pairs it with either the stored spacing as float or an explicit amount.
/// </summary>
internal class SpacedFont
{
	private IHierarchy font;

	private ScaledValue spacing = new ScaledValue();

	public IHierarchy get_Font()
	{
		if (font == null)
		{
			font = new sprᩭ();
		}
		return font;
	}

	public void set_Font(IHierarchy value)
	{
		font = value;
	}

	public ScaledValue get_Spacing()
	{
		return spacing;
	}

	public void set_Spacing(ScaledValue value)
	{
		spacing = value;
	}

	public SpacedFont Clone()
	{
		SpacedFont copy = new SpacedFont();
		copy.set_Font(get_Font().Parent());
		copy.set_Spacing(get_Spacing());
		return copy;
	}

	public MeasuredValue Measure(sprὐ theme, sprḧ context)
	{
		return new MeasuredValue(get_Font().Process(theme, context), (float)get_Spacing().Value());
	}

	public MeasuredValue Measure(float amount, sprὐ theme, sprḧ context)
	{
		return new MeasuredValue(get_Font().Process(theme, context), amount);
	}
}
