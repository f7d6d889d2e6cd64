/// <summary>
/// A chart source with a settable opacity, which starts as a BaselineKind built from zero.
/// </summary>
internal class OpacityState : ChartSourceBase
{
	private BaselineKind opacity = new BaselineKind(0.0);

	public BaselineKind Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}

	public OpacityState(ChartSourceSettings settings)
		: base(settings)
	{
	}
}
