/// <summary>
/// Returns a color that keeps the other components of the input but sets the second to sprᾉ.ᜂ of
/// that component times this.ᜂ().ᜀ().
/// </summary>
internal class ScaleFilter : ColorFilter
{
  public override Color Apply(Color A_0)
  {
    return new Color(A_0.ᜁ(), sprᾉ.ᜂ(A_0.ᜃ() * this.ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
  }

  protected override ColorFilter CreateNew()
  {
    return new ScaleFilter();
  }
}
