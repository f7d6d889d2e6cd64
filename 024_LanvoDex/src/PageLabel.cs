/// <summary>
/// A read-only record that pairs an integer id with a title string and a label string, all set by
/// the constructor. Neither string is checked, so either may be null.
/// </summary>
internal class PageLabel
{
    // Fields
    private readonly string label;
    private readonly int id;
    private readonly string title;

    // Methods
    public PageLabel(int id, string title, string label)
    {
        this.id = id;
        this.title = title;
        this.label = label;
    }

    // Properties


    public int Id
    {
        get
        {
            return this.id;
        }
    }

    public string Title
    {
        get
        {
            return this.title;
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
    }
}
