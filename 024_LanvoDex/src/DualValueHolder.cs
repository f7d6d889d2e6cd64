/// <summary>
/// Keeps two ScaleValue values for an effect processor, each starting as new ScaleValue(0d); both
/// properties store and return whatever is assigned, without checks.
/// </summary>
internal class DualValueHolder : EffectProcessorBase
{
	private ScaleValue primary = new ScaleValue(0d);

	private ScaleValue secondary = new ScaleValue(0d);

	public ScaleValue Primary
	{
		get
		{
			return primary;
		}
		set
		{
			primary = value;
		}
	}

	public ScaleValue Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			secondary = value;
		}
	}

	public DualValueHolder(ParentContext context)
		: base(context)
	{
	}
}
