/// <summary>
/// Holds four public, mutable edge coordinates, given to the constructor as left, top, right and
/// bottom; the parameterless constructor leaves them all zero.
/// </summary>
internal class Rect2
{
	public double Left;

	public double Top;

	public double Right;

	public double Bottom;

	public Rect2()
	{
		Left = 0d;
		Top = 0d;
		Right = 0d;
		Bottom = 0d;
	}

	public Rect2(double A_0, double A_1, double A_2, double A_3)
	{
		Left = A_0;
		Top = A_1;
		Right = A_2;
		Bottom = A_3;
	}
}
