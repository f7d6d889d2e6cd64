// Written from its caller: PieChartRenderer.DrawPieSlices shrinks the pie radius by
// (1 + GetGapWidth() / 100) so the most exploded slice still fits, as the pie twins AngleSectorFinder
// (MaxExplosion) and PieChartRenderer.2.2 (GetMaxExplosion) do; a point's explosion is its GetCachedHeight(),
// the value DrawPieSlices offsets each label by.
internal partial class ChartSeries2
{
    internal float GetGapWidth()
    {
        float max = 0f;
        SampleCollection2 points = this.Points();
        for (int i = 0; i < points.Count; i++)
        {
            float explosion = points.GetSample(i).GetCachedHeight();
            if (explosion > max)
            {
                max = explosion;
            }
        }
        return max;
    }
}
