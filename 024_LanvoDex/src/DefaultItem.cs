/// <summary>
/// Item whose __n4e07408562bedb8b60ce05c1 override returns a new, empty-constructed DefaultItem on
/// each call.
/// </summary>
internal class DefaultItem : ItemBase, IPrototype
{
    public override IPrototype __n4e07408562bedb8b60ce05c1()
    {
        return new DefaultItem();
    }

    public DefaultItem()
    {

    }
}
