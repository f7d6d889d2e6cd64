/// <summary>
/// Holds a mode, a timeout in milliseconds (100000 by default), an interval in milliseconds and
/// optional schedule options. The seconds and minutes properties convert to and from the stored
/// milliseconds, truncating, and get_Schedule creates schedule options on first request.
/// </summary>
internal class TimerSettings
{
	private FontFamilyKind mode;

	internal int TimeoutMs;

	internal int IntervalMs;

	internal ScheduleOptions Schedule;

	internal TimerSettings()
	{
		mode = FontFamilyKind.Default;
		TimeoutMs = 100000;
	}

	internal void CopyFrom(TimerSettings source)
	{
		mode = source.mode;
		IntervalMs = source.IntervalMs;
		TimeoutMs = source.TimeoutMs;
		// A fresh ScheduleOptions is filled from the source so the two do not share one; a null
		// source schedule leaves this one unchanged.
		if (source.Schedule != null)
		{
			Schedule = new ScheduleOptions();
			Schedule.ajga(source.Schedule);
		}
	}

	internal FontFamilyKind Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	public double TimeoutSeconds
	{
		get
		{
			return (float)TimeoutMs / 1000f;
		}
		set
		{
			// Truncates toward zero: 1.5 gives 1500 ms and 0.0015 gives 1 ms.
			TimeoutMs = (int)(value * 1000.0);
		}
	}

	public double IntervalMinutes
	{
		get
		{
			return (float)IntervalMs / 60000f;
		}
		set
		{
			// For example, 2.5 minutes becomes 150000 ms.
			IntervalMs = (int)(value * 60000.0);
		}
	}

	internal ScheduleOptions get_Schedule()
	{
		if (Schedule == null)
		{
			Schedule = new ScheduleOptions();
		}
		return Schedule;
	}

	internal void set_Schedule(ScheduleOptions value)
	{
		Schedule = value;
	}
}
