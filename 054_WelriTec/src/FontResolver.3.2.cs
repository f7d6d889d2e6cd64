internal partial class FontResolver : DocumentLayouter, System.IDisposable
{
	/// <summary>
	/// Returns only the bounds computed by the overload below, discarding both flags it reports.
	/// </summary>
	internal System.Drawing.RectangleF GetParagraphBounds(WelriTec.Documents.Paragraph paragraph, LayoutItem item)
	{
		bool firstFlag = true;
		bool secondFlag = true;
		// The overload must assign both out arguments, so the true initial values never survive.
		return GetParagraphBounds(paragraph, item, out firstFlag, out secondFlag);
	}
}
