/// <summary>
/// Abstract base for a positioned element in a layout tree. Subclasses supply geometry, text,
/// styling and enumeration, while this class keeps only the parent link. From Bounds it derives the
/// centre and local coordinates, and it offers an upward traversal. Each node is also its own
/// enumerator, so the iteration state for Current, MoveNext and Reset lives on the node itself.
/// </summary>
internal abstract class LayoutNode : System.Collections.IEnumerable, System.Collections.IEnumerator {
	private LayoutNode parent;

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract System.Drawing.PointF Position();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract void Position(System.Drawing.PointF value);

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract System.Drawing.RectangleF Bounds();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract string Label();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract void Bounds(System.Drawing.RectangleF value);

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract System.Drawing.RectangleF ContentBounds();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract float Weight();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract System.Drawing.PointF Anchor();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract float Scale();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract string Caption();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract float Height();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract bool IsVisible();

	public abstract System.Collections.IEnumerator GetEnumerator();

	public abstract bool MoveNext();

	public abstract void Reset();

	internal abstract void Attach(PageDocument document);

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract bool IsEnabled();

	public abstract object Current { get; }

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract float Rotation();

	/// <summary>
	/// Climbs the parent chain recursively until it reaches a node with no parent; overrides can
	/// add work at each level.
	/// </summary>
	internal virtual void Traverse()
	{
		if (parent != null)
		{
			LayoutNode node = parent;
			node.Traverse();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Drawing.PointF Center()
	{
		// Returns the midpoint of Bounds: X=10, Y=20, Width=100, Height=40 gives (60, 40).
		System.Drawing.RectangleF rectangleF = Bounds();
		return new System.Drawing.PointF(
			rectangleF.Width / 2f + Bounds().X,
			Bounds().Height / 2f + Bounds().Y
		);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LayoutNode Parent() => parent;

	/// <summary>
	/// Sets only the upward link; no child collection is updated here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void Parent(LayoutNode value) => parent = value;

	/// <summary>
	/// Subtracts the node's Bounds origin: with Bounds at (10, 20), point (15, 25) becomes (5, 5).
	/// </summary>
	internal System.Drawing.PointF ToLocal(System.Drawing.PointF point) => new System.Drawing.PointF(point.X - Offset().Width, point.Y - Offset().Height);

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF Offset()
	{
		System.Drawing.RectangleF rectangleF = Bounds();
		return new System.Drawing.SizeF(rectangleF.X, Bounds().Y);
	}
}
