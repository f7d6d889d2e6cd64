namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Direction of the text in a shape; the numbers are the text flow codes of the Office drawing format.
	/// </summary>
	public enum TextOrientation
	{
		Horizontal = 0,
		Downward = 1,
		Upward = 2,
		HorizontalRotatedFarEast = 4,
		VerticalFarEast = 5
	}
}
