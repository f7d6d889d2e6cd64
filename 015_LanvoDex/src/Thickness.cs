/// <summary>
/// Holds four double edge values. The two-argument constructor sets Right and Bottom to zero, and
/// the static constructor makes Empty all zeros.
/// </summary>
internal struct Thickness
{
	public static Thickness Empty;

	public double Left;

	public double Top;

	public double Right;

	public double Bottom;

	public Thickness(double left, double top)
	{
		Left = left;
		Top = top;
		Bottom = 0.0;
		Right = 0.0;
	}

	public Thickness(double left, double top, double right, double bottom)
	{
		Left = left;
		Top = top;
		Bottom = bottom;
		Right = right;
	}

	static Thickness()
	{
		Empty = new Thickness(0.0, 0.0);
	}
}
