/*
 * Holds bezier points in an ArrayList that Items exposes directly, and passes itself to an
 * ExportState visitor.
 */
using System.Collections;

internal partial class BezierPointList : TreeNode {
	public BezierPointList() {
		items = new ArrayList();
	}
	public void Add(BezierPoint point) {
		items.Add(point);
	}
	public ArrayList Items {
		get {
			return items;
		}
	}
	public override void Accept(ExportState visitor) {
		visitor.Visit(this);
	}
}
