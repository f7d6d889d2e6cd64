/*
 * Holds a list of line segments for connector routing and simplifies it. BuildChain and
 * JoinCloseSegments first order every segment's endpoints along one axis and sort the list. They
 * then replace neighbouring segments that nearly coincide with a single combined segment and
 * remove the absorbed entries. JoinCloseSegments also measures the gap allowed between segments
 * against a second route of obstacle segments. AppendItem keeps the list free of equal segments,
 * tracks the lowest and highest hng value seen, and can forward each new segment to a sink.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ConnectorRoute : RouteBase {
	internal ConnectorRoute() {
		// afbu and afbv start at the ends of the 16-bit range, so the first AppendItem sets both
		// to that segment's hng.
		this.afbu = -32768;
		this.afbv = 32767;
		this.afbw = new ArrayList();
	}
	internal ConnectorRoute( SegmentSink sink ) {
		this.afbu = -32768;
		this.afbv = 32767;
		this.afbw = new ArrayList();
		// With a sink, afbs makes AppendItem forward each newly added segment to it.
		this.afbt = sink;
		this.afbs = true;
	}
	internal LineSegment this[ int index ] {
		get { return (LineSegment)this.afbw[ index ];}
		set {
			// The setter only replaces an existing entry; an index at or past ItemCount throws
			// instead of appending.
			if( index < this.ItemCount ) this.afbw[index] = value;
			else throw new ArgumentException("");
		}
	}
	/// <summary>
	/// After ordering, neighbours whose start coordinates across the axis differ by less than 3
	/// form a run, which MergeRun may collapse. Absorbed indices are gathered and deleted only at
	/// the end, so indices stay valid while runs are built.
	/// </summary>
	internal void JoinCloseSegments( bool horizontal, ConnectorRoute obstacles ) {
		this.PrepareOrder( horizontal, obstacles );
		ArrayList run = new ArrayList();
		ArrayList removed = new ArrayList();
		for (int i = 1; i < this.ItemCount; i++) {
			run.Clear();
			bool close;
			do {
				LineSegment previous = this[i - 1];
				LineSegment current = this[i];
				// Example: start Y values 10.0 and 12.5 differ by 2.5, which is below 3, so both
				// indices join the run.
				if( horizontal ) close = Math.Abs( previous.yqr().Y - current.yqr().Y ) < 3F;
				else close = Math.Abs( previous.yqr().X - current.yqr().X ) < 3F;
				if( close ) {
					if( !run.Contains(i-1) ) run.Add(i-1);
					if( !run.Contains(i) ) run.Add(i);
					i++;
					if( i == this.ItemCount ) break;
				}
			} while( close );
			this.MergeRun( horizontal, this, obstacles, run, removed );
		}
		removed.Sort(SortingUtil.hok());
		for (int d = 0; d < removed.Count; d++) this.afbw.RemoveAt((int)removed[d]);
	}
	private void MergeRun( bool horizontal, ConnectorRoute route, ConnectorRoute obstacles, ArrayList run, ArrayList removed ) {
		float[] keys = new float[run.Count];
		if( horizontal ) {
			for (int i = 0; i < run.Count; i++) keys[i] = route[(int)run[i]].yqx().X;
		}
		else {
			for (int i = 0; i < run.Count; i++) keys[i] = route[(int)run[i]].yqw().Y;
		}
		// Run members are visited in order of their lowest X (horizontal) or lowest Y (vertical),
		// not in list order.
		int[] order = SortingUtil.hok(keys);
		for (int i = 1; i < run.Count; i++) {
			bool joined;
			do {
				LineSegment first = route[(int)run[order[i-1]]];
				LineSegment second = route[(int)run[order[i]]];
				float gap;
				if( horizontal ) gap = Math.Min( Math.Abs( first.yqr().X - second.yqr().X ), Math.Abs( first.yqt().X - second.yqr().X ) );
				else gap = Math.Min( Math.Abs( first.yqr().Y - second.yqr().Y ), Math.Abs( first.yqt().Y - second.yqr().Y ) );
				joined = SortingUtil.hok( first.yqs(), second.yqs() ) && gap < 2F * this.GetClearance( horizontal, first, second, obstacles );
				if( joined )
				{
					// The merged segment replaces the later one in that order, and the earlier
					// index is recorded in removed for deletion.
					route[(int)run[order[i]]] = LineSegment.__n5feceb66ffc86f38d952786c(second, first);
					removed.Add((int)run[order[i-1]]);
					i++;
					if( i == run.Count ) break;
				}
			} while( joined );
		}
	}
	/// <summary>
	/// Orders this route and the obstacle route along opposite axes.
	/// </summary>
	private void PrepareOrder( bool horizontal, ConnectorRoute other ) {
		if( horizontal ) {
			this.OrderPointsVertically();
			other.OrderPoints();
			return;
		}
		this.OrderPoints();
		other.OrderPointsVertically();
	}
	/// <summary>
	/// Returns the yqm of the first obstacle whose start falls inside the span between the two
	/// segments, widened by that obstacle's yqm, plus both segments' yqm. With no such obstacle,
	/// the obstacle part is 0.
	/// </summary>
	private float GetClearance( bool horizontal, LineSegment first, LineSegment second, ConnectorRoute obstacles ) {
		float width = 0F;
		for (int i = 0; i < obstacles.ItemCount; i++) {
			LineSegment obstacle = obstacles[i];
			PointF start = obstacle.yqr();
			bool inside;
			if( horizontal ) inside = start.X <= second.yqx().X + obstacle.yqm() && start.X >= first.yqy().X - obstacle.yqm();
			else inside = start.Y <= first.yqq().Y + obstacle.yqm() && start.Y >= second.yqw().Y - obstacle.yqm();
			if( inside ) {
				width = obstacle.yqm();
				break;
			}
		}
		return width + first.yqm() + second.yqm();
	}
	internal void BuildChain( bool horizontal ) {
		if( horizontal ) this.OrderPointsVertically();
		else this.OrderPoints();
		bool merged;
		do {
			ArrayList joined = new ArrayList();
			merged = false;
			// Walks from the end, so indices in joined are descending, and removing them in that
			// order leaves the lower, not yet removed indices valid.
			for (int c = this.ItemCount - 1; c >= 1; c--) {
				bool found = false;
				LineSegment current = this[c];
				LineSegment previous = this[c - 1];
				LineSegment combined = null;
				float shift = 0F;
				if( RangesOverlap( horizontal, current, previous, current.yqm() + previous.yqm() ) ) {
					if( horizontal ) {
						// Example: start Y values 10 and 8 with yqm 2 each give shift 2, which is
						// within (2+2)/2 = 2. The combined line lies at y = 9, and its yqm value
						// is set to 2 + 2 = 4.
						if( SortingUtil.hok( current.yqs(), previous.yqs() ) && current.yqr().Y - previous.yqr().Y <= ( current.yqm() + previous.yqm() ) / 2.0F ) {
							found = true;
							shift = current.yqr().Y - previous.yqr().Y;
							float y = previous.yqr().Y + shift / 2.0F;
							combined = new LineSegment( new PointF( Math.Min( current.yqx().X, previous.yqx().X ), y ), new PointF( Math.Max( current.yqy().X, previous.yqy().X ), y ) );
						}
					} else if( SortingUtil.hok( current.yqs(), previous.yqs() ) && current.yqr().X - previous.yqr().X <= ( current.yqm() + previous.yqm() ) / 2.0F ) {
						found = true;
						// The vertical case halves the offset here, so X values 10 and 8 give
						// shift 1, x = 9, and a yqm value of 3.
						shift = ( current.yqr().X - previous.yqr().X ) / 2.0F;
						float x = previous.yqr().X + shift;
						combined = new LineSegment( new PointF( x, Math.Min( current.yqw().Y, previous.yqw().Y ) ), new PointF( x, Math.Max( current.yqq().Y, previous.yqq().Y ) ) );
					}
				}
				if( found ) {
					joined.Add(c);
					combined.__n5feceb66ffc86f38d952786c(( current.yqm() + previous.yqm() ) / 2.0F + shift);
					combined.hnh(Math.Min(current.hng(), previous.hng()));
					combined.__n5feceb66ffc86f38d952786c(current.yqs());
					this[c - 1] = combined;
					merged = true;
				}
			}
			// The loop repeats until a full pass merges nothing, so chains of nearby segments
			// collapse step by step.
			for (int i = 0; i < joined.Count; i++) this.afbw.RemoveAt((int)joined[i]);
		} while( merged );
	}
	/// <summary>
	/// Returns true when the second segment's start or end lies within the first segment's range
	/// widened by margin. Example: first X 10..20 with margin 3 becomes 7..23, so a second segment
	/// spanning 22..40 counts as overlapping.
	/// </summary>
	private static bool RangesOverlap( bool horizontal, LineSegment first, LineSegment second, float margin ) {
		float low, high, start, end;
		if( horizontal ) {
			low = first.yqx().X - margin;
			high = first.yqy().X + margin;
			start = second.yqx().X;
			end = second.yqy().X;
		}
		else {
			low = first.yqw().Y - margin;
			high = first.yqq().Y + margin;
			start = second.yqw().Y;
			end = second.yqq().Y;
		}
		if( start >= low && start <= high ) return true;
		return end >= low && end <= high;
	}
	internal override void DrawLabels( Graphics graphics, PointF offset ) {
		for (int i = 0; i < this.ItemCount; i++) {
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each segment's list index is drawn at its lowest corner, moved by the offset.
			graphics.DrawString(i.ToString(), new Font(LanvoDex.Actions.PdfNamedAction.b("", 8), 3F), new SolidBrush(Color.Black), this[i].yqx().X - offset.X, this[i].yqw().Y - offset.Y);
		}
	}
	internal void OrderPoints() {
		for (int i = 0; i < this.ItemCount; i++) {
			// Calls yqp on segments whose start has the larger X, or the larger Y when X ties,
			// before the list is sorted.
			if( this[i].yqr().X > this[i].yqt().X ) this[i].yqp();
			else if( this[i].yqr().X == this[i].yqt().X && this[i].yqr().Y > this[i].yqt().Y ) this[i].yqp();
		}
		this.afbw.Sort(LineSegment.yqn());
	}
	internal void OrderPointsVertically() {
		for (int i = 0; i < this.ItemCount; i++) {
			if( this[i].yqr().Y > this[i].yqt().Y ) this[i].yqp();
			else if( this[i].yqr().Y == this[i].yqt().Y && this[i].yqr().X > this[i].yqt().X ) this[i].yqp();
		}
		this.afbw.Sort(LineSegment.__n5feceb66ffc86f38d952786c());
	}
	internal void AppendItem( LineSegment segment ) {
		// Equal segments, as judged by LineSegment.yqm, are ignored, so they neither change the
		// hng bounds nor reach the sink.
		if( this.ContainsItem(segment) ) return;
		this.afbw.Add(segment);
		afbv = Math.Min(afbv, segment.hng());
		afbu = Math.Max(afbu, segment.hng());
		if( afbs ) afbt.__n5feceb66ffc86f38d952786c(segment);
	}
	internal bool ContainsItem( LineSegment segment ) {
		bool found = false;
		for (int i = 0; i < this.ItemCount; i++) {
			if (LineSegment.yqm(this[i], segment)) {
				found = true;
				break;
			}
		}
		return found;
	}
	internal bool RemoveItem( LineSegment segment ) {
		bool found = false;
		// The search runs from the end and removes just one matching entry.
		for (int i = this.ItemCount - 1; i >= 0; i--) {
			if (LineSegment.yqm(this[i], segment)) {
				found = true;
				this.afbw.RemoveAt(i);
				break;
			}
		}
		return found;
	}
	internal bool HasAnyIntersection( ConnectorRoute other ) {
		bool found = false;
		// Removes every segment of the other route from this one and reports whether at least one
		// was removed; this route is changed as a side effect.
		for (int i = 0; i < other.ItemCount; i++) found |= RemoveItem(other[i]);
		return found;
	}
	internal int ItemCount
	{
		get { return this.afbw.Count; }
	}
}
