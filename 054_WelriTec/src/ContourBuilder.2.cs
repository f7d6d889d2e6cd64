/*
 * Finds runs of points in a closed AlignmentSequence whose segment toward a reference line crosses
 * another edge of their own chain, and collapses each run in place. Initialize splits the points
 * at the start and end indices into two chains, each with its own edges and a reference line
 * through the min or max point. CollectRings walks the points once and keeps at most one open Ring
 * at a time. Only after that does ReplaceRings remove each ring's points, and it may insert one
 * replacement point for each ring.
 */
using System.Collections;
using System.Drawing;

internal class ContourBuilder {
	private AlignmentSequence sequence;
	private int startIndex;
	private int endIndex;
	private int pointCount;

	private bool onFirstChain;
	private Ring currentRing;

	private System.Collections.ArrayList rings;
	private Edge[] firstChainEdges;
	private Edge[] secondChainEdges;

	private System.Drawing.PointF minPoint;
	private System.Drawing.PointF maxPoint;
	private Line2 minLine;
	private Line2 maxLine;

	/// <summary>
	/// Does nothing for null or for fewer than four points; otherwise a fresh builder holds all the
	/// state for this one call.
	/// </summary>
	internal static void Build(AlignmentSequence sequence) {
		if (sequence == null) {
			return;
		}

		if (sequence.GetCount() < 4) {
			return;
		}

		ContourBuilder builder = new ContourBuilder();
		builder.sequence = sequence;
		builder.Run();
	}

	/// <summary>
	/// All rings are collected against the unchanged sequence before any is replaced, since
	/// removals shift the indices that the edges and rings record.
	/// </summary>
	private void Run() {
		this.Initialize();
		this.CollectRings();
		this.ReplaceRings();
	}

	private void Initialize() {
		this.sequence.Prepare(true);
		this.startIndex = this.sequence.GetStartIndex();
		this.endIndex = this.sequence.GetEndIndex();
		this.pointCount = this.sequence.GetCount();
		this.firstChainEdges = this.BuildEdges(this.startIndex, this.endIndex);
		this.secondChainEdges = this.BuildEdges(this.endIndex, this.startIndex);
		this.onFirstChain = true;
		this.currentRing = null;
		this.rings = new System.Collections.ArrayList();
		this.minPoint = this.sequence.GetPoint(this.sequence.GetMinIndex()).Location();
		this.maxPoint = this.sequence.GetPoint(this.sequence.GetMaxIndex()).Location();
		this.minLine = Line2.FromUnitStep(this.minPoint, false);
		this.maxLine = Line2.FromUnitStep(this.maxPoint, false);
	}

	private void CollectRings() {
		int i;
		// Visits pointCount - 1 edges from startIndex on; the edge back to startIndex is never
		// walked, so a ring still open at the end is closed through isLast.
		for (i = 0; i < this.pointCount - 1; ++i) {
			int previousIndex = this.Wrap(this.startIndex + i);
			int index = this.Wrap(previousIndex + 1);
			System.Drawing.PointF previous = this.sequence.GetPoint(previousIndex).Location();
			System.Drawing.PointF point = this.sequence.GetPoint(index).Location();
			// Reaching endIndex closes any open ring at the end point and switches every later
			// point to the second chain's edges and maxLine.
			if (index == this.endIndex) {
				this.FinishChain(point);
				continue;
			}

			this.VisitEdge(point, previous, previousIndex, index, i == this.pointCount - 2);
		}
	}

	private int Wrap(int index) {
		return this.sequence.WrapIndex(index);
	}

	private void FinishChain(System.Drawing.PointF point) {
		if (this.currentRing != null) {
			this.currentRing.SetOuterEnd(point);
			this.rings.Add((object)this.currentRing);
		}

		this.currentRing = null;
		this.onFirstChain = false;
	}

	private void VisitEdge(System.Drawing.PointF point, System.Drawing.PointF previous, int previousIndex, int index, bool isLast) {
		// The edge position is the point's place along its chain: with startIndex 0 and index 2,
		// CountBetween gives 1, so edgeIndex is 2, and edges 1 and 2 are the two that touch the
		// point.
		if (IsOccluded(point, this.onFirstChain ? (this.CountBetween(this.startIndex, index) + 1) : (this.CountBetween(this.endIndex, index) + 1), this.onFirstChain ? this.firstChainEdges : this.secondChainEdges, this.onFirstChain ? this.minLine : this.maxLine)) {
			if (this.currentRing != null) {
				this.ExtendRing(point, index, isLast);
				return;
			}

			this.StartRing(point, previous, index, previousIndex, isLast);
			return;
		}

		if (this.currentRing != null) {
			this.CloseRing(point);
		}
	}

	private void StartRing(System.Drawing.PointF point, System.Drawing.PointF previous, int index, int previousIndex, bool isLast) {
		this.currentRing = new Ring();
		this.currentRing.SetFirstChain(this.onFirstChain);
		this.currentRing.SetStartIndex(previousIndex);
		this.currentRing.SetOuterStart(previous);
		this.currentRing.SetInnerStart(point);
		this.currentRing.SetInnerEnd(point);
		this.currentRing.SetCount(this.currentRing.GetCount() + 1);
		// On the last visited edge no later point can close the ring, so it closes at the point
		// after index.
		if (isLast) {
			this.CloseRing(this.sequence.GetPoint(this.Wrap(index + 1)).Location());
		}
	}

	private void ExtendRing(System.Drawing.PointF point, int index, bool isLast) {
		this.currentRing.SetInnerEnd(point);
		this.currentRing.SetCount(this.currentRing.GetCount() + 1);
		if (isLast) {
			this.CloseRing(this.sequence.GetPoint(this.Wrap(index + 1)).Location());
		}
	}

	private void CloseRing(System.Drawing.PointF point) {
		this.currentRing.SetOuterEnd(point);
		this.rings.Add((object)this.currentRing);
		this.currentRing = null;
	}

	/// <summary>
	/// Makes CountBetween + 1 edges between consecutive points: from 0 to 3 in six points,
	/// CountBetween is 2 and the edges are 0-1, 1-2 and 2-3.
	/// </summary>
	private Edge[] BuildEdges(int from, int to) {
		int count = this.CountBetween(from, to);
		count += 1;
		Edge[] edges = new Edge[count];
		for (int i = 0; i < count; ++i) {
			int first = this.Wrap(from + i);
			int second = this.Wrap(from + i + 1);
			Edge edge = new Edge(this.sequence.GetPoint(first).Location(), this.sequence.GetPoint(second).Location());
			edges[i] = edge;
		}

		return edges;
	}

	private int CountBetween(int from, int to) {
		int count = 0;
		int index = this.Wrap(from + 1);
		while (index != to) {
			++count;
			index = this.Wrap(index + 1);
		}

		return count;
	}

	/// <summary>
	/// A point counts as occluded only when the line through it meets the reference line and the
	/// segment from the point to that meeting point crosses a chain edge that does not touch the
	/// point.
	/// </summary>
	private static bool IsOccluded(System.Drawing.PointF point, int edgeIndex, Edge[] edges, Line2 reference) {
		Line2 line = Line2.FromUnitStep(point, true);
		System.Drawing.PointF[] hit = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
		if (!Line2.TryIntersect(reference, line, hit, true)) {
			return false;
		}

		return CrossesChain(new Edge(point, hit[0]), edgeIndex, edges);
	}

	private static bool CrossesChain(Edge segment, int edgeIndex, Edge[] edges) {
		System.Drawing.PointF[] hit = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
		for (int i = 0; i < edges.Length; i++) {
			// The edges ending and starting at the point share it with the segment, so they are
			// skipped.
			if (i == edgeIndex - 1) {
				continue;
			}

			if (i == edgeIndex) {
				continue;
			}

			if (Edge.TryIntersect(edges[i], segment, hit, true)) {
				return true;
			}
		}

		return false;
	}

	private void ReplaceRings() {
		System.Collections.ArrayList processed = new System.Collections.ArrayList();
		foreach (Ring ring in this.rings) {
			ShiftStartIndex(ring, processed);
			this.ReplaceRing(ring);
			processed.Add((object)ring);
		}
	}

	/// <summary>
	/// Each earlier ring with a lower start index has already shrunk the sequence by its count
	/// minus one: three points removed and one inserted shifts this ring's start back by two.
	/// </summary>
	private static void ShiftStartIndex(Ring ring, System.Collections.ArrayList processed) {
		foreach (Ring other in processed) {
			if (other.GetStartIndex() < ring.GetStartIndex()) {
				ring.SetStartIndex(ring.GetStartIndex() - (other.GetCount() - 1));
			}
		}
	}

	private void ReplaceRing(Ring ring) {
		int index = this.Wrap(ring.GetStartIndex() + 1);
		for (int i = 0; i < ring.GetCount(); i++) {
			this.sequence.RemoveAt(index);
		}

		System.Drawing.PointF outerStart = ring.GetOuterStart();
		// When no point is inserted, the count is raised by one so that ShiftStartIndex's count
		// minus one still equals the number of points removed.
		if (GeometryHelper2.AreClose(outerStart.Y, ring.GetInnerStart().Y)) {
			ring.SetCount(ring.GetCount() + 1);
			return;
		}

		bool fromOuter = outerStart.X < ring.GetInnerStart().X ? ring.IsFirstChain() : !ring.IsFirstChain();
		System.Drawing.PointF anchor = fromOuter ? ring.GetOuterStart() : ring.GetInnerStart();
		Line2 cross = Line2.FromUnitStep(anchor, true);
		System.Drawing.PointF lineStart = fromOuter ? ring.GetInnerEnd() : ring.GetOuterEnd();
		System.Drawing.PointF lineEnd = fromOuter ? ring.GetOuterEnd() : ring.GetOuterStart();
		Line2 edge = new Line2(lineStart, lineEnd);
		System.Drawing.PointF[] hit = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
		// The inserted point is where the line through the anchor meets the edge from the inner
		// end to the outer end, or the line from the outer end back to the outer start.
		Line2.IntersectInto(cross, edge, hit);
		this.sequence.Insert(index, new AnchoredPoint(hit[0]));
	}
}
