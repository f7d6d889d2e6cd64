/// <summary>
/// Holds two double values and two flags as plain mutable state with no checks; a new instance
/// starts with both numbers zero and both flags false.
/// </summary>
internal class ScaleSettings
{
	private double ratio;
	private double offset;
	private bool isEnabled;
	private bool isVisible;

	public ScaleSettings()
	{
	}

	internal double Ratio
	{
		get { return ratio; }
		set { ratio = value; }
	}

	internal double Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	internal bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	internal bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}
}
