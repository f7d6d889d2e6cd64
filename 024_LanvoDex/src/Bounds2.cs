/// <summary>
/// Holds a start and an end ScaleValue, both starting at ScaleValue(0.0). Clone builds a new
/// instance and passes both current values to it through the setters.
/// </summary>
internal class Bounds2
{
	private ScaleValue start = new ScaleValue(0.0);

	private ScaleValue end = new ScaleValue(0.0);

	public ScaleValue Start()
	{
		return start;
	}

	public void SetStart(ScaleValue value)
	{
		start = value;
	}

	public ScaleValue End()
	{
		return end;
	}

	public void SetEnd(ScaleValue value)
	{
		end = value;
	}

	public Bounds2 Clone()
	{
		Bounds2 result = new Bounds2();
		result.SetEnd(End());
		result.SetStart(Start());
		return result;
	}
}
