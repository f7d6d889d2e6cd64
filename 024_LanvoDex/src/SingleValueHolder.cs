/// <summary>
/// Keeps one CellRow behind a property that stores assignments unchecked; it holds the field's
/// default until first set.
/// </summary>
internal class SingleValueHolder : EffectProcessorBase
{
	private CellRow target;

	public SingleValueHolder(ParentContext context)
		: base(context)
	{
	}

	public CellRow Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}
}
