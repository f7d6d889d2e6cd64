namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// How a shape is drawn in black-and-white mode; the numbers are the codes of the Office drawing format.
	/// </summary>
	public enum BWMode
	{
		Color = 0,
		Automatic = 1,
		GrayScale = 2,
		LightGrayScale = 3,
		InverseGray = 4,
		GrayOutline = 5,
		BlackTextLine = 6,
		HighContrast = 7,
		Black = 8,
		White = 9,
		DontShow = 10
	}
}
