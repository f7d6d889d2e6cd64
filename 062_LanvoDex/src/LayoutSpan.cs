/*
 * Collects layout items in order into a span, keeping a running total of their widths and a
 * combined extent that grows to cover every item. Add is the only code that changes the running
 * total and the extent. The setters overwrite the offset and the width directly. The items are
 * exposed both as the raw list and as a document node placed by the offset.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal abstract class LayoutSpan : ILayoutSpan
{
    private readonly ArrayList items = new ArrayList();
    private readonly Dimensions3D extent = new Dimensions3D();
    private double width;
    private double totalWidth;
    private double offset;

    protected LayoutSpan()
    {
    }

    public abstract BasicLayoutSpanType SpanType();

    public ArrayList Content()
    {
        return this.items;
    }

    public DocumentNode SpanWidth()
    {
        // Items whose element is null are skipped, and the node's new transform shifts it along
        // the first axis by the offset that Height returns.
        DocumentNode node = new DocumentNode();
        foreach (LayoutItem item in this.items)
        {
            TextElement5 element = item.Element();
            if (element != null)
            {
                node.Add3(element);
            }
        }

        node.SetParent(new TransformMatrix());
        node.GetParent().Translate((float)this.Height(), 0f);
        return node;
    }

    DocumentNode ILayoutSpan.Content()
    {
        return this.SpanWidth();
    }

    public double Height()
    {
        return this.offset;
    }

    double ILayoutSpan.Offset()
    {
        return this.Height();
    }

    public void SetSpanWidth(double value)
    {
        this.offset = value;
    }

    public double TotalWidth()
    {
        return this.totalWidth;
    }

    double ILayoutSpan.SpanWidth()
    {
        return this.TotalWidth();
    }

    public IExtent SpanHeight()
    {
        return this.extent;
    }

    IExtent ILayoutSpan.Extent()
    {
        return this.SpanHeight();
    }

    public double Width()
    {
        return this.width;
    }

    double ILayoutSpan.SpanHeight()
    {
        return this.Width();
    }

    public void SetSpanHeight(double value)
    {
        this.width = value;
    }

    public override string ToString()
    {
        return string.Concat(this.Content().ToArray());
    }

    public void Add(LayoutItem item)
    {
        // Each item receives the width accumulated before it: items of width 10 then 5 receive 0
        // and 10, which leaves the total at 15, and that total also replaces the width.
        item.Resize(this.TotalWidth());
        this.totalWidth += item.Width();
        this.width = this.totalWidth;
        this.extent.MaxWith((IExtent)item);
        this.items.Add(item);
    }
}
