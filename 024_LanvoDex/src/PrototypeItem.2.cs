/// <summary>
/// Clone builds a fresh PrototypeItem through its parameterless constructor, passing none of this
/// instance's state.
/// </summary>
internal class PrototypeItem : PrototypeBase
{
    public override Prototype Clone()
    {
        return new PrototypeItem();
    }
}
