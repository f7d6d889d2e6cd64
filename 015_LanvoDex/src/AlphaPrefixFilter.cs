/// <summary>
/// Builds a ColorValue from AngleMath.ᜂ(255 × this.ᜂ().ᜀ()) and the input color; Clone starts a
/// fresh filter.
/// </summary>
internal class AlphaPrefixFilter : sprᵱ
{
  public override ColorValue Apply ( ColorValue color )
  {
    return new ColorValue ( AngleMath.ᜂ ( 255.0 * this.ᜂ ().ᜀ () ), color );
  }

  protected override sprᵱ Clone ()
  {
    return new AlphaPrefixFilter ();
  }
}
