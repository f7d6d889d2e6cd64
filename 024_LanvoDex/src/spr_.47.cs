/*
 * Keeps page elements in lines inside the sprṪ container doq and answers spatial questions about
 * them. Adding elements sets this group as their parent and raises the dirty flag doj; the bounds,
 * mean point, mean size, origin, coverage and font-style getters run Recalculate only while doj is
 * set. The group is its own enumerator, so every foreach over it shares the cursor held in doq.
 * Region queries intersect item bounds with a rectangle, and neighbour queries walk lines from an
 * item and keep elements within line and gap tolerances.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Text;

[DefaultMember("Item")]
internal partial class sprᭁ : sprὸ, sprᮄ, System.Collections.IEnumerator, System.Collections.IEnumerable
{
	internal sprᭁ()
	{
		doj = true;
		doq = new sprṪ();
	}

	/// <summary>
	/// Each element goes through ᜀ(sprὸ), so each one gets this group as its parent.
	/// </summary>
	internal sprᭁ(ArrayList elements)
	{
		doj = true;
		doq = new sprṪ();
		foreach (sprὸ element in elements)
		{
			ᜀ(element);
		}
	}

	/// <summary>
	/// Stores the element, points it back at this group through ᜅ, then marks the cached values
	/// stale; always returns true.
	/// </summary>
	internal virtual bool ᜀ(sprὸ element)
	{
		doq.ᜇ(element);
		element.ᜅ(this);
		__n6235e2d6b703075f237d6e78();
		return true;
	}

	internal void ᜀ(sprᭁ group)
	{
		foreach (sprᦙ item in group)
		{
			ᜀ(item.ᜇ());
		}
	}

	internal ArrayList dot()
	{
		ArrayList arrayList = new ArrayList();
		for (int line = 0; line < doq.ᜋ(); line++)
		{
			for (int index = 0; index < doq.ᜀ(line).Count; index++)
			{
				arrayList.Add(doq.ᜀ(line)[index]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Also resets dok to Undefined before the base reset runs.
	/// </summary>
	internal override void __n6235e2d6b703075f237d6e78()
	{
		dok = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		doj = true;
		base.__n6235e2d6b703075f237d6e78();
	}

	/// <summary>
	/// Draws a marker from the origin to a point 2 units to its right, then lets each child render
	/// itself.
	/// </summary>
	internal override void ᜀ(sprᰬ renderer)
	{
		float x = ᜂ().X + 2f;
		PointF end = new PointF(x, ᜂ().Y);
		spr᪙ marker = spr᪙.ᜁ(ᜂ(), end);
		marker.ᜀ(new sprᜊ(sprḓ.ᜡ));
		renderer.ᜁ((bf)marker);
		foreach (sprᦙ item in this)
		{
			item.ᜇ().ᜀ(renderer);
		}
	}

	/// <summary>
	/// dop is reused, so each call returns the same sprᤎ object, refilled with every element and
	/// sorted after filling.
	/// </summary>
	internal sprᤎ ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (dop != null)
		{
			dop.ᜅ();
			dop.ᜀ(dimension, ascending);
		}
		else
		{
			dop = new sprᤎ(dimension, ascending);
		}
		for (int line = 0; line < doy(); line++)
		{
			for (int index = 0; index < doq.ᜀ(line).Count; index++)
			{
				dop.ᜄ(new sprᦙ(line, index, doq));
			}
		}
		dop.ᜀ(dimension, ascending);
		return dop;
	}

	/// <summary>
	/// Bulk add: one container call, the parent set for each element, and a single dirty mark.
	/// </summary>
	internal virtual void ᜀ(ArrayList elements)
	{
		doq.ᜁ(elements);
		foreach (sprὸ element in elements)
		{
			element.ᜅ(this);
		}
		__n6235e2d6b703075f237d6e78();
	}

	internal bool ᜣ()
	{
		bool flag = false;
		foreach (sprᦙ item in this)
		{
			if (item.ᜇ() is sprẮ)
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	internal void ᜃ(sprὸ element)
	{
		doq.ᜅ(element);
		__n6235e2d6b703075f237d6e78();
	}

	void sprᮄ.ᜀ()
	{
		doq.ᜅ();
	}

	public override void Reset()
	{
		doq.ᜅ();
	}

	void System.Collections.IEnumerator.Reset()
	{
		((sprὸ)this).Reset();
	}

	bool sprᮄ.ᜁ()
	{
		return doq.ᜁ();
	}

	bool sprᮄ.ᜂ()
	{
		return doq.ᜄ();
	}

	/// <summary>
	/// Retries doq.ᜄ after each successful doq.ᜁ, so it returns false only when both fail.
	/// </summary>
	public override bool __nb90eea43b1018d208bd0d121()
	{
		bool moved = doq.ᜄ();
		while (!moved && doq.ᜁ())
		{
			moved = doq.ᜄ();
		}
		return moved;
	}

	internal sprᮄ dou()
	{
		sprᮄ sprᮄ2 = this;
		sprᮄ2.ᜀ();
		return sprᮄ2;
	}

	/// <summary>
	/// Returns this object after a reset, so starting a second foreach over the group restarts any
	/// loop already running over it.
	/// </summary>
	public override System.Collections.IEnumerator GetEnumerator()
	{
		System.Collections.IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return ((sprὸ)this).GetEnumerator();
	}

	internal bool dov()
	{
		return doq.ᜃ();
	}

	internal sprᤎ ᜂ(RectangleF area)
	{
		return ᜁ(area, true);
	}

	/// <summary>
	/// Collects into a new ko the elements whose overlap with the area exceeds 2 units in both
	/// width and height; an overlap of 3 by 1.5 is skipped. Each collected handle then gets ᜆ, and
	/// ᜢ prunes nested groups left empty.
	/// </summary>
	internal ko ᜁ(RectangleF area)
	{
		sprᤎ found = ᜀ(area, 2f, false);
		ko page = new ko();
		foreach (sprᦙ item in found)
		{
			((sprᭁ)page).ᜀ(item.ᜇ());
			item.ᜆ();
		}
		ᜢ();
		return page;
	}

	/// <summary>
	/// An empty area gives null. With strict set, intersecting items must also pass se.ᜅ against
	/// the area. The scan sits between doq.ᜊ and doq.ᜂ, as the one in Recalculate does.
	/// </summary>
	internal sprᤎ ᜁ(RectangleF area, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		sprᤎ result = new sprᤎ();
		doq.ᜊ();
		foreach (sprᦙ item in this)
		{
			RectangleF overlap = RectangleF.Intersect(item.ᜇ().ᜆ(), area);
			if (overlap.IsEmpty)
			{
				continue;
			}
			if (!strict || se.ᜅ(item.ᜇ().ᜆ(), area))
			{
				result.ᜄ(item);
			}
		}
		doq.ᜂ();
		return result;
	}

	internal sprᤎ ᜀ(RectangleF area, float ratio)
	{
		return ᜀ(area, ratio, true);
	}

	/// <summary>
	/// Nested groups among the hits are searched again with the same arguments, so their inner
	/// elements are returned instead of the group itself.
	/// </summary>
	internal sprᤎ ᜁ(RectangleF area, float ratio)
	{
		sprᤎ result = new sprᤎ();
		sprᤎ found = ᜀ(area, ratio);
		foreach (sprᦙ item in found)
		{
			if (item.ᜇ() is sprᭁ)
			{
				result.ᜀ(((sprᭁ)item.ᜇ()).ᜁ(area, ratio));
			}
			else
			{
				result.ᜄ(item);
			}
		}
		return result;
	}

	/// <summary>
	/// byCoverage chooses IsCoveredEnough; otherwise ratio is a side length that the overlap must
	/// exceed.
	/// </summary>
	internal sprᤎ ᜀ(RectangleF area, float ratio, bool byCoverage)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		sprᤎ result = new sprᤎ();
		doq.ᜊ();
		foreach (sprᦙ item in this)
		{
			RectangleF overlap = RectangleF.Intersect(item.ᜇ().ᜆ(), area);
			if (overlap.IsEmpty)
			{
				continue;
			}
			if (byCoverage ? IsCoveredEnough(item, ratio, overlap, area) : IsLargerThan(ratio, overlap))
			{
				result.ᜄ(item);
			}
		}
		doq.ᜂ();
		return result;
	}

	/// <summary>
	/// Accepts when se.ᜀ of the overlap over se.ᜀ of the area exceeds ratio, or when se.ᜆ equals
	/// exactly 1 and se.ᜇ exceeds ratio, checked first for item bounds against area and then with
	/// the two swapped.
	/// </summary>
	private static bool IsCoveredEnough(sprᦙ item, float ratio, RectangleF overlap, RectangleF area)
	{
		if (se.ᜀ(overlap) / se.ᜀ(area) > ratio)
		{
			return true;
		}
		if (se.ᜆ(item.ᜇ().ᜆ(), area) == 1f && se.ᜇ(item.ᜇ().ᜆ(), area) > ratio)
		{
			return true;
		}
		if (se.ᜆ(area, item.ᜇ().ᜆ()) != 1f)
		{
			return false;
		}
		return se.ᜇ(area, item.ᜇ().ᜆ()) > ratio;
	}

	/// <summary>
	/// Both sides must be strictly larger: with size 2, a 3 by 2 overlap fails.
	/// </summary>
	private static bool IsLargerThan(float size, RectangleF rectangle)
	{
		if (rectangle.Width > size)
		{
			return rectangle.Height > size;
		}
		return false;
	}

	/// <summary>
	/// These four return the matches from the first line that has any, scanning away from the item.
	/// Forward scans always stop at a misaligned line, so stopAtMisaligned only changes the
	/// backward variant ᜁ.
	/// </summary>
	internal sprᤎ ᜂ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool forward = false;
		bool firstOnly = true;
		return CollectAdjacentLines(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, forward, firstOnly);
	}

	internal sprᤎ ᜁ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool forward = false;
		bool firstOnly = true;
		return CollectAdjacentLines(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, forward, firstOnly, true);
	}

	internal sprᤎ ᜇ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool forward = true;
		bool firstOnly = true;
		return CollectAdjacentLines(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, forward, firstOnly, true);
	}

	internal sprᤎ ᜄ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool forward = true;
		bool firstOnly = true;
		return CollectAdjacentLines(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, forward, firstOnly);
	}

	/// <summary>
	/// Matches from every following line up to a misaligned one, plus same-line matches other than
	/// the item.
	/// </summary>
	internal sprᤎ ᜅ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool forward = true;
		bool firstOnly = false;
		sprᤎ result = CollectAdjacentLines(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, forward, firstOnly);
		ArrayList matches = CollectMatches(item.ᜇ(), ᜀ(item.ᜀ()), gapTolerance, lineTolerance);
		foreach (int index in matches)
		{
			if (index != item.ᜈ())
			{
				result.ᜃ(new sprᦙ(item.ᜀ(), index, doq));
			}
		}
		return result;
	}

	/// <summary>
	/// Backward counterpart of ᜅ; misaligned lines are skipped and do not stop the scan.
	/// </summary>
	internal sprᤎ ᜀ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool forward = false;
		bool firstOnly = false;
		sprᤎ result = CollectAdjacentLines(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, forward, firstOnly);
		ArrayList matches = CollectMatches(item.ᜇ(), ᜀ(item.ᜀ()), gapTolerance, lineTolerance);
		foreach (int index in matches)
		{
			if (index != item.ᜈ())
			{
				result.ᜃ(new sprᦙ(item.ᜀ(), index, doq));
			}
		}
		return result;
	}

	/// <summary>
	/// With rightBound, candidates may not extend past the item's right edge.
	/// </summary>
	internal sprᤎ ᜃ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool rightBound = true;
		bool firstOnly = false;
		sprᤎ result = CollectNeighbours(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, rightBound, firstOnly);
		return result;
	}

	internal sprᤎ ᜆ(sprᦙ item, float lineTolerance, float gapTolerance)
	{
		bool rightBound = false;
		bool firstOnly = false;
		sprᤎ result = CollectNeighbours(item.ᜀ(), item.ᜈ(), lineTolerance, gapTolerance, rightBound, firstOnly);
		return result;
	}

	/// <summary>
	/// Prunes depth first: a nested group drops its own empty groups before its count is tested,
	/// and an empty one gets ᜆ on its handle. The base reset is called directly, which skips this
	/// class's override.
	/// </summary>
	internal virtual bool ᜢ()
	{
		foreach (sprᦙ item in this)
		{
			if (!(item.ᜇ() is sprᭁ))
			{
				continue;
			}
			sprᭁ group = (sprᭁ)item.ᜇ();
			group.ᜢ();
			if (group.dpa() == 0)
			{
				item.ᜆ();
			}
		}
		base.__n6235e2d6b703075f237d6e78();
		return doq.ᜍ();
	}

	internal sprᦙ ᜁ(int line, int index)
	{
		return new sprᦙ(line, index, doq);
	}

	internal void dow()
	{
		doq.ᜈ();
	}

	/// <summary>
	/// True when there are no lines or every line's ᜌ() is 0.
	/// </summary>
	internal bool ᜟ()
	{
		bool result = true;
		for (int line = 0; line < doq.ᜋ(); line++)
		{
			if (ᜀ(line).ᜌ() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void ᜄ(sprὸ element)
	{
		doq.ᜆ(element);
	}

	/// <summary>
	/// After doq.ᜉ, the parent group, if there is one, passes this group to its own doq.ᜆ.
	/// </summary>
	private void RefreshInParent()
	{
		doq.ᜉ();
		if (ᜦ() != null)
		{
			((sprᭁ)ᜦ()).ᜄ(this);
		}
	}

	/// <summary>
	/// Returns the ᜈ() value shared by all items; Mixed once one differs from the first, Undefined
	/// for no items.
	/// </summary>
	internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜂ(IEnumerable items)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool first = true;
		foreach (sprᦙ item in items)
		{
			if (first)
			{
				fontStyle = item.ᜇ().ᜈ();
				first = false;
			}
			if (fontStyle != item.ᜇ().ᜈ())
			{
				fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
				break;
			}
		}
		return fontStyle;
	}

	/// <summary>
	/// Mean of the ᜑ() points: (0,0) and (4,2) give (2,1). No items gives NaN.
	/// </summary>
	internal static PointF ᜁ(IEnumerable items)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (sprᦙ item in items)
		{
			sprὸ element = item.ᜇ();
			sumX += element.ᜑ().X;
			sumY += element.ᜑ().Y;
			count++;
		}
		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// Mean of ᜍ(); no items gives NaN from 0/0.
	/// </summary>
	internal static float ᜀ(IEnumerable items)
	{
		float total = 0f;
		int count = 0;
		foreach (sprᦙ item in items)
		{
			sprὸ element = item.ᜇ();
			total += element.ᜍ();
			count++;
		}
		return total / count;
	}

	/// <summary>
	/// Sums the area of each element's bounds, weighted by ᜐ() unless the element is a sprṟ, then
	/// divides by width times height. A 2 by 3 element with ᜐ 0.5 and a 1 by 1 sprṟ in a 10 by 10
	/// box give 4 / 100 = 0.04. A zero box gives 0.
	/// </summary>
	internal static float ᜀ(IEnumerable items, float width, float height)
	{
		float area = 0f;
		foreach (sprᦙ item in items)
		{
			sprὸ element = item.ᜇ();
			if (element is sprṟ)
			{
				area += element.ᜆ().Width * element.ᜆ().Height;
			}
			else
			{
				area += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
			}
		}
		if (width * height != 0f)
		{
			return area / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// Scans all lines, skipping the source and sprᮒ elements. With rightBound, the first candidate
	/// reaching past the source's right edge ends that line's scan; without it, candidates starting
	/// left of the source are skipped. Hits must be near (se.ᜆ, or se.lqi under gapTolerance) and
	/// aligned (se.ᜅ, or se.lqj at most lineTolerance).
	/// </summary>
	private sprᤎ CollectNeighbours(int sourceLine, int sourceIndex, float lineTolerance, float gapTolerance, bool rightBound, bool firstOnly)
	{
		sprᤎ result = new sprᤎ();
		sprὸ source = ᜀ(sourceLine).ᜀ(sourceIndex);
		for (int line = 0; line < doy(); line++)
		{
			bool scanning = doq.ᜀ(line).Count != 0;
			int index = 0;
			while (scanning)
			{
				if (line != sourceLine || index != sourceIndex)
				{
					sprὸ candidate = ᜀ(line).ᜀ(index);
					if (!(candidate is sprᮒ))
					{
						scanning = !rightBound || candidate.ᜆ().Right <= source.ᜆ().Right;
						if (scanning)
						{
							bool near = se.ᜆ(source, candidate) || se.lqi(source, candidate) < gapTolerance;
							bool aligned = se.ᜅ(source, candidate) || se.lqj(source, candidate) <= lineTolerance;
							bool ordered = rightBound || candidate.ᜆ().Left >= source.ᜆ().Left;
							if (near && aligned && ordered)
							{
								result.ᜄ(new sprᦙ(line, index, doq));
								if (firstOnly)
								{
									return result;
								}
							}
						}
					}
				}
				scanning = scanning && index + 1 < doq.ᜀ(line).Count;
				index++;
			}
		}
		return result;
	}

	private sprᤎ CollectAdjacentLines(int sourceLine, int sourceIndex, float lineTolerance, float gapTolerance, bool forward, bool firstOnly)
	{
		return CollectAdjacentLines(sourceLine, sourceIndex, lineTolerance, gapTolerance, forward, firstOnly, false);
	}

	/// <summary>
	/// Steps line by line from sourceLine, skipping lines with no elements or empty bounds.
	/// Alignment compares the source's whole line with the candidate line. A misaligned line ends
	/// forward scans, and backward ones when stopAtMisaligned is set. firstOnly stops at the first
	/// line that yields matches.
	/// </summary>
	private sprᤎ CollectAdjacentLines(int sourceLine, int sourceIndex, float lineTolerance, float gapTolerance, bool forward, bool firstOnly, bool stopAtMisaligned)
	{
		sprᤎ result = new sprᤎ();
		sprὸ source = ᜀ(sourceLine).ᜀ(sourceIndex);
		int line = sourceLine;
		sprᷞ origin = ᜀ(sourceLine);
		while (true)
		{
			if (forward)
			{
				line++;
				if (line >= doy())
				{
					break;
				}
			}
			else
			{
				line--;
				if (line < 0)
				{
					break;
				}
			}
			sprᷞ candidateLine = ᜀ(line);
			if (candidateLine.ᜌ() == 0)
			{
				continue;
			}
			RectangleF bounds = candidateLine.ᜆ();
			if (bounds.IsEmpty)
			{
				continue;
			}
			bool aligned = se.lqj(origin, candidateLine) <= lineTolerance || se.ᜅ((sprὸ)origin, (sprὸ)candidateLine);
			if (!aligned)
			{
				if (forward || stopAtMisaligned)
				{
					break;
				}
				continue;
			}
			ArrayList matches = CollectMatches(source, candidateLine, gapTolerance, lineTolerance);
			if (matches.Count == 0)
			{
				continue;
			}
			foreach (int index in matches)
			{
				result.ᜄ(new sprᦙ(line, index, doq));
			}
			if (firstOnly)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Element test, stricter than the line test: se.lqj must be strictly under lineTolerance, then
	/// se.ᜆ must hold or se.lqi must be under gapTolerance. Returns indices, and sprᮒ elements
	/// never match.
	/// </summary>
	private ArrayList CollectMatches(sprὸ source, sprᷞ line, float gapTolerance, float lineTolerance)
	{
		ArrayList matches = new ArrayList();
		for (int index = 0; index < line.ᜌ(); index++)
		{
			sprὸ candidate = line.ᜀ(index);
			if (candidate is sprᮒ)
			{
				continue;
			}
			if (!(se.lqj(source, candidate) < lineTolerance))
			{
				continue;
			}
			if (se.ᜆ(source, candidate) || se.lqi(source, candidate) < gapTolerance)
			{
				matches.Add(index);
			}
		}
		return matches;
	}

	/// <summary>
	/// doj is cleared first so that getters used here, such as ᜆ() in UpdateCoverage, do not start
	/// Recalculate again. An empty group zeroes the cache instead.
	/// </summary>
	private void Recalculate()
	{
		doj = false;
		if (!ᜟ())
		{
			doq.ᜊ();
			RefreshInParent();
			UpdateCenter();
			UpdateAverageSize();
			UpdateOrigin();
			UpdateCoverage();
			UpdateFontStyle();
			doq.ᜂ();
			return;
		}
		dol = default(PointF);
		dom = 0f;
		don = default(PointF);
		doo = 0f;
		dok = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		dol = ᜁ((IEnumerable)this);
	}

	private void UpdateAverageSize()
	{
		dom = ᜀ((IEnumerable)this);
	}

	private void UpdateOrigin()
	{
		if (doq.ᜋ() != 0 && doq.ᜀ(0).Count != 0)
		{
			don = ((sprὸ)doq.ᜀ(0)[0]).ᜂ();
			return;
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	private void UpdateCoverage()
	{
		doo = ᜀ((IEnumerable)this, ᜆ().Width, ᜆ().Height);
	}

	private void UpdateFontStyle()
	{
		dok = ᜂ((IEnumerable)this);
	}

	internal int doy()
	{
		return doq.ᜋ();
	}

	internal sprᷞ ᜀ(int line)
	{
		return new sprᷞ(doq.ᜀ(line));
	}

	internal void ᜀ(int line, sprᷞ value)
	{
		doq.ᜀ(line, value.dot());
	}

	internal override RectangleF ᜆ()
	{
		if (doj)
		{
			Recalculate();
		}
		return doq.ᜌ();
	}

	/// <summary>
	/// A separator string follows every line's text.
	/// </summary>
	internal override string ᜋ()
	{
		StringBuilder text = new StringBuilder();
		for (int line = 0; line < doq.ᜋ(); line++)
		{
			foreach (sprὸ element in doq.ᜀ(line))
			{
				text.Append(element.ᜋ());
			}
			text.Append(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		return text.ToString();
	}

	internal override PointF ᜑ()
	{
		if (doj)
		{
			Recalculate();
		}
		return dol;
	}

	internal override float ᜍ()
	{
		if (doj)
		{
			Recalculate();
		}
		return dom;
	}

	internal override PointF ᜂ()
	{
		if (doj)
		{
			Recalculate();
		}
		return don;
	}

	/// <summary>
	/// Leaves doj as it is, so a later getter that finds the group dirty overwrites this origin.
	/// </summary>
	internal override void ᜀ(PointF value)
	{
		don = value;
	}

	internal override float ᜐ()
	{
		if (doj)
		{
			Recalculate();
		}
		return doo;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
	{
		if (doj)
		{
			Recalculate();
		}
		return dok;
	}

	internal double doz()
	{
		return doq.ᜆ();
	}

	sprᦙ sprᮄ.ᜃ()
	{
		return doq.ᜇ();
	}

	public override object __n956e6de7a9f35b6174829277()
	{
		return doq.ᜇ();
	}

	internal int dpa()
	{
		int count = 0;
		for (int line = 0; line < doq.ᜋ(); line++)
		{
			count += doq.ᜀ(line).Count;
		}
		return count;
	}

	internal override bool ᜎ()
	{
		return true;
	}

	/// <summary>
	/// Compares each line's absolute ᜉ() with the stored signed value, so lines giving 3 then -5
	/// end at -5. No lines give 0.
	/// </summary>
	internal override float ᜉ()
	{
		float largest = float.NegativeInfinity;
		for (int line = 0; line < doy(); line++)
		{
			if (largest < Math.Abs(ᜀ(line).ᜉ()))
			{
				largest = ᜀ(line).ᜉ();
			}
		}
		if (largest == float.NegativeInfinity)
		{
			return 0f;
		}
		return largest;
	}

	/// <summary>
	/// An empty group gives an empty string; mixed ᜏ() values give the separator string used by ᜋ.
	/// </summary>
	internal override string ᜏ()
	{
		string name = "";
		if (ᜟ())
		{
			return name;
		}
		name = ᜀ(0).ᜀ(0).ᜏ();
		foreach (sprᦙ item in this)
		{
			if (name != item.ᜇ().ᜏ())
			{
				name = LanvoDex.Actions.PdfNamedAction.b("", 19);
				break;
			}
		}
		return name;
	}

	/// <summary>
	/// Lines without elements still count in the divisor.
	/// </summary>
	internal override float ᜅ()
	{
		float total = 0f;
		for (int line = 0; line < doy(); line++)
		{
			total += ᜀ(line).ᜅ();
		}
		if (ᜟ())
		{
			return 0f;
		}
		return total / doy();
	}

	internal override bool ᜊ()
	{
		return true;
	}

	static sprᭁ()
	{
		dor = -1;
		dos = float.PositiveInfinity;
	}
}
