internal partial class DisplayOptions
{
	private bool isVisible;

	private bool isEnabled;

	private int thickness = 10;

	/// <summary>
	/// Copies the fields directly, so a thickness the Thickness setter would reject is still taken
	/// over.
	/// </summary>
	internal void CopyFrom(DisplayOptions other)
	{
		isVisible = other.isVisible;
		isEnabled = other.isEnabled;
		thickness = other.thickness;
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool IsEnabled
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

	public int Thickness
	{
		get
		{
			return thickness;
		}
		set
		{
			// Out-of-range values are silently ignored: 0..100 when visible, otherwise 1..1000, so
			// set IsVisible first.
			if (isVisible)
			{
				if (value < 0 || value > 100)
				{
					return;
				}
			}
			else if (value <= 0 || value > 1000)
			{
				return;
			}
			thickness = value;
		}
	}
}
