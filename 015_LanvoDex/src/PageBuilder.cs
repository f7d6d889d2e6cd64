/*
 * Draws debug overlays of page layouts onto canvases. For each canvas a layout is built, and
 * DrawElement then walks it recursively. At each block it draws an outline and a label with the
 * block's position index, then outlines its lines, words and flowing text, and adds a scale label
 * for every child. All shapes and texts are appended to the canvas in drawing order.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageBuilder
{
    /// <summary>
    /// Each item must be a PageCanvas, since the foreach casts it, and the top-level layout is
    /// always numbered 1.
    /// </summary>
    internal void ProcessItems(ref System.Collections.ArrayList items, RenderContext context)
    {
        foreach (PageCanvas brick in items)
        {
            PageLayoutBuilder layout = ElementFactory2.CreateLayout(brick, context.GetSettings());
            DrawElement(layout, brick, 1);
        }
    }

    /// <summary>
    /// Only PageLayoutBuilder elements are drawn; any other element returns at once, so the
    /// recursion stops at children that are not layout builders.
    /// </summary>
    private void DrawElement(LayoutElement element, PageCanvas page, int index)
    {
        PageLayoutBuilder root = element as PageLayoutBuilder;
        if (root == null)
        {
            return;
        }
        FloatingElement newBrick;

        // Outlines the whole block with a 2-unit border pen before its label and children are
        // drawn.
        ShapePath line = ShapePath.FromRectangleFigure(root.Rectangle());
        line.Owner(new PenSettings(Color2.Border, 2f));
        page.Add(line);

        CodeKey font = FontFactory.Default().CreateFont(LanvoDex.Actions.PdfNamedAction.b("", 0), 8, FontStyle.Regular);

        float x = root.Rectangle().Left;
        PointF point = new PointF(x, root.Rectangle().Top);

        System.Drawing.SizeF sizeBrick;
        string textBrick;
        // The label is the block's own label plus its index among its parent's children; for
        // example, label L on the third child gives L3.
        textBrick = root.Label() + index.ToString();

        float width;
        using (TextMeasurer gdipdf = new TextMeasurer())
        {
            using (FontLoader loader = new FontLoader())
            {
                // The width of a single space in the resolved font is passed to the text element
                // along with the measured text size.
                width = gdipdf.Measure(' ', FontResolver.Resolve(font, loader));
            }
            sizeBrick = gdipdf.Measure(textBrick, font);
        }
        newBrick = new FloatingElement(font,
            Color2.Empty,
            Color2.Empty,
            point,
            textBrick,
            sizeBrick,
            width);
        page.Add(newBrick);

        // Children are numbered from 1 in iteration order, and each child recurses onto the same
        // page.
        int tabCount = 0;
        foreach (Cursor lineR in root)
        {
            tabCount++;
            DrawElement(lineR.Element(), page, tabCount);
        }

        // These are drawn after the children, so the outlines land on top of the nested ones;
        // words are not outlined here because showWords is false.
        DrawLines(root, page, Color.Blue, false);
        DrawSeparators(root, page, Color.Green);
        DrawHighlights(root, page, Color.Red);

        DrawLabels(root, page, Color.Blue);
    }

    private void DrawLines(ElementCollection lines, PageCanvas page, Color color, bool showWords)
    {
        foreach (Cursor lineR in lines)
        {
            LayoutBlock line = lineR.Element() as LayoutBlock;
            if (line == null)
            {
                continue;
            }
            ShapePath lineB = ShapePath.FromRectangleFigure(line.Rectangle());
            lineB.Owner(new PenSettings(ColorMapper.Map(color), 1));
            page.Add(lineB);

            PointF l = line.Location();

            // A 2-unit horizontal tick that starts at the line's location marks the line.
            PointF center = new PointF(l.X + 2, line.Location().Y);

            ShapePath centerB = ShapePath.FromLine(line.Location(), center);
            centerB.Owner(new PenSettings(Color2.Marker, 2f));
            page.Add(centerB);

            // Assumes every child of a line is a WordElement; the cast throws otherwise.
            if (showWords)
            {
                foreach (Cursor wordR in line)
                {
                    WordElement word = (WordElement)wordR.Element();
                    ShapePath wordB = ShapePath.FromRectangleFigure(word.Rectangle());
                    wordB.Owner(new PenSettings(Color2.Spacing, 1));
                    page.Add(wordB);
                }
            }
        }
    }

    /// <summary>
    /// Outlines only the direct WordElement children of the collection and skips everything else.
    /// </summary>
    internal static void DrawSeparators(ElementCollection elements, PageCanvas page, Color color)
    {
        foreach (Cursor wordR in elements)
        {
            if (!(wordR.Element() is WordElement))
            {
                continue;
            }
            WordElement word = wordR.Element() as WordElement;

            ShapePath wordB = ShapePath.FromRectangleFigure(word.Rectangle());
            wordB.Owner(new PenSettings(ColorMapper.Map(color), 1));
            page.Add(wordB);
        }
    }

    internal static void DrawHighlights(ElementCollection elements, PageCanvas page, Color color)
    {
        foreach (Cursor charR in elements)
        {
            if (!(charR.Element() is FlowTextElement))
            {
                continue;
            }
            FlowTextElement tempC = charR.Element() as FlowTextElement;
            ShapePath charB = ShapePath.FromRectangleFigure(tempC.Rectangle());
            charB.Owner(new PenSettings(ColorMapper.Map(color), 1));
            page.Add(charB);
        }
    }

    /// <summary>
    /// Unlike the other passes, this one labels every child, showing its Scale value at the child's
    /// top-left corner in the given color.
    /// </summary>
    internal static void DrawLabels(ElementCollection elements, PageCanvas page, Color color)
    {
        FloatingElement newW;
        int tabCount = 13;

        using (TextMeasurer gdipdf = new TextMeasurer())
        {
            foreach (Cursor wordR in elements)
            {
                CodeKey templeteFont = FontFactory.Default().CreateFont(LanvoDex.Actions.PdfNamedAction.b("", tabCount), 8, FontStyle.Regular);

                PointF point = new PointF(wordR.Element().Rectangle().Left, wordR.Element().Rectangle().Top);

                String s = wordR.Element().Scale().ToString();
                SizeF newSize = gdipdf.Measure(s, templeteFont);

                float width;
                using (var disposable2 = new FontLoader())
                {
                    width = gdipdf.Measure(' ', FontResolver.Resolve(templeteFont, disposable2));
                }

                newW = new FloatingElement(templeteFont, ColorMapper.Map(color), Color2.Empty, point, s, newSize, width);

                page.Add(newW);
            }
        }
    }
}
