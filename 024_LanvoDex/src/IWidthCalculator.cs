/// <summary>
/// Computes a single width, as a double, from a width input.
/// </summary>
interface IWidthCalculator
{
  double Calculate(WidthInput input);
}
