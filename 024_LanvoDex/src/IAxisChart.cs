/*
 * Extends IChartBase with an Axis accessor that returns an IChartAxis.
 */
using System.Runtime.CompilerServices;

internal interface IAxisChart : IChartBase {
    [SpecialName]
    IChartAxis Axis();
}
