/*
 * Combines a list of polygons pairwise, keeping for each pair the stretches of each outline that
 * lie outside the other and chaining them back into closed outlines. ClipPathList folds the list
 * from left to right. ClipPair splits both polygons with SplitOutside, which uses
 * FindIntersections and OrderIntersections. JoinParts then stitches the open parts back together,
 * alternating between the two sides.
 */
using System.Collections;

using System.Collections.Generic;

using System.Drawing;

internal class PathClipper2
{
	internal ArrayList ClipPathList(ArrayList paths)
	{
		// Fewer than two paths come back as the same list. Otherwise every piece so far is clipped
		// against the next path: with A, B and C, A is paired with B, then each resulting outline
		// with C.
		if (paths.Count < 2)
		{
			return paths;
		}
		ArrayList current = new ArrayList(1);
		current.Add(paths[0]);
		ArrayList result = current;
		for (int i = 1; i < paths.Count; i++)
		{
			result = new ArrayList();
			for (int j = 0; j < current.Count; j++)
			{
				result.AddRange(ClipPair((spr䟡)current[j], (spr䟡)paths[i]));
			}
			current = result;
		}
		return result;
	}

	private ArrayList ClipPair(spr䟡 first, spr䟡 second)
	{
		ArrayListHelper.smethod_1(first, true);
		ArrayListHelper.smethod_1(second, true);
		ArrayList firstParts = SplitOutside(first, second);
		ArrayList secondParts = SplitOutside(second, first);
		return JoinParts(firstParts, secondParts);
	}

	private spr䟡 TakeConnecting(spr䟡 part, ArrayList candidates)
	{
		PointF lastPoint = (PointF)part.ᜁ()[part.ᜁ().Count - 1];
		for (int i = 0; i < candidates.Count; i++)
		{
			spr䟡 candidate = (spr䟡)candidates[i];
			PointF firstPoint = (PointF)candidate.ᜁ()[0];
			if (spr㾆.ᜀ(lastPoint, firstPoint))
			{
				candidates.Remove(candidate);
				return candidate;
			}
		}
		return null;
	}

	private ArrayList SplitOutside(spr䟡 polygon, spr䟡 other)
	{
		if (polygon.ᜁ().Count == 0)
		{
			return new ArrayList(0);
		}
		spr䟡 part = new spr䟡();
		ArrayList parts = new ArrayList();
		for (int i = 0; i <= polygon.ᜁ().Count; i++)
		{
			int index = ((i == polygon.ᜁ().Count) ? 0 : i);
			int nextIndex = ((index == polygon.ᜁ().Count - 1) ? 0 : (index + 1));
			PointF start = (PointF)polygon.ᜁ()[index];
			PointF end = (PointF)polygon.ᜁ()[nextIndex];
			bool startInside = ArrayListHelper.smethod_2(start, other);
			bool endInside = ArrayListHelper.smethod_2(end, other);
			if (!startInside)
			{
				part.ᜁ().Add(start);
			}
			List<PointF> intersections = FindIntersections(new Segment(start, end), other);
			// With no crossing, or with more than two, the edge contributes only its start point
			// and the current part continues.
			if (intersections.Count == 0 || intersections.Count > 2)
			{
				continue;
			}
			// Going from outside to inside closes the part with the start point and the crossing.
			// Going from inside to outside opens a part at the crossing. Two crossings with both
			// ends inside form a part of just those two points. Two crossings with both ends
			// outside close the part at the first and open a new one at the second.
			OrderIntersections(start, intersections);
			part.ᜁ().Add(intersections[0]);
			if (intersections.Count == 2 && endInside && startInside)
			{
				part.ᜁ().Add(intersections[1]);
			}
			if (endInside || !startInside)
			{
				ArrayListHelper.smethod_5(part, false);
				parts.Add(part);
				part = new spr䟡();
			}
			if (intersections.Count == 2 && !endInside && !startInside)
			{
				part.ᜁ().Add(intersections[1]);
			}
		}
		if (part.ᜁ().Count > 1)
		{
			ArrayListHelper.smethod_5(part, false);
			parts.Add(part);
		}
		return parts;
	}

	/// <summary>
	/// SplitOutside treats intersections[0] as the crossing met first from start. The pair is
	/// reversed when spr㾆.ᜀ holds for start, the second crossing and the spr㾆.ᜁ value to the first.
	/// </summary>
	private void OrderIntersections(PointF start, List<PointF> intersections)
	{
		if (intersections.Count >= 2 && spr㾆.ᜀ(start, intersections[1], spr㾆.ᜁ(start, intersections[0])))
		{
			intersections.Reverse();
		}
	}

	private ArrayList JoinParts(ArrayList firstParts, ArrayList secondParts)
	{
		ArrayList result = new ArrayList();
		spr䟡 outline = new spr䟡();
		ArrayList[] lists = new ArrayList[2] { firstParts, secondParts };
		// Starts from the first part of whichever list is non-empty and prefers a connecting part
		// from the other list, switching side when it finds one. Failing that, it takes one from
		// the same list. When neither connects, it closes the outline and restarts from any part
		// still left.
		int side = ((lists[0].Count != 0) ? 0 : 1);
		spr䟡 part = (spr䟡)lists[side][0];
		lists[side].Remove(part);
		while (part != null)
		{
			AppendPoints(part, outline);
			spr䟡 previous = part;
			part = TakeConnecting(previous, lists[side == 0 ? 1 : 0]);
			if (part == null)
			{
				part = TakeConnecting(previous, lists[side]);
				if (part == null)
				{
					AddClosed(outline, result);
					outline = new spr䟡();
					if (lists[side].Count > 0)
					{
						part = (spr䟡)lists[side][0];
						lists[side].Remove(part);
					}
					else
					{
						side = ((side == 0) ? 1 : 0);
						if (lists[side].Count > 0)
						{
							part = (spr䟡)lists[side][0];
							lists[side].Remove(part);
						}
					}
				}
			}
			else
			{
				side = ((side == 0) ? 1 : 0);
			}
		}
		AddClosed(outline, result);
		return result;
	}

	private void AddClosed(spr䟡 outline, ArrayList result)
	{
		if (outline.ᜁ().Count <= 2)
		{
			return;
		}
		if (spr㾆.ᜀ((PointF)outline.ᜁ()[0], (PointF)outline.ᜁ()[outline.ᜁ().Count - 1]))
		{
			outline.ᜁ().RemoveAt(outline.ᜁ().Count - 1);
		}
		result.Add(outline);
	}

	private void AppendPoints(spr䟡 part, spr䟡 outline)
	{
		PointF firstPoint = (PointF)part.ᜁ()[0];
		// When the part starts where the outline ends, its first point is skipped so the joint is
		// not stored twice.
		if (outline.ᜁ().Count == 0 || !spr㾆.ᜀ((PointF)outline.ᜁ()[outline.ᜁ().Count - 1], firstPoint))
		{
			outline.ᜁ().AddRange(part.ᜁ());
		}
		else
		{
			outline.ᜁ().AddRange(part.ᜁ().GetRange(1, part.ᜁ().Count - 1));
		}
	}

	private List<PointF> FindIntersections(Segment segment, spr䟡 polygon)
	{
		List<PointF> result = new List<PointF>();
		PointF[] found = new PointF[1];
		for (int i = 0; i < polygon.ᜁ().Count; i++)
		{
			int next = ((i >= polygon.ᜁ().Count - 1) ? 0 : (i + 1));
			Segment edge = new Segment((PointF)polygon.ᜁ()[i], (PointF)polygon.ᜁ()[next]);
			if (Segment.smethod_5(segment, edge, found, false))
			{
				result.Add(found[0]);
			}
		}
		return result;
	}
}
