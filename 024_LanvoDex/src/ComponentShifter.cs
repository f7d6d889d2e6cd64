/// <summary>
/// Reads the MatrixBuilder's ᜀ(), adds this.ᜂ().ᜀ() and writes the sum back through ᜁ before
/// building the new sprṒ from color.ᜁ() and the builder's ᜁ() result; Create returns a new
/// ComponentShifter.
/// </summary>
internal class ComponentShifter : sprṎ
{
    public override sprṒ Apply(sprṒ color)
    {
      MatrixBuilder matrix = new MatrixBuilder(color);
      matrix.ᜁ(matrix.ᜀ() + this.ᜂ().ᜀ());
      return new sprṒ(color.ᜁ(), matrix.ᜁ());
    }

    protected override sprṎ Create()
    {
      return new ComponentShifter();
    }
}
