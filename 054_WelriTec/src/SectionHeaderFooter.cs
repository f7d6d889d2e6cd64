/// <summary>
/// A ContainerNode that carries a Section reference plus header and footer text, each held by a
/// plain get/set property that stays null until set.
/// </summary>
internal class SectionHeaderFooter : ContainerNode
{
    private WelriTec.Section section;
    private string headerText;
    internal string HeaderText
    {
        get { return this.headerText; }
        set { this.headerText = value; }
    }
    private string footerText;
    internal string FooterText
    {
        get { return this.footerText; }
        set { this.footerText = value; }
    }
    internal WelriTec.Section Section
    {
        get { return this.section; }
        set { this.section = value; }
    }
}
