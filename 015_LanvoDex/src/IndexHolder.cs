/// <summary>
/// Holds one mutable int behind a getter and setter method pair; a new instance starts at zero.
/// </summary>
internal class IndexHolder
{
    public IndexHolder()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int value)
    {
        this.index = value;
    }
    private int index;
}
