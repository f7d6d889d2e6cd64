/*
 * Lays out a text element's paragraphs in a rectangle and then gathers their transforms into one
 * ChartSeriesElement. Layout must run first: it stores the element and render data, builds a
 * PageLayout for the element's anchor and area, creates and justifies one ParagraphLayout per
 * element entry, then arranges each against the shared metrics. BuildTextRuns reads those boxes
 * and adds a vertical offset chosen from the anchoring type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

internal class TextLayoutRenderer
{
    private PageLayout metrics;
    private ParagraphLayout[] layoutBoxes;
    private IResourceSource2 textRenderData;
    private IContainerInfo textElement;

    public void Layout(IContainerInfo textELement, RectangleF layoutArea, IResourceSource2 renderData, bool isBox)
    {
        this.textElement = textELement;
        this.textRenderData = renderData;
        this.metrics = new PageLayout();
        this.metrics.IsEnabled = isBox;
        this.metrics.Layout(this.textElement.Anchor(), layoutArea);
        InitializeLayoutBoxs(this.textElement, this.metrics);
        LayoutLayoutBoxs(this.metrics);
    }

    public ChartSeriesElement BuildTextRuns()
    {
        ChartSeriesElement result = new ChartSeriesElement();
        ParagraphLayout layoutBox;
        ParagraphLayout[] layoutBoxs = this.layoutBoxes;
        int i = 0;
        while (i < layoutBoxs.Length)
        {
            layoutBox = layoutBoxs[i];
            result.hvi(layoutBox.Transform());
            i++;
        }
        result.Data = CalculateOffset();
        return result;
    }

    private TransformMatrix CalculateOffset()
    {
        TransformMatrix matrix = new TransformMatrix();
        double height = this.metrics.FirstSlotHeight;
        double contentHeight = this.metrics.MaxScale;
        double space = height - contentHeight;
        TextAnchoringType textAnchoring = this.textElement.Anchor().AnchoringType();
        // When content is taller than the first slot, space is negative and anchoring falls back
        // to Top, so no offset is applied; for example height 80 and content 100 give space -20.
        if (space < 0)
        {
            textAnchoring = TextAnchoringType.Top;
        }
        switch (textAnchoring)
        {
            case TextAnchoringType.Top:
                break;
            case TextAnchoringType.Center:
                // Height 100 and content 60 give an offset of 20 here for Center and 40 below for
                // Bottom.
                matrix.ahbe(0f, (float)((height - contentHeight) / 2));
                break;
            case TextAnchoringType.Bottom:
                matrix.ahbe(0f, (float)(height - contentHeight));
                break;
        }
        return matrix;
    }

    private void LayoutLayoutBoxs(PageLayout metrics)
    {
        ParagraphLayout[] layoutBoxs = this.layoutBoxes;
        for (int i = 0; i < layoutBoxs.Length; i++)
        {
            layoutBoxs[i].Arrange(metrics);
        }
    }

    private void InitializeLayoutBoxs(IContainerInfo textElement, PageLayout metrics)
    {
        ElementCollectionBase[] elementArray = textElement.Data();
        this.layoutBoxes = new ParagraphLayout[elementArray.Length];
        int i = 0;
        while (i < elementArray.Length)
        {
            ParagraphLayout box = new ParagraphLayout(elementArray[i], this.textRenderData);
            // Every box is laid out from metrics.MinY and justified before any box is arranged,
            // because LayoutLayoutBoxs runs only after this loop finishes.
            box.Layout(metrics.MinY);
            box.Justify();
            this.layoutBoxes[i] = box;
            i++;
        }
    }
}
