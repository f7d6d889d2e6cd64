/// <summary>
/// Node holding a section name and a page index. The index starts at int.MinValue rather than zero,
/// so an index of zero can be told apart from one never assigned.
/// </summary>
internal class SectionState : BaseNode
{
    private string sectionName;
    private int pageIndex = int.MinValue;

    public SectionState()
    {
    }

    internal int PageIndex
    {
        get
        {
            return this.pageIndex;
        }
        set
        {
            this.pageIndex = value;
        }
    }

    internal string SectionName
    {
        get
        {
            return this.sectionName;
        }
        set
        {
            this.sectionName = value;
        }
    }
}
