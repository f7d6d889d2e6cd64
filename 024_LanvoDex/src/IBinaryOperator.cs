/// <summary>
/// Computes a double result from a start time and an end time.
/// </summary>
internal interface IBinaryOperator
{
	double Evaluate(double startTime, double endTime);
}
