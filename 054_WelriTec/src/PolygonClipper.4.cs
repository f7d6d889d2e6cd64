/*
 * Combines two closed point sequences into one path, and folds a multi-item path back into one
 * sequence. Execute sends two non-empty inputs to Clip, where FindCrossings tests every edge of
 * the first against every edge of the second. Each crossing is queued in a per-edge list held by a
 * SweepState and sorted by its value from the edge start; these lists are spliced into both
 * sequences only after all pairs are tested. TraceBoundary then walks from a start vertex chosen
 * by FindStart, switching sequence at each anchored point, or it falls back to CombineDisjoint
 * when nothing crossed. ExtractPolygon merges items by repeatedly joining one with the item of
 * smallest BestDistance.
 */
using System;
using System.Collections;
using System.Drawing;

	internal class PolygonClipper
	{
		/// <summary>
		/// Null or empty inputs never reach Clip: both null gives an empty path, and if only one
		/// input is non-empty (rqh() above 0) it is wrapped unchanged.
		/// </summary>
		internal static PointPath2 Execute(AlignmentSequence a, AlignmentSequence b)
		{
			if (a == null && b == null)
			{
				return new PointPath2();
			}
			else if (b == null || b.rqh() == 0)
			{
				return new PointPath2(a);
			}
			else if (a == null || a.rqh() == 0)
			{
				return new PointPath2(b);
			}
			return Clip(a, b);
		}

		/// <summary>
		/// Zero items gives a new empty sequence, one item is returned as it is through pfe(0), and
		/// two or more go through MergeAll.
		/// </summary>
		internal static AlignmentSequence ExtractPolygon(PointPath2 a)
		{
			if (a.Count() == 0)
			{
				return new AlignmentSequence();
			}
			if (a.Count() == 1)
			{
				return a.pfe(0);
			}
			return MergeAll(a);
		}

		private static PointPath2 Clip(AlignmentSequence first, AlignmentSequence second)
		{
			first.rqf(true);
			second.rqf(true);
			bool crossed = FindCrossings(first, second);
			return TraceBoundary(first, second, crossed);
		}

		private static bool FindCrossings(AlignmentSequence p, AlignmentSequence q)
		{
			// A sequence with fewer than three points yields false, so TraceBoundary takes the
			// CombineDisjoint path.
			if (p.rqh() < 3)
			{
				return false;
			}
			if (q.rqh() < 3)
			{
				return false;
			}

			SweepState ang = new SweepState(p, q);
			for (int i = 0; i < p.rqh(); i++)
			{
				ang.ypd(p.rqg(i).Location());
				Edge e0 = EdgeFrom(p, i, ang.ypc());

				for (int j = 0; j < q.rqh(); j++)
				{
					ProcessEdgePair(ang, e0, i, j);
				}
			}

			// Splicing waits until every pair is tested, because the per-edge lists are indexed by
			// the original edge positions that the inner loops still read through rqg.
			if (ang.ypf())
			{
				InsertCrossings(ang, true);
				InsertCrossings(ang, false);
			}
			return ang.ypf();
		}

		private static void ProcessEdgePair(SweepState currSection, Edge currLine, int outerIdx, int innerIdx)
		{
			PointF[] outputpoint = new PointF[1];
			currSection.ypc(currSection.ypb().rqg(innerIdx).Location());
			Edge tempLine = EdgeFrom(currSection.ypb(), innerIdx, currSection.ypd());

			// When a shared endpoint is marked, the intersection test is skipped for this pair.
			if (HandleSharedEndpoints(currLine, tempLine, currSection, outerIdx, innerIdx))
			{
				return;
			}

			//get cross point.
			bool crossed = Edge.jzc(currLine, tempLine, outputpoint, true);
			currSection.ypf(outputpoint[0]);
			if (!crossed)
			{
				return;
			}

			// A crossing equal to jze() of either edge is not queued.
			PointF d = currSection.ype();
			if (d.Equals(tempLine.jze()))
			{
				return;
			}

			PointF e = currSection.ype();
			if (e.Equals(currLine.jze()))
			{
				return;
			}

			// The same point is queued on edge outerIdx of the first sequence and edge innerIdx of
			// the second, so both sequences later hold it and TraceBoundary can switch between
			// them through rqf(point).
			InsertCrossPoint(currSection.ypi(outerIdx), currSection.ypf(outerIdx), currSection.ypc(), outputpoint[0]);
			InsertCrossPoint(currSection.ypa(innerIdx), currSection.ypc(innerIdx), currSection.ypd(), outputpoint[0]);
			currSection.ypc(true);
		}

		private static bool HandleSharedEndpoints(Edge p, Edge q, SweepState Angle2, int i, int j)
		{
			// The first edge is tested first, so at most one endpoint is marked for a pair.
			if (MarkSharedEndpoint(p, Angle2, true, i) == true)
			{
				return true;
			}
			else if (MarkSharedEndpoint(q, Angle2, false, j) == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private static bool MarkSharedEndpoint(Edge border, SweepState ang, bool forward, int index)
		{
			// Forward selects the first sequence's vertex and lists (ypa, ypi, ypf), otherwise the
			// second's (ypb, ypa(index), ypc(index)); the vertex is anchored as a crossing and a
			// point is queued on its edge.
			if (!border.jzc(forward ? ang.ypd() : ang.ypc()))
			{
				return false;
			}

			AnchoredPoint point;
			if (forward)
			{
				point = ang.ypa().rqg(index);
			}
			else
			{
				point = ang.ypb().rqg(index);
			}
			point.Anchor(AnchorType.Crossing);

			ArrayList pline;
			if (forward)
			{
				pline = ang.ypi(index);
			}
			else
			{
				pline = ang.ypa(index);
			}

			InsertCrossPoint(pline, forward ? ang.ypf(index) : ang.ypc(index), forward ? ang.ypc() : ang.ypd(), forward ? ang.ypd() : ang.ypc());
			ang.ypc(true);
			return true;
		}

		private static Edge EdgeFrom(AlignmentSequence currSect, int startPos, PointF start)
		{
			// The last vertex closes back to vertex 0: with 4 points, startPos 3 gives an edge
			// ending at point 0.
			if (startPos >= currSect.rqh() - 1)
			{
				return new Edge(start, currSect.rqg(0).Location());
			}
			return new Edge(start, currSect.rqg(startPos + 1).Location());
		}

		/// <summary>
		/// The distance list stays ascending with points kept in step, and an equal distance counts
		/// as a duplicate that is not added. Example: with [2, 5], a value of 3 goes in at index 1,
		/// 5 adds nothing, and 7 is appended.
		/// </summary>
		private static void InsertCrossPoint(ArrayList points, ArrayList distances, PointF start, PointF point)
		{
			float distance = GeometryHelper2.__n6b86b273ff34fce19d6b804e(start, point);
			bool inserted = false;

			for (int i = 0; i < distances.Count; i++)
			{
				if (distance < (float)distances[i])
				{
					points.Insert(i, new AnchoredPoint(point, AnchorType.Crossing));
					distances.Insert(i, distance);
					inserted = true;
					break;
				}
				if (distance == (float)distances[i])
				{
					inserted = true;
					break;
				}
			}

			if (!inserted)
			{
				points.Add(new AnchoredPoint(point, AnchorType.Crossing));
				distances.Add(distance);
			}
		}

		private static void InsertCrossings(SweepState currSection, bool first)
		{
			// Offset starts at 1 so that edge i's points land right after vertex i, and it grows
			// by each list's Count. Example: two points after vertex 0 take positions 1 and 2, so
			// edge 1's points start at 1 + 1 + 2 = 4.
			int offset = 1;
			AlignmentSequence currSect;
			if (first)
			{
				currSect = currSection.ypa();
			}
			else
			{
				currSect = currSection.ypb();
			}

			int count = currSect.rqh();
			for (int i = 0; i < count; i++)
			{
				ArrayList points;
				if (first)
				{
					points = currSection.ypi(i);
				}
				else
				{
					points = currSection.ypa(i);
				}
				currSect.rqf(i + offset, points);
				offset += points.Count;
			}
		}

		private static bool FindStart(AlignmentSequence first, AlignmentSequence second, int[] startIndex)
		{
			int indexA = first.rqm();
			int indexB = second.rqm();
			PointF pointA = first.rqg(indexA).Location();
			PointF pointB = second.rqg(indexB).Location();

			bool startInFirst;
			// The rqm() vertex with smaller X wins, then smaller Y. A full tie picks the second
			// sequence, and the index returns through the one-element array.
			if (pointA.X < pointB.X)
			{
				startInFirst = true;
			}
			else if (pointA.X != pointB.X)
			{
				startInFirst = false;
			}
			else
			{
				startInFirst = pointA.Y < pointB.Y;
			}

			startIndex[0] = startInFirst ? indexA : indexB;
			return startInFirst;
		}

		private static PointPath2 TraceBoundary(AlignmentSequence first, AlignmentSequence second, bool crossed)
		{
			if (!crossed)
			{
				return CombineDisjoint(first, second);
			}

			int[] startIndex = new int[1];
			bool startInFirst = FindStart(first, second, startIndex);
			int start = startIndex[0];

			AlignmentSequence startSequence = startInFirst ? first : second;
			AlignmentSequence result = new AlignmentSequence();
			int position = start;
			// This caps the walk: the result can hold at most one point more than both sequences
			// together, e.g. 10 for inputs of 4 and 5 points.
			int limit = first.rqh() + second.rqh();
			AlignmentSequence current = startSequence;

			while (true)
			{
				AnchoredPoint point = current.rqg(position);
				result.rqg(point);

				if (position != current.rqh() - 1)
				{
					position++;
				}
				else
				{
					position = 0;
				}

				if (position == start && ReferenceEquals(current, startSequence))
				{
					break;
				}
				if (result.rqh() > limit)
				{
					break;
				}
				// Unanchored points keep the walk on the same sequence. An anchored point jumps to
				// its copy in the other sequence and continues after it.
				if (point.Anchor() == AnchorType.None)
				{
					continue;
				}

				current = ReferenceEquals(current, first) ? second : first;
				position = current.rqf(point);
				// The point was not found in the other sequence, so the walk ends with what it
				// has.
				if (position == -1)
				{
					break;
				}

				if (position != current.rqh() - 1)
				{
					position++;
				}
				else
				{
					position = 0;
				}

				if (position == start && ReferenceEquals(current, startSequence))
				{
					break;
				}
			}

			result.rqk();
			return new PointPath2(result);
		}

		private static PointPath2 CombineDisjoint(AlignmentSequence first, AlignmentSequence second)
		{
			// Any point of second that passes first.rqf returns first alone. Only when none pass
			// is the reverse checked, and if neither contains a point of the other both are
			// returned.
			int inside = CountInside(first, second);
			if (inside == second.rqh())
			{
				return new PointPath2(first);
			}
			if (inside != 0)
			{
				return new PointPath2(first);
			}

			inside = CountInside(second, first);
			if (inside == first.rqh())
			{
				return new PointPath2(second);
			}
			if (inside != 0)
			{
				return new PointPath2(second);
			}
			return new PointPath2(first, second);
		}

		private static int CountInside(AlignmentSequence border, AlignmentSequence points)
		{
			int count = 0;
			for (int i = 0; i < points.rqh(); i++)
			{
				if (border.rqf(points.rqg(i).Location()))
				{
					count++;
				}
			}
			return count;
		}

		private static AlignmentSequence MergeAll(PointPath2 blst)
		{
			// Each step merges two items into one, so the list shrinks by one per step. Example:
			// three items merge at df 2 then df 1, leaving the result in s[0].
			blst.SetAllFlags(true);
			ArrayList s = new ArrayList(blst.ToItemArray());
			int df = s.Count - 1;
			while (df > 0)
			{
				MergeLast(s, df);
				df--;
			}
			return (AlignmentSequence)s[0];
		}

		private static void MergeLast(ArrayList sequences, int last)
		{
			// The item at last is joined to whichever other item has the smallest BestDistance,
			// and the merged first item is put at the front.
			BestAlignment alignment = FindBestAlignment(sequences, last);
			AlignmentSequence first = (AlignmentSequence)sequences[alignment.LengthA];
			AlignmentSequence second = (AlignmentSequence)sequences[alignment.LengthB];
			Join(first, second, alignment);
			sequences.RemoveAt(alignment.LengthA);
			sequences.RemoveAt(alignment.LengthB);
			sequences.Insert(0, first);
		}

		private static void Join(AlignmentSequence first, AlignmentSequence second, BestAlignment alignment)
		{
			int indexA = alignment.BestIndexA;
			int indexB = alignment.BestIndexB;
			// Neighbours wrap around the sequence ends.
			int prevA = NeighborIndex(first, indexA, false);
			int nextA = NeighborIndex(first, indexA, true);
			int prevB = NeighborIndex(second, indexB, false);
			int nextB = NeighborIndex(second, indexB, true);

			Edge edgeA = EdgeBetween(first, indexA, nextA);
			Edge edgeB = EdgeBetween(second, indexB, prevB);
			PointF pointA = PointNear(edgeA);
			PointF pointB = PointNear(edgeB);

			// If the segment between the two best vertices passes Edge.jzc with the segment
			// between the near points, the opposite edge directions are used instead.
			bool swapped = Edge.jzc(new Edge(first.rqg(indexA).Location(), second.rqg(indexB).Location()), new Edge(pointA, pointB));
			if (swapped)
			{
				edgeA = EdgeBetween(first, indexA, prevA);
				edgeB = EdgeBetween(second, indexB, nextB);
				pointA = PointNear(edgeA);
				pointB = PointNear(edgeB);
			}

			// A near point equal to PointF.Empty is not inserted.
			if (pointA != PointF.Empty)
			{
				first.rqf(swapped ? indexA : nextA, new AnchoredPoint(pointA));
			}
			if (pointB != PointF.Empty)
			{
				second.rqf(swapped ? nextB : indexB, new AnchoredPoint(pointB));
			}

			// Neighbours are recomputed because the insertions above can shift the indexes.
			nextA = NeighborIndex(first, indexA, true);
			nextB = NeighborIndex(second, indexB, true);
			first.rqf(nextA, second.rqh(nextB));
		}

		private static BestAlignment FindBestAlignment(ArrayList sequences, int last)
		{
			BestAlignment best = null;
			// Only a strictly smaller BestDistance replaces the current best, so among equal
			// distances the earliest item is kept.
			for (int i = 0; i < sequences.Count; i++)
			{
				if (last == i)
				{
					continue;
				}

				BestAlignment candidate = new BestAlignment((AlignmentSequence)sequences[last], (AlignmentSequence)sequences[i], last, i);
				if (best == null || candidate.BestDistance < best.BestDistance)
				{
					best = candidate;
				}
			}
			return best;
		}

		private static int NeighborIndex(AlignmentSequence currSect, int startPos, bool forward)
		{
			// Example with 5 points: going back from 0 gives 4, and going forward from 4 gives 0.
			if (!forward)
			{
				if (startPos == 0)
				{
					return currSect.rqh() - 1;
				}
				return startPos - 1;
			}

			if (startPos == currSect.rqh() - 1)
			{
				return 0;
			}
			return startPos + 1;
		}

		private static Edge EdgeBetween(AlignmentSequence currSect, int startPos, int endPos)
		{
			return new Edge(currSect.rqg(startPos).Location(), currSect.rqg(endPos).Location());
		}

		private static PointF PointNear(Edge currLine)
		{
			return currLine.jzc(0.002f);
		}
	}
