using LanvoDex.General.Paper;

#nullable disable
/// <summary>
/// Adds an amount from this effect's settings to one ColorTransform component, then rebuilds the
/// color using part of the input.
/// </summary>
internal class SpacingAdjuster : Effect
{
  public override ArgbColor Adjust(ArgbColor color)
  {
    ColorTransform transform = new ColorTransform(color);
    transform.ᜀ(transform.ᜃ() + this.ᜂ().ᜀ());
    return new ArgbColor(color.ᜁ(), transform.ᜁ());
  }

  protected override Effect CreateInstance()
  {
    // Returns a fresh instance without copying any state from this one.
    return (Effect) new SpacingAdjuster();
  }
}
