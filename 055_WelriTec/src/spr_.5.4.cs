/*
 * Turns a shape drawn with a compound pen into one offset copy per band, or offsets a whole shape
 * by one distance. Each static entry point makes a new sprᜓ, because OffsetShape keeps its working
 * state in etj and SplitCompoundLines keeps its results in etk. OffsetShape passes the builder to
 * shape.ᜀ. The overrides below handle figures, polylines and curves: they offset each piece, join
 * it to the piece before it through etj, and close figures when asked. An exception while walking
 * the shape produces a newly constructed sprᤀ instead.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class sprᜓ : __n1fd0ef1f6eb35bf3de1d6c70 {
	/// <summary>
	/// Returns one shape per compound band, or an array holding only the input shape when the pen
	/// gives no usable bands.
	/// </summary>
	internal static sprᤀ[] ᜃ(sprᤀ shape)
	{
		sprᜓ builder = new sprᜓ();
		return builder.SplitCompoundLines(shape);
	}

	/// <summary>
	/// Offsets the whole shape by a single spr᱅ whose first value is fixed at 1.
	/// </summary>
	internal static sprᤀ ᜀ(sprᤀ shape, float offset)
	{
		sprᜓ builder = new sprᜓ();
		return builder.OffsetShape(shape, new spr᱅(1f, offset));
	}

	private sprᤀ[] SplitCompoundLines(sprᤀ shape)
	{
		sprᤄ pen = shape.ᜀ();
		// A missing pen or an Inset-aligned pen leaves the shape as it is.
		if (pen == null || pen.ᜆ() == PenAlignment.Inset)
		{
			return new sprᤀ[1]
			{
				shape
			};
		}
		float[] compound = pen.ᜊ();
		// etl is the shared empty array made by the static constructor. It is compared by
		// reference, and other empty arrays are caught by the Length test.
		if (compound == null || compound.Length == 0 || compound == etl)
		{
			return new sprᤀ[1]
			{
				shape
			};
		}
		// The pair [0, 1] is a single band covering the full width, so there is nothing to split.
		if (compound.Length == 2 && compound[0] == 0f && compound[1] == 1f)
		{
			return new sprᤀ[1]
			{
				shape
			};
		}
		if (pen.ᜍ() == DashStyle.Dot && pen.ᜇ() == DashCap.Round)
		{
			return new sprᤀ[1]
			{
				shape
			};
		}
		ArrayList lines = new ArrayList();
		if (!TryGetCompoundLines(pen, lines))
		{
			return new sprᤀ[1]
			{
				shape
			};
		}
		// The results stay in the instance field etk as well as being returned.
		etk = new sprᤀ[lines.Count];
		for (int i = 0; i < lines.Count; i++)
		{
			etk[i] = OffsetShape(shape, (spr᱅)lines[i]);
		}
		return etk;
	}

	private sprᤀ OffsetShape(sprᤀ shape, spr᱅ line)
	{
		sprᤀ result;
		try
		{
			// A new sprἳ replaces any earlier one, so all later callbacks work against the line
			// given here.
			etj = new sprἳ(shape, line);
			shape.ᜀ(this);
			result = etj.ᜂ();
		}
		catch (Exception)
		{
			result = new sprᤀ();
		}
		return result;
	}

	public override void ᜀ(sprṸ figure)
	{
		etj.ᜁ(figure);
	}

	public override void ᜁ(sprṸ figure)
	{
		if (((__nbbf09ae699d75c6a7288d548)figure).ᜋ() > 1 && figure.ᜁ())
		{
			CloseFigure();
		}
	}

	public override void ᜀ(__nab4a5a2fb9bc035c3bc6a429 polyline)
	{
		// Each polyline or curve increments the counter etj.ᜋ() before it is offset.
		etj.ᜀ(etj.ᜋ() + 1);
		__nab4a5a2fb9bc035c3bc6a429 offsetLine = OffsetLines(polyline, etj.ᜌ().ᜀ());
		if (offsetLine != null)
		{
			((__nbbf09ae699d75c6a7288d548)etj.ᜁ()).ᜁ((__nb25784739a2f724924d29fe9)offsetLine);
		}
	}

	public override void ᜀ(sprᣟ curve)
	{
		etj.ᜀ(etj.ᜋ() + 1);
		// A curve can produce several curves, one per Bezier piece, and all of them are added
		// together.
		sprᣟ[] curves = OffsetCurve(curve, etj.ᜌ().ᜀ());
		((__nbbf09ae699d75c6a7288d548)etj.ᜁ()).ᜀ((__nb25784739a2f724924d29fe9[])curves);
	}

	private void CloseFigure()
	{
		if (etj.ᜆ())
		{
			JoinFigureStart();
			return;
		}
		JoinFigureEnd();
	}

	private void JoinFigureStart()
	{
		if (etj.ᜉ())
		{
			JoinPolylineEnds();
			return;
		}
		JoinCurveStart();
	}

	private void JoinFigureEnd()
	{
		if (etj.ᜉ())
		{
			JoinPolylineEnd();
			return;
		}
		JoinCurveEnd();
	}

	private void JoinCurveEnd()
	{
		// When join.ᜅ() is true, only the single point join.ᜁ() is appended. Otherwise both the
		// previous and the current segment lists are replaced by the joined versions.
		sprᰘ join = hd.ᜀ(etj.ᜊ(), etj.ᜀ(), true);
		if (join.ᜅ())
		{
			etj.ᜁ().ᜃ(new PointF[1]
			{
				join.ᜁ()
			});
			return;
		}
		spr᥉[] first = join.ᜄ();
		spr᥉[] second = join.ᜃ();
		etj.ᜁ(first);
		etj.ᜀ(second);
	}

	private void JoinPolylineEnd()
	{
		spr᥉[] segments = hd.ᜀ((__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ(), etj.ᜊ(), false);
		etj.ᜁ(segments);
	}

	private void JoinCurveStart()
	{
		spr᥉[] segments = hd.ᜀ(etj.ᜃ(), etj.ᜀ(), true);
		etj.ᜀ(segments);
	}

	private void JoinPolylineEnds()
	{
		// Two points are needed at each end to build the dq objects below, so a shorter polyline
		// is left unjoined.
		if (etj.ᜃ().ᜀ().Count < 2 || ((__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ()).ᜀ().Count < 2)
		{
			return;
		}
		__nab4a5a2fb9bc035c3bc6a429 current = (__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ();
		dq firstSegment = new dq((PointF)etj.ᜃ().ᜀ()[0], (PointF)etj.ᜃ().ᜀ()[1]);
		dq lastSegment = new dq((PointF)current.ᜀ()[current.ᜀ().Count - 2], (PointF)current.ᜀ()[current.ᜀ().Count - 1]);
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		// Both ends are moved only when dq.ᜀ reports success. After that, the start of the first
		// piece and the end of the current piece share the same point.
		if (dq.ᜀ(firstSegment, lastSegment, intersection, true))
		{
			etj.ᜃ().ᜀ()[0] = intersection[0];
			((__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ()).ᜀ()[current.ᜀ().Count - 1] = intersection[0];
		}
	}

	private __nab4a5a2fb9bc035c3bc6a429 OffsetLines(__nab4a5a2fb9bc035c3bc6a429 points, float offset)
	{
		int count = points.ᜀ().Count;
		// An empty polyline is returned as it is and skips AttachToPrevious, so etj does not
		// record it.
		if (count < 1)
		{
			return points;
		}
		__nab4a5a2fb9bc035c3bc6a429 result;
		switch (count)
		{
		case 1:
			result = OffsetPoint(points);
			break;
		case 2:
			result = OffsetSegment(points, offset);
			break;
		default:
			result = OffsetPolyline(points, count, offset);
			break;
		}
		AttachToPrevious(points, result);
		return result;
	}

	private __nab4a5a2fb9bc035c3bc6a429 OffsetPoint(__nab4a5a2fb9bc035c3bc6a429 points)
	{
		// If the previous item is neither a curve nor a polyline, both points stay PointF.Empty
		// and the point is not moved.
		PointF from = PointF.Empty;
		PointF to = PointF.Empty;
		object previous = etj.ᜇ();
		if (previous is sprᣟ)
		{
			sprⅠ previousCurve = ((sprᣟ)previous).ᜀ();
			from = previousCurve.ᜀ();
			if (etj.ᜅ() is sprᣟ)
			{
				sprⅠ currentCurve = ((sprᣟ)etj.ᜅ()).ᜀ();
				to = currentCurve.ᜀ();
			}
		}
		else if (previous is __nab4a5a2fb9bc035c3bc6a429)
		{
			__nab4a5a2fb9bc035c3bc6a429 previousLine = (__nab4a5a2fb9bc035c3bc6a429)previous;
			from = (PointF)previousLine.ᜀ()[previousLine.ᜀ().Count - 1];
			if (etj.ᜅ() is __nab4a5a2fb9bc035c3bc6a429)
			{
				__nab4a5a2fb9bc035c3bc6a429 currentLine = (__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ();
				to = (PointF)currentLine.ᜀ()[currentLine.ᜀ().Count - 1];
			}
		}
		// The lone point moves by the same amount that the end point moved from the previous item
		// to the current one. For example, a previous end of (10,0) and a current end of (10,4)
		// shift the point by (0,4).
		float dx = to.X - from.X;
		float dy = to.Y - from.Y;
		PointF point = (PointF)points.ᜀ()[0];
		PointF value = new PointF(point.X + dx, point.Y + dy);
		PointF[] array = new PointF[1]
		{
			value
		};
		return new __nab4a5a2fb9bc035c3bc6a429(array);
	}

	private __nab4a5a2fb9bc035c3bc6a429 OffsetSegment(__nab4a5a2fb9bc035c3bc6a429 points, float offset)
	{
		// intersection is a one-slot output buffer. dq.ᜁ overwrites it, so each result is copied
		// out immediately after the call.
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		dq segment = new dq((PointF)points.ᜀ()[0], (PointF)points.ᜀ()[1]);
		if (ShouldFlip((PointF)points.ᜀ()[0], (PointF)points.ᜀ()[1]))
		{
			offset *= -1f;
		}
		dq shifted = segment.ᜁ(offset);
		dq startNormal = segment.ᜃ((PointF)points.ᜀ()[0]);
		dq endNormal = segment.ᜃ((PointF)points.ᜀ()[1]);
		PointF[] result = new PointF[2]
		{
			PointF.Empty,
			PointF.Empty
		};
		dq.ᜁ(shifted, startNormal, intersection);
		result[0] = intersection[0];
		dq.ᜁ(shifted, endNormal, intersection);
		result[1] = intersection[0];
		return new __nab4a5a2fb9bc035c3bc6a429(result);
	}

	private __nab4a5a2fb9bc035c3bc6a429 OffsetPolyline(__nab4a5a2fb9bc035c3bc6a429 points, int count, float offset)
	{
		bool closed = etj.ᜄ();
		// When the first and last points match under __nac4957284fd833e7b1c89399.ᜀ, the duplicate
		// last point is dropped and the run is treated as closed.
		if (__nac4957284fd833e7b1c89399.ᜀ((PointF)points.ᜀ()[0], (PointF)points.ᜀ()[count - 1]))
		{
			count--;
			closed = true;
		}
		ArrayList segments = new ArrayList(count);
		BuildOffsetSegments(points, segments, count, offset);
		__nab4a5a2fb9bc035c3bc6a429 result = new __nab4a5a2fb9bc035c3bc6a429(ComputeCorners(points, (dq[])segments.ToArray(typeof(dq)), offset, count));
		// The closed flag is written only after ComputeCorners has run, so the corners use the
		// value etj.ᜄ() had on entry.
		etj.ᜀ(closed);
		return result;
	}

	private void BuildOffsetSegments(__nab4a5a2fb9bc035c3bc6a429 points, ArrayList segments, int count, float offset)
	{
		for (int i = 0; i < count; i++)
		{
			bool isLast = i == count - 1;
			// Segment i runs from point i to point i+1, and the last one wraps back to point 0.
			// With 3 points this gives 0-1, 1-2 and 2-0, one segment per point.
			dq segment = new dq((PointF)points.ᜀ()[i], (PointF)points.ᜀ()[isLast ? 0 : (i + 1)]);
			bool flip = ShouldFlip((PointF)points.ᜀ()[i], (PointF)points.ᜀ()[isLast ? 0 : (i + 1)]);
			float distance = offset;
			if (flip)
			{
				distance *= -1f;
			}
			segments.Add(segment.ᜁ(distance));
		}
	}

	private PointF[] ComputeCorners(__nab4a5a2fb9bc035c3bc6a429 points, dq[] segments, float offset, int count)
	{
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		PointF[] corners = new PointF[count];
		// Iteration i stores its corner at index i+1, and the last iteration stores it at index 0.
		// Each corner is where segment i meets the next segment.
		for (int i = 0; i < segments.Length; i++)
		{
			bool isLast = i == segments.Length - 1;
			bool isBeforeLast = i == segments.Length - 2;
			// For an open run, the last two iterations skip the wrap-around segment. Corner
			// count-1 is taken against a dq built from points count-2 to count-1 at the last
			// point, and corner 0 against a dq built from points 0 to 1 at the first point.
			bool isOpenEnd = !etj.ᜄ() && (isLast || isBeforeLast);
			if (isOpenEnd)
			{
				dq endNormal = new dq((PointF)points.ᜀ()[isLast ? 0 : (count - 2)], (PointF)points.ᜀ()[isLast ? 1 : (count - 1)]).ᜃ((PointF)points.ᜀ()[isLast ? 0 : (count - 1)]);
				dq.ᜁ(segments[isLast ? 0 : (count - 2)], endNormal, intersection);
			}
			else if (!dq.ᜀ(segments[i], segments[isLast ? 0 : (i + 1)], intersection, true))
			{
				ComputeFallbackCorner(points, offset, segments, i, intersection);
			}
			corners[isLast ? 0 : (i + 1)] = intersection[0];
		}
		return corners;
	}

	private void ComputeFallbackCorner(__nab4a5a2fb9bc035c3bc6a429 points, float offset, dq[] segments, int index, PointF[] intersection)
	{
		bool isLast = index == points.ᜀ().Count - 1;
		PointF start = (PointF)points.ᜀ()[index];
		ArrayList list = points.ᜀ();
		int next = isLast ? 0 : (index + 1);
		bool flip = ShouldFlip(start, (PointF)list[next]);
		float distance = offset;
		// The sign rule is the reverse of BuildOffsetSegments: the distance is negated when
		// ShouldFlip is false.
		if (!flip)
		{
			distance *= -1f;
		}
		dq shifted = segments[index].ᜁ(distance);
		dq normal = shifted.ᜃ((PointF)points.ᜀ()[index]);
		dq.ᜁ(segments[index], normal.ᜁ(distance), intersection);
	}

	private sprᣟ[] OffsetCurve(sprᣟ curve, float offset)
	{
		sprⅠ path = curve.ᜀ();
		spr᥉[] segments = path.ᜁ();
		spr᥉[] offsetSegments = new spr᥉[segments.Length];
		for (int i = 0; i < segments.Length; i++)
		{
			offsetSegments[i] = OffsetBezier(segments[i], offset);
		}
		// The offset pieces go through hd.ᜀ as a group before being joined to the previous item,
		// which needs etj.ᜅ() to still hold that item.
		hd.ᜀ(offsetSegments);
		offsetSegments = AdjustCurveEnds(offsetSegments);
		return CreateCurves(curve, offsetSegments);
	}

	private spr᥉ OffsetBezier(spr᥉ segment, float offset)
	{
		spr᥉ result = default(spr᥉);
		dq startTangent = new dq(segment.ᜁ(), segment.ᜂ());
		dq endTangent = new dq(segment.ᜀ(), segment.ᜂ());
		dq startNormal = startTangent.ᜃ(segment.ᜁ());
		dq endNormal = endTangent.ᜃ(segment.ᜀ());
		PointF[] point = new PointF[1]
		{
			PointF.Empty
		};
		float distance = offset;
		// Each end picks its own sign from the direction of its own control leg, so the two ends
		// of one piece can be offset to opposite sides.
		if (ShouldFlip(segment.ᜁ(), segment.ᜂ()))
		{
			distance *= -1f;
		}
		startNormal.ᜀ(segment.ᜁ(), distance, point);
		PointF start = point[0];
		distance = offset;
		if (ShouldFlip(segment.ᜂ(), segment.ᜀ()))
		{
			distance *= -1f;
		}
		endNormal.ᜀ(segment.ᜀ(), distance, point);
		PointF end = point[0];
		PointF control = ComputeControlPoint(segment, startTangent, endTangent, start, end);
		result.ᜀ(start);
		result.ᜂ(end);
		result.ᜁ(control);
		return result;
	}

	private static PointF ComputeControlPoint(spr᥉ segment, dq startTangent, dq endTangent, PointF start, PointF end)
	{
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		// When dq.ᜀ returns true for the two tangents, the second dq is built from startTangent at
		// segment.ᜂ() rather than from endTangent at end.
		bool parallel = dq.ᜀ(startTangent, endTangent);
		dq startLine = startTangent.ᜄ(start);
		if (parallel)
		{
			dq.ᜁ(startLine, startTangent.ᜃ(segment.ᜂ()), intersection);
		}
		else
		{
			dq.ᜁ(startLine, endTangent.ᜄ(end), intersection);
		}
		return intersection[0];
	}

	private spr᥉[] AdjustCurveEnds(spr᥉[] segments)
	{
		// The first item in a figure has no predecessor, so its ends are left untouched.
		if (etj.ᜅ() != null)
		{
			segments = etj.ᜉ() ? JoinToPreviousPolyline(segments) : JoinToPreviousCurve(segments);
		}
		return segments;
	}

	private spr᥉[] JoinToPreviousCurve(spr᥉[] segments)
	{
		sprᰘ join = hd.ᜀ(etj.ᜀ(), segments, false);
		if (join.ᜅ())
		{
			AppendJoinPoint(join, segments);
			return segments;
		}
		spr᥉[] previous = join.ᜄ();
		spr᥉[] current = join.ᜃ();
		// The last previous segment gets its ᜂ point from the ᜁ point of the last current segment,
		// so the two pieces meet.
		previous[previous.Length - 1].ᜂ(current[current.Length - 1].ᜁ());
		etj.ᜀ(previous);
		if (current.Length != segments.Length)
		{
			segments = new spr᥉[current.Length];
		}
		// The joined pieces are stored in reverse order: [a, b, c] becomes [c, b, a]. The input
		// array is reused when the lengths match.
		for (int i = 0; i < current.Length; i++)
		{
			segments[i] = current[current.Length - 1 - i];
		}
		return segments;
	}

	private void AppendJoinPoint(sprᰘ join, spr᥉[] segments)
	{
		PointF[] endPoints = new PointF[2]
		{
			segments[segments.Length - 1].ᜂ(),
			segments[segments.Length - 1].ᜁ()
		};
		PointF point = hd.ᜀ(segments, false, endPoints, join.ᜁ());
		etj.ᜁ().ᜃ(new PointF[1]
		{
			point
		});
	}

	private spr᥉[] JoinToPreviousPolyline(spr᥉[] segments)
	{
		spr᥉[] joined = hd.ᜀ((__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ(), segments, false);
		if (joined.Length != segments.Length)
		{
			segments = new spr᥉[joined.Length];
		}
		for (int i = 0; i < joined.Length; i++)
		{
			segments[i] = joined[joined.Length - 1 - i];
		}
		return segments;
	}

	private void AttachToPrevious(__nab4a5a2fb9bc035c3bc6a429 source, __nab4a5a2fb9bc035c3bc6a429 result)
	{
		if (etj.ᜅ() != null)
		{
			if (etj.ᜉ())
			{
				// When etj.ᜉ() is true, etj.ᜅ() is cast to a polyline. The same flag selects
				// JoinToPreviousPolyline in AdjustCurveEnds.
				hd.ᜀ(result, (__nab4a5a2fb9bc035c3bc6a429)etj.ᜅ());
			}
			else
			{
				spr᥉[] segments = hd.ᜀ(result, etj.ᜀ(), true);
				etj.ᜀ(segments);
				// The last joined segment is recorded through etj.ᜀ(object) as well as the whole
				// list.
				etj.ᜀ((object)segments[segments.Length - 1]);
			}
		}
		// The offset polyline and its source are recorded, which gives the next piece something to
		// join to.
		etj.ᜀ(result, source);
	}

	private sprᣟ[] CreateCurves(sprᣟ source, spr᥉[] segments)
	{
		sprᣟ[] array = new sprᣟ[segments.Length];
		for (int i = 0; i < segments.Length; i++)
		{
			array[i] = new sprᣟ(segments[i].ᜁ(), segments[i].ᜂ(), segments[i].ᜀ());
		}
		// The segments, the new curves and the source curve are all recorded so that later pieces
		// can join to them.
		etj.ᜀ(segments, array, source);
		return array;
	}

	private bool ShouldFlip(PointF from, PointF to)
	{
		float dx = to.X - from.X;
		float dy = to.Y - from.Y;
		// When etj.ᜈ() is false, the direction is reversed before the test. Non-vertical segments
		// flip when dx > 0, and vertical ones when dy < 0. For example, (0,0) to (3,1) flips when
		// ᜈ is true and does not flip when it is false.
		if (!etj.ᜈ())
		{
			dx *= -1f;
			dy *= -1f;
		}
		if (dx == 0f)
		{
			return dy < 0f;
		}
		return dx > 0f;
	}

	private static bool TryGetCompoundLines(sprᤄ pen, ArrayList lines)
	{
		float previous = 0f;
		float halfWidth = pen.ᜀ() / 2f;
		bool inLine = false;
		// The values are read in pairs as start and end fractions, and each pair becomes one band.
		// An odd value at the end opens a band that never closes and is ignored.
		for (int i = 0; i < pen.ᜊ().Length; i++)
		{
			float value = pen.ᜊ()[i];
			if (value < 0f)
			{
				return false;
			}
			if (value > 1f)
			{
				return false;
			}
			// The fractions must lie within [0, 1] and must not decrease, otherwise the whole pen
			// is rejected.
			if (value < previous)
			{
				return false;
			}
			if (!inLine)
			{
				inLine = true;
			}
			else
			{
				// The band's width is its fraction span times pen.ᜀ(), and y is the band's center
				// measured from the middle. With pen.ᜀ() = 10 and values [0, 0.2, 0.8, 1], the
				// bands are (2, -4) and (2, 4).
				float width = (value - previous) * pen.ᜀ();
				float center = pen.ᜀ() * (value + previous) / 2f;
				float y = center - halfWidth;
				lines.Add(new spr᱅(width, y));
				inLine = false;
			}
			previous = value;
		}
		return true;
	}

	public sprᜓ()
	{
	}

	static sprᜓ()
	{
		// A single shared empty array, used as the reference sentinel in SplitCompoundLines.
		etl = new float[0];
	}
}
