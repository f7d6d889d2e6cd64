/*
 * Builds a reversed copy of a path. Groups are visited from last to first, and the visit callbacks
 * insert each reversed element at the front of the new group, so group order, element order and
 * point order all end up reversed. The field current holds the group being filled, so it is only
 * meaningful during ApplyReverse.
 */
using System.Collections;
using System.Drawing;

internal class PathReverser : IPropertySource
{
	private ElementGroup current;

	internal static GeometryHelper3 Reverse(GeometryHelper3 source)
	{
		PathReverser reverser = new PathReverser();
		return reverser.ApplyReverse(source);
	}

	internal GeometryHelper3 ApplyReverse(GeometryHelper3 source)
	{
		GeometryHelper3 result = source.__n454f63ac30c8322997ef025e(false);
		// With no groups, the result derived from source is returned without any visiting.
		if (source.__n85daaf6f7055cd5736287fae() == 0)
		{
			return result;
		}
		for (int i = source.__n85daaf6f7055cd5736287fae() - 1; i >= 0; i--)
		{
			ElementGroup group = (ElementGroup)source.__n5ef6fdf32513aa7cd11f72be(i);
			current = new ElementGroup();
			current.__n454f63ac30c8322997ef025e(group.__n1253e9373e781b7500266caa());
			((IShapeElement)group).__n454f63ac30c8322997ef025e((IPropertySource)this);
			result.__n454f63ac30c8322997ef025e((IShapeElement)current);
		}
		return result;
	}

	public override void VisitPath(Line2 path)
	{
		// The point list is cloned before Reverse so that the source path keeps its own point
		// order.
		ArrayList points = (ArrayList)path.__n5ef6fdf32513aa7cd11f72be().Clone();
		points.Reverse();
		Line2 reversed = new Line2((PointF[])points.ToArray(typeof(PointF)));
		// Inserting at index 0 instead of appending reverses the element order within the group.
		current.__n454f63ac30c8322997ef025e(0, (IShapeElement)reversed);
	}

	public override void VisitText(ArcData arc)
	{
		Curve curve = arc.__n5ef6fdf32513aa7cd11f72be();
		ArcData reversed = new ArcData(curve.__n2c624232cdd221771294dfbb(), arc.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145(), arc.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45(), arc.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54());
		current.__n454f63ac30c8322997ef025e(0, (IShapeElement)reversed);
	}
}
