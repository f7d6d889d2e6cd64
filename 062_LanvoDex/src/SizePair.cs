/// <summary>
/// Holds an int width and an int height.
/// </summary>
internal struct SizePair
{
	public int Width;

	public int Height;
}
