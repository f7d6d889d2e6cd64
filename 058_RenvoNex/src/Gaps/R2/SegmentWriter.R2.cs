// Fields of SegmentWriter (pending attribute segments of the HTML writer's tag callback) that its members use and no copy
// declares: the three segment slots (an array of values: Enqueue fills yht[yhx] without creating one), their count and the
// writer they go to; Segment is the slot: the name id, its text and the read position CopyPart advances.
internal partial class SegmentWriter
{
	private Segment[] yht;
	private int yhx;
	private HtmlWriter yhy;

	private struct Segment
	{
		internal ContentType2 yia;
		internal string yib;
		internal int yic;
	}
}
