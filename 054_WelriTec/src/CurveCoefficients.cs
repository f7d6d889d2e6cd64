/// <summary>
/// Holds a quadratic Bezier segment in power form, a·t² + b·t + c per axis, so that points can be
/// evaluated without the control-point blend. The constructor computes the t² and t coefficients
/// once from the start, control and end points, and uses the start point as the constant.
/// Interpolate then evaluates both axes for parameters in 0–1 through Evaluate.
/// </summary>
internal class CurveCoefficients {
    private readonly BezierSegment segment;

    private readonly System.Drawing.PointF quadratic;

    private readonly System.Drawing.PointF linear;

    private readonly System.Drawing.PointF constant;

    internal CurveCoefficients(BezierSegment segment) {
        this.segment = segment;
        quadratic = new System.Drawing.PointF(QuadraticTerm(segment, horizontal: true), QuadraticTerm(segment, horizontal: false));
        linear = new System.Drawing.PointF(LinearTerm(segment, horizontal: true), LinearTerm(segment, horizontal: false));
        constant = segment.StartPoint();
    }

    /// <summary>
    /// Parameters outside 0–1 return PointF.Empty rather than extrapolating. Exactly 0 or 1 return
    /// the stored endpoints, which avoids rounding drift at the ends.
    /// </summary>
    internal System.Drawing.PointF Interpolate(float t) {
        if (t < 0f) {
            return System.Drawing.PointF.Empty;
        }

        if (t > 1f) {
            return System.Drawing.PointF.Empty;
        }

        if (t == 0f) {
            return segment.StartPoint();
        }

        if (t == 1f) {
            return segment.EndPoint();
        }

        float x = this.Evaluate(t, horizontal: true);
        float y = this.Evaluate(t, horizontal: false);
        return new System.Drawing.PointF(x, y);
    }

    private float Evaluate(float t, bool horizontal) {
        float a = horizontal ? quadratic.X : quadratic.Y;
        float b = horizontal ? linear.X : linear.Y;
        float c = horizontal ? constant.X : constant.Y;
        // With start 0, control 10 and end 20 on one axis, a = 0, b = 20 and c = 0, so t = 0.5
        // gives 10.
        return a * GeometryMath2.Square(t) + t * b + c;
    }

    private static float QuadraticTerm(BezierSegment segment, bool horizontal) {
        float[] values = Components(segment, horizontal);
        float start = values[0];
        float control = values[1];
        float end = values[2];
        // The t² coefficient is P0 − 2·P1 + P2; it is zero when the control point lies midway,
        // which makes the curve linear in t.
        return start - 2f * control + end;
    }

    private static float LinearTerm(BezierSegment segment, bool horizontal) {
        float[] values = Components(segment, horizontal);
        float start = values[0];
        float control = values[1];
        return -2f * start + 2f * control;
    }

    private static float[] Components(BezierSegment segment, bool horizontal) {
        float[] values = new float[3];
        values[0] = horizontal ? segment.StartPoint().X : segment.StartPoint().Y;
        values[1] = horizontal ? segment.ControlPoint().X : segment.ControlPoint().Y;
        values[2] = horizontal ? segment.EndPoint().X : segment.EndPoint().Y;
        return values;
    }

    internal BezierSegment Geometry() {
        return segment;
    }

    /// <summary>
    /// Returns the t² coefficient, not a point on the curve; Slope and Center likewise return the t
    /// coefficient and the start point.
    /// </summary>
    internal System.Drawing.PointF Origin() {
        return quadratic;
    }

    internal System.Drawing.PointF Slope() {
        return linear;
    }

    internal System.Drawing.PointF Center() {
        return constant;
    }
}
