using System.Windows.Forms;
using System.Drawing.Drawing2D;

/// <summary>
/// Divides the sum of two numbers by a divisor
/// </summary>
internal class AverageFunction : IInterpolator
{
	/// <summary>
	/// With a divisor of 2 this gives the mean; a divisor of zero yields infinity or NaN, not an
	/// exception.
	/// </summary>
	public double Evaluate(double first, double second, double divisor)
	{
		return (first + second) / divisor;
	}
}
