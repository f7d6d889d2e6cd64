/// <summary>
/// Returns the maximum height in a line that is given as a NumberFormat3.
/// </summary>
internal interface INumericEvaluator
{
	double GetMaxHieghInLine(NumberFormat3 line);
}
