/*
 * Draws a debugging overlay of page layout analysis onto each page canvas. PaintItems analyzes
 * every page and hands the resulting layout to PaintLayout, which outlines it in orange, labels it
 * with its name and position number, recurses into nested layouts, and then calls the region,
 * image, figure and label painters for that layout's direct items. Each painter adds outline or
 * text objects to the same canvas, so later calls draw over earlier ones.
 */
using System.Collections;
using System.Drawing;

internal class PagePainter {
    /// <summary>
    /// Every page is analyzed with the same context options, and each root layout is labeled with
    /// index 1.
    /// </summary>
    internal void PaintItems(ref System.Collections.ArrayList pages, RenderContext context) {
        foreach (PageCanvas current in pages) {
            PageLayout2 layout = LayoutAnalyzer.Analyze(current, context.Options());

            this.PaintLayout(layout, current, 1);
        }
    }

    /// <summary>
    /// Only elements that are PageLayout2 are painted; any other element passed in, including
    /// non-layout children reached through recursion, adds nothing to the canvas.
    /// </summary>
    private void PaintLayout(DocumentElement element, PageCanvas canvas, int index) {
        int num = 12;
        PageLayout2 layout = element as PageLayout2;

        if (layout != null) {
            Anchor anchor = Anchor.FromRectangle(layout.Bounds());
            anchor.SetPen(new Pen(Color2.Orange, 2f));
            canvas.Add(anchor);
            // The font name comes from that lookup call with the value in num; the label font is
            // always 8 points.
            FontMetrics5 font = ((SystemFontFactory)FontProviders.Default()).CreateFont(LanvoDex.Actions.PdfNamedAction.b("", num), 8f, FontStyle.Regular);
            PointF location = new PointF(layout.Bounds().Left, layout.Bounds().Top);
            // The label is the layout name followed directly by its position, so a layout named
            // "Col" that is the third child reads "Col3".
            string text = string.Concat(layout.Name(), index.ToString());
            TextMeasurer measurer = new TextMeasurer();

            float spaceWidth;
            using (FontResolver resolver = new FontResolver()) {
                // The width of a space is measured against the resolved font and passed into the
                // text run along with the measured string size.
                spaceWidth = measurer.MeasureChar(' ', FontFactory.ResolveFont(font, resolver));
            }

            SizeF sizeF = measurer.MeasureString(text, font);
            measurer.Dispose();
            ITextRun value = new ITextRun(font, Color2.Black, Color2.Black, location, text, sizeF, spaceWidth);
            canvas.Add(value);
            // Children are numbered from 1 in enumeration order, and that number becomes the
            // suffix of the child's label.
            int childIndex = 0;
            foreach (LayoutItem current in layout) {
                childIndex++;
                this.PaintLayout(current.Element(), canvas, childIndex);
            }

            // These painters run after the recursion, so this layout's region, image, figure and
            // label marks are added after everything drawn for its nested layouts.
            this.PaintRegions(layout, canvas, Color.Blue, false);
            PaintImages(layout, canvas, Color.Green);
            PaintFigures(layout, canvas, Color.Red);
            PaintLabels(layout, canvas, Color.Blue);
        }
    }

    /// <summary>
    /// Only items whose element is a PageLayout are drawn; each gets a frame in the given color and
    /// a short red tick at its origin.
    /// </summary>
    private void PaintRegions(LayoutContainer container, PageCanvas canvas, Color color, bool withChildren) {
        foreach (LayoutItem current in container) {
            if (!(current.Element() is PageLayout))
                continue;

            PageLayout layout = (PageLayout)current.Element();
            Anchor frame = Anchor.FromRectangle(layout.Bounds());
            frame.SetPen(new Pen(ColorMapper.FromColor(color), 1f));
            canvas.Add(frame);
            PointF source = layout.Origin();
            // The tick runs 2 units to the right of the origin on the same horizontal line.
            PointF target = new PointF(source.X + 2f, layout.Origin().Y);

            Anchor marker = Anchor.FromLine(layout.Origin(), target);
            marker.SetPen(new Pen(Color2.Red, 2f));
            canvas.Add(marker);

            if (!withChildren)
                continue;

            foreach (LayoutItem child in layout) {
                ImageElement image = (ImageElement)child.Element();
                Anchor box = Anchor.FromRectangle(image.Bounds());
                box.SetPen(new Pen(Color2.LightGray, 1f));
                canvas.Add(box);
            }
        }
    }

    internal static void PaintImages(LayoutContainer container, PageCanvas canvas, Color color) {
        foreach (LayoutItem current in container) {
            if (current.Element() is ImageElement) {
                ImageElement image = (ImageElement)current.Element();
                Anchor anchor = Anchor.FromRectangle(image.Bounds());
                anchor.SetPen(new Pen(ColorMapper.FromColor(color), 1f));
                canvas.Add(anchor);
            }
        }
    }

    internal static void PaintFigures(LayoutContainer container, PageCanvas canvas, Color color) {
        foreach (LayoutItem current in container) {
            if (current.Element() is ChildNode) {
                ChildNode node = (ChildNode)current.Element();
                Anchor anchor = Anchor.FromRectangle(node.Bounds());
                anchor.SetPen(new Pen(ColorMapper.FromColor(color), 1f));
                canvas.Add(anchor);
            }
        }
    }

    /// <summary>
    /// Writes each item's Weight value at the top-left corner of the item's bounds, in the given
    /// color.
    /// </summary>
    internal static void PaintLabels(LayoutContainer container, PageCanvas canvas, Color color) {
        int num = 11;
        // A single measurer is shared by every item and disposed once after the loop.
        TextMeasurer measurer = new TextMeasurer();

        foreach (LayoutItem current in container) {
            FontMetrics5 font = ((SystemFontFactory)FontProviders.Default()).CreateFont(LanvoDex.Actions.PdfNamedAction.b("", num), 8f, FontStyle.Regular);
            PointF location = new PointF(current.Element().Bounds().Left, current.Element().Bounds().Top);
            string text = current.Element().Weight().ToString();
            SizeF sizeF = measurer.MeasureString(text, font);
            float spaceWidth;
            using (FontResolver resolver = new FontResolver()) {
                spaceWidth = measurer.MeasureChar(' ', FontFactory.ResolveFont(font, resolver));
            }

            ITextRun value = new ITextRun(font, ColorMapper.FromColor(color), Color2.Black, location, text, sizeF, spaceWidth);
            canvas.Add(value);
        }

        measurer.Dispose();
    }
}
