/*
 * Applies a PackagePart to a ChartSeriesBase through a single void Apply method.
 */
using LanvoDex.Native;


internal interface IStyleApplier
{
    void Apply(PackagePart part, ChartSeriesBase series);
}
