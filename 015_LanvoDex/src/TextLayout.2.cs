/*
 * Lays out one line of spans within a fixed width. The constructor copies the spans with trailing
 * non-word spans trimmed, then sums word and space widths over that copy. SetAlignment then sets
 * each node's x position. Left, center and right shift the start by the leftover width, while
 * justified stretches the spaces to fill it. GetTextStyle gathers the node drawings into one
 * element translated by HorizontalOffset and FontSize.
 */
using System;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.Graphics;

internal class TextLayout : ITextLayout
{
    private readonly double availableWidth;

    private readonly SpanCollection spans;

    private double spaceWidth;

    /// <summary>
    /// The working copy of spans; all widths and positions come from it, so trailing spaces and
    /// breaks never count toward alignment.
    /// </summary>
    private SpanCollection lines;

    private double wordWidth;

    private bool justified;

    private double fontSize;

    private double horizontalOffset;

    private readonly LayoutBox2 segments = new LayoutBox2();

    public TextLayout(double availableWidth, SpanCollection spans)
    {
        this.spans = spans;
        this.availableWidth = availableWidth;
        // This must run before Measure, which reads lines.
        TrimTrailingSpans();
        Measure();
    }

    public SpanCollection Lines()
    {
        return lines;
    }

    internal SpanCollection Spans()
    {
        return spans;
    }

    public void SetAlignment(TextAlignment alignment)
    {
        double usedWidth = spaceWidth + wordWidth;
        switch (alignment)
        {
            case TextAlignment.Left:
                Arrange(0.0);
                return;
            case TextAlignment.Center:
                // With availableWidth 100, words 60 and spaces 10, the line starts at (100 - 70) /
                // 2 = 15; Right would start it at 30.
                Arrange((availableWidth - usedWidth) / 2.0);
                return;
            case TextAlignment.Right:
                Arrange(availableWidth - usedWidth);
                return;
            case TextAlignment.Justified:
                Justify();
                return;
        }
        // Thrown for any value outside the four handled alignments.
        throw new ArgumentOutOfRangeException(PdfNamedAction.Decode("࠼࠳ࡹ࡯ࡢࠩ", 3));
    }

    public IDrawable GetTextStyle()
    {
        DrawingElement element = new DrawingElement();
        for (int i = 0; i < lines.Count(); i++)
        {
            LayoutNode node = (LayoutNode)lines.ItemAt(i);
            element.Add((IDrawable)node.Drawing());
        }
        // A fresh transform is installed first, and the translation is then applied through
        // element.Source().
        element.Next(new TransformMatrix());
        element.Source().Translate((float)HorizontalOffset(), (float)FontSize());
        return element;
    }

    public IRectangle4 Segments()
    {
        return segments;
    }

    public bool IsJustified()
    {
        return justified;
    }

    public void SetJustified(bool value)
    {
        justified = value;
    }

    public double FontSize()
    {
        return fontSize;
    }

    public void SetLineSpacing(double value)
    {
        fontSize = value;
    }

    public double HorizontalOffset()
    {
        return horizontalOffset;
    }

    public void SetHorizontalOffset(double value)
    {
        horizontalOffset = value;
    }

    private void Measure()
    {
        spaceWidth = 0.0;
        wordWidth = 0.0;
        segments.Reset();
        // Break lines add no width; any span type other than word, space or break throws.
        for (int i = 0; i < lines.Count(); i++)
        {
            LayoutNode node = (LayoutNode)lines.ItemAt(i);
            switch (node.SpanType())
            {
                case BasicLayoutSpanType.Word:
                    wordWidth += node.Width();
                    continue;
                case BasicLayoutSpanType.Space:
                    spaceWidth += node.Width();
                    continue;
                case BasicLayoutSpanType.BreakLine:
                    continue;
            }
            throw new ArgumentOutOfRangeException();
        }
        // The bounds cover every original span, including those trimmed from lines.
        for (int j = 0; j < spans.Count(); j++)
        {
            LayoutNode value = (LayoutNode)spans.ItemAt(j);
            segments.Include(value.Bounds());
        }
    }

    private void Justify()
    {
        // With availableWidth 100, words 80 and spaces 10, scale is 2. Each space doubles, the
        // spaces total 20, and the line ends at exactly 100.
        double scale = (availableWidth - wordWidth) / spaceWidth;
        double position = 0.0;
        for (int i = 0; i < lines.Count(); i++)
        {
            LayoutNode node = (LayoutNode)lines.ItemAt(i);
            node.SetWidth(node.SpanType() == BasicLayoutSpanType.Space ? (node.Width() * scale) : node.Width());
            node.SetX(position);
            position += node.Advance();
        }
    }

    private void Arrange(double start)
    {
        for (int i = 0; i < lines.Count(); i++)
        {
            LayoutNode node = (LayoutNode)lines.ItemAt(i);
            node.SetX(start);
            node.SetWidth(node.Width());
            start += node.Advance();
        }
    }

    private void TrimTrailingSpans()
    {
        // Cloning leaves spans untouched. Removal stops at the first Word found from the end, or
        // when the copy is empty.
        lines = spans.Clone();
        while (Lines().HasItems())
        {
            LayoutNode last = (LayoutNode)lines.LastItem();
            if (last.SpanType() == BasicLayoutSpanType.Word)
            {
                return;
            }
            lines.RemoveLast(1);
        }
    }
}
