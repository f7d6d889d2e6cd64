/*
 * Element that holds child elements within a rectangle; Accept reports its tag and bounds, visits
 * each child in order, then closes the container.
 */
using System.Drawing;

internal partial class BoundedContainer : Element
{
	internal RectangleF Bounds {
		get { return bounds; }
		set { bounds = value; }
	}

	internal BoundedContainer(LayoutContext2 context) : base(context) {
		bounds = RectangleF.Empty;
	}

	internal override void Accept(IVisitor visitor) {
		visitor.BeginContainer(GetTag(), Bounds);
		foreach (Element child in this)
			child.Accept(visitor);
		visitor.EndContainer();
	}
}
