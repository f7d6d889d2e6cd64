/// <summary>
/// A row and column pair, both zero in a default instance.
/// </summary>
internal struct Position2
{
	internal int Row;
	internal int Column;
}
