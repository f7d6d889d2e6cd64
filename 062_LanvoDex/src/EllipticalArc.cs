/*
 * Describes an elliptical arc by its bounding box and a start and sweep angle in degrees, and
 * turns it into cubic Bézier segments. Origin is the box corner with the smallest coordinates, and
 * Size is its width and height. BuildBezierSegments cuts the sweep into steps of at most 45°, and
 * CreateSegment builds each step from endpoints found by PointAtAngle plus tangent control points.
 * Angles are first mapped to the ellipse's parametric angle, and Y is subtracted from the center,
 * so growing angles move toward smaller Y.
 */
using System;
using System.Drawing;

internal class EllipticalArc : ShapeNode {
	private const float MaxSegmentAngle = 45F;
	private PointF origin;
	private SizeF size;
	private float startAngle;
	private float sweepAngle;

	public PointF StartPoint() {
		return this.PointAtAngle((float)(MathUtil.DegreesToRadians(this.StartAngle)));
	}

	public PointF EndPoint() {
		return this.PointAtAngle((float)(MathUtil.DegreesToRadians(this.StartAngle + this.SweepAngle)));
	}

	/// <summary>
	/// The count is floor(sweep/45)+1, capped at 8. A sweep of 100 gives steps of 45, 45 and 10,
	/// while exactly 90 gives 45, 45 and a final zero step. Negative sweeps use -45, so the count
	/// stays positive, and the cap limits output to 360° of sweep.
	/// </summary>
	public QuadPoints[] BuildBezierSegments() {
		float a = MaxSegmentAngle;
		if (this.SweepAngle < 0F) {
			a = -a;
		}
		int count = (int)(this.SweepAngle / a) + 1;
		count = Math.Min(count, 8);
		QuadPoints[] segments = new QuadPoints[count];
		float angle = this.StartAngle;
		for (int i = 0; i < count; i++) {
			// Each step is the smaller of 45° and what remains to the end angle, keeping the
			// sweep's sign.
			float step = Math.Sign(a) * Math.Min(Math.Abs(a), Math.Abs(this.StartAngle + this.SweepAngle - angle));
			segments[i] = this.CreateSegment(angle, step);
			angle += step;
		}
		return segments;
	}

	private QuadPoints CreateSegment(float start, float sweep) {
		start = (float)(MathUtil.DegreesToRadians(start));
		sweep = (float)(MathUtil.DegreesToRadians(sweep));
		float a = this.ToParametricAngle(start);
		float b = this.ToParametricAngle(start + sweep);
		float c = b - a;
		float d = c / 2;
		// This is the tangent-length factor for a cubic approximation of an elliptical arc
		// spanning parametric angle c. Each control point sits this fraction of the half-size
		// along the tangent at its end.
		float f = (float)(Math.Sin((double)c) * (Math.Sqrt(4 + 3 * Math.Pow(Math.Tan((double)d), 2)) - 1) / 3);
		QuadPoints segment = default(QuadPoints);
		segment.SetFirstPoint(this.PointAtAngle(start));
		segment.SetFourthPoint(this.PointAtAngle(start + sweep));
		PointF first = segment.GetFirstPoint();
		segment.SetSecondPoint(new PointF(first.X - f * this.HalfSize.Width * (float)(Math.Sin((double)a)), segment.GetFirstPoint().Y - f * this.HalfSize.Height * (float)(Math.Cos((double)a))));
		PointF fourth = segment.GetFourthPoint();
		segment.SetThirdPoint(new PointF(fourth.X + f * this.HalfSize.Width * (float)(Math.Sin((double)b)), segment.GetFourthPoint().Y + f * this.HalfSize.Height * (float)(Math.Cos((double)b))));
		return segment;
	}

	private PointF PointAtAngle(float angle) {
		float a = this.ToParametricAngle(angle);
		PointF center = this.Center;
		return new PointF(center.X + this.HalfSize.Width * (float)(Math.Cos((double)a)), this.Center.Y - this.HalfSize.Height * (float)(Math.Sin((double)a)));
	}

	private float ToParametricAngle(float angle) {
		// Scales sine and cosine by the inverse half-height and half-width before atan2, which
		// yields the parametric angle; for a circle the angle comes back unchanged.
		return (float)(Math.Atan2(1F / this.HalfSize.Height * Math.Sin((double)angle), 1F / this.HalfSize.Width * Math.Cos((double)angle)));
	}

	public PointF Origin {
		get {
			return this.origin;
		}
		set {
			this.origin = value;
		}
	}

	public SizeF Size {
		get {
			return this.size;
		}
		set {
			this.size = value;
		}
	}

	public float StartAngle {
		get {
			return this.startAngle;
		}
		set {
			this.startAngle = value;
		}
	}

	public float SweepAngle {
		get {
			return this.sweepAngle;
		}
		set {
			this.sweepAngle = value;
		}
	}

	public SizeF HalfSize {
		get {
			SizeF f = this.Size;
			return new SizeF(f.Width / 2, this.Size.Height / 2);
		}
	}

	/// <summary>
	/// For Origin (10, 20) and Size (100, 50), the center is (60, 45).
	/// </summary>
	public PointF Center {
		get {
			PointF n = this.Origin;
			return new PointF(n.X + this.HalfSize.Width, this.Origin.Y + this.HalfSize.Height);
		}
	}

	public override void Accept(ShapeVisitor visitor) {
		visitor.Enter(this);
	}

}
