/*
 * Builds one keyed layout entry from link-style child nodes, and measures markup as a sized shape.
 * CollectEntries reads each child of a root into one TextLayout: a title, a description, and a map
 * from destination to target. It stores that layout in entriesByKey under its title. MeasurePath
 * parses the markup and runs the text, style, render and layout passes in order on the parsed
 * source. It then wraps the laid-out element and its final size in a SizedShape.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Resources;

partial class PathDataParser {

    private void CollectEntries(SvgNode root)
    {
        TextLayout layout = new TextLayout();
        foreach (DictionaryEntry entry in root.Children)
        {
            SvgNode node = (SvgNode)entry.Value;
            // A later /GoToR child overwrites the Title and Description that an earlier one set.
            if (node.Id == "/GoToR")
            {
                if (node.Attributes.ContainsKey("/F"))
                {
                    layout.Title = node.Attributes["/F"].ToString();
                }

                if (node.Attributes.ContainsKey("/D"))
                {
                    layout.Description = node.Attributes["/D"].ToString();
                }
            }

            if (node.Id == "/GoTo" || node.Id == "/URI")
            {
                string destination = "";
                string target = "";
                if (node.Attributes.ContainsKey("/D"))
                {
                    destination = node.Attributes["/D"].ToString();
                }

                if (node.Attributes.ContainsKey("/URI"))
                {
                    target = node.Attributes["/URI"].ToString();
                }

                if (node.Id == "")
                {
                    destination = "";
                }

                // Nodes without a /D value are dropped, and for a repeated destination only the
                // first target is kept.
                if (string.IsNullOrEmpty(destination))
                    continue;
                if (!layout.Attributes.ContainsKey(destination))
                    layout.Attributes.Add(destination, target);
            }
        }

        // A layout that never received a title is discarded rather than stored.
        if (!string.IsNullOrEmpty(layout.Title))
        {
            entriesByKey.Add(layout.Title, layout);
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public PathDataParser()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="fontLoader">FontLoader instance.</param>
    public PathDataParser(FontLoader fontLoader)
    {
        // The parameterless constructor leaves context unassigned.
        context = fontLoader;
    }

    /// <summary>
    /// To get the size of the content.
    /// </summary>
    /// <param name="markup">The markup to draw.</param>
    internal SizedShape MeasurePath(string markup)
    {
        PageSettings2 document = MarkupParser.ParseXmlTree(markup);
        this.WriteElementText(document.Source, false);
        ChartSeriesElement element = new ChartSeriesElement();
        SizeF size = new SizeF(0, 0);
        this.ApplyElementStyles(document.Source, size, false);
        this.RenderElement(document.Source);
        // The size starts at zero and is filled only through this ref call.
        this.LayoutElement(document.Source, element, ref size);

        // A zero dimension falls back to the element's measured bounds, so a size of 120 by 0 with
        // a bounds bottom of 40 becomes 120 by 40.
        if (size.Width == 0 || size.Height == 0)
        {
            BoundsCalculator3 calculator = new BoundsCalculator3();
            RectangleF bounds = calculator.Measure((PathElement2)element);

            if (size.Height == 0)
                size.Height = bounds.Bottom;

            if (size.Width == 0)
                size.Width = bounds.Right ;
        }

        if (TransformMatrix.ahbg(element.Effect(), null))
            element.Data(new TransformMatrix());
        // Read in System.Drawing's affine order, these values flip Y and shift it by the height,
        // so with a height of 40 a point at y 10 lands at y 30.
        element.Effect().ahbe(new TransformMatrix(1, 0, 0, -1, 0, size.Height), System.Drawing.Drawing2D.MatrixOrder.Prepend);
        SizedShape shape = new SizedShape(size.Width, size.Height);
        shape.hvi(element);
        return shape;
    }
}
