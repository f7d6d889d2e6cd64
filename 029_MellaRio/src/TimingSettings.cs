/// <summary>
/// Keeps an enabled flag that starts true and an interval stored as integer units scaled by
/// SpreadsheetConstants.EmusPerPoint, truncated on set; CopyFrom copies both values.
/// </summary>
internal class TimingSettings
{
	internal int IntervalUnits;

	private bool isEnabled = true;

	internal bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	internal double Interval
	{
		get
		{
			return IntervalUnits / SpreadsheetConstants.EmusPerPoint;
		}
		set
		{
			IntervalUnits = (int)(value * SpreadsheetConstants.EmusPerPoint);
		}
	}

	internal void CopyFrom(TimingSettings source)
	{
		isEnabled = source.isEnabled;
		IntervalUnits = source.IntervalUnits;
	}
}
