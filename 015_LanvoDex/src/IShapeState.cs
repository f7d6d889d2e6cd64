/// <summary>
/// Contract for shape state. It exposes an enabled flag, a fill BoundingBox, an AffineTransform,
/// flags, opacity, line width, miter limit, scale, rotation and skew, plus setters and adjusters
/// that take and return doubles.
/// </summary>
internal interface IShapeState
{
    bool IsEnabled();

    BoundingBox FillStyle();

    AffineTransform Transform();

    uint Flags();

    double Opacity();

    void ApplyEnabled(double value);

    double LineWidth();

    double MiterLimit();

    void SetFillLevel(double value);

    double Scale();

    double Rotation();

    double Skew();

    double Multiply(ValueEquatable first, ValueEquatable second);

    double TranslateBy(double value);

    double ScaleBy(double value);

    double RotateBy(double value);

    double SkewBy(double value);

    double ShiftBy(double value);
}
