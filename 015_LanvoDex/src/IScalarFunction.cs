/// <summary>
/// Maps one double to another double through a single Evaluate method.
/// </summary>
interface IScalarFunction
{
	double Evaluate(double value);
}
