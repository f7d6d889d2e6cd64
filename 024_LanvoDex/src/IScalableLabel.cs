/*
 * A label contract with a scale factor and a Scaled method that returns another label. It also
 * samples and measures float values by row and column.
 */
using System.Web;
using System.Web.SessionState;

internal interface IScalableLabel
{
	string Label();

	IScalableLabel Scaled(float factor);

	float Scale();

	float Sample(int row, int column);

	float Measure(int row, int column);
}
