namespace WelriTec.Documents
{
	/// <summary>
	/// What the vertical position of a floating object is measured from (the same numbering as HorizontalOrigin).
	/// </summary>
	public enum VerticalOrigin
	{
		Margin = 0,
		Page = 1,
		Paragraph = 2,
		Line = 3,
		TopMarginArea = 4,
		BottomMarginArea = 5,
		InnerMarginArea = 6,
		OuterMarginArea = 7
	}
}
