/*
 * Walks a layout tree built for each SizedShape and passes outline rectangles and text labels for
 * its nodes to that shape's hvi method. RenderAll builds the tree's root and hands it to Paint.
 * Paint outlines a builder node, labels it with its name and position, recurses into child
 * builders, then calls the helper methods for its other children. Each label's layout needs the
 * width of a space, measured through a temporary font loader.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.Actions;

internal class LayoutRenderer2
{
    internal void RenderAll(ref ArrayList fields, ConversionOptionsStore options)
    {
        // Each entry is cast to SizedShape, so any other type in the list throws
        // InvalidCastException.
        foreach (SizedShape G in fields)
        {
            PageLayoutBuilder builder = LayoutFactory2.anox(G, options.oxr());
            // Root nodes get position 1, so a root named "Page" is labelled "Page1".
            Paint((LayoutElement)builder, G, 1);
        }
    }

    private void Paint(LayoutElement Node, SizedShape G, int i)
    {
        PageLayoutBuilder Field = Node as PageLayoutBuilder;
        // Children that are not builders stop the recursion here; the helper calls at the end of
        // the parent's Paint outline them instead.
        if (Field == null)
            return;

        PathGeometry2 V = PathGeometry2.FromRect2(Field.Bounds());
        V.Matrix(new PenSettings(ArgbColor.ArgbMinus65536, 2f));
        G.hvi((PathElement2)V);

        FontMetrics f = FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 4),
            8f,
            FontStyle.Regular);
        PointF p = new PointF(Field.Bounds().Left, Field.Bounds().Top);
        // The position is appended with no separator: name "Header" at position 3 gives "Header3".
        string s = Field.Name() + i.ToString();

        TextMeasurer txt = new TextMeasurer();
        PrivateFontLoader loader = new PrivateFontLoader();
        float d;
        // The loader is disposed in the finally block, so it is released even if measuring the
        // space throws.
        try
        {
            d = txt.MeasureCharWidth(' ', FontRegistry2.GetFont(f, loader));
        }
        finally
        {
            if (loader != null)
                ((IDisposable)loader).Dispose();
        }
        SizeF tw = txt.MeasureText(s, f);
        txt.Dispose();
        TextElement5 h = new TextElement5(f, ArgbColor.ArgbMinus16777216, ArgbColor.ArgbMinus16777216, p, s, tw, d);
        G.hvi((PathElement2)h);

        // The parameter is reused as a counter, and it is incremented for every child before the
        // call. Children [list, builder, builder] give the two builders positions 2 and 3.
        i = 0;
        foreach (ItemLocation item in Field)
        {
            i++;
            Paint(item.get_Item(), G, i);
        }
        // bCheck is false here, so text lines inside lists are not outlined.
        PaintTabLines((ContentNode2)Field, G, System.Drawing.Color.Blue, false);
        DrawLinks(Field, G, System.Drawing.Color.Green);
        DrawFields(Field, G, System.Drawing.Color.Red);
        RenderTextBlocks((ContentNode2)Field, G, System.Drawing.Color.Blue);
    }

    private void PaintTabLines(ContentNode2 Field, SizedShape G, System.Drawing.Color c, bool bCheck)
    {
        foreach (ItemLocation item in Field)
        {
            if (!(item.get_Item() is ElementList3))
                continue;
            ElementList3 x = (ElementList3)item.get_Item();
            PathGeometry2 l = PathGeometry2.FromRect2(x.Bounds());
            l.Matrix(new PenSettings(ColorConverter.FromSystemColor(c), 1f));
            G.hvi((PathElement2)l);
            // IsActive gives the start point of a short horizontal marker two units long.
            PointF P = x.IsActive();
            PointF e = new PointF(P.X + 2f, x.IsActive().Y);
            PathGeometry2 l2 = PathGeometry2.FromLine(x.IsActive(), e);
            l2.Matrix(new PenSettings(ArgbColor.ArgbMinus29696, 2f));
            G.hvi((PathElement2)l2);
            // With bCheck set, every child of the list is cast to TextLine, and any other child
            // type throws.
            if (!bCheck)
                continue;
            foreach (ItemLocation Kid in x)
            {
                TextLine y = (TextLine)Kid.get_Item();
                PathGeometry2 k = PathGeometry2.FromRect2(y.Bounds());
                k.Matrix(new PenSettings(ArgbColor.ArgbMinus16744448, 1f));
                G.hvi((PathElement2)k);
            }
        }
    }

    /// <summary>
    /// Outlines only the direct TextLine children of the node, each with a 1-unit pen in the given
    /// colour.
    /// </summary>
    internal static void DrawLinks(ContentNode2 Field, SizedShape G, System.Drawing.Color c)
    {
        foreach (ItemLocation p in Field)
        {
            if (p.get_Item() is TextLine)
            {
                TextLine y = (TextLine)p.get_Item();
                PathGeometry2 l = PathGeometry2.FromRect2(y.Bounds());
                l.Matrix(new PenSettings(ColorConverter.FromSystemColor(c), 1f));
                G.hvi((PathElement2)l);
            }
        }
    }

    /// <summary>
    /// Outlines only the direct PageElementSequence children, each with a 1-unit pen in the given
    /// colour.
    /// </summary>
    internal static void DrawFields(ContentNode2 Field, SizedShape G, System.Drawing.Color c)
    {
        foreach (ItemLocation p in Field)
        {
            if (p.get_Item() is PageElementSequence)
            {
                PageElementSequence x = (PageElementSequence)p.get_Item();
                PathGeometry2 l = PathGeometry2.FromRect2(x.Bounds());
                l.Matrix(new PenSettings(ColorConverter.FromSystemColor(c), 1f));
                G.hvi((PathElement2)l);
            }
        }
    }

    /// <summary>
    /// Labels every direct child with its Scale value at the child's top-left corner. The loop
    /// reuses one measurer and disposes it once at the end.
    /// </summary>
    internal static void RenderTextBlocks(ContentNode2 Field, SizedShape G, System.Drawing.Color c)
    {
        TextMeasurer txt = new TextMeasurer();
        foreach (ItemLocation item in Field)
        {
            // The font is resolved again for every child with the same arguments.
            FontMetrics f = FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 10),
                8f,
                FontStyle.Regular);
            PointF p = new PointF(item.get_Item().Bounds().Left, item.get_Item().Bounds().Top);
            string s = item.get_Item().Scale().ToString();
            SizeF tw = txt.MeasureText(s, f);
            PrivateFontLoader loader = new PrivateFontLoader();
            float d;
            try
            {
                d = txt.MeasureCharWidth(' ', FontRegistry2.GetFont(f, loader));
            }
            finally
            {
                if (loader != null)
                    ((IDisposable)loader).Dispose();
            }
            TextElement5 h = new TextElement5(f, ColorConverter.FromSystemColor(c), ArgbColor.ArgbMinus16777216, p, s, tw, d);
            G.hvi((PathElement2)h);
        }
        txt.Dispose();
    }
}
