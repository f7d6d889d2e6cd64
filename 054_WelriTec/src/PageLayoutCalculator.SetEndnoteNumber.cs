// Written from its callers (the paginator DocumentPaginator.ColumnFit ApplyNoteOptions; twin PageLayouter.8, out):
// the page's running endnote number, the page counter held next to the footnote number (Distance, SetFootnoteNumber).
internal partial class PageLayoutCalculator
{
	internal void SetEndnoteNumber(int value)
	{
		Ordinal = value;
	}
}
