/// <summary>
/// Maps one double value to another through a single method.
/// </summary>
internal interface IValueTransform
{
    double Transform(double value);
}
