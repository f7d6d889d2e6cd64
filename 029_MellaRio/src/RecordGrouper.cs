// Written from its callers (PageSectionStack.AddCell, TableRenderer.DrawPageContent; the twin PrintLayout.AddCells
// asks RowCollector the same over SplitSegment runs): a right-to-left text put in display order, over the PDF path's runs
// (Segment2). The reordering itself is RowCollector's (levels, shaping of the Arabic runs, mirrored brackets); its pieces,
// one character each in display order, take the font and limit of the run they come from.
using System.Collections;

internal class RecordGrouper : RowCollector
{
    // One run: its characters in display order.
    internal ArrayList wti(Segment2 segment)
    {
        SplitSegment source = new SplitSegment();
        source.Text = segment.Text;
        ArrayList result = new ArrayList();
        foreach (SplitSegment piece in ReorderSegments(source))
        {
            Segment2 run = new Segment2();
            run.Text = piece.Text;
            run.Token = segment.Token;
            run.Limit = segment.Limit;
            result.Add(run);
        }
        return result;
    }

    // A cell's runs, in place: each run's characters in display order, then the whole line reversed (as
    // RowCollector.ReverseSegments does for its runs).
    internal void wti(ArrayList segments)
    {
        ArrayList result = new ArrayList();
        for (int i = 0; i < segments.Count; i++)
        {
            result.AddRange(wti((Segment2)segments[i]));
        }
        result.Reverse();
        segments.Clear();
        segments.AddRange(result);
    }
}
