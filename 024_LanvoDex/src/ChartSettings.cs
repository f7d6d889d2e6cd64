/// <summary>
/// Holds chart settings as bounded integers plus an on/off flag; each bounded setter ignores
/// out-of-range values and keeps the previous value rather than throwing or clamping.
/// </summary>
internal class ChartSettings
{
	private bool initialized;

	private bool enabled;

	private int distance = 100;

	private int altitude = 100;

	private int level = 30;

	private int latitude = 15;

	private int heading = 20;

	internal int Distance
	{
		get
		{
			return this.distance;
		}
		set
		{
			// The range is inclusive, so 20 and 2000 are accepted, while 10 leaves the distance at
			// 100.
			if (value < 20 || value > 2000)
			{
				return;
			}
			this.distance = value;
		}
	}

	internal int Altitude
	{
		get
		{
			return this.altitude;
		}
		set
		{
			if (value < 5 || value > 500)
			{
				return;
			}
			this.altitude = value;
		}
	}

	internal int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			if (value < 0 || value > 100)
			{
				return;
			}
			this.level = value;
		}
	}

	internal bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}

	internal int Latitude
	{
		get
		{
			return this.latitude;
		}
		set
		{
			if (value < -90 || value > 90)
			{
				return;
			}
			this.latitude = value;
		}
	}

	internal int Heading
	{
		get
		{
			return this.heading;
		}
		set
		{
			// This is set before the range check, so even a rejected heading such as 400 marks the
			// settings as initialized.
			this.initialized = true;
			if (value < 0 || value > 360)
			{
				return;
			}
			this.heading = value;
		}
	}

	internal bool Initialized
	{
		get
		{
			return this.initialized;
		}
	}

	public ChartSettings()
	{
	}
}
