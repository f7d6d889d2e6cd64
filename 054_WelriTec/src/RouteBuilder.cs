/*
 * Turns a FitContext into a PointPath2 by visiting its geometry. BuildPath first prepares the
 * context: a stroked context is replaced by outlines offset by half the stroke width. It returns
 * an empty path when neither the stroke brush nor the fill brush is visible. Otherwise the
 * prepared context calls back OnStart, VisitPoint, VisitPath and OnEnd. These callbacks fill
 * points and segmentEnds for each path, and OnEnd simplifies them and merges them into result.
 * Afterwards a nested context's first sequence may be passed to ReplaceAll, a transform is applied
 * when present, and every flag is set.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RouteBuilder : DocumentVisitor
{
	private readonly spr9709 fitHelper = new spr9709();

	/// <summary>
	/// For each visited segment, this holds the index in points of the second point that segment
	/// added; the indexes are ascending.
	/// </summary>
	private ArrayList segmentEnds;

	private AlignmentSequence points;

	private PointPath2 result;

	internal static PointPath2 Build(FitContext context)
	{
		RouteBuilder builder = new RouteBuilder();
		// A new builder per call keeps points, segmentEnds and result separate between the outer
		// build and the nested build.
		return builder.BuildPath(context);
	}

	public override void OnStart(CurvePath path)
	{
		// This must run before VisitPoint or VisitPath write into these collections, and it gives
		// each CurvePath a fresh start.
		this.points = new AlignmentSequence();
		this.segmentEnds = new ArrayList();
	}

	public override void OnEnd(CurvePath path)
	{
		this.Simplify();
		// result is created in BuildPath before the visit, so each path's simplified points merge
		// into the same PointPath2.
		this.result.MergeItem(this.points);
	}

	public override void VisitPoint(PointPath point)
	{
		this.points.rqf(point.__n5ef6fdf32513aa7cd11f72be(), true);
	}

	public override void VisitPath(CurveGeometry geometry)
	{
		CubicBezier curve = geometry.__n5ef6fdf32513aa7cd11f72be();
		BezierSegment[] segments = curve.__n4b227777d4dd1fc61c6f884f();
		for (int i = 0; i < segments.Length; i++)
		{
			// Each segment adds two points and records the index of the second. The point added
			// after the loop makes index + 1 exist for the last segment in FindSmoothJoints. At
			// least one segment is expected: with none, segments.Length - 1 is -1 and the access
			// throws.
			this.points.rqg(segments[i].__nef2d127de37b942baad06145());
			this.points.rqg(segments[i].__ne7f6c011776e8db7cd330b54());
			this.segmentEnds.Add(this.points.rqh() - 1);
		}
		this.points.rqg(segments[segments.Length - 1].__n4b227777d4dd1fc61c6f884f());
	}

	private PointPath2 BuildPath(FitContext context)
	{
		this.result = new PointPath2();
		FitContext prepared = this.Prepare(context);
		// The brush check reads the prepared context, while the nested and transform steps below
		// read the original one.
		if (!RouteBuilder.HasVisibleBrush(prepared))
		{
			return new PointPath2(new AlignmentSequence());
		}
		((IPathItem)prepared).__n454f63ac30c8322997ef025e(this);
		if (context.__n1253e9373e781b7500266caa() != null)
		{
			// Only the first sequence of the nested build is used, and an empty nested result
			// leaves result untouched.
			PointPath2 nested = RouteBuilder.Build(context.__n1253e9373e781b7500266caa());
			AlignmentSequence first = (nested.Count() > 0) ? nested.pfe(0) : null;
			if (first != null)
			{
				this.result.ReplaceAll(first);
			}
		}
		if (TransformMatrix.__n2c624232cdd221771294dfbb(context.__n482d9673cfee5de391f97fde(), (TransformMatrix)null))
		{
			this.result.Accept(context.__n482d9673cfee5de391f97fde());
		}
		this.result.SetAllFlags(true);
		return this.result;
	}

	private FitContext Prepare(FitContext context)
	{
		if (context.__nf6e0a1e2ac41945a9aa7ff8a() == null)
		{
			// Without a stroke, the context is visited unchanged.
			return context;
		}
		FitContext outline = this.fitHelper.acon(context, false, false);
		outline.__n454f63ac30c8322997ef025e(new CurveTension(ArgbColor.__n4fc82b26aecb47d2868c4efb));
		outline.__nf6e0a1e2ac41945a9aa7ff8a().__ne629fa6598d732768f7c726b(1f);
		bool filled = context.__n3346f2bbf6c34bd2dbe28bd1() != null || context.__n9bdb2af6799204a299c60399();
		float strokeWidth = context.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
		// A zero stroke width falls back to 0.75 for both offsets.
		float width = (strokeWidth == 0f) ? 0.75f : strokeWidth;
		if (filled && context.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367() == 0f)
		{
			return outline;
		}
		// Example: a stroke width of 2 gives an inner offset of -1 here and an outer offset of +1
		// in MergeOutline. A filled shape keeps only the inner offset.
		FitContext inner = DashedStrokeBuilder.ScaleByWidth(outline, -width * 0.5f);
		if (filled)
		{
			return inner;
		}
		return RouteBuilder.MergeOutline(width, outline, inner);
	}

	private static FitContext MergeOutline(float width, FitContext outline, FitContext target)
	{
		FitContext expanded = DashedStrokeBuilder.ScaleByWidth(outline, width * 0.5f);
		expanded = spr3350.acoj(expanded);
		// Every expanded child except the last is appended to target. The last child's items are
		// passed with indexes 0, 1, 2… to target's first path.
		for (int i = 0; i < ((ElementContainer)expanded).__n85daaf6f7055cd5736287fae(); i++)
		{
			if (i != ((ElementContainer)expanded).__n85daaf6f7055cd5736287fae() - 1)
			{
				((ElementContainer)target).__n454f63ac30c8322997ef025e(((ElementContainer)expanded).__n5ef6fdf32513aa7cd11f72be(i));
			}
			else
			{
				CurvePath last = (CurvePath)(object)((ElementContainer)expanded).__n5ef6fdf32513aa7cd11f72be(i);
				CurvePath first = (CurvePath)(object)((ElementContainer)target).__n5ef6fdf32513aa7cd11f72be(0);
				for (int j = 0; j < ((ElementContainer)last).__n85daaf6f7055cd5736287fae(); j++)
				{
					((ElementContainer)first).__n454f63ac30c8322997ef025e(j, ((ElementContainer)last).__n5ef6fdf32513aa7cd11f72be(j));
				}
			}
		}
		return target;
	}

	private void Simplify()
	{
		this.RemoveSmoothJoints();
		this.RemoveDuplicatePoints();
	}

	private void RemoveSmoothJoints()
	{
		ArrayList joints = this.FindSmoothJoints();
		for (int i = 0; i < joints.Count; i++)
		{
			// The indexes ascend and each removal shifts later points down by one, so the i-th
			// removal subtracts i. For example, joints 3 and 7 remove position 3 and then position
			// 6.
			this.points.rqf((int)joints[i] - i);
		}
	}

	private ArrayList FindSmoothJoints()
	{
		ArrayList joints = new ArrayList();
		for (int i = 0; i < this.segmentEnds.Count; i++)
		{
			int index = (int)this.segmentEnds[i];
			// The joint point is judged against its two neighbours, and points.rqi() supplies the
			// closed flag.
			if (RouteBuilder.IsSmoothJoint(this.points.rqg(index - 1).yol(), this.points.rqg(index).yol(), this.points.rqg(index + 1).yol(), this.points.rqi()))
			{
				joints.Add(index);
			}
		}
		return joints;
	}

	private static bool IsSmoothJoint(PointF previous, PointF current, PointF next, bool closed)
	{
		Line2 chord = new Line2(previous, next);
		bool above = !chord.IsBelow(current);
		bool reversed = previous.X - next.X > 0f;
		if (closed)
		{
			// For the same three points an open path gives the opposite answer. It returns true
			// when above equals reversed, and reversed means the chord runs from right to left.
			return above ^ reversed;
		}
		if (reversed)
		{
			return above;
		}
		return !above;
	}

	private void RemoveDuplicatePoints()
	{
		// With fewer than two points there is no pair to compare.
		if (this.points.rqh() < 2)
		{
			return;
		}
		ArrayList duplicates = new ArrayList();
		int count = this.points.rqh();
		// Every point after the first is checked against its predecessor; the first and last are
		// also compared by the closing check below.
		for (int i = 1; i < count; i++)
		{
			if (GeometryHelper2.__n5feceb66ffc86f38d952786c(this.points.rqg(i - 1).yol(), this.points.rqg(i).yol()))
			{
				duplicates.Add(i);
			}
		}
		for (int j = 0; j < duplicates.Count; j++)
		{
			this.points.rqf((int)duplicates[j] - j);
		}
		// Example: A, A, B, C, A loses index 1 and becomes A, B, C, A. Four points remain and the
		// first equals the last, so the last A is dropped, leaving A, B, C. With two or fewer
		// points left, the closing check is skipped.
		if (this.points.rqh() <= 2)
		{
			return;
		}
		if (GeometryHelper2.__n5feceb66ffc86f38d952786c(this.points.rqg(0).yol(), this.points.rqg(this.points.rqh() - 1).yol()))
		{
			this.points.rqf(this.points.rqh() - 1);
		}
	}

	private static bool HasVisibleBrush(FitContext context)
	{
		// A visible stroke brush or a visible fill brush is enough on its own.
		if (context.__nf6e0a1e2ac41945a9aa7ff8a() != null && RouteBuilder.IsVisible(context.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279()))
		{
			return true;
		}
		return RouteBuilder.IsVisible(context.__n3346f2bbf6c34bd2dbe28bd1());
	}

	private static bool IsVisible(FillBrush brush)
	{
		if (brush == null)
		{
			return false;
		}
		ColorBrushSource colorBrush = brush as ColorBrushSource;
		if (colorBrush == null)
		{
			return true;
		}
		return colorBrush.__ne29c9c180c6279b0b02abd6a().__nb17ef6d19c7a5b1ee83b907c() != 0;
	}
}
