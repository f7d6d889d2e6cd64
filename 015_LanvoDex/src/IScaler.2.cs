/// <summary>
/// Maps one double value to another through a Scale method.
/// </summary>
internal interface IScaler
{
	double Scale(double value);
}
