// Written from its callers (ColumnBalancer.BalanceColumns rra(), FontResolver.DrawDistributedText/.RotatePoint/.DrawTextLine carriedText): the paginator whose column
// cursor a layout pass moves, and the text a field-marker run carries in its place.
using WelriTec;

internal partial class FontResolver
{
	/// <summary>
	/// The text that stands for each 0x16 field marker of a run when it is measured and drawn: a space (the twin
	/// ParagraphLayouter's LeadingText, spr_.5 bzz).
	/// </summary>
	private string carriedText = ' '.ToString();

	/// <summary>
	/// The paginator whose column cursor (column index and column offset) the pass moves when the column balancer rewinds
	/// or restarts a section's columns: the page visitor of the pass (Context, set by SectionLayouter.LayoutContent), or
	/// the paginator a header/footer DualPassVisitor works for (twins BodyLayouter cvf(), DocumentLayouter2 nvi(),
	/// BodyLayoutPass elz()).
	/// </summary>
	internal DocumentPaginator rra()
	{
		DocumentPaginator.DualPassVisitor visitor = Context as DocumentPaginator.DualPassVisitor;
		if (visitor != null)
		{
			return visitor.Owner;
		}
		return Context as DocumentPaginator;
	}
}

internal partial class FontResolver
{
	/// <summary>
	/// The text that stands for the 0x16 marker of an underlined run (FontResolver.DrawTextLine; the twin ParagraphLayouter's
	/// NoBreakSpaceText): a no-break space, so the underline is drawn under it.
	/// </summary>
	private string secondaryText = '\u00A0'.ToString();
}
