using System.Collections;
using System.Drawing;

// The state half of the element box the 015 file's bodies use (its 062 twin ElementGroup.cs, out of
// the build, names them elements/isDirty/cursor/itemEnumerator/bounds/margin/spacing/origin/
// textStyle/location): the member locations, the dirty flag, the two cursors and the measures
// Recalculate caches.
internal partial class ElementBox
{
	private ElementCollection3 children;

	private bool dirty;

	private IEnumerator enumerator;

	private ILayerStateful cursor;

	private RectangleF cachedBounds;

	private float height;

	private float totalWidth;

	private PointF origin;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	private PointF location;

    // The count under the name of the 062 copy (ElementGroup.cs, joined): 024 ItemSequence calls it.
    internal int ElementCount()
    {
        return this.CountElements();
    }
}
