/// <summary>
/// Holds a public array of section items, empty until it is assigned.
/// </summary>
internal class SectionTable
{
    public SectionItem[] Sections;

    public SectionTable()
    {
        Sections = new SectionItem[0];
    }
}
