/*
 * Empty-cell plotting modes: NotPlotted 0, Zero 1, Interpolated 2.
 */
namespace MellaRio
{
	public enum ChartPlotEmptyType
	{
		        NotPlotted,
                Zero,
                Interpolated
	}
}
