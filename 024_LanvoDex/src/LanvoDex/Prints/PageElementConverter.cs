/*
 * Merges image elements of a paragraph layout that lie within 2 units of one another into single
 * PNG images. ConvertPages grows a group from each image element by searching again and again
 * around the group's padded bounds. A group of two or more elements is drawn onto one bitmap
 * placed at its minimum corner, and its members are removed from the layout. The merged images are
 * added back after the layout has been rearranged.
 */
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;


#nullable disable
namespace LanvoDex.Prints;

internal class PageElementConverter
{
    private const float Padding = 2f;

    internal static void ConvertPages(ParagraphLayout layout)
    {
        ParagraphLayout merged = new ParagraphLayout();
        foreach (ElementWrapper element in layout)
        {
            System.Drawing.RectangleF rectangleF = element.GetCurrent().Bounds();
            // Elements with empty bounds never start a group.
            if (rectangleF.IsEmpty)
                continue;
            ElementList3 group = PageElementConverter.CollectGroup(element, layout);
            // A lone element is left in place; only groups of two or more are replaced by one
            // image.
            if (group.Count() > 1)
            {
                LayoutElement image = PageElementConverter.RenderGroup(group);
                merged.Add(image);
                group.RemoveFromLayout();
            }
        }

        // Merged images are added after ArrangeChildren, so that call arranges only the remaining
        // elements.
        layout.ArrangeChildren();
        layout.AddAll(merged);
    }

    /// <summary>
    /// Only a LayoutElement starts a group; any other element yields an empty group, which fails
    /// the count test in ConvertPages.
    /// </summary>
    private static ElementList3 CollectGroup(ElementWrapper element, ParagraphLayout layout)
    {
        ElementList3 group = new ElementList3();
        LayoutElement layoutElement = element.GetCurrent() as LayoutElement;
        if (layoutElement != null)
        {
            group.Add(element);
            PageElementConverter.ExpandGroup(group, layout);
        }
        return group;
    }

    private static void ExpandGroup(ElementList3 group, ParagraphLayout layout)
    {
        // Each pass widens the group bounds by 2 on every side and clamps a negative left or top
        // to 0. Clamping moves the corner but keeps the size: (1,5,10,10) becomes (0,3,14,14). The
        // pass repeats until Merge reports that nothing new was found.
        System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Inflate(group.Bounds(), 2f, 2f);
        if ((double)rectangleF.X < 0.0)
            rectangleF.X = 0.0f;
        if ((double)rectangleF.Y < 0.0)
            rectangleF.Y = 0.0f;
        ElementList3 found = layout.LayoutInArea(rectangleF, false);
        if (group.Merge(found))
            PageElementConverter.ExpandGroup(group, layout);
    }

    private static LayoutElement RenderGroup(ElementList3 group)
    {
        System.Drawing.RectangleF rectangleF = group.Bounds();
        System.Drawing.PointF origin = PageElementConverter.FindOrigin(group);
        // The bitmap is at least 10×10 pixels; fractional bounds are truncated.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(Math.Max((int)rectangleF.Width, 10), Math.Max((int)rectangleF.Height, 10));
        // Both bitmaps get the same resolution, so DrawImage does not rescale the parts by
        // resolution.
        bitmap.SetResolution(1f, 1f);
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap))
        {
            foreach (ElementWrapper element in group)
            {
                if (element.GetCurrent() is LayoutElement layoutElement)
                {
                    System.Drawing.Bitmap image = new System.Drawing.Bitmap((Stream)new MemoryStream(layoutElement.Data()));
                    image.SetResolution(1f, 1f);
                    // Positions are relative to the group origin and floored: with origin (50.4,
                    // 20), an element at (75.9, 20) is drawn at (25, 0).
                    float x = (float)Math.Floor((double)(layoutElement.Location().X - origin.X));
                    float y = (float)Math.Floor((double)(layoutElement.Location().Y - origin.Y));
                    graphics.DrawImage((System.Drawing.Image)image, x, y);
                }
            }
        }
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save((Stream)memoryStream, ImageFormat.Png);
        // The image is placed at the origin with the group's float size, not the bitmap's padded
        // minimum size.
        return new LayoutElement(new PaperImage(origin, new System.Drawing.SizeF(rectangleF.Size.Width, rectangleF.Size.Height), memoryStream.ToArray()));
    }

    private static System.Drawing.PointF FindOrigin(ElementList3 group)
    {
        // Sorts the group in place. X and Y minima are taken separately, so (10,40) and (30,5)
        // give (10,5), which need not be any element's location.
        group.Sort(PageElementSortDimensionEnum.Default);
        System.Drawing.PointF origin = group.Get(0).GetCurrent().Location();
        foreach (ElementWrapper element in group)
        {
            if ((double)origin.X > (double)element.GetCurrent().Location().X)
                origin.X = element.GetCurrent().Location().X;
            if ((double)origin.Y > (double)element.GetCurrent().Location().Y)
                origin.Y = element.GetCurrent().Location().Y;
        }
        return origin;
    }

    public PageElementConverter()
    {
    }
}
