/// <summary>
/// Adds an integer level to HierarchyResourceHolder; the value is stored unchecked.
/// </summary>
class LevelResourceHolder
    : HierarchyResourceHolder
{
    private int _level;

    [System.Runtime.CompilerServices.SpecialName]
    public int Level()
    {
        return _level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Level(int value)
    {
        _level = value;
    }
}
