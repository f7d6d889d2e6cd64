/// <summary>
/// Pairs a start angle with a sweep angle as public, mutable fields.
/// </summary>
internal struct AngularSpan
{
    public double StartAngle;
    public double SweepAngle;

    public AngularSpan(double startAngle, double sweepAngle)
    {
        StartAngle = startAngle;
        SweepAngle = sweepAngle;
    }
}
