/// <summary>
/// A range whose Start and End ScaledValues both default to zero. Clone assigns this range's Start
/// and End to a new range.
/// </summary>
internal class ValueRange
{
	private ScaledValue start = new ScaledValue(0.0);

	private ScaledValue end = new ScaledValue(0.0);

	public ScaledValue Start
	{
		get
		{
			return this.start;
		}
		set
		{
			this.start = value;
		}
	}

	public ScaledValue End
	{
		get
		{
			return this.end;
		}
		set
		{
			this.end = value;
		}
	}

	public ValueRange Clone()
	{
		ValueRange range = new ValueRange();
		range.End = this.End;
		range.Start = this.Start;
		return range;
	}
}
