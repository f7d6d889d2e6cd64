using System.Drawing;

// The state half of the inline text element (the 015 file's bodies use these names; its twin
// FlowTextElement names them currentBounds/page/fontStyle/DefaultMargin/DefaultScale).
internal partial class PageElementSequence
{
	// Bounds of the element, grown by Merge.
	private RectangleF akxi;

	// The wrapped text element.
	private TextElement5 akxj;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle akxk;

	// Spacing ratio (0.3) and opacity (1) every text element reports; set by the static constructor.
	private static float akxl;

	private static float akxm;
}
