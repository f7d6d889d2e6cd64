/// <summary>
/// Wraps color in a MatrixBuilder and passes this.ᜂ().ᜀ() to its ᜁ. It then returns a new sprṒ from
/// color.ᜁ() and the builder's ᜁ() result; Create returns a new AlphaScaler.
/// </summary>
internal class AlphaScaler : sprṎ
{
    public override sprṒ Apply(sprṒ color)
    {
      MatrixBuilder matrix = new MatrixBuilder(color);
      matrix.ᜁ(this.ᜂ().ᜀ());
      return new sprṒ(color.ᜁ(), matrix.ᜁ());
    }

    protected override sprṎ Create()
    {
      return new AlphaScaler();
    }
}
