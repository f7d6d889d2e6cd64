/*
 * Holds a document's parts, each created empty by the constructor and handed out by getters, with
 * the title left unset until SetTitle; ToString6 renders the directive items, then the header,
 * then the layout as one string.
 */
using System.Collections.Generic;
using System.Text;

internal class ReportDocument
{
    private NodeList2 header;
    private List<CssDirective> items;
    private ElementList footer;
    private PropertyBag2 style;
    private LayoutSettings layout;
    private IList<IFontDescriptor> extras;
    private NodeCollection theme;
    private string title;

    public ReportDocument()
    {
        header = new NodeList2();
        items = new List<CssDirective>();
        footer = new ElementList();
        style = new PropertyBag2();
        layout = new LayoutSettings();
        theme = NodeCollection.Create();
        extras = new List<IFontDescriptor>();
    }

    internal BlockBase GetHeader()
    {
        return header;
    }

    /// <summary>
    /// Returns the live list, so items added by callers appear in later ToString6 output.
    /// </summary>
    internal List<CssDirective> GetItems()
    {
        return items;
    }

    public ElementList GetFooter()
    {
        return footer;
    }

    internal PropertyBag2 GetStyle()
    {
        return style;
    }

    internal LayoutSettings GetLayout()
    {
        return layout;
    }

    public IList<IFontDescriptor> GetExtras() => extras;

    public NodeCollection GetTheme()
    {
        return theme;
    }

    /// <summary>
    /// Null until SetTitle is called.
    /// </summary>
    internal string GetTitle()
    {
        return title;
    }

    internal void SetTitle(string value)
    {
        title = value;
    }

    public string ToString6()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Items are joined with "\n" and no trailing break, so items "a" and "b" give "a\nb", and
        // no separator is placed before the header or layout text.
        for (int index = 0; index < this.GetItems().Count; ++index)
        {
            CssDirective cdoCdc = this.GetItems()[index];
            stringBuilder.Append(cdoCdc.ToString());
            if (index < this.GetItems().Count - 1)
                stringBuilder.Append("\n");
        }
        // The header is written only when its text is non-empty.
        if (this.GetHeader().ToString().Length > 0)
            stringBuilder.Append(this.GetHeader().ToString());
        // Appended through its ToString, directly after the header text.
        stringBuilder.Append(this.GetLayout());
        return stringBuilder.ToString();
    }
}
