/// <summary>
/// Returns a color that keeps the other components of the input but sets the third to sprᾉ.ᜂ of 255
/// times this.ᜂ().ᜀ().
/// </summary>
internal class LevelFilter : ColorFilter
{
  public override Color Apply(Color A_0)
  {
    return new Color(A_0.ᜁ(), A_0.ᜃ(), sprᾉ.ᜂ(255.0 * this.ᜂ().ᜀ()), A_0.ᜄ());
  }

  protected override ColorFilter CreateNew()
  {
    return new LevelFilter();
  }
}
