/*
 * Draws diagnostic overlays of a layout tree onto each canvas in a list. For every canvas, a root
 * container is obtained from LayoutHelper3.arxx and walked recursively. Each container gets a
 * 2-unit frame and a label made of its text plus its 1-based position among its siblings. After
 * its children are handled, four passes over the container's direct items add colored frames
 * around ItemGroup, TextGroup and Section2 items and a value label on every item, all handed to
 * Canvas2.igi.
 */
using System.Collections;
using System.Drawing;

internal class TreeRenderer
{
    /// <summary>
    /// canvases is taken by ref but never reassigned. Because of the foreach cast, each entry must
    /// be a Canvas2.
    /// </summary>
    internal void WriteTree(ref ArrayList canvases, LayoutContext context)
    {
        foreach (Canvas2 current in canvases)
        {
            ContainerElement root = LayoutHelper3.arxx(current, context.pyy());
            // The root is labelled with index 1, matching the numbering its children get.
            this.RenderElement(root, current, 1);
        }
    }

    private void RenderElement(Element element, Canvas2 canvas, int index)
    {
        ContainerElement container = element as ContainerElement;
        // Only containers are framed and recursed into. Any other element is drawn, if at all, by
        // the marker passes of its parent.
        if (container == null)
        {
            return;
        }
        Annotation frame = Annotation.igt(container.Bounds());
        frame.igr(new StrokeStyle(ColorSample.aamu, 2f));
        canvas.igi(frame);
        TextStyle font = ((StandardFont)ResourceLocator.wir()).__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 14), 8f, FontStyle.Regular);
        PointF pf = new PointF(container.Bounds().Left, container.Bounds().Top);
        // Text and index are joined without a separator, so a container with text Body at child
        // position 3 is labelled Body3.
        string @string = container.Text() + index.ToString();
        TextMeasurer measurer = new TextMeasurer();
        TextLayoutFormat format = new TextLayoutFormat();
        float height;
        try
        {
            // The height of a single space under the font and a fresh format is passed to the text
            // element. The format is disposed in finally even if measuring throws.
            height = measurer.aeaa(' ', TextFormatter.apvf(font, format));
        }
        finally
        {
            if (format != null)
            {
                format.Dispose();
            }
        }
        SizeF sf = measurer.aeaa(@string, font);
        measurer.Dispose();
        canvas.igi(new PdfTextElement(font, ColorSample.aais, ColorSample.aais, pf, @string, sf, height));
        int childIndex = 0;
        // Children are numbered from 1 in enumeration order, and each is recursed into with that
        // number.
        foreach (LayoutItem item in container)
        {
            ++childIndex;
            this.RenderElement(item.nei(), canvas, childIndex);
        }
        // These passes run after the recursion, so their drawings reach the canvas after
        // everything from the children. markText is false here, so the inner text frames of groups
        // are not drawn from this call.
        this.AddGroupMarkers(container, canvas, Color.Blue, false);
        AddImageMarkers(container, canvas, Color.Green);
        AddTableMarkers(container, canvas, Color.Red);
        AddTextLabels(container, canvas, Color.Blue);
    }

    private void AddGroupMarkers(ElementBlock block, Canvas2 canvas, Color color, bool markText)
    {
        foreach (LayoutItem item in block)
        {
            if (item.nei() is ItemGroup)
            {
                ItemGroup group = (ItemGroup)item.nei();
                Annotation frame = Annotation.igt(group.Bounds());
                frame.igr(new StrokeStyle(BrushFactory2.wba(color), 1f));
                canvas.igi(frame);
                PointF start = group.__nd4735e3a265e16eee03f5971();
                PointF end = new PointF(start.X + 2f, group.__nd4735e3a265e16eee03f5971().Y);
                // Besides the group frame, a 2-unit horizontal line is drawn starting at the point
                // from __nd4735e3a265e16eee03f5971.
                Annotation marker = Annotation.__n5ef6fdf32513aa7cd11f72be(group.__nd4735e3a265e16eee03f5971(), end);
                marker.igr(new StrokeStyle(ColorSample.aajo, 2f));
                canvas.igi(marker);
                if (markText)
                {
                    // Every child of the group must be a TextGroup, since the direct cast throws
                    // InvalidCastException otherwise.
                    foreach (LayoutItem child in group)
                    {
                        TextGroup text = (TextGroup)child.nei();
                        frame = Annotation.igt(text.Bounds());
                        frame.igr(new StrokeStyle(ColorSample.aakj, 1f));
                        canvas.igi(frame);
                    }
                }
            }
        }
    }

    internal static void AddImageMarkers(ElementBlock block, Canvas2 canvas, Color color)
    {
        foreach (LayoutItem item in block)
        {
            // Frames each direct TextGroup item with a 1-unit stroke in the given color; other
            // items are left alone.
            if (item.nei() is TextGroup)
            {
                TextGroup text = (TextGroup)item.nei();
                Annotation frame = Annotation.igt(text.Bounds());
                frame.igr(new StrokeStyle(BrushFactory2.wba(color), 1f));
                canvas.igi(frame);
            }
        }
    }

    internal static void AddTableMarkers(ElementBlock block, Canvas2 canvas, Color color)
    {
        foreach (LayoutItem item in block)
        {
            // Frames each direct Section2 item; the as-cast skips every other item type.
            Section2 section = item.nei() as Section2;
            if (section != null)
            {
                Annotation frame = Annotation.igt(section.Bounds());
                frame.igr(new StrokeStyle(BrushFactory2.wba(color), 1f));
                canvas.igi(frame);
            }
        }
    }

    internal static void AddTextLabels(ElementBlock block, Canvas2 canvas, Color color)
    {
        // One measurer serves every label and is disposed after the loop, while the font and
        // format are rebuilt for each item.
        TextMeasurer measurer = new TextMeasurer();
        foreach (LayoutItem item in block)
        {
            TextStyle font = ((StandardFont)ResourceLocator.wir()).__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 11), 8f, FontStyle.Regular);
            PointF pf = item.nei().Bounds().Location;
            // Every direct item is labelled, whatever its type, with the ToString of
            // __n5f9c4ab08cac7457e9111a30, placed at the Location of its bounds.
            string @string = item.nei().__n5f9c4ab08cac7457e9111a30().ToString();
            SizeF sf = measurer.aeaa(@string, font);
            TextLayoutFormat format = new TextLayoutFormat();
            float height;
            try
            {
                height = measurer.aeaa(' ', TextFormatter.apvf(font, format));
            }
            finally
            {
                if (format != null)
                {
                    format.Dispose();
                }
            }
            // The label's first brush comes from the color argument, while the second is fixed to
            // ColorSample.aais as in RenderElement.
            PdfTextElement label = new PdfTextElement(font, BrushFactory2.wba(color), ColorSample.aais, pf, @string, sf, height);
            canvas.igi(label);
        }
        measurer.Dispose();
    }
}
