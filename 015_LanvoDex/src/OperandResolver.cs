/// <summary>
/// Parses the operand as a number, or looks it up as a variable when parsing yields NaN.
/// </summary>
internal class OperandResolver
{
	public static double Resolve(string operand, MeasureUnit variables)
	{
		double num = NumberParser.ParseDouble(operand);
		if (!double.IsNaN(num))
		{
			return num;
		}
		return variables.GetValue(operand);
	}
}
