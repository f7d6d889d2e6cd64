/// <summary>
/// Abstract base holding a fixed id set at construction; subclasses supply activity and category.
/// </summary>
internal abstract class RangeBase
{
    private readonly int id;
    internal abstract bool IsActive();
    internal abstract int Category();
    internal RangeBase(int id)
    {
        this.id = id;
    }
    internal int Id()
    {
        return id;
    }
}
