/*
 * Holds state shared by layout handlers: the target document, the current span container, the
 * baseline, the zoom, and public flags. Each getter and setter pair shares one overloaded name.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class LayoutContext2
{
    internal LayoutElement Element;

    private float zoom;

    private StackedLayoutElement document;

    private FormatContainer spans;

    private float baseline;

    internal bool KeepTogether;

    internal bool Paginated;

    internal RecognitionMode Recognition;

    internal LayoutContext2(StackedLayoutElement document)
    {
        this.document = document;
    }

    internal FormatContainer CurrentSpans()
    {
        // Takes the last child of the last page, so the document needs at least one page with one
        // child, since an empty one yields index -1.
        PaperFormatNode page = LastPage();
        return page.__n5feceb66ffc86f38d952786c(page.ChildCount() - 1);
    }

    internal PaperFormatNode LastPage()
    {
        // Throws InvalidCastException if the document's last child is not a PaperFormatNode.
        return (PaperFormatNode)document.__n5feceb66ffc86f38d952786c(document.ChildCount() - 1);
    }

    internal FormatContainer Spans()
    {
        return this.spans;
    }

    internal void Spans(FormatContainer value)
    {
        this.spans = value;
    }

    internal StackedLayoutElement Document()
    {
        return this.document;
    }

    internal float Baseline()
    {
        return this.baseline;
    }

    internal void Baseline(float value)
    {
        this.baseline = value;
    }

    internal float Zoom()
    {
        return this.zoom;
    }

    internal void Zoom(float value)
    {
        this.zoom = value;
    }
}
