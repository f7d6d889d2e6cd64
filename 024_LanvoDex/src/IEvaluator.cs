using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Evaluates an input to a double and maps one point to another.
/// </summary>
internal interface IEvaluator
{
	double Evaluate(EvalInput input);

	Point2 Transform(Point2 point);
}
