/// <summary>
/// Multiplies value by the cosine of angle after passing angle through DegreesFromAngleUnits.
/// </summary>
internal class CosineOperation : IBinaryOperation
{
    public double Apply(double value, double angle)
    {
        angle = Units.DegreesFromAngleUnits(angle);
        return value * System.Math.Cos(angle);
    }
}
