/// <summary>
/// Holds four public double margins, left, top, right and bottom, which are zero by default.
/// </summary>
internal class Margins2
{
	public double Left;

	public double Top;

	public double Right;

	public double Bottom;

	public Margins2()
	{
		Left = 0.0;
		Top = 0.0;
		Right = 0.0;
		Bottom = 0.0;
	}

	public Margins2(double left, double top, double right, double bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}
}
