/*
 * Lays out a text frame's paragraphs inside a rectangle and turns the result into a DocumentNode.
 * LayoutText must run first, because it sets the frame, the layout box and the paragraph array
 * that BuildLines reads. Layout then runs in order: the box is sized from the body properties, one
 * ParagraphLayout is fitted and aligned for each source paragraph, and each is rendered into the
 * box. BuildLines gathers all runs and attaches a vertical offset chosen by the frame's anchoring.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextLayoutRenderer
{
    private TextLayoutBox layoutBox;
    private ParagraphLayout[] paragraphs;
    private IListProvider listProvider;
    private TextFrame frame;

    public void LayoutText(TextFrame textFrame, RectangleF bounds, IListProvider provider, bool collapsed)
    {
        frame = textFrame;
        listProvider = provider;
        layoutBox = new TextLayoutBox();
        layoutBox.IsCollapsed = collapsed;
        layoutBox.Layout(frame.GetBodyProperties(), bounds);
        CreateParagraphs(frame, layoutBox);
        RenderParagraphs(layoutBox);
    }

    /// <summary>
    /// If LayoutText has not been called, paragraphs is null and this throws.
    /// </summary>
    public DocumentNode BuildLines()
    {
        DocumentNode node = new DocumentNode();
        ParagraphLayout[] array = paragraphs;
        for (int i = 0; i < array.Length; i++)
        {
            ParagraphLayout paragraph = array[i];
            node.AddRuns(paragraph.EnumerateRuns());
        }

        node.SetParent(GetAnchorOffset());
        return node;
    }

    /// <summary>
    /// The gap is the box's Y value minus its Z value. For example, with Y=100 and Z=60 the gap is
    /// 40: Center shifts down by 20, Bottom by 40, and Top or any other anchoring leaves the
    /// identity matrix. A negative gap forces Top, so there is no shift.
    /// </summary>
    private TransformMatrix GetAnchorOffset()
    {
        TransformMatrix matrix = new TransformMatrix();
        double num = layoutBox.GetY();
        double num2 = layoutBox.GetZ();
        double num3 = num - num2;
        TextAnchoringType anchoring = frame.GetBodyProperties().GetAnchoring();
        if (num3 < 0.0)
        {
            anchoring = TextAnchoringType.Top;
        }

        switch (anchoring)
        {
        case TextAnchoringType.Center:
            matrix.Translate(0f, (float)((num - num2) / 2.0));
            return matrix;
        case TextAnchoringType.Bottom:
            matrix.Translate(0f, (float)(num - num2));
            break;
        }

        return matrix;
    }

    private void RenderParagraphs(TextLayoutBox box)
    {
        ParagraphLayout[] array = paragraphs;
        for (int i = 0; i < array.Length; i++)
        {
            ParagraphLayout paragraph = array[i];
            paragraph.Render(box);
        }
    }

    /// <summary>
    /// Creates one layout per source paragraph, in order, fitting each to the box's first item X
    /// before applying alignment.
    /// </summary>
    private void CreateParagraphs(TextFrame textFrame, TextLayoutBox box)
    {
        ColorSource[] array = textFrame.GetParagraphs();
        paragraphs = new ParagraphLayout[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            ColorSource source = array[i];
            ParagraphLayout paragraph = new ParagraphLayout(source, listProvider);
            paragraph.Fit(box.GetFirstItemX());
            paragraph.ApplyAlignment2();
            paragraphs[i] = paragraph;
        }
    }
}
