/// <summary>
/// Holds four integer edge offsets (left, top, right and bottom), all zero by default.
/// </summary>
internal class Insets
{
	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;

	internal Insets()
	{
		Left = 0;
		Top = 0;
	}

	internal Insets(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}
}
