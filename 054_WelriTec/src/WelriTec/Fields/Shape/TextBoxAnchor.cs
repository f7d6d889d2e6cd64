namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Where the text stands in a shape; the numbers are the anchor codes of the Office drawing format.
	/// </summary>
	public enum TextBoxAnchor
	{
		Top = 0,
		Middle = 1,
		Bottom = 2,
		TopCentered = 3,
		MiddleCentered = 4,
		BottomCentered = 5,
		TopBaseline = 6,
		BottomBaseline = 7,
		TopCenteredBaseline = 8,
		BottomCenteredBaseline = 9
	}
}
