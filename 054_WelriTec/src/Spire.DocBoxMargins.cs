/// <summary>
/// Holds four integer margins, one per box edge; the empty constructor leaves every edge at zero.
/// </summary>
internal class BoxMargins
{
	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;

	internal BoxMargins()
	{
		Left = 0;
		Top = 0;
	}

	internal BoxMargins(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}
}
