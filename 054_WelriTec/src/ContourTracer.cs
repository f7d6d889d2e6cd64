/*
 * Walks the closed ring of points in a PageContent from the start index round to the end index and
 * back, and for each vertex tests whether a probe from it to that side's anchor edge crosses a
 * non-adjacent segment of the same side. Runs of such vertices become Outline objects, which are
 * opened, extended and closed as the walk goes, and reaching the end index closes the first side.
 * AlignOutlines then visits the outlines in order, corrects each one's stored index for the
 * outlines placed before it, and calls rrf on the content at that index. Unless the outline's ends
 * share a Y, it also passes a Vertex built from a probe/edge intersection. Run must call
 * Initialize first, because every later step reads the fields it sets.
 */
using System.Collections;
using System.Drawing;

internal class ContourTracer
{
	#region 变量
	private PageContent content;
	private int startIndex;
	private int endIndex;
	private int vertexCount;
	private bool onFirstSide;
	private Outline current;
	private ArrayList outlines;
	private LineSegment[] firstSegments;
	private LineSegment[] secondSegments;
	private PointF firstAnchor;
	private PointF secondAnchor;
	private Edge firstEdge;
	private Edge secondEdge;
	#endregion

	internal static void Trace(PageContent content)
	{
		// Fewer than four from rrh(), or a null content, returns without touching anything.
		if (content == null || content.rrh() < 4)
		{
			return;
		}
		ContourTracer tracer = new ContourTracer();
		tracer.content = content;
		tracer.Run();
	}

	private void Run()
	{
		Initialize();
		TraceBoundary();
		AlignOutlines();
	}

	private void Initialize()
	{
		content.rrf(true);
		startIndex = content.rro();
		endIndex = content.rrg();
		vertexCount = content.rrh();
		// There is one segment list per side: the first runs forward from startIndex to endIndex,
		// and the second from endIndex back round to startIndex.
		firstSegments = BuildSegments(startIndex, endIndex);
		secondSegments = BuildSegments(endIndex, startIndex);
		onFirstSide = true;
		current = null;
		outlines = new ArrayList();
		firstAnchor = content.rrg(content.rrm()).ypm();
		secondAnchor = content.rrg(content.rrn()).ypm();
		firstEdge = Edge.jzk(firstAnchor, false);
		secondEdge = Edge.jzk(secondAnchor, false);
	}

	private void TraceBoundary()
	{
		// Visits vertexCount - 1 edges starting at startIndex. The pass with i == vertexCount - 2
		// tells the edge handlers to close any open outline at the vertex after to.
		for (int i = 0; i < vertexCount - 1; i++)
		{
			int from = Wrap(startIndex + i);
			int to = Wrap(from + 1);
			PointF fromPoint = content.rrg(from).ypm();
			PointF toPoint = content.rrg(to).ypm();
			// Reaching endIndex ends the first side, and later edges are tested against the second
			// side's segments and anchor edge.
			if (to != endIndex)
			{
				ProcessEdge(toPoint, fromPoint, from, to, i == vertexCount - 2);
			}
			else
			{
				FinishSide(toPoint);
			}
		}
	}

	private int Wrap(int index)
	{
		return content.rri(index);
	}

	private void FinishSide(PointF point)
	{
		if (current != null)
		{
			current.aawh(point);
			outlines.Add(current);
		}
		current = null;
		onFirstSide = false;
	}

	private void ProcessEdge(PointF point, PointF previous, int from, int to, bool isLast)
	{
		// This is the position of the segment that starts at to, within the current side's list.
		// For example, with startIndex 0 and to 3, CountSteps gives 2 and index is 3, so
		// CrossesAny skips segments 2 and 3, the two that meet at the point.
		int index = onFirstSide ? (CountSteps(startIndex, to) + 1) : (CountSteps(endIndex, to) + 1);
		if (IsBlocked(point, index, onFirstSide ? firstSegments : secondSegments, onFirstSide ? firstEdge : secondEdge))
		{
			if (current != null)
			{
				ExtendOutline(point, to, isLast);
			}
			else
			{
				StartOutline(point, previous, to, from, isLast);
			}
		}
		else if (current != null)
		{
			CloseOutline(point);
		}
	}

	private void StartOutline(PointF point, PointF previous, int to, int from, bool isLast)
	{
		current = new Outline();
		current.aawg(onFirstSide);
		current.aawg(from);
		current.aawc(previous);
		current.aawe(point);
		current.aawg(point);
		current.aawc(current.aawh() + 1);
		if (isLast)
		{
			CloseOutline(content.rrg(Wrap(to + 1)).ypm());
		}
	}

	private void ExtendOutline(PointF point, int to, bool isLast)
	{
		current.aawg(point);
		current.aawc(current.aawh() + 1);
		if (isLast)
		{
			CloseOutline(content.rrg(Wrap(to + 1)).ypm());
		}
	}

	private void CloseOutline(PointF point)
	{
		current.aawh(point);
		outlines.Add(current);
		current = null;
	}

	private LineSegment[] BuildSegments(int from, int to)
	{
		// CountSteps counts the indices strictly between from and to, so one more gives the edge
		// count. For example, from 0 to 3 yields the edges 0-1, 1-2 and 2-3.
		int count = CountSteps(from, to) + 1;
		LineSegment[] segments = new LineSegment[count];
		for (int i = 0; i < count; i++)
		{
			int j = Wrap(from + i);
			int k = Wrap(from + i + 1);
			LineSegment segment = new LineSegment(content.rrg(j).ypm(), content.rrg(k).ypm());
			segments[i] = segment;
		}
		return segments;
	}

	private int CountSteps(int from, int to)
	{
		int steps = 0;
		int index = Wrap(from + 1);
		while (index != to)
		{
			steps++;
			index = Wrap(index + 1);
		}
		return steps;
	}

	private static bool IsBlocked(PointF point, int index, LineSegment[] segments, Edge edge)
	{
		Edge probe = Edge.jzk(point, true);
		PointF[] hit = new PointF[] { PointF.Empty };
		// If the probe does not meet the side's anchor edge, the vertex is not counted as blocked.
		if (!Edge.jzk(edge, probe, hit, true))
		{
			return false;
		}
		return CrossesAny(new LineSegment(point, hit[0]), index, segments);
	}

	private static bool CrossesAny(LineSegment segment, int index, LineSegment[] segments)
	{
		PointF[] hit = new PointF[] { PointF.Empty };
		for (int i = 0; i < segments.Length; i++)
		{
			if (i == index - 1 || i == index)
			{
				continue;
			}
			if (LineSegment.Intersects(segments[i], segment, hit, true))
			{
				return true;
			}
		}
		return false;
	}

	private void AlignOutlines()
	{
		ArrayList placed = new ArrayList();
		foreach (Outline outline in outlines)
		{
			ShiftOutline(outline, placed);
			CollapseOutline(outline);
			placed.Add(outline);
		}
	}

	private static void ShiftOutline(Outline outline, ArrayList placed)
	{
		foreach (Outline other in placed)
		{
			// Each earlier outline with a smaller aawc() lowers this one's value by that outline's
			// aawh() minus one.
			if (other.aawc() < outline.aawc())
			{
				outline.aawg(outline.aawc() - (other.aawh() - 1));
			}
		}
	}

	private void CollapseOutline(Outline outline)
	{
		int index = Wrap(outline.aawc() + 1);
		for (int i = 0; i < outline.aawh(); i++)
		{
			content.rrf(index);
		}
		PointF start = outline.aawb();
		// When both ends lie at the same Y, no Vertex is passed to rrf, and the method returns
		// after updating aawc.
		if (Collinearity.__n5feceb66ffc86f38d952786c(start.Y, outline.aawe().Y))
		{
			outline.aawc(outline.aawh() + 1);
			return;
		}
		// Which end the probe starts from depends on both the X order of the ends and the
		// outline's aawg() flag.
		bool forward = start.X < outline.aawe().X ? outline.aawg() : !outline.aawg();
		PointF origin = forward ? outline.aawb() : outline.aawe();
		Edge probe = Edge.jzk(origin, true);
		PointF edgeStart = forward ? outline.aawf() : outline.aawd();
		PointF edgeEnd = forward ? outline.aawe() : outline.aawb();
		Edge edge = new Edge(edgeStart, edgeEnd);
		PointF[] hit = new PointF[] { PointF.Empty };
		Edge.jzi(probe, edge, hit);
		content.rrf(index, new Vertex(hit[0]));
	}
}
