/// <summary>
/// Stores a timeout and an interval in milliseconds, together with a kind and an optional
/// CellAddress2; the defaults are a 100000 ms timeout and a zero interval. The seconds and minutes
/// accessors convert through float division, and the setters truncate, so 1.5 seconds becomes 1500
/// ms. CopyFrom builds a new CellAddress2 for the copy, but keeps the target's own one when the
/// source has none.
/// </summary>
internal class TimeoutSettings
{
	private FontFamilyKind kind;
	internal int timeoutMilliseconds;
	internal int intervalMilliseconds;
	internal CellAddress2 extraTimeouts;
	internal TimeoutSettings()
	{
		kind = FontFamilyKind.Default;
		timeoutMilliseconds = 100000;
	}
	internal void CopyFrom(TimeoutSettings source)
	{
		kind = source.kind;
		intervalMilliseconds = source.intervalMilliseconds;
		timeoutMilliseconds = source.timeoutMilliseconds;
		if (source.extraTimeouts != null)
		{
			extraTimeouts = new CellAddress2();
			extraTimeouts.CopyFrom(source.extraTimeouts);
		}
	}
	internal FontFamilyKind Kind()
	{
		return kind;
	}
	internal void SetKind(FontFamilyKind newKind)
	{
		kind = newKind;
	}
	public double TimeoutSeconds()
	{
		return timeoutMilliseconds / 1000f;
	}
	public void SetTimeoutSeconds(double seconds)
	{
		timeoutMilliseconds = (int)(seconds * 1000.0);
	}
	public double IntervalMinutes()
	{
		return intervalMilliseconds / 60000f;
	}
	public void SetIntervalMinutes(double minutes)
	{
		intervalMilliseconds = (int)(minutes * 60000.0);
	}
	internal CellAddress2 GetExtraTimeouts()
	{
		if (extraTimeouts == null)
		{
			extraTimeouts = new CellAddress2();
		}
		return extraTimeouts;
	}
	internal void SetExtraTimeouts(CellAddress2 timeouts)
	{
		extraTimeouts = timeouts;
	}
}
