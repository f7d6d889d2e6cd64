/// <summary>
/// Holds a Left and Top offset along with nested section and anchor enums; the constructor sets
/// both offsets to zero.
/// </summary>
internal struct ShapeOffset
{
	public enum ShapeSection
	{
		Header = 0, 
		Body = 1, 
		Footer = 2, 
		Margin = 3, 
		Border = 4, 
		Padding = 5
	}

	public enum TextAnchor
	{
		Start = 0, 
		Center = 1, 
		End = 2
	}

	public int Left;

	public int Top;

	public ShapeOffset(int value)
	{
		Left = 0;
		Top = 0;
	}
}
