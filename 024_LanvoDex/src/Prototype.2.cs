/// <summary>
/// Overrides a base factory method so each call returns a newly constructed Prototype.
/// </summary>
internal class Prototype : PrototypeBase2, IPrototype
{
public override IPrototype __n4e07408562bedb8b60ce05c1()
{
    return new Prototype();
}
public Prototype()
{
}
}
