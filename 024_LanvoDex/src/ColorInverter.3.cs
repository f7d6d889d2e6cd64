/// <summary>
/// Subtracts color's ᜃ, ᜆ and ᜄ components each from 255, so 200 becomes 55, and keeps color.ᜁ() as
/// it is; Create returns a new ColorInverter.
/// </summary>
internal class ColorInverter : FactoryBase
{
    public override sprṒ Apply(sprṒ color)
    {
      return new sprṒ(color.ᜁ(), (int)byte.MaxValue - color.ᜃ(), (int)byte.MaxValue - color.ᜆ(), (int)byte.MaxValue - color.ᜄ());
    }

    public override sprᩕ Create()
    {
      return new ColorInverter();
    }
}
