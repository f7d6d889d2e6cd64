/// <summary>
/// Easing function that maps one double input to a double output.
/// </summary>
internal interface IEasing
{
    double Ease(double A_0);
}
