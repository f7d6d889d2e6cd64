// PictureParagraph as the laid-out item of the LayoutBlock layouters: the interface its drawing members (PictureParagraph.cs) implement.

internal partial class PictureParagraph : LayoutElement2
{
	/// <summary>
	/// The layout data of the picture paragraph (DocumentObject.LayoutInfo, made by its CreateLayoutInfo).
	/// </summary>
	object LayoutElement2.GetLayoutInfo()
	{
		return LayoutInfo;
	}
}
