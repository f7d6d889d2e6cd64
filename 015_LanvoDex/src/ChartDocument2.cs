/*
 * Holds a chart document's style, its body chain and an ordered list of sections. Metadata is the
 * first section's tab run properties. If no section exists when metadata is read, a default
 * section is created and appended first, so there is always a section to read from.
 */
using System.Collections;

internal class ChartDocument2
{
    private CellStyle style;
    private NodeChain body;

    [System.Runtime.CompilerServices.SpecialName]
    public CellStyle GetStyle()
    {
        return this.style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStyle(CellStyle value)
    {
        this.style = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NodeChain GetBody()
    {
        return this.body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBody(NodeChain value)
    {
        this.body = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RunProperties Metadata()
    {
        return this.GetFirstSection().Properties.Tabs;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private ChartSection GetFirstSection()
    {
        // The default section is created lazily, so a later AddSection call appends after it.
        // Sections added before the first metadata read take index 0 instead.
        if (this.sections.Count == 0)
            this.AddSection(new ChartSection());
        return (ChartSection)this.sections[0];
    }
    public void AddSection(ChartSection sheet)
    {
        this.sections.Add(sheet);
    }
    /// <summary>
    /// Holds sections in the order they were added. Items are cast back to ChartSection when read.
    /// </summary>
    private readonly ArrayList sections = new ArrayList();
}
