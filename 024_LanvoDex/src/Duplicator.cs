/// <summary>
/// Supplies an IPrototype whose override returns a new, default-constructed Duplicator without
/// copying this instance's state.
/// </summary>
internal class Duplicator : ItemBase, IPrototype
{
    public override IPrototype __n4e07408562bedb8b60ce05c1()
    {
        return new Duplicator();
    }
    public Duplicator()
    {
    }
}
