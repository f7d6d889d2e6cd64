/// <summary>
/// Scalar function returning the larger of two doubles; on ties or any NaN it returns the second.
/// </summary>
class MaxSelector : IScalarFunction
{
public double Max(double first, double second)
{
if (!(first > second))
return second;
return first;
}
public MaxSelector()
{
}
}
