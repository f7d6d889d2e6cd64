/*
 * Merges clusters of nearby image boxes into single picture boxes. RenderGroups walks the bucket
 * and, from each image box with non-empty bounds, grows a group through ExpandGroup until no new
 * neighbour falls within the inflated bounds. Each group of two or more members goes to
 * RenderGroup, which draws every member onto one bitmap relative to the group's top-left origin
 * from GetOrigin and wraps the PNG bytes in a new box. After the loop the bucket's contents are
 * replaced by the merged boxes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementRenderer
{
    /// <summary>
    /// Units by which group bounds are inflated on every side, so elements within 2 units of the
    /// group join it.
    /// </summary>
    private const float GroupMargin = 2f;

    private const float unitPointSize = 1f;

    internal static void RenderGroups(ElementBucket doc)
    {
        // Merged boxes are gathered apart and only swapped into doc after the loop ends.
        ElementBucket newdoc = new ElementBucket();
        foreach (ListCursor lem in doc)
        {
            RectangleF rect = lem.get_Current().Bounds();
            if (rect.IsEmpty)
            {
                continue;
            }

            PageElementList hotSpotInfo = CollectGroup(lem, doc);
            // A lone box, or an empty group from a non-image start, yields no merged box.
            if (hotSpotInfo.Count() <= 1)
            {
                continue;
            }

            PageElementBox element = RenderGroup(hotSpotInfo);
            newdoc.Add(element);
            // Members are detached only after RenderGroup has read their image data.
            hotSpotInfo.DetachAll();
        }
        doc.Clear();
        doc.AddRange(newdoc);
    }

    /// <summary>
    /// Gets the page group.
    /// </summary>
    /// <param name="lemPage">The lem page.</param>
    /// <param name="doc">The doc.</param>
    /// <returns>PageGroup.</returns>
    private static PageElementList CollectGroup(ListCursor lemPage, ElementBucket doc)
    {
        PageElementList pageGroup = new PageElementList();
        PageElementBox image_page = lemPage.get_Current() as PageElementBox;
        if (image_page != null)
        {
            pageGroup.Add(lemPage);
            ExpandGroup(pageGroup, doc);
        }
        return pageGroup;
    }

    /// <summary>
    /// Adds the elements around the group until no new one is found.
    /// </summary>
    /// <param name="group">The group.</param>
    /// <param name="doc">The doc.</param>
    private static void ExpandGroup(PageElementList group, ElementBucket doc)
    {
        // Negative X or Y is moved to 0 while keeping the width and height, so the far edge shifts
        // outward by the clamped amount.
        RectangleF rectanglef = RectangleF.Inflate(group.GetBounds(), GroupMargin, GroupMargin);
        if (rectanglef.X < 0f)
        {
            rectanglef.X = 0f;
        }
        if (rectanglef.Y < 0f)
        {
            rectanglef.Y = 0f;
        }
        PageElementList children = doc.GetChildrenByRect(rectanglef, false);
        // Recursion ends once a pass adds nothing; each pass re-inflates the grown bounds.
        if (group.AddMissingFrom(children))
        {
            ExpandGroup(group, doc);
        }
    }

    /// <summary>
    /// Gets the page group image element.
    /// </summary>
    /// <param name="group">The group.</param>
    /// <returns>ImageElement.</returns>
    private static PageElementBox RenderGroup(PageElementList group)
    {
        RectangleF rect = group.GetBounds();
        PointF origin = GetOrigin(group);
        // Width and height are truncated and kept at least 10 pixels.
        Bitmap bitmap = new Bitmap(Math.Max((int)rect.Width, 10), Math.Max((int)rect.Height, 10));
        // Target and source images both get 1 dpi, so DrawImage places them without dpi rescaling.
        bitmap.SetResolution(1f, 1f);
        using (Graphics graph = Graphics.FromImage(bitmap))
        {
            foreach (ListCursor item in group)
            {
                PageElementBox imageElement = item.get_Current() as PageElementBox;
                if (imageElement == null)
                {
                    continue;
                }

                Bitmap image = new Bitmap(new MemoryStream(imageElement.GetData()));
                image.SetResolution(1f, 1f);
                // Offsets are floored, e.g. a point at 12.7 with origin 10.2 is drawn at 2.
                graph.DrawImage(image,
                    (float)Math.Floor(imageElement.IsEnabled().X - origin.X) * unitPointSize,
                    (float)Math.Floor(imageElement.IsEnabled().Y - origin.Y) * unitPointSize);
            }
        }
        MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        return new PageElementBox(new EmbeddedImage(origin, new SizeF(rect.Size.Width * unitPointSize, rect.Size.Height * unitPointSize), stream.ToArray()));
    }

    /// <summary>
    /// Gets the origin of the page group.
    /// </summary>
    /// <param name="group">The group.</param>
    /// <returns>PointF.</returns>
    private static PointF GetOrigin(PageElementList group)
    {
        group.SetSortDimension(PageElementSortDimensionEnum.Default);
        // Minimum X and minimum Y are taken separately, so from (5,9) and (8,3) the origin is
        // (5,3).
        PointF origin = group[0].get_Current().IsEnabled();
        foreach (ListCursor image_page in group)
        {
            if (origin.X > image_page.get_Current().IsEnabled().X)
            {
                origin.X = image_page.get_Current().IsEnabled().X;
            }
            if (origin.Y > image_page.get_Current().IsEnabled().Y)
            {
                origin.Y = image_page.get_Current().IsEnabled().Y;
            }
        }
        return origin;
    }
}
