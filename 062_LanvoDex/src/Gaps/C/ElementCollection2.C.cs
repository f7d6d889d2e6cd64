using System.Drawing;

// The state half of the element group the 062 file's bodies use (015 twin: ContentNode2's
// items/isDirty/sortedItems/location/fontStyle/centroid/averageArea/density).
internal partial class ElementCollection2
{
	internal ElementFlow elementStore;

	private bool layoutDirty;

	private ElementBuffer currentRow;

	private PointF anchorPoint;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	private PointF cachedCentroid;

	private float cachedAverageArea;

	private float cachedDensity;

	// 015 callers' names (twin ContentNode2: Add, Recalculate).
	internal bool Add(BaseElement element)
	{
		return AddElement(element);
	}

	internal void Recalculate()
	{
		UpdateLayout();
	}

	// Set by the static constructor: the index of no item and the unset extent.
	private static int emptyIndex;

	private static float unsetDimension;
}
