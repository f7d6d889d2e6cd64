/*
 * Flattens paths by visiting them and building a matching result tree in which each cubic curve is
 * replaced by sampled points. FlattenPath clamps the sampling settings and then has the path
 * accept this visitor. The enter and exit callbacks for nested paths, figures and subpaths keep
 * resultPath, currentFigure, currentSubpath and currentPoints on the node being built, so those
 * callbacks must arrive properly nested. The outline subclass also turns text items into figures
 * through a PathClipper and adds them to the result.
 */
using System;
using System.Drawing;

internal class OutlineFlattener : BezierFlattener
{
	private spr䢹 outlineOptions;

	/// <summary>
	/// Each call uses a new instance, so the visitor state starts empty.
	/// </summary>
	internal static spr䟎 Flatten(spr䟎 path, bool fine, spr䢹 options)
	{
		return new OutlineFlattener { outlineOptions = options }.FlattenPath(path, fine);
	}

	public override void __nca35366991a3a2e558127a2d(spr䟔 text)
	{
		// When text.ᜁ().ᜀ() is zero the item is dropped: nothing is added and the base callback is
		// not called.
		if (text.ᜁ().ᜀ() == 0)
		{
			return;
		}
		PathClipper clipper = new PathClipper(text.ᜀ(), new spr䎰(text.ᜁ()), new spr䎲(text.ᜁ()), outlineOptions);
		string content = text.ᜈ();
		PointF position = text.ᜌ();
		// The vertical position comes from text.ᜀ().ᜏ() rather than position.Y; only the X of ᜌ()
		// is used.
		foreach (spr䟞 figure in clipper.method_0(content, new PointF(position.X, text.ᜀ().ᜏ()), false))
		{
			// Each figure from the clipper goes through ᜇ() and gets two style objects built from
			// text.ᜁ() before it is appended to the current result path.
			spr䟞 copy = figure.ᜇ();
			copy.ᜀ(new spr䎰(text.ᜁ()));
			copy.ᜀ((spr䎙)new spr䎲(text.ᜁ()));
			((spr䟑)resultPath).ᜀ((spr䟛)copy);
		}
		base.ᜄ(text);
	}
}

internal class BezierFlattener : spr䟒
{
	private const float DefaultTolerance = 0.15f;

	private const float DefaultMinimumStep = 0.1f;

	private const float FineTolerance = 0.025f;

	private const float MinimumStep = 0.01f;

	private float tolerance = 0.15f;

	private float minimumStep = 0.1f;

	private const float MaximumStep = 0.5f;

	protected spr䟎 resultPath;

	protected spr䟞 currentFigure;

	private spr䟟 currentSubpath;

	private spr䟡 currentPoints;

	/// <summary>
	/// Wraps the figure in a new path, flattens it with a fresh instance, and returns item 0 of the
	/// result, where the figure-exit callback appended the flattened figure.
	/// </summary>
	public static spr䟞 FlattenFigure(spr䟞 figure, bool fine)
	{
		spr䟎 path = new spr䟎();
		((spr䟑)path).ᜀ((spr䟛)figure);
		return (spr䟞)(object)((spr䟑)FlattenWithDefaults(path, fine)).ᜂ(0);
	}

	private static spr䟎 FlattenWithDefaults(spr䟎 path, bool fine)
	{
		BezierFlattener flattener = new BezierFlattener();
		return flattener.FlattenPath(path, fine);
	}

	protected spr䟎 FlattenPath(spr䟎 path, bool fine)
	{
		if (!fine)
		{
			return FlattenWithSteps(path, DefaultTolerance, DefaultMinimumStep);
		}
		// Fine mode uses 0.025 for both the tolerance and the minimum step.
		return FlattenWithSteps(path, FineTolerance, FineTolerance);
	}

	private spr䟎 FlattenWithSteps(spr䟎 path, float stepTolerance, float stepMinimum)
	{
		// Both values are clamped to 0.01..0.5, and the minimum step is then capped at the
		// tolerance; default mode keeps 0.15 and 0.1 unchanged.
		tolerance = spr㾐.ᜀ(stepTolerance, MinimumStep, MaximumStep);
		minimumStep = spr㾐.ᜀ(stepMinimum, MinimumStep, MaximumStep);
		if (minimumStep > tolerance)
		{
			minimumStep = tolerance;
		}
		((spr䟛)path).ᜃ((spr䟒)this);
		return resultPath;
	}

	public override void __n8a2c74fd4c724371bdbfb076(spr䟎 path)
	{
		// The first path entered becomes the root; each later one is added as a child of the
		// current result path and becomes current, mirroring the input nesting.
		if ((object)resultPath == null)
		{
			resultPath = new spr䟎();
		}
		else
		{
			spr䟎 child = new spr䟎();
			((spr䟑)resultPath).ᜀ((spr䟛)child);
			resultPath = child;
		}
		resultPath.ᜀ(path.ᜄ());
		base.ᜆ(path);
	}

	public override void __n75c311172fc338021f1dcc00(spr䟎 path)
	{
		// At the root ᜠ() is null and resultPath stays where it is.
		if ((object)((spr䟛)resultPath).ᜠ() != null)
		{
			resultPath = (spr䟎)(object)((spr䟛)resultPath).ᜠ();
		}
		base.ᜆ(path);
	}

	public override void __nca35366991a3a2e558127a2d(spr䟞 figure)
	{
		currentFigure = new spr䟞();
		base.ᜄ(figure);
	}

	public override void __n18991b453443d986b1e8935f(spr䟞 figure)
	{
		// The figure's two settings are copied only at exit, then the finished figure is appended
		// to the current result path.
		currentFigure.ᜀ(figure.ᜀ());
		currentFigure.ᜀ(figure.ᜁ());
		((spr䟑)resultPath).ᜀ((spr䟛)currentFigure);
	}

	public override void __n3cbf5734380889f0db8f2f66(spr䟟 subpath)
	{
		currentSubpath = new spr䟟();
		currentSubpath.ᜀ(subpath.ᜀ());
		currentPoints = new spr䟡();
		base.ᜂ(subpath);
	}

	public override void __na9b6dca79df2516329ddaca9(spr䟟 subpath)
	{
		((spr䟑)currentSubpath).ᜀ((spr䟛)currentPoints);
		((spr䟑)currentFigure).ᜀ((spr䟛)currentSubpath);
		base.ᜃ(subpath);
	}

	public override void __n3cbf5734380889f0db8f2f66(spr䟡 points)
	{
		// Straight points are appended unchanged; smethod_5 is then applied to the whole list, as
		// it also is after each curve.
		currentPoints.ᜁ().AddRange(points.ᜁ());
		ArrayListHelper.smethod_5(currentPoints, false);
		base.ᜂ(points);
	}

	public override void __n303c1dfba4c2b321849f6f62(spr䟊 curve)
	{
		AddCurvePoints(curve, tolerance, minimumStep);
		ArrayListHelper.smethod_5(currentPoints, false);
		base.ᜁ(curve);
	}

	/// <summary>
	/// Any other item goes into the result unchanged.
	/// </summary>
	public override void __na9b6dca79df2516329ddaca9(spr䟚 item)
	{
		((spr䟑)resultPath).ᜀ((spr䟛)item);
		base.ᜃ(item);
	}

	/// <summary>
	/// Returns |x'y'' − x''y'| / (x'² + y'²)^1.5, using the first and second derivatives of the
	/// cubic Bezier at t written out per control point.
	/// </summary>
	public static double CurveCurvature(PointF start, PointF control1, PointF control2, PointF end, float t)
	{
		double inverse = 1f - t;
		double inverseSquared = Math.Pow(inverse, 2d);
		double tSquared = Math.Pow((double)t, 2d);
		double firstX = -3f * start.X * inverseSquared + 3f * control1.X * inverse * (1f - 3f * t) + 3f * control2.X * t * (2f - 3f * t) + 3f * end.X * tSquared;
		double firstY = -3f * start.Y * inverseSquared + 3f * control1.Y * inverse * (1f - 3f * t) + 3f * control2.Y * t * (2f - 3f * t) + 3f * end.Y * tSquared;
		double secondX = 6f * start.X * inverse - 6f * control1.X * (2f - 3f * t) + 6f * control2.X * (1f - 3f * t) + 6f * end.X * t;
		double secondY = 6f * start.Y * inverse - 6f * control1.Y * (2f - 3f * t) + 6f * control2.Y * (1f - 3f * t) + 6f * end.Y * t;
		double firstXSquared = Math.Pow(firstX, 2d);
		double firstYSquared = Math.Pow(firstY, 2d);
		return Math.Abs((firstX * secondY - secondX * firstY) / Math.Pow(firstXSquared + firstYSquared, 1.5));
	}

	private void AddCurvePoints(spr䟊 curve, float stepTolerance, float stepMinimum)
	{
		if ((object)curve == null)
		{
			return;
		}
		// Step 1 is kept when both control points pass the chord test; the loop then samples only
		// t = 0 and t = 1, so the curve becomes one segment.
		float step = 1f;
		Class1673 chord = new Class1673(curve.ᜀ().ᜀ(), curve.ᜀ().ᜃ());
		if (!chord.method_6(curve.ᜀ().ᜁ()) || !chord.method_6(curve.ᜀ().ᜂ()))
		{
			step = ComputeStep(curve, stepTolerance, stepMinimum);
		}
		// Starting at the tolerance ensures the t = 0 sample is emitted.
		float sinceLastPoint = stepTolerance;
		// The half-step slack lets accumulated float error still reach the end sample; an
		// overshoot is clamped to 1 below.
		for (float t = 0f; t <= 1f + step / 2f; t += step)
		{
			double curvature = CurveCurvature(curve.ᜀ().ᜀ(), curve.ᜀ().ᜁ(), curve.ᜀ().ᜂ(), curve.ᜀ().ᜃ(), t);
			sinceLastPoint += step;
			// A sample is kept where the curve bends sharply, when the distance in t since the
			// last kept sample reaches the tolerance, or at the end; with tolerance 0.15 and step
			// 0.05, a gently bending curve keeps about every third sample.
			if (curvature > 0.003 || sinceLastPoint >= stepTolerance || t >= 1f)
			{
				if (t > 1f)
				{
					t = 1f;
				}
				currentPoints.ᜁ().Add(ArrayListHelper.smethod_6(curve.ᜀ().ᜀ(), curve.ᜀ().ᜁ(), curve.ᜀ().ᜂ(), curve.ᜀ().ᜃ(), t));
				sinceLastPoint = 0f;
			}
		}
	}

	private float ComputeStep(spr䟊 curve, float stepTolerance, float stepMinimum)
	{
		// Divides the tolerance by one plus the truncated (smethod_7 − 5) / 10, then raises the
		// result to the minimum; with 45 the divisor is 5, so 0.15 gives 0.03, which is raised to
		// 0.1, while a value of 10 leaves the divisor at 1.
		float step = stepTolerance / ((int)((ArrayListHelper.smethod_7(curve.ᜀ().ᜀ(), curve.ᜀ().ᜁ(), curve.ᜀ().ᜂ(), curve.ᜀ().ᜃ()) - 5d) / 10d) + 1);
		if (step < stepMinimum)
		{
			step = stepMinimum;
		}
		return step;
	}
}
