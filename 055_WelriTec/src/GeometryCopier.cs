/*
 * Builds a structural copy of a shape node by visiting it: each target, segment and path it meets
 * is recreated and passed to ᜁ of the copy or of the latest target, and stroke and fill are kept
 * only when asked.
 */
using System.Collections;

internal class GeometryCopier : ElementVisitor
{
	private ShapeNode copy;
	private IGeometryTarget target;

	internal ShapeNode CloneNode(ShapeNode source, bool withStroke, bool withFill)
	{
		copy = new ShapeNode();
		((sprΩ)source).ᜀ((ElementVisitor)this);
		copy.ᜀ(withStroke ? source.ᜀ() : null);
		copy.ᜀ(withFill ? source.ᜈ() : null);
		return copy;
	}

	public override void Visit(IGeometryTarget source)
	{
		target = new IGeometryTarget();
		target.ᜀ(source.ᜁ());
		((sprᮢ)copy).ᜁ((sprΩ)target);
	}

	public override void Visit(PathSegment source)
	{
		PathSegment segment = new PathSegment();
		segment.ᜀ().AddRange((ICollection)source.ᜀ());
		((sprᮢ)target).ᜁ((sprΩ)segment);
	}

	public override void Visit(spr᳛ source)
	{
		spr᳛ path = new spr᳛(source.ᜀ());
		((sprᮢ)target).ᜁ((sprΩ)path);
	}
}
