/*
 * Chart kinds with fixed numeric values, Pie through Line numbered 0 to 3.
 */
namespace BRASATEC.Windows.Simulation.Conjoint
{
    public enum ChartType
    {
        Pie = 0,
        Column = 1,
        Bar = 2,
        Line = 3,
    }
}
