/*
 * Splits a source path into a list of paths, keeping outlines apart or fusing them into one path.
 * Process returns the source alone when it has neither ᜀ() nor ᜁ(). Otherwise it clones the path,
 * may make a second clone that keeps only ᜁ(), and passes the first clone to BuildOutline.
 * BuildOutline gathers outlines from StrokeOutlineBuilder.smethod_1 and then from the subclass's
 * CollectOutline. It then fuses them with PathClipper2, or reorders them so the collected ones
 * come first. NeedsMerge must run before CollectOutline, because it sets isMerged, which
 * subclasses can read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal abstract class PathEntry
{
	protected PathElementFactoryContext operationContext;

	protected bool isMerged;

	private spr䟞 sourcePath;

	private bool isSemiTransparent;

	internal PathEntry(spr䟞 path, PathElementFactoryContext context)
	{
		sourcePath = path;
		operationContext = context;
		// The fill is null when ᜀ() or its ᜆ() is missing, or when ᜆ() is not a spr䎲.
		spr䎲 fill = (sourcePath.ᜀ() == null || sourcePath.ᜀ().ᜆ() == null) ? null : ((object)sourcePath.ᜀ().ᜆ()) as spr䎲;
		// Set only for a value strictly between 0 and 255: 128 sets it, while 0 and 255 do not.
		isSemiTransparent = fill != null && fill.ᜀ().ᜀ() < 255 && fill.ᜀ().ᜀ() > 0;
	}

	protected abstract void CollectOutline(ArrayList outlines, spr䟞 path);

	internal ArrayList Process()
	{
		// True only when both extrusion and shadow are off.
		bool flag = !operationContext.IsExtrusionOn() && !operationContext.IsShadowOn();
		if (sourcePath.ᜀ() == null && sourcePath.ᜁ() == null)
		{
			ArrayList arrayList = new ArrayList(1);
			arrayList.Add(sourcePath);
			return arrayList;
		}
		spr䟞 path = (spr䟞)((spr䟛)sourcePath).ᜟ();
		path.ᜀ(sourcePath.ᜀ());
		if (flag)
		{
			path.ᜀ((spr䎙)null);
		}
		spr䟞 linePath = null;
		// A ᜁ()-only copy is built only when flag is true and the source has ᜁ(). That ᜁ() must
		// either not be a spr䎲 or pass the spr䎛.ផ check.
		if (flag && sourcePath.ᜁ() != null && (!(sourcePath.ᜁ() is spr䎲) || spr䎛.ᜀ(((spr䎲)sourcePath.ᜁ()).ᜀ(), spr䎛.ផ)))
		{
			linePath = (spr䟞)((spr䟛)sourcePath).ᜟ();
			linePath.ᜀ((spr䎰)null);
			linePath.ᜀ(sourcePath.ᜁ());
		}
		ArrayList result = BuildOutline(path);
		if (linePath != null)
		{
			if (result == null)
			{
				result = new ArrayList(1);
			}
			// Index 0 puts this copy ahead of every outline. The list is created here if
			// BuildOutline returned null.
			result.Insert(0, linePath);
		}
		return result;
	}

	protected virtual ArrayList MergeLists(ArrayList target, ArrayList source)
	{
		// Moves every item of source to the end of target and leaves source empty.
		target.AddRange(source);
		source.Clear();
		return target;
	}

	protected virtual spr䟞 ApplyTransform(spr䟞 path)
	{
		return global::BezierFlattener.smethod_0(path, operationContext.IsExtrusionFlat());
	}

	private ArrayList BuildOutline(spr䟞 path)
	{
		if (path.ᜀ() == null && path.ᜁ() == null)
		{
			return null;
		}
		ArrayList arrayList = new ArrayList();
		if (operationContext.HasCustomLine())
		{
			global::StrokeOutlineBuilder.smethod_1(arrayList, path, operationContext.GetContext());
		}
		// num is how many outlines came from StrokeOutlineBuilder; they sit at indices 0 to num-1.
		int num = arrayList.Count;
		if (num != 0 || operationContext.IsExtrusionOn() || operationContext.IsShadowOn())
		{
			path = ApplyTransform(path);
		}
		if (num != 0)
		{
			path = RoundCorners(path);
		}
		// When this test fails, isMerged keeps its earlier value, which starts as false.
		if (operationContext.IsExtrusionOn() || (num != 0 && (operationContext.IsShadowOn() || isSemiTransparent)))
		{
			isMerged = NeedsMerge(path);
		}
		CollectOutline(arrayList, path);
		if (num != 0)
		{
			if (isMerged)
			{
				spr䟞 item = MergeOutlines(arrayList, num);
				arrayList = new ArrayList(1);
				arrayList.Add(item);
			}
			else
			{
				// Moves the collected outlines ahead of the first num, keeping each run's order.
				// With s0,s1,c0,c1,c2 and num 2: the full reverse gives c2,c1,c0,s1,s0, then the
				// two partial reverses give c0,c1,c2,s0,s1.
				int count = arrayList.Count - num;
				arrayList.Reverse();
				arrayList.Reverse(0, count);
				arrayList.Reverse(count, num);
			}
		}
		return arrayList;
	}

	private spr䟞 RoundCorners(spr䟞 path)
	{
		if (!operationContext.HasCustomLine())
		{
			return path;
		}
		return global::CornerRounder.Round(path, operationContext.GetContext());
	}

	private spr䟞 MergeOutlines(ArrayList outlines, int strokeCount)
	{
		PathClipper2 clipper = new PathClipper2();
		ArrayList polygons = GroupOverlapping(outlines, strokeCount, clipper);
		spr䟞 merged = CombinePolygons(polygons, clipper);
		// Takes the same ᜀ().ᜆ() value that the constructor checked.
		merged.ᜀ(sourcePath.ᜀ().ᜆ());
		return merged;
	}

	private void ClipAndAppend(ArrayList group, ArrayList result, PathClipper2 clipper)
	{
		// Empties result into group, so the clip below covers the group plus everything gathered
		// so far. If ClipPathList returns null, result stays empty.
		group = MergeLists(group, result);
		ArrayList arrayList = clipper.ClipPathList(group);
		if (arrayList != null)
		{
			result.AddRange(arrayList);
		}
	}

	private bool Intersects(spr䟡 first, spr䟡 second)
	{
		// Either polygon having fewer than two points counts as no crossing.
		if (first.ᜁ().Count >= 2 && second.ᜁ().Count >= 2)
		{
			Segment[] array = new Segment[first.ᜁ().Count];
			for (int i = 0; i < first.ᜁ().Count; i++)
			{
				PointF start = (PointF)first.ᜁ()[i];
				// The last point joins back to the first, so each edge list is closed.
				PointF end = ((i != first.ᜁ().Count - 1) ? ((PointF)first.ᜁ()[i + 1]) : ((PointF)first.ᜁ()[0]));
				array[i] = new Segment(start, end);
			}
			for (int j = 0; j < second.ᜁ().Count; j++)
			{
				PointF start2 = (PointF)second.ᜁ()[j];
				PointF end2 = ((j != second.ᜁ().Count - 1) ? ((PointF)second.ᜁ()[j + 1]) : ((PointF)second.ᜁ()[0]));
				Segment segment = new Segment(start2, end2);
				for (int k = 0; k < first.ᜁ().Count; k++)
				{
					if (Segment.smethod_5(array[k], segment, new PointF[1], true))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool IsInside(spr䟡 inner, spr䟡 outer, bool checkIntersection)
	{
		if (inner.ᜁ().Count != 0 && outer.ᜁ().Count != 0)
		{
			if (checkIntersection && Intersects(inner, outer))
			{
				return false;
			}
			// Only inner's first point is tested against outer.
			if (global::ArrayListHelper.smethod_2((PointF)inner.ᜁ()[0], outer))
			{
				return true;
			}
		}
		return false;
	}

	protected virtual bool NeedsMerge(spr䟞 path)
	{
		// A true result needs path.ᜀ() with a nonzero ᜁ() and no path.ᜁ(). It also needs no
		// subpath whose ᜀ() is true, unless extrusion is on and the source has no ᜁ().
		if (path.ᜀ() != null && path.ᜀ().ᜁ() != 0f && path.ᜁ() == null)
		{
			bool result = true;
			for (int i = 0; i < ((spr䟑)path).ᜏ(); i++)
			{
				spr䟟 subPath = (spr䟟)((spr䟑)path).ᜂ(i);
				if (subPath.ᜀ() && (!operationContext.IsExtrusionOn() || sourcePath.ᜁ() != null))
				{
					result = false;
					break;
				}
			}
			return result;
		}
		return false;
	}

	private ArrayList GroupOverlapping(ArrayList outlines, int strokeCount, PathClipper2 clipper)
	{
		ArrayList arrayList = new ArrayList();
		List<int> used = new List<int>();
		// Only the outlines after the first strokeCount are walked; each one claims unclaimed
		// earlier outlines that cross or contain it.
		for (int i = strokeCount; i < outlines.Count; i++)
		{
			spr䟡 polygon = GetPolygon(outlines, i);
			ArrayList group = new ArrayList();
			bool inside = IsInsideAny(outlines, strokeCount, polygon);
			bool standalone = false;
			for (int num = 0; num < strokeCount; num++)
			{
				spr䟡 stroke = GetPolygon(outlines, num);
				if ((Intersects(polygon, stroke) || IsInside(polygon, stroke, false)) && !used.Contains(num))
				{
					group.Add(stroke);
					used.Add(num);
				}
				// standalone becomes true only when the loop runs and the polygon is not wholly
				// inside some earlier outline without crossing it.
				if (!inside)
				{
					standalone = true;
				}
			}
			if (standalone)
			{
				group.Insert(0, polygon);
			}
			ClipAndAppend(group, arrayList, clipper);
		}
		// Earlier outlines that no later outline claimed are passed through without clipping.
		for (int j = 0; j < strokeCount; j++)
		{
			if (!used.Contains(j))
			{
				arrayList.Add(GetPolygon(outlines, j));
			}
		}
		return arrayList;
	}

	private spr䟞 CombinePolygons(ArrayList polygons, PathClipper2 clipper)
	{
		spr䟞 result = new spr䟞();
		while (polygons.Count > 0)
		{
			spr䟡 first = (spr䟡)polygons[0];
			spr䟡 partner = null;
			// Only the first later polygon whose edges cross is paired. Clip output is never put
			// back into polygons, so each polygon is clipped at most once.
			for (int i = 1; i < polygons.Count; i++)
			{
				if (Intersects(first, (spr䟡)polygons[i]))
				{
					partner = (spr䟡)polygons[i];
					break;
				}
			}
			ArrayList clipped;
			if (partner != null)
			{
				ArrayList pair = new ArrayList(2)
				{
					first,
					partner
				};
				clipped = clipper.ClipPathList(pair);
				polygons.Remove(partner);
			}
			else
			{
				clipped = new ArrayList(1);
				clipped.Add(first);
			}
			polygons.Remove(first);
			if (clipped != null)
			{
				for (int j = 0; j < clipped.Count; j++)
				{
					spr䟟 subPath = new spr䟟();
					// Each piece gets its own new spr䟟, set with ᜀ(true).
					subPath.ᜀ(true);
					((spr䟑)subPath).ᜀ((spr䟛)(spr䟡)clipped[j]);
					((spr䟑)result).ᜀ((spr䟛)subPath);
				}
			}
		}
		return result;
	}

	private bool IsInsideAny(ArrayList outlines, int strokeCount, spr䟡 polygon)
	{
		for (int i = 0; i < strokeCount; i++)
		{
			spr䟡 stroke = GetPolygon(outlines, i);
			if (!Intersects(polygon, stroke) && IsInside(polygon, stroke, false))
			{
				return true;
			}
		}
		return false;
	}

	private static spr䟡 GetPolygon(ArrayList outlines, int index)
	{
		// Expects each entry to have a first subpath whose first element is a spr䟡.
		spr䟟 subPath = (spr䟟)((spr䟑)(spr䟞)outlines[index]).ᜂ(0);
		return (spr䟡)((spr䟑)subPath).ᜂ(0);
	}
}
