/// <summary>
/// A content element with a parent group, bounds, a hyperlink source and a next sibling. Accept
/// wraps base.igo in the visitor's two hooks, and what Bounds reports for visitor.hsr decides
/// whether it visits and whether it then clears Parent. Clone copies Parent and NextSibling, while
/// ShallowCopy shares them.
/// </summary>
internal class VisualElement : ContentStream, IVisualElement {
	private ElementGroup parent;
	private ElementBounds bounds;
	private PsHyperlink source;
	private AxisShapeGroup nextSibling;

	public PsHyperlink Source {
		get { return source; }
		set { source = value; }
	}

	public ElementBounds Bounds {
		get { return bounds; }
		set { bounds = value; }
	}

	public ElementGroup Parent {
		get { return parent; }
		set { parent = value; }
	}

	public AxisShapeGroup NextSibling {
		get { return nextSibling; }
		set { nextSibling = value; }
	}

	public override void Accept(ElementVisitor visitor) {
		if (Bounds == null) {
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.igo(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			return;
		}
		if (Bounds.acyx(visitor.hsr)) {
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.igo(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			if (ElementGroup.akoj(Parent, null)) {
				Parent = null;
			}
			return;
		}
		if (!Bounds.acyz(visitor.hsr)) {
			if (ElementGroup.akoj(Parent, null)) {
				Parent = null;
			}
			return;
		}
		// On the first visit acyv is 0. It becomes the count from acyy, at least 1, with acyw set
		// to 1, and an element with a count above one is queued on visitor.hsq. For example, a
		// count of 3 sets acyv to 3 and acyw to 1.
		if (Bounds.acyv == 0) {
			int count = Bounds.acyy(visitor.hsr);
			if (count <= 1) {
				Bounds.acyv = 1;
				Bounds.acyw = 1;
			} else {
				Bounds.acyv = count;
				Bounds.acyw = 1;
				visitor.hsq.Add(this);
			}
		}
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
		base.igo(visitor);
		visitor.__nf5ca38f748a1d6eaf726b8a4(this);
		// While acyv exceeds acyw, Parent is kept for a later pass.
		if (Bounds.acyv > Bounds.acyw) {
			return;
		}
		if (ElementGroup.akoj(Parent, null)) {
			Parent = null;
		}
	}

	public void VisitChildren(int index, ChildElement[] children) {
		for (int i = 0; i < children.Length; i++) {
			igo(index++, children[i]);
		}
	}

	public VisualElement ShallowCopy() {
		return (VisualElement)MemberwiseClone();
	}

	public override ChildElement Clone() {
		VisualElement copy = (VisualElement)base.Clone();
		if (ElementGroup.akoj(Parent, null)) {
			copy.Parent = Parent.akot();
		}
		if (NextSibling != null) {
			copy.NextSibling = (AxisShapeGroup)NextSibling.Clone();
		}
		return copy;
	}
}
