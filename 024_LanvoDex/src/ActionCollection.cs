using System.Collections;

internal partial class ActionCollection : TreeNode {
	public ActionCollection() {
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
	public override void Accept2(ExportState visitor) {
		visitor.Visit(this);
	}
}
