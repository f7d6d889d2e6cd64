// Written from its caller: the column balancer (ColumnBalancer.LayoutObject) skips a paragraph whose mark is hidden when
// hidden text is not rendered (ToPdfParameterList.IsHidden) and the paragraph shows nothing else. The readable copies of the
// same statement name the test JustHasGraph (BodyLayouter.4:79), HasOnlyHiddenText (FrameLayoutEngine.4:92), HasOnlyBreak
// (ColumnBalancer.4.2:50) and IsTocParagraph (BodyLayoutPass.7:123); the branch depends on whether hidden text is rendered,
// which fits only the hidden-text test. An empty paragraph holds no visible text (the readers' hidden separator paragraphs
// between two tables, e.g. DocumentBuilder2.CreateHiddenParagraph, are skipped by it).
using WelriTec.Fields;

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Whether every item of the paragraph is hidden text (true for a paragraph with no items).
		/// </summary>
		internal bool HasOnlyHiddenText()
		{
			foreach (DocumentObject item in Items)
			{
				TextRange range = item as TextRange;
				if (range == null || !range.CharacterFormat.Hidden)
				{
					return false;
				}
			}
			return true;
		}
	}
}
