/// <summary>
/// Adds AngleMath.ᜂ(255 × this.ᜂ().ᜀ()) to the second color component and passes the other three
/// through unchanged.
/// </summary>
internal class OpacityFilter : sprᵱ
{
  public override ColorValue Apply ( ColorValue color )
  {
    return new ColorValue ( color.ᜁ (), color.ᜃ () + AngleMath.ᜂ ( 255.0 * this.ᜂ ().ᜀ () ), color.ᜆ (), color.ᜄ () );
  }

  protected override sprᵱ Clone ()
  {
    return new OpacityFilter ();
  }
}
