/*
 * Combines polygons: Union and Difference merge two ClipPolygon shapes by walking their outlines,
 * and ExtractFirstPolygon merges a ClipPolygonSet into one polygon by bridging. FindIntersections
 * tests every subject edge against every clip edge. It collects crossing and touching points per
 * edge in an EdgeWeave, then splices them into both polygons as Intersection vertices, changing
 * the polygons it was given. Trace then walks one polygon and jumps to the other at each
 * Intersection vertex until it returns to its start. When the edges never meet, ResolveContainment
 * picks the result by counting which polygon's vertices lie inside the other.
 */
using System;
using System.Collections;
using System.Drawing;

namespace WelriTec.Fields.Shape.Ps.Wrapping
{
	internal class PolygonClipper
	{
		/// <summary>
		/// If one operand is null or has no vertices, the set holds the other operand; two nulls
		/// give an empty set. Only two non-empty polygons reach UnionCore, which modifies both.
		/// </summary>
		internal static ClipPolygonSet Union(ClipPolygon self, ClipPolygon otherShape)
		{
			if (self == null && otherShape == null)
			{
				return new ClipPolygonSet();
			}
			if (otherShape == null)
			{
				return new ClipPolygonSet(self);
			}
			if (otherShape.VertexCount() == 0 && self != null)
			{
				return new ClipPolygonSet(self);
			}
			if (self == null)
			{
				return new ClipPolygonSet(otherShape);
			}
			if (self.VertexCount() == 0)
			{
				return new ClipPolygonSet(otherShape);
			}
			return UnionCore(self, otherShape);
		}

		/// <summary>
		/// With several polygons, MergeAll stitches them into one by inserting vertices into
		/// polygons of the set itself.
		/// </summary>
		internal static ClipPolygon ExtractFirstPolygon(ClipPolygonSet self)
		{
			if (self.Count() == 0)
			{
				return new ClipPolygon();
			}
			if (self.Count() == 1)
			{
				return self.GetAt(0);
			}
			return MergeAll(self);
		}

		/// <summary>
		/// Any null or vertex-less operand gives a new empty polygon; only two non-empty polygons
		/// reach DifferenceCore.
		/// </summary>
		internal static ClipPolygon Difference(ClipPolygon self, ClipPolygon otherShape)
		{
			if (self == null)
			{
				return new ClipPolygon();
			}
			if (self.VertexCount() == 0)
			{
				return new ClipPolygon();
			}
			if (otherShape == null)
			{
				return new ClipPolygon();
			}
			if (otherShape.VertexCount() == 0)
			{
				return new ClipPolygon();
			}
			return DifferenceCore(self, otherShape);
		}

		private static ClipPolygonSet UnionCore(ClipPolygon self, ClipPolygon otherShape)
		{
			self.SetFlag(true);
			otherShape.SetFlag(true);
			bool intersects = FindIntersections(self, otherShape);
			return BuildUnion(self, otherShape, intersects);
		}

		/// <summary>
		/// With fewer than three vertices on either side, no intersections are searched for and
		/// neither polygon is touched.
		/// </summary>
		private static bool FindIntersections(ClipPolygon subject, ClipPolygon clip)
		{
			if (subject.VertexCount() < 3)
			{
				return false;
			}
			if (clip.VertexCount() < 3)
			{
				return false;
			}
			// EdgeWeave carries the current subject and clip edge indexes and points. For each
			// edge it also holds a list of points to insert and their distances from that edge's
			// start.
			EdgeWeave weave = new EdgeWeave(subject, clip);
			for (int i = 0; i < subject.VertexCount(); i++)
			{
				weave.SetSubjectPoint(subject.GetVertex(i).GetPoint());
				weave.SetSubjectIndex(i);
				weave.SetSubjectNextIndex(subject.WrapIndex(i + 1));
				Segment line = SegmentAt(subject, i);
				for (int j = 0; j < clip.VertexCount(); j++)
				{
					weave.SetClipIndex(j);
					IntersectEdges(weave, line);
				}
			}
			if (weave.HasIntersections())
			{
				InsertIntersections(weave, true);
				InsertIntersections(weave, false);
			}
			return weave.HasIntersections();
		}

		private static void IntersectEdges(EdgeWeave weave, Segment subjectLine)
		{
			weave.SetClipPoint(weave.GetClip().GetVertex(weave.GetClipIndex()).GetPoint());
			weave.SetClipNextIndex(weave.GetClip().WrapIndex(weave.GetClipIndex() + 1));
			Segment line = SegmentAt(weave.GetClip(), weave.GetClipIndex());
			// Touching vertices take priority: if either edge's start vertex lies on the other
			// edge, the crossing test is skipped for this pair.
			if (HandleVertexContacts(subjectLine, line, weave))
			{
				return;
			}
			PointF[] array = new PointF[1];
			// The computed point is stored even when the segments miss, so GetIntersection only
			// means something when flag is true.
			bool flag = Segment.Intersect(subjectLine, line, array, true);
			weave.SetIntersection(array[0]);
			if (!flag)
			{
				return;
			}
			// A crossing at either edge's end is the start vertex of the following edge.
			// HandleVertexContacts reports it when that edge is tested, so skipping it here avoids
			// queuing it twice.
			if (CurveMath.PointsEqual(weave.GetIntersection(), line.GetEnd()))
			{
				return;
			}
			if (CurveMath.PointsEqual(weave.GetIntersection(), subjectLine.GetEnd()))
			{
				return;
			}
			// The same point is queued on subject edge i and on clip edge j, each list sorted by
			// distance from its own edge start.
			InsertSorted(weave.GetSubjectInserts(weave.GetSubjectIndex()), weave.GetSubjectDistances(weave.GetSubjectIndex()), weave.GetSubjectPoint(), array[0]);
			InsertSorted(weave.GetClipInserts(weave.GetClipIndex()), weave.GetClipDistances(weave.GetClipIndex()), weave.GetClipPoint(), array[0]);
			weave.SetHasIntersections(true);
		}

		/// <summary>
		/// Both checks always run, so when each start vertex touches the other edge, both contacts
		/// are marked.
		/// </summary>
		private static bool HandleVertexContacts(Segment subjectLine, Segment clipLine, EdgeWeave weave)
		{
			bool result = false;
			if (CheckEndpoint(subjectLine, weave, true))
			{
				result = true;
			}
			if (CheckEndpoint(clipLine, weave, false))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// With onSubject true, the clip edge's start vertex is tested against the subject edge;
		/// with false, the subject's start vertex is tested against the clip edge.
		/// </summary>
		private static bool CheckEndpoint(Segment line, EdgeWeave weave, bool onSubject)
		{
			PointF point;
			if (onSubject)
			{
				point = weave.GetClipPoint();
			}
			else
			{
				point = weave.GetSubjectPoint();
			}
			if (!line.Contains(point))
			{
				return false;
			}
			MarkContact(line, weave, onSubject);
			return true;
		}

		/// <summary>
		/// The touching start vertex becomes an Intersection. If it coincides with either end of
		/// line, the existing vertex there is marked instead. Otherwise its point is queued on
		/// line's edge by distance from that edge's start.
		/// </summary>
		private static void MarkContact(Segment line, EdgeWeave weave, bool onSubject)
		{
			weave.SetHasIntersections(true);
			ClipVertex vertex;
			if (onSubject)
			{
				vertex = weave.GetClip().GetVertex(weave.GetClipIndex());
			}
			else
			{
				vertex = weave.GetSubject().GetVertex(weave.GetSubjectIndex());
			}
			vertex.SetVertexType(VertexType.Intersection);
			if (MatchEndpoint(line, weave, onSubject, true, vertex))
			{
				return;
			}
			if (MatchEndpoint(line, weave, onSubject, false, vertex))
			{
				return;
			}
			ArrayList insertList = onSubject ? weave.GetSubjectInserts(weave.GetSubjectIndex()) : weave.GetClipInserts(weave.GetClipIndex());
			InsertSorted(insertList, onSubject ? weave.GetSubjectDistances(weave.GetSubjectIndex()) : weave.GetClipDistances(weave.GetClipIndex()), onSubject ? weave.GetSubjectPoint() : weave.GetClipPoint(), onSubject ? weave.GetClipPoint() : weave.GetSubjectPoint());
		}

		/// <summary>
		/// atStart picks line's start, which is the vertex at the current index, or its end, which
		/// is the vertex at the next wrapped index.
		/// </summary>
		private static bool MatchEndpoint(Segment line, EdgeWeave weave, bool onSubject, bool atStart, ClipVertex vertex)
		{
			PointF point;
			if (atStart)
			{
				point = line.GetStart();
			}
			else
			{
				point = line.GetEnd();
			}
			if (!CurveMath.PointsEqual(point, vertex.GetPoint()))
			{
				return false;
			}
			ClipVertex match;
			if (onSubject)
			{
				match = weave.GetSubject().GetVertex(atStart ? weave.GetSubjectIndex() : weave.GetSubjectNextIndex());
			}
			else
			{
				match = weave.GetClip().GetVertex(atStart ? weave.GetClipIndex() : weave.GetClipNextIndex());
			}
			match.SetVertexType(VertexType.Intersection);
			// Copying the point gives both polygons identical coordinates, so exact comparisons
			// such as Trace's Equals checks treat them as one point.
			match.SetPoint(vertex.GetPoint());
			return true;
		}

		private static Segment SegmentAt(ClipPolygon self, int i)
		{
			return new Segment(self.GetVertex(i).GetPoint(), self.GetVertex(self.WrapIndex(i + 1)).GetPoint());
		}

		/// <summary>
		/// Example: with distances [2, 5], distance 3 is inserted at position 1, giving [2, 3, 5].
		/// Distance 5 matches an existing entry and is dropped, since on one edge an equal distance
		/// from the start means the same point. Distances beyond every entry are appended.
		/// </summary>
		private static void InsertSorted(ArrayList vertices, ArrayList distances, PointF origin, PointF point)
		{
			float distance = CurveMath.Distance(origin, point);
			bool placed = false;
			int i = 0;
			while (i < distances.Count)
			{
				if (distance < (float)distances[i])
				{
					vertices.Insert(i, new ClipVertex(point, VertexType.Intersection));
					distances.Insert(i, distance);
					placed = true;
					break;
				}
				if (distance == (float)distances[i])
				{
					placed = true;
					break;
				}
				i++;
			}
			if (!placed)
			{
				vertices.Add(new ClipVertex(point, VertexType.Intersection));
				distances.Add(distance);
			}
		}

		/// <summary>
		/// Count is read before the loop, so only original edges are visited. Example: if edge 0
		/// gets two points, they land at 1 and 2 and offset becomes 3. Edge 1's points then go in
		/// at 4, right after original vertex 1, which now sits at 3.
		/// </summary>
		private static void InsertIntersections(EdgeWeave weave, bool subjectSide)
		{
			int offset = 1;
			ClipPolygon polygon = subjectSide ? weave.GetSubject() : weave.GetClip();
			int count = polygon.VertexCount();
			for (int i = 0; i < count; i++)
			{
				ArrayList inserts = subjectSide ? weave.GetSubjectInserts(i) : weave.GetClipInserts(i);
				polygon.InsertRange(i + offset, inserts);
				offset += inserts.Count;
			}
		}

		/// <summary>
		/// Returns true to start on self and passes the start index back through indexes[0]. An
		/// Intersection vertex on self sends the start to otherShape; otherwise one on otherShape
		/// sends it to self. Failing both, the lower X of the extreme vertices wins, and a tie goes
		/// to the lower Y.
		/// </summary>
		private static bool SelectUnionStart(ClipPolygon self, ClipPolygon otherShape, int[] indexes)
		{
			int firstIndex = self.GetExtremeIndex();
			int secondIndex = otherShape.GetExtremeIndex();
			bool result;
			if (self.ContainsVertexType(VertexType.Intersection))
			{
				result = false;
			}
			else if (otherShape.ContainsVertexType(VertexType.Intersection))
			{
				result = true;
			}
			else
			{
				PointF firstPoint = self.GetVertex(firstIndex).GetPoint();
				PointF secondPoint = otherShape.GetVertex(secondIndex).GetPoint();
				if (firstPoint.X < secondPoint.X)
				{
					result = true;
				}
				else if (firstPoint.X != secondPoint.X)
				{
					result = false;
				}
				else
				{
					result = firstPoint.Y < secondPoint.Y;
				}
			}
			indexes[0] = result ? firstIndex : secondIndex;
			return result;
		}

		/// <summary>
		/// With no crossings or contacts, containment chooses the result. Otherwise one traced
		/// outline is returned, and both inputs are normalized only after the trace.
		/// </summary>
		private static ClipPolygonSet BuildUnion(ClipPolygon self, ClipPolygon otherShape, bool intersects)
		{
			if (!intersects)
			{
				return ResolveContainment(self, otherShape);
			}
			int[] array = new int[1];
			bool startOnFirst = SelectUnionStart(self, otherShape, array);
			ClipPolygon result = Trace(self, otherShape, array[0], startOnFirst, false);
			self.Normalize();
			otherShape.Normalize();
			return new ClipPolygonSet(result);
		}

		/// <summary>
		/// Vertices whose point equals the last or first point already taken are not appended. On
		/// an Intersection vertex, the walk finds that vertex in the other polygon and resumes one
		/// step past it, so the shared point is added once. The walk stops back at startIndex on
		/// the starting polygon, or if the vertex is missing. It also stops once output exceeds
		/// both input counts combined, which bounds a walk that never closes.
		/// </summary>
		private static ClipPolygon Trace(ClipPolygon first, ClipPolygon second, int startIndex, bool startOnFirst, bool skipStartCheck)
		{
			ClipPolygon start = startOnFirst ? first : second;
			ClipPolygon result = new ClipPolygon();
			int index = startIndex;
			int limit = first.VertexCount() + second.VertexCount();
			ClipPolygon current = start;
			while (true)
			{
				ClipVertex vertex = current.GetVertex(index);
				if (result.VertexCount() == 0
					|| (!result.GetVertex(result.VertexCount() - 1).GetPoint().Equals(vertex.GetPoint())
						&& !result.GetVertex(0).GetPoint().Equals(vertex.GetPoint())))
				{
					result.AddVertex(vertex);
				}
				if (index == current.VertexCount() - 1)
				{
					index = 0;
				}
				else
				{
					index++;
				}
				// This lets the first vertex pass without stop checks or a switch, so a Difference
				// walk starting on an Intersection vertex first follows its own polygon.
				if (skipStartCheck)
				{
					skipStartCheck = false;
					continue;
				}
				if (index == startIndex && current == start)
				{
					break;
				}
				if (result.VertexCount() > limit)
				{
					break;
				}
				if (vertex.GetVertexType() == VertexType.Normal)
				{
					continue;
				}
				current = current == first ? second : first;
				index = current.IndexOf(vertex);
				if (index == startIndex && current == start)
				{
					break;
				}
				if (index == -1)
				{
					break;
				}
				if (index == current.VertexCount() - 1)
				{
					index = 0;
				}
				else
				{
					index++;
				}
				if (index == startIndex && current == start)
				{
					break;
				}
			}
			result.Normalize();
			return result;
		}

		/// <summary>
		/// Any vertex of second inside first returns first alone; otherwise the test runs the other
		/// way. If neither has a vertex inside the other, both are returned. Example: a 10-by-10
		/// square with a 2-by-2 square inside it returns just the large square.
		/// </summary>
		private static ClipPolygonSet ResolveContainment(ClipPolygon first, ClipPolygon second)
		{
			int contained = CountContained(first, second);
			if (contained == second.VertexCount())
			{
				return new ClipPolygonSet(first);
			}
			if (contained != 0)
			{
				return new ClipPolygonSet(first);
			}
			contained = CountContained(second, first);
			if (contained == first.VertexCount())
			{
				return new ClipPolygonSet(second);
			}
			if (contained != 0)
			{
				return new ClipPolygonSet(second);
			}
			return new ClipPolygonSet(first, second);
		}

		private static int CountContained(ClipPolygon outer, ClipPolygon inner)
		{
			int count = 0;
			for (int i = 0; i < inner.VertexCount(); i++)
			{
				if (outer.Contains(inner.GetVertex(i).GetPoint()))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Step i merges list[i], always the last entry, with its nearest polygon. Each merge
		/// removes two entries and puts one at the front, so after Count-1 steps one polygon
		/// remains at index 0.
		/// </summary>
		private static ClipPolygon MergeAll(ClipPolygonSet polygons)
		{
			polygons.SetFlagOnAll(true);
			ArrayList list = new ArrayList(polygons.ToArray());
			for (int i = list.Count - 1; i > 0; i--)
			{
				MergePair(list, i);
			}
			return (ClipPolygon)list[0];
		}

		/// <summary>
		/// The record's first polygon, extended by Bridge with vertices of the second, replaces
		/// both entries at index 0.
		/// </summary>
		private static void MergePair(ArrayList list, int index)
		{
			IntersectionRecord record = FindClosest(list, index);
			ClipPolygon first = (ClipPolygon)list[record.GetFirstIndex()];
			ClipPolygon second = (ClipPolygon)list[record.GetSecondIndex()];
			Bridge(first, second, record);
			list.RemoveAt(record.GetFirstIndex());
			list.RemoveAt(record.GetSecondIndex());
			list.Insert(0, first);
		}

		/// <summary>
		/// For each vertex, a point given by PointAt(0.002f) is taken on one side: toward first's
		/// next vertex and toward second's previous vertex. If the vertex-to-vertex link crosses
		/// the link between these points, the opposite sides are used, so the two connecting edges
		/// do not cross.
		/// </summary>
		private static void Bridge(ClipPolygon first, ClipPolygon second, IntersectionRecord record)
		{
			int firstIndex = record.GetFirstVertexIndex();
			int secondIndex = record.GetSecondVertexIndex();
			int firstPrevious = AdjacentIndex(first, firstIndex, false);
			int firstNext = AdjacentIndex(first, firstIndex, true);
			int secondPrevious = AdjacentIndex(second, secondIndex, false);
			int secondNext = AdjacentIndex(second, secondIndex, true);
			Segment firstSide = SegmentBetween(first, firstIndex, firstNext);
			Segment secondSide = SegmentBetween(second, secondIndex, secondPrevious);
			PointF firstPoint = OffsetPoint(firstSide);
			PointF secondPoint = OffsetPoint(secondSide);
			Segment link = new Segment(first.GetVertex(firstIndex).GetPoint(), second.GetVertex(secondIndex).GetPoint());
			Segment offsetLink = new Segment(firstPoint, secondPoint);
			bool crosses = Segment.Intersects(link, offsetLink);
			if (crosses)
			{
				firstSide = SegmentBetween(first, firstIndex, firstPrevious);
				secondSide = SegmentBetween(second, secondIndex, secondNext);
				firstPoint = OffsetPoint(firstSide);
				secondPoint = OffsetPoint(secondSide);
			}
			// Each point goes between its vertex and the neighbour whose side produced it. An
			// insert at index 0 is cyclically after the last vertex.
			if (firstPoint != PointF.Empty)
			{
				first.InsertVertex(crosses ? firstIndex : firstNext, new ClipVertex(firstPoint));
			}
			if (secondPoint != PointF.Empty)
			{
				second.InsertVertex(crosses ? secondNext : secondIndex, new ClipVertex(secondPoint));
			}
			// Next indexes are recomputed because the insertions may have shifted them.
			firstNext = AdjacentIndex(first, firstIndex, true);
			secondNext = AdjacentIndex(second, secondIndex, true);
			first.InsertRange(firstNext, second.GetVerticesFrom(secondNext));
		}

		/// <summary>
		/// Only a strictly smaller distance replaces the best, so ties keep the earlier polygon.
		/// </summary>
		private static IntersectionRecord FindClosest(ArrayList list, int index)
		{
			IntersectionRecord closest = null;
			for (int i = 0; i < list.Count; i++)
			{
				if (index == i)
				{
					continue;
				}
				IntersectionRecord candidate = new IntersectionRecord((ClipPolygon)list[index], (ClipPolygon)list[i], index, i);
				if (closest == null || candidate.GetDistance() < closest.GetDistance())
				{
					closest = candidate;
				}
			}
			return closest;
		}

		/// <summary>
		/// Example with five vertices: the next of 4 is 0, and the previous of 0 is 4.
		/// </summary>
		private static int AdjacentIndex(ClipPolygon polygon, int index, bool next)
		{
			if (next)
			{
				if (index == polygon.VertexCount() - 1)
				{
					return 0;
				}
				return index + 1;
			}
			if (index == 0)
			{
				return polygon.VertexCount() - 1;
			}
			return index - 1;
		}

		private static Segment SegmentBetween(ClipPolygon polygon, int from, int to)
		{
			return new Segment(polygon.GetVertex(from).GetPoint(), polygon.GetVertex(to).GetPoint());
		}

		private static PointF OffsetPoint(Segment line)
		{
			return line.PointAt(0.002f);
		}

		/// <summary>
		/// Intersections are woven into the clones, while the original objects are passed on so the
		/// no-crossing case can return one of them directly.
		/// </summary>
		private static ClipPolygon DifferenceCore(ClipPolygon self, ClipPolygon otherShape)
		{
			self.SetFlag(true);
			otherShape.SetFlag(true);
			ClipPolygon first = self.Clone();
			ClipPolygon second = otherShape.Clone();
			bool intersects = FindIntersections(first, second);
			return BuildDifference(first, second, intersects, self, otherShape);
		}

		/// <summary>
		/// With no crossings, two separate polygons give an empty polygon. If containment returns
		/// first, the original second is returned; otherwise the original first.
		/// </summary>
		private static ClipPolygon BuildDifference(ClipPolygon first, ClipPolygon second, bool intersects, ClipPolygon originalFirst, ClipPolygon originalSecond)
		{
			if (!intersects)
			{
				ClipPolygonSet resolved = ResolveContainment(first, second);
				if (resolved.Count() != 1)
				{
					return new ClipPolygon();
				}
				if (resolved.GetAt(0) == first)
				{
					return originalSecond;
				}
				return originalFirst;
			}
			int[] indexes = new int[1];
			bool startOnFirst = SelectDifferenceStart(first, second, indexes);
			if (indexes[0] == -1)
			{
				return new ClipPolygon();
			}
			ClipPolygon result = Trace(first, second, indexes[0], startOnFirst, true);
			first.Normalize();
			second.Normalize();
			return result;
		}

		/// <summary>
		/// An entry on the first polygon is preferred. Failing that, the second is searched, and
		/// false tells Trace to start there. indexes[0] is -1 when neither has an entry.
		/// </summary>
		private static bool SelectDifferenceStart(ClipPolygon self, ClipPolygon otherShape, int[] indexes)
		{
			int index = FindEntryIndex(self, otherShape);
			if (index != -1)
			{
				indexes[0] = index;
				return true;
			}
			indexes[0] = FindEntryIndex(otherShape, self);
			return false;
		}

		/// <summary>
		/// An entry is the first Intersection vertex whose following vertex is also an Intersection
		/// or lies inside other.
		/// </summary>
		private static int FindEntryIndex(ClipPolygon polygon, ClipPolygon other)
		{
			for (int i = 0; i < polygon.VertexCount(); i++)
			{
				if (polygon.GetVertex(i).GetVertexType() != VertexType.Intersection)
				{
					continue;
				}
				ClipVertex next = polygon.GetVertex(polygon.WrapIndex(i + 1));
				if (next.GetVertexType() == VertexType.Intersection || other.Contains(next.GetPoint()))
				{
					return i;
				}
			}
			return -1;
		}

		public PolygonClipper()
		{
		}
	}
}
