namespace WelriTec
{
	/// <summary>
	/// Vertical position of a floating object or table relative to what it is anchored to (the same numbering
	/// as HorizontalPosition).
	/// </summary>
	public enum VerticalPosition
	{
		None = 0,
		Top = 1,
		Center = 2,
		Bottom = 3,
		Inside = 4,
		Outside = 5,
		Inline = -1
	}
}
