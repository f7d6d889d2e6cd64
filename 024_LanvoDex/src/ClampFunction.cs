using System.Windows.Forms;
using System.Drawing.Drawing2D;

/// <summary>
/// Clamps a value to a range
/// </summary>
internal class ClampFunction : IInterpolator
{
	/// <summary>
	/// If min exceeds max, a value below min returns min.
	/// </summary>
	public double Evaluate(double min, double value, double max)
	{
		if (value < min)
		{
			return min;
		}
		if (value > max)
		{
			return max;
		}
		return value;
	}
}
