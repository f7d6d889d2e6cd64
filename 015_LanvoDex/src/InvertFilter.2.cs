/// <summary>
/// Keeps component ᜁ and turns each other component v into 255 − v, so 200 becomes 55.
/// </summary>
internal class InvertFilter : ColorFilterBase
{
  public override ColorValue Apply ( ColorValue color )
  {
    return new ColorValue ( color.ᜁ (), 255 - color.ᜃ (), 255 - color.ᜆ (), 255 - color.ᜄ () );
  }

  public override sprᤵ Clone ()
  {
    return new InvertFilter ();
  }
}
