/*
 * Combines neighbouring drawing elements into single raster images. ProcessAll starts a group at
 * each element with non-empty bounds, and TagMerge and VectorMerge grow it with every element
 * found near the group's bounds. DrawingMerge then paints each member's exported image onto one
 * bitmap placed at the group's top-left location. After the pass the collection holds only these
 * composites.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class PageRenderer2
{
    /// <summary>
    /// Margin added on each side of a group's bounds when searching for neighbours.
    /// </summary>
    private const float blankSize = 2f;
    internal static void ProcessAll(ElementBuffer collection)
    {
        ElementBuffer newCollection = new ElementBuffer();
        foreach (CellCursor item in collection)
        {
            RectangleF bounds = item.Current().GetBounds();
            if (bounds.IsEmpty)
                continue;
            ElementGroup2 merged = TagMerge(item, collection);
            // A group with a single member yields no composite; since the collection is replaced
            // afterwards, such elements are not kept.
            if (merged.Count() <= 1)
                continue;
            ElementLayout drawing = DrawingMerge(merged);
            newCollection.Add(drawing);
            merged.Clear();
        }
        collection.Clear();
        collection.AddRange(newCollection);
    }
    /// <summary>
    /// Only an ElementLayout starts a group; other items yield an empty group, which ProcessAll
    /// then skips.
    /// </summary>
    private static ElementGroup2 TagMerge(CellCursor item, ElementBuffer source)
    {
        ElementGroup2 merged = new ElementGroup2();
        ElementLayout element = item.Current() as ElementLayout;
        if (element != null)
        {
            merged.Add(item);
            VectorMerge(merged, source);
        }
        return merged;
    }
    private static void VectorMerge(ElementGroup2 merged, ElementBuffer source)
    {
        // Inflating by 2 grows each side, so a 10 by 10 box at (1,1) becomes 14 by 14 at (-1,-1),
        // whose origin is then clamped to (0,0).
        RectangleF area = RectangleF.Inflate(merged.Bounds(), blankSize, blankSize);
        if (area.X < 0f)
            area.X = 0f;
        if (area.Y < 0f)
            area.Y = 0f;
        ElementGroup2 neighbors = source.FindInRect(area, false);
        // The recursion repeats the search with the enlarged bounds until Merge reports no growth.
        if (merged.Merge(neighbors))
            VectorMerge(merged, source);
    }
    private static ElementLayout DrawingMerge(ElementGroup2 merged)
    {
        RectangleF startRectangle = merged.Bounds();
        PointF location = BoundTextLocationConvert(merged);
        // Each side is at least 10 pixels, so a 4.6 by 30 group gets a 10 by 30 bitmap; member
        // images are drawn at their floored offsets from the group's location.
        Bitmap image = new Bitmap(Math.Max((int)startRectangle.Width, 10), Math.Max((int)startRectangle.Height, 10));
        image.SetResolution(1f, 1f);
        using (Graphics graphics = Graphics.FromImage(image))
        {
            foreach (CellCursor item in merged)
            {
                ElementLayout drawing = item.Current() as ElementLayout;
                if (drawing == null)
                    continue;
                Bitmap drawingImage = new Bitmap(new MemoryStream(drawing.ExportData()));
                drawingImage.SetResolution(1f, 1f);
                graphics.DrawImage(drawingImage, (float)Math.Floor(drawing.GetLocation().X - location.X) * 1f, (float)Math.Floor(drawing.GetLocation().Y - location.Y) * 1f);
            }
        }
        MemoryStream memorySteam = new MemoryStream();
        image.Save(memorySteam, ImageFormat.Png);
        // The element keeps the group's unrounded float size, not the bitmap's possibly enlarged
        // size.
        SizeF bs1 = new SizeF(startRectangle.Size.Width * 1f, startRectangle.Size.Height * 1f);
        return new ElementLayout(new ImageElement2(location, bs1, memorySteam.ToArray()));
    }
    /// <summary>
    /// Returns the minimum X and minimum Y taken separately, so (10,50) and (30,20) give (10,20),
    /// which need not be any element's location; the sort also reorders the group itself.
    /// </summary>
    private static PointF BoundTextLocationConvert(ElementGroup2 elements)
    {
        elements.Sort(PageElement.PageElementSortDimensionEnum.Default);
        PointF slocation = elements.GetAt(0).Current().GetLocation();
        foreach (CellCursor element in elements)
        {
            if (slocation.X > element.Current().GetLocation().X)
                slocation.X = element.Current().GetLocation().X;
            if (slocation.Y > element.Current().GetLocation().Y)
                slocation.Y = element.Current().GetLocation().Y;
        }
        return slocation;
    }
}
