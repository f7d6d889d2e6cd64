namespace Spire.Layouting
{
	/// <summary>
	/// Flags of a laid-out text line: first or last line of its paragraph, ended by a line break.
	/// </summary>
	[System.Flags]
	internal enum TextLineType
	{
		FirstParagraphLine = 1,
		LastParagraphLine = 2,
		NewLineBreak = 4
	}
}
