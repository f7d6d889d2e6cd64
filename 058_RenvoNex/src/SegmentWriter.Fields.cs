// Fields of SegmentWriter (pending attribute segments of the HTML writer's tag callback) that its members use and no copy
// declares: the three segment slots (an array of values: Enqueue fills yht[yhx] without creating one), their count and the
// writer they go to; Segment is the slot: the name id, its text and the read position CopyPart advances.
internal partial class SegmentWriter
{
	private Segment[] yht;
	private int yhx;
	private HtmlWriter yhy;

	// The default attribute part and the two tag parts the static constructor makes (twin MarkupWriter's
	// completeAttributePart / nameWithAttributesPart / namePart).
	private static AttributeInfo yhu;
	private static TagInfo yhv;
	private static TagInfo yhw;

	private struct Segment
	{
		internal ContentType2 yia;
		internal string yib;
		internal int yic;
	}
}
