// Written from its caller (SectionCodec.ReadBorder, the .doc section page borders).
internal partial class BorderRecord
{
	/// <summary>
	/// No border is held: no line type, width, space, shadow or frame (the colour alone draws nothing).
	/// </summary>
	internal bool IsEmpty()
	{
		return borderType == 0 && lineWidth == 0 && space == 0 && !shadow && !frame;
	}
}
