/// <summary>
/// An effect whose only added data is an AxisCollection in Style, which is null until it is set.
/// </summary>
internal class ElementWithStyle : EffectBase
{
	private AxisCollection style;

	public ElementWithStyle(IThemeResolver resolver)
		: base(resolver)
	{
	}

	public AxisCollection Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}
}
