/// <summary>
/// Range that carries a label string, set once in the constructor and only read afterward.
/// </summary>
internal class LabeledEntry : RangeBase
{
    private string label;

    public LabeledEntry(int start, int length, string label)
        : base(start, length)
    {
        this.label = label;
    }

    public string Label
    {
        get
        {
            return this.label;
        }
    }
}
