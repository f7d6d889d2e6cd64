/// <summary>
/// Holds a fixed range (origin, extent) and a window (position, width) that starts equal to it. The
/// interface's IsValid tests a value against the range within the configured tolerance, and its
/// Scale adds the offset and then clamps the result into the window. The public IsValid(double) and
/// Scale(double) overloads set position and offset.
/// </summary>
internal class SliderRange : IMeasureConverter
{
	private double origin;

	private double position;

	private double width;

	private double offset;

	private double extent;

	public double Origin()
	{
		return origin;
	}

	public double Extent()
	{
		return extent;
	}

	public double Position()
	{
		return position;
	}

	public void IsValid(double value)
	{
		position = value;
	}

	public double Offset()
	{
		return offset;
	}

	public void Scale(double value)
	{
		offset = value;
	}

	public double Width()
	{
		return width;
	}

	public void Width(double value)
	{
		width = value;
	}

	public SliderRange(double start, double length)
	{
		origin = start;
		extent = length;
		position = start;
		width = length;
	}

	public bool IsWithin(double value)
	{
		if (value >= origin - AppConfig.Current().Tolerance() && value <= origin + extent + AppConfig.Current().Tolerance())
		{
			return true;
		}
		// Below the first band, only a negative extent can match. With origin 10, extent -5 and
		// tolerance 0.1, the value 7 fails both earlier tests and then passes 7 >= 4.9.
		if (value > origin + AppConfig.Current().Tolerance())
		{
			return false;
		}
		return value >= origin + extent - AppConfig.Current().Tolerance();
	}

	bool IMeasureConverter.IsValid(double value)
	{
		return IsWithin(value);
	}

	public double Advance(double value)
	{
		double result = value + offset;
		// An overshoot lands one Step inside the edge it passed: with position 0, width 10, offset
		// 3 and Step 0.5, the value 9 becomes 12 and then 9.5.
		if (width > 0.0)
		{
			if (result > position + width)
			{
				result = position + width - AppConfig.Current().Step();
			}
			else if (result < position)
			{
				result = position + AppConfig.Current().Step();
			}
		}
		else
		{
			if (result < position + width)
			{
				result = position + width + AppConfig.Current().Step();
			}
			if (result > position)
			{
				result = position - AppConfig.Current().Step();
			}
		}
		return result;
	}

	double IMeasureConverter.Scale(double value)
	{
		return Advance(value);
	}
}
