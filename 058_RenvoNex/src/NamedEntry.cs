/// <summary>
/// A BaseItem span with a label fixed at construction and exposed read-only.
/// </summary>
internal class NamedEntry : BaseItem
{
    private string label;
	public NamedEntry(int start, int length, string label) : base(start, length)
    {
        this.label = label;
    }
    
    public string Label
    {
        get { return label; }
    }
}
