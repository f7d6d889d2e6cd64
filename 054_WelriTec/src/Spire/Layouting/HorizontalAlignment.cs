namespace Spire.Layouting
{
	/// <summary>
	/// Horizontal alignment of the content of a laid-out line or cell.
	/// </summary>
	internal enum HorizontalAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Justify = 3,
		Distributed = 4
	}
}
