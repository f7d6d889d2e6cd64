/// <summary>
/// Stores four integer edge offsets, and CopyFrom overwrites all four with another instance's
/// values.
/// </summary>
internal class Insets2
{
	internal int Left;
	internal int Top;
	internal int Right;
	internal int Bottom;

	internal void CopyFrom(Insets2 source)
	{
		Left = source.Left;
		Top = source.Top;
		Right = source.Right;
		Bottom = source.Bottom;
	}
}
