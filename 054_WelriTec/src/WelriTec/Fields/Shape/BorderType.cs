namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Side of a shape border.
	/// </summary>
	public enum BorderType
	{
		Top = 0,
		Left = 1,
		Bottom = 2,
		Right = 3,
		Horizontal = 4,
		Vertical = 5,
		DiagonalDown = 6,
		DiagonalUp = 7
	}
}
