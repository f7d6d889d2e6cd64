/// <summary>
/// An integer rectangle given by four edges; CopyFrom overwrites all four from another rectangle.
/// </summary>
internal class Rect
{
	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;

	internal void CopyFrom(Rect other)
	{
		Left = other.Left;
		Top = other.Top;
		Right = other.Right;
		Bottom = other.Bottom;
	}
}
