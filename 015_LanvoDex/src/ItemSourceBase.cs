/// <summary>
/// Abstract base whose subclasses supply their items as a TransformBase2.
/// </summary>
internal abstract class ItemSourceBase
{
    protected ItemSourceBase()
    {
    }

    public abstract TransformBase2 GetItems();
}
