/// <summary>
/// Converts one double value to another.
/// </summary>
internal interface IScaleConverter
{
    double Convert(double value);
}
