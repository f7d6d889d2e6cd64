internal class LayoutDebugRenderer
{
    internal void Render(ref System.Collections.ArrayList contents, LayoutContext context)
    {
        foreach (PageContent content in contents)
        {
            ElementGroup group = LayoutAnalyzer.Analyze(content, context.GetSettings());
            RenderElement((LayoutElement)group, content, 1);
        }
    }

    /// <summary>
    /// Draws the bounds and the label of the specified element and of its children.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="content">The page content to draw to.</param>
    /// <param name="index">The index shown in the label.</param>
    private void RenderElement(LayoutElement element, PageContent content, int index)
    {
        ElementGroup group = element as ElementGroup;
        if (group == null)
        {
            return;
        }

        ShapeItem border = ShapeItem.CreateRectangle(group.GetBounds());
        border.SetPen(new StrokePen(ColorValue.GroupBorder, 2.0f));
        content.Add((ContentItem)border);
        FontInfo font = ((FontFactory)FontManager.GetInstance()).CreateFont(
            "Segoe UI", 8f, System.Drawing.FontStyle.Regular);
        System.Drawing.RectangleF bounds = group.GetBounds();
        float left = bounds.Left;
        System.Drawing.RectangleF topBounds = group.GetBounds();
        System.Drawing.PointF location = new System.Drawing.PointF(left, topBounds.Top);
        string text = string.Concat(group.GetName(), index.ToString());
        TextMeasurer measurer = new TextMeasurer();
        FontCache cache = new FontCache();
        float spaceWidth;
        try
        {
            spaceWidth = measurer.MeasureChar(' ', FontMetrics.Create(font, cache));
        }
        finally
        {
            if (cache != null)
            {
                ((System.IDisposable)cache).Dispose();
            }
        }
        System.Drawing.SizeF size = measurer.MeasureString(text, font);
        measurer.Dispose();
        TextItem label = new TextItem(font, ColorValue.Default, ColorValue.Default, location, text, size, spaceWidth);
        content.Add((ContentItem)label);

        int childIndex = 0;
        foreach (ElementNode node in group)
        {
            childIndex++;
            RenderElement(node.GetElement(), content, childIndex);
        }

        DrawEdges((ElementMesh)group, content, System.Drawing.Color.Blue, false);
        ColorEdges(group, content, System.Drawing.Color.Green);
        ColorLines(group, content, System.Drawing.Color.Red);
        HighlightPoints((ElementMesh)group, content, System.Drawing.Color.Blue);
    }

    /// <summary>
    /// Draws the composite elements of the specified Mesh to the specified page content.
    /// </summary>
    /// <param name="mesh">The Mesh.</param>
    /// <param name="content">The page content.</param>
    /// <param name="color">The Color to use.</param>
    /// <param name="drawChildEdges">True to also draw the edges inside each composite element.</param>
    private void DrawEdges(ElementMesh mesh, PageContent content, System.Drawing.Color color, bool drawChildEdges)
    {
        foreach (ElementNode node in mesh)
        {
            if (!(node.GetElement() is CompositeElement))
            {
                continue;
            }
            CompositeElement composite = (CompositeElement)node.GetElement();
            ShapeItem border = ShapeItem.CreateRectangle(composite.GetBounds());
            border.SetPen(new StrokePen(ColorMapper.FromColor(color), 1.0f));
            content.Add((ContentItem)border);
            System.Drawing.PointF start = composite.Location;
            float endX = start.X + 2f;
            System.Drawing.PointF startY = composite.Location;
            System.Drawing.PointF end = new System.Drawing.PointF(endX, startY.Y);
            ShapeItem marker = ShapeItem.CreateLine(composite.Location, end);
            marker.SetPen(new StrokePen(ColorValue.PointMarker, 2.0f));
            content.Add((ContentItem)marker);
            if (!drawChildEdges)
            {
                continue;
            }
            foreach (ElementNode child in composite)
            {
                EdgeElement edge = (EdgeElement)child.GetElement();
                ShapeItem edgeBorder = ShapeItem.CreateRectangle(edge.GetBounds());
                edgeBorder.SetPen(new StrokePen(ColorValue.ChildEdge, 1.0f));
                content.Add((ContentItem)edgeBorder);
            }
        }
    }

    /// <summary>
    /// Colors the edges of the specified Mesh in a specified Color.
    /// </summary>
    /// <param name="mesh">The Mesh.</param>
    /// <param name="content">The page content.</param>
    /// <param name="color">The Color to use.</param>
    internal static void ColorEdges(ElementMesh mesh, PageContent content,
        System.Drawing.Color color)
    {
        foreach (ElementNode node in mesh)
        {
            if (!(node.GetElement() is EdgeElement))
            {
                continue;
            }
            EdgeElement edge = (EdgeElement)node.GetElement();
            ShapeItem border = ShapeItem.CreateRectangle(edge.GetBounds());
            border.SetPen(new StrokePen(ColorMapper.FromColor(color), 1.0f));
            content.Add((ContentItem)border);
        }
    }

    /// <summary>
    /// Colors the Lines of the specified Mesh in a specified Color.
    /// </summary>
    /// <param name="mesh">The Mesh.</param>
    /// <param name="content">The page content.</param>
    /// <param name="color">The Color to use.</param>
    internal static void ColorLines(ElementMesh mesh, PageContent content,
        System.Drawing.Color color)
    {
        foreach (ElementNode node in mesh)
        {
            if (!(node.GetElement() is LineElement))
            {
                continue;
            }
            LineElement line = (LineElement)node.GetElement();
            ShapeItem border = ShapeItem.CreateRectangle(line.GetBounds());
            border.SetPen(new StrokePen(ColorMapper.FromColor(color), 1.0f));
            content.Add((ContentItem)border);
        }
    }

    /// <summary>
    /// Labels the elements of the specified Mesh object with their values in a specified Color.
    /// </summary>
    /// <param name="mesh">The specified Mesh object.</param>
    /// <param name="content">The page content.</param>
    /// <param name="color">The color for the labels.</param>
    internal static void HighlightPoints(ElementMesh mesh, PageContent content,
        System.Drawing.Color color)
    {
        TextMeasurer measurer = new TextMeasurer();
        foreach (ElementNode node in mesh)
        {
            FontInfo font = ((FontFactory)FontManager.GetInstance()).CreateFont("Segoe UI", 8f, System.Drawing.FontStyle.Regular);
            System.Drawing.RectangleF bounds = node.GetElement().GetBounds();
            float left = bounds.Left;
            System.Drawing.RectangleF topBounds = node.GetElement().GetBounds();
            System.Drawing.PointF location = new System.Drawing.PointF(left, topBounds.Top);
            float value = node.GetElement().GetValue();
            string text = value.ToString();
            System.Drawing.SizeF size = measurer.MeasureString(text, font);
            FontCache cache = new FontCache();
            float spaceWidth;
            try
            {
                spaceWidth = measurer.MeasureChar(' ', FontMetrics.Create(font, cache));
            }
            finally
            {
                if (cache != null)
                {
                    ((System.IDisposable)cache).Dispose();
                }
            }
            TextItem label = new TextItem(font, ColorMapper.FromColor(color), ColorValue.Default, location, text, size, spaceWidth);
            content.Add((ContentItem)label);
        }
        measurer.Dispose();
    }
}
