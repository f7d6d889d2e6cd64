/// <summary>
/// Holds rendering options. Dpi defaults to 150, and its setter silently ignores values below 0 or
/// above 500, while 0 and 500 themselves are accepted. Both ChartLines option sets are created on
/// first read, and IsEnabled starts false.
/// </summary>
internal class RenderingSettings
{
	internal int Dpi
	{
		get
		{
			return dpi;
		}
		set
		{
			if (value < 0)
			{
				return;
			}

			if (value > 500)
			{
				return;
			}

			dpi = value;
		}
	}

	internal ChartLines OverrideOptions
	{
		get
		{
			if (overrideOptions == null)
			{
				overrideOptions = new ChartLines();
			}

			return overrideOptions;
		}
	}

	internal ChartLines BaseOptions
	{
		get
		{
			if (baseOptions == null)
			{
				baseOptions = new ChartLines();
			}

			return baseOptions;
		}
	}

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

	private int dpi = 150;

	private ChartLines baseOptions;

	private ChartLines overrideOptions;

	private bool isEnabled;
}
