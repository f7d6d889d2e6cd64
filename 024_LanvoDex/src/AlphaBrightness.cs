/// <summary>
/// Adds MathUtil2.ᜂ of 255 times this.ᜂ().ᜀ() to color.ᜁ() and returns that sum with color as a new
/// sprṒ; Create returns a fresh instance.
/// </summary>
internal class AlphaBrightness : sprṎ
{
    public override sprṒ Apply(sprṒ color)
    {
      return new sprṒ(color.ᜁ() + MathUtil2.ᜂ(255.0 * this.ᜂ().ᜀ()), color);
    }

    protected override sprṎ Create()
    {
      return new AlphaBrightness();
    }
}
