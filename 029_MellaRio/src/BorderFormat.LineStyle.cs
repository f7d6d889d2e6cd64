// Other names under which the callers (style merger, record copier, record parsers, style builders) reach a border
// edge's members: each forwards to the member of BorderFormat.cs that does the work.
internal partial class BorderFormat
{
    internal void ayea(BorderFormat source) => this.CopyFrom(source);

    internal void akqb(BorderFormat source) => this.CopyFrom(source);

    // Line style of the edge (setting it marks the edge as set, as Style(value) does).
    internal ImageLayer LineStyle() => this.Style();

    internal void SetLineStyle(ImageLayer value) => this.Style(value);

    // Colour of the line.
    internal ColorValue2 LineColor
    {
        get { return this.line; }
    }

    // The same line colour under the name the style merger, cell and record copiers use (read and set).
    internal ColorValue2 aydw
    {
        get { return this.line; }
        set { this.line = value; }
    }

    // Line style under the names the border-joining code (Cell.ResolveRecord, Allocator.Rebalance) uses: ayeb reads, aydz sets.
    internal ImageLayer ayeb() => this.Style();

    internal void aydz(ImageLayer value) => this.Style(value);
}
