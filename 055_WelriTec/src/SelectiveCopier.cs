/*
 * Copies a path by passing this copier to it. VisitPathRecord appends a new record to the copy
 * held in hsa and keeps it in the field ᜁ, and the other two Visit methods append copied contents
 * to that record. Fill and stroke are copied afterwards.
 */
#region Using directives
using System.Collections.Generic;

#endregion
/// <summary>
/// Copies a path, keeping its fill and stroke only when requested.
/// </summary>
internal partial class SelectiveCopier : BaseNode
{
	internal Drawing2 CloneSelective(Drawing2 path, bool isFill, bool isStroke)
	{
		hsa = new Drawing2();
		((IPathNode)path).ᜀ(this);
		// A fill or stroke that was not requested is set to null on the copy rather than left
		// unset.
		hsa.ᜀ(isFill ? path.ᜀ() : null);
		hsa.ᜀ(isStroke ? path.ᜈ() : null);
		return hsa;
	}

	public override void VisitPathRecord(sprẏ point)
	{
		// Later VisitPathData and VisitRectangleRecord calls append to this record, so a record
		// must be visited before its contents.
		ᜁ = new sprẏ();
		ᜁ.ᜀ(point.ᜁ());
		((Container2)hsa).ᜁ(ᜁ);
	}

	public override void VisitPathData(Contour lineSegment)
	{
		Contour clone = new Contour();
		clone.ᜀ().AddRange(lineSegment.ᜀ());
		((Container2)ᜁ).ᜁ(clone);
	}

	public override void VisitRectangleRecord(AnimationContext arc)
	{
		AnimationContext clone = new AnimationContext(arc.ᜀ());
		((Container2)ᜁ).ᜁ(clone);
	}
}
