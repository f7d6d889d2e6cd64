using System.Drawing;

// The state half of the element group the 015 file's bodies use (the 062 twin ElementCollection2,
// out of the build, names them elementStore/layoutDirty/currentRow/anchorPoint/fontStyle/
// cachedCentroid/cachedAverageArea/cachedDensity).
internal partial class ContentNode2
{
	// Internal: the row subclasses (RowCollection, 062 PointList) fill the store directly.
	internal ElementFlow items;

	private bool isDirty;

	private ElementCollection3 sortedItems;

	private PointF location;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	private PointF centroid;

	private float averageArea;

	private float density;

	// Set by the static constructor: the index of no item and the unset extent.
	private static int noIndex;

	private static float minimalValue;
}
