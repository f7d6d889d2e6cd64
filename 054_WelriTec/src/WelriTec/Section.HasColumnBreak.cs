// Written from its callers: Section.IsColumnsBreak, a column break was laid out in the section.
// PictureLayouter.Layout sets it (twin BookmarkTextFitter.2 sets the section layout data's flag), the page layouters
// clear it (DocumentLayouter.5.2/.4.3; twin DocumentLayouter.6) and the column balancer reads it (ColumnBalancer.BalanceColumns, twin
// .2.2) so that such a section's columns are not balanced.
internal partial class LayoutContainer2
{
	// A column break was laid out in the section (the setter is in the LayoutContainer2 half that holds the flag).
	internal bool HasColumnBreak()
	{
		return hasColumnBreak;
	}
}

namespace WelriTec
{
	public partial class Section
	{
		internal bool IsColumnsBreak
		{
			get { return (this as IHasIdentity).Identity().HasColumnBreak(); }
			set { (this as IHasIdentity).Identity().__nc2356069e9d1e79ca9243781(value); }
		}
	}
}
