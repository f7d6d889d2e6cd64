namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Line end of a shape outline; the numbers are the line end codes of the Office drawing format.
	/// </summary>
	public enum ArrowType
	{
		NoArrow = 0,
		None = 0,
		const_0 = 0,
		Arrow = 1,
		Stealth = 2,
		Diamond = 3,
		Oval = 4,
		Open = 5
	}
}
