/// <summary>
/// Measures an spr199 as a double, or maps one IBounds to another IBounds.
/// </summary>
internal interface IValueMeasurer
{
    double Measure(spr199 value);
    IBounds Measure(IBounds bounds);
}
