// Written from its callers: the floating picture layouter PictureLayouter.LayoutPicture (twin FloatingPictureLayout.11.2:96/495
// names it GetAnchorParagraph; twins BookmarkTextFitter.10:150, FloatingLayoutChecker.9:72, InlineItemLayouter.4:130/902) takes
// the paragraph a floating picture is placed against: its cell, row and table and its layout position. The paragraph is the
// picture's own, or, for a picture in an inline content control, the control's, as the same layouters take it for the
// picture's height limit (PictureLayouter.LayoutPicture:347-350, BookmarkTextFitter.10:519-523).
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		internal Paragraph GetAnchorParagraph()
		{
			if (Owner is SDTInlineContent)
			{
				return (Owner as SDTInlineContent).OwnerParagraph;
			}
			return OwnerParagraph;
		}
	}
}
