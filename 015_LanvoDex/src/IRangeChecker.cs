/// <summary>
/// CurveItem extension testing whether a double lies in range, plus Identity.
/// </summary>
internal interface IRangeChecker : CurveItem
{
    bool IsInRange(double value);

    double Identity(double value);
}
