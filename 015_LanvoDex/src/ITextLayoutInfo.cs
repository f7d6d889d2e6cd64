/// <summary>
/// Reports the text anchoring type, the number of lines and the line height for a laid-out text
/// block.
/// </summary>
internal interface ITextLayoutInfo
{
	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType Anchoring();

	[System.Runtime.CompilerServices.SpecialName]
	int LineCount();

	[System.Runtime.CompilerServices.SpecialName]
	double LineHeight();
}
