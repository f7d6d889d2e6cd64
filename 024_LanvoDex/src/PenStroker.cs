/*
 * Builds a stroked copy of an element's shape tree by visiting it and mirroring each group as a
 * cleared clone on a stack. Each path becomes a clone with a round-joined pen of the given width,
 * plus a fill for filled paths. It is inserted at the front of the current group, so siblings end
 * up in reverse visit order.
 */
using System.Collections;
using System.Drawing.Drawing2D;

internal class PenStroker : IShapeVisitor
{
	private readonly float strokeWidth;

	/// <summary>
	/// The stack starts with the root group that BuildStroke returns. VisitNode and EndNode must
	/// pair up so that this root is on top when the walk ends.
	/// </summary>
	private readonly Stack groups = new Stack();

	private PenStroker(float strokeWidth)
	{
		groups.Push(new ShapeGroup2());
		this.strokeWidth = strokeWidth;
	}

	public static ShapeGroup2 BuildStroke(ContentElement element, float strokeWidth)
	{
		PenStroker stroker = new PenStroker(strokeWidth);
		element.Accept(stroker);
		return stroker.CurrentGroup;
	}

	public override void VisitNode(ShapeGroup2 group)
	{
		if (group.ᜃ() != null)
		{
			this.ApplyStroke((PdfPath2)group.ᜃ().Clone(), false);
		}
		ShapeGroup2 copy = (ShapeGroup2)group.Clone();
		copy.Clear();
		PushGroup(copy);
	}

	public override void EndNode(ShapeGroup2 group)
	{
		PopGroup();
	}

	public override void VisitPath(PdfPath2 path)
	{
		PdfPath2 copy = (PdfPath2)path.Clone();
		this.ApplyStroke(copy, copy.ᜈ() != null);
	}

	public override void VisitPathSource(sprὐ pathSource)
	{
		PdfPath2 path = PdfPath2.ᜂ(pathSource.ᜂ());
		this.ApplyStroke(path, true);
	}

	private void ApplyStroke(PdfPath2 path, bool hasFill)
	{
		if (hasFill)
		{
			path.ᜀ(new ColorFill(ColorValue2.ᜋ));
		}
		path.ᜀ(new PenDefinition(ColorValue2.ono, strokeWidth));
		path.ᜀ().ᜀ(LineJoin.Round);
		((sprἝ)CurrentGroup).Insert(0, path);
	}

	private void PushGroup(ShapeGroup2 group)
	{
		((sprἝ)CurrentGroup).Insert(0, group);
		groups.Push(group);
	}

	private void PopGroup()
	{
		groups.Pop();
	}

	private ShapeGroup2 CurrentGroup
	{
		get
		{
			return (ShapeGroup2)groups.Peek();
		}
	}
}
