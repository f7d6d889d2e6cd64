/*
 * Builds a copy of a path whose records come out in reverse order. Copy makes a fresh copier and
 * calls CopyChildren, which walks the input's records from last to first, makes a new record for
 * each in the field hrz, and passes this copier to the source record. VisitPath and VisitRectangle
 * insert each copied element at index 0 of hrz, so elements within a record are reversed as well.
 */
#region Using directives
using System.Collections;
using System.Drawing;
#endregion

/// <summary>
/// Copies a path with its segments in reverse order.
/// </summary>
internal partial class ReversingCopier : BaseNode
{

	/// <summary>
	/// Creates a reversed copy of the path.
	/// </summary>
	internal static Drawing2 Copy(Drawing2 output)
	{
		ReversingCopier contourScan = new ReversingCopier();
		return contourScan.CopyChildren(output);
	}

	/// <summary>
	/// Scan path.
	/// </summary>
	internal Drawing2 CopyChildren(Drawing2 input)
	{
		Drawing2 output = input.ᜀ(false);
		if (((Container2)input).ᜋ() != 0)
		{
			// Start at the last record and count down to 0, so that with three records the output
			// order is 2, 1, 0.
			int index = ((Container2)input).ᜋ() - 1;
			while (index >= 0)
			{
				sprẏ p = (sprẏ)((Container2)input).ᜀ(index);
				// hrz has to hold the new record before the source record is visited, because both
				// Visit methods insert into it.
				hrz = new sprẏ();
				hrz.ᜀ(p.ᜁ());
				((IPathNode)p).ᜀ(this);
				((Container2)output).ᜁ(hrz);
				index--;
			}
		}
		return output;
	}

	public override void VisitPath(Contour point)
	{
		ArrayList arr = (ArrayList)point.ᜀ().Clone();
		// The point list is cloned first so that reversing it leaves the source contour's points
		// in their order.
		arr.Reverse();
		Contour resPoint = new Contour((PointF[])arr.ToArray(typeof(PointF)));
		((Container2)hrz).ᜀ(0, resPoint);
	}

	public override void VisitRectangle(AnimationContext arc)
	{
		AnimationContext ea;
		BezierSegment oa = arc.ᜀ();
		ea = new AnimationContext(oa.ᜀ(), arc.ᜀ().ᜃ(), arc.ᜀ().ᜄ(), arc.ᜀ().ᜂ());
		((Container2)hrz).ᜀ(0, ea);
	}
}
