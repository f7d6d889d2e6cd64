/// <summary>
/// Combines two doubles into one double through a single Calculate method.
/// </summary>
internal interface IScaleCalculator
{
    double Calculate(double first, double second);
}
