/// <summary>
/// Measures width and height separately, each as a double from one MeasureInput.
/// </summary>
internal interface IMeasureProvider
{
    double MeasureWidth(MeasureInput input);

    double MeasureHeight(MeasureInput input);
}
