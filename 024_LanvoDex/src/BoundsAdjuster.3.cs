/// <summary>
/// Adjusts bounds by adding icw().afcn() to a RectangleAdjuster's afvf() value through afvd, then
/// rebuilds a rectangle from bounds.ydu() and afve(); CreateNew returns a fresh instance.
/// </summary>
internal class BoundsAdjuster : BoundsAdjusterBase
{
    public BoundsAdjuster()
    {
    }

    public override RectangleF2 AdjustBounds(RectangleF2 bounds)
    {
      RectangleAdjuster adjuster = new RectangleAdjuster(bounds);
      adjuster.afvd(adjuster.afvf() + this.icw().afcn());
      return new RectangleF2(bounds.ydu(), adjuster.afve());
    }

    protected override BoundsAdjusterBase CreateNew()
    {
      return (BoundsAdjusterBase) new BoundsAdjuster();
    }
}
