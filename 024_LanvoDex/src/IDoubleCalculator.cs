/// <summary>
/// Extends Drawable with checking and clamping of double values.
/// </summary>
internal interface IDoubleCalculator : Drawable
{
    bool IsValid(double value);
    double Clamp(double value);
}
