/// <summary>
/// Computes a width and a height as doubles from the same measure input.
/// </summary>
interface IMeasureCalculator
{
  double MeasureWidth(MeasureInput input);
  double MeasureHeight(MeasureInput input);
}
