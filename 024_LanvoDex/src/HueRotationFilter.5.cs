/// <summary>
/// Adds the stored angle's ᜂ() divided by 360 (an angle of 90 gives 0.25) to a pq built from the
/// input, then rebuilds the output from A_0.ᜁ() and pq's ᜁ(); ᜄ returns a new filter given the same
/// angle.
/// </summary>
internal class HueRotationFilter : spr᧗
{

  public sprὬ GetAngle()
  {
    return this.ndq;
  }

  public void SetAngle( sprὬ A_0 )
  {
    this.ndq = A_0;
  }

  public override sprḐ ᜀ( sprḐ A_0 )
  {
    pq color = new pq( A_0 );
    color.ᜂ( color.ᜂ() + this.GetAngle().ᜂ() / 360.0 );
    return new sprḐ( A_0.ᜁ(), color.ᜁ() );
  }

  public override sprᨪ ᜄ()
  {
    HueRotationFilter filter = new HueRotationFilter();
    filter.SetAngle( this.GetAngle() );
    return filter;
  }

  public HueRotationFilter()
  {
    this.ndq = new sprὬ();
  }
}
